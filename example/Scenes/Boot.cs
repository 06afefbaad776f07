/*
 * Builds the Boot scene and the loading screen in code: objects come from Obj with their
 * components, and most private fields are filled by name through Set. Boot makes the camera, the
 * splash, one object per manager named after its type, and the audio sources and clips, then calls
 * BootPool, BootBosses, BootUi and BootPlayer. The order counts: BootPlayer looks up the
 * HealthManagerHUD and PowerUpTimer that BootUi placed under the canvas, and the bosses and the
 * star corner hang under the camera. The constants size the per-pencil and per-level arrays, and
 * Levels.cs reads the heights back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Fourteen pencils and thirty levels, each 20 units tall; these sizes fill every per-pencil
    /// and per-level array below.
    /// </summary>
    public const int LevelCount = 30, PencilCount = 14;
    public const float LevelHeight = 20f;
    /// <summary>
    /// Physics layers for the pause mask, the magnet and the stars; BootPlayer limits the magnet's
    /// collisions to the star layer.
    /// </summary>
    public const int PauseMaskLayer = 8, MagnetLayer = 9, StarLayer = 10;

    /// <summary>
    /// Makes an object named after T, such as "TextManager", that holds a T, and returns that
    /// component.
    /// </summary>
    static T Mgr<T>(Transform parent = null) where T : Component { return Obj(typeof(T).Name, parent, typeof(T)).GetComponent<T>(); }

    /// <summary>
    /// Deactivates the object and hands it back, so it can be used inside an expression.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    /// <summary>
    /// Calls make for indexes 0 to n-1: Many(3, i =&gt; i * 2) gives 0, 2, 4.
    /// </summary>
    static T[] Many<T>(int n, Func<int, T> make) { return Enumerable.Range(0, n).Select(make).ToArray(); }

    // The first scene, never unloaded: camera, splash, managers, in-game UI and the player.
    static void Boot()
    {
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(CinemachineVirtualCamera), typeof(MoveCamUpgraded),
            typeof(CameraControllerUpgraded), typeof(Rigidbody2D), typeof(BoxCollider2D));
        cam.tag = "MainCamera";
        var move = cam.GetComponent<MoveCamUpgraded>();
        move.speed = 2f;
        // The controller drives the MoveCamUpgraded on the same object, which moves at speed 2.
        cam.GetComponent<CameraControllerUpgraded>().moveCam = move;
        var camBox = cam.GetComponent<BoxCollider2D>(); // meets the camera stopper on boss levels
        camBox.isTrigger = true;
        camBox.size = new Vector2(5.4f, 0.1f);

        var skip = Tmp("TapToSkipText");
        skip.text = "Tap to skip";
        var splash = Mgr<SplashStart>();
        // The splash gets the skip text object and a three-second video length.
        Set(splash, "tapToSkipText", skip.gameObject);
        splash.videoLength = 3f;

        Mgr<PlayerPrefsController>();
        Mgr<CloudOnceController>();
        Mgr<AchievementController>();
        var bat = Mgr<BatServer>();
        // Both BatServer addresses and the TimeFetcher address are built from the host's server
        // URL; the time check and the fetcher share the same data path.
        Set(bat, "base_url", host.ServerUrl + "/api/");
        Set(bat, "timeUrl", host.ServerUrl + "/game/data.php");
        Set(Mgr<TimeFetcher>(), "_url", host.ServerUrl + "/game/data.php");
        Mgr<IAPManagerUpgraded>();
        Mgr<FirebaseManager>();
        Mgr<FirebaseNotificationController>();
        Mgr<FaceBookActivityManager>();
        BootTexts(Mgr<TextManager>());

        var audio = Mgr<AudioManagerUpgraded>();
        // Four sources, each stored in the AudioManagerUpgraded field of the same name; the bully
        // source starts silent at 0 and the rest at 0.5.
        foreach (string f in new[] { "MainAudioSource", "BackupAudioSource", "BullyAudioSource", "SplashVideoAudioSource" })
        {
            var source = Obj(f, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            source.volume = f == "BullyAudioSource" ? 0f : 0.5f;
            Set(audio, f, source);
        }
        // Every public AudioClip field gets the clip named like the field, so no clip field is
        // left empty.
        foreach (var f in typeof(AudioManagerUpgraded).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, Clip(f.Name));

        BootPool(Mgr<Instantiater>());
        BootBosses(Mgr<BullyControllerUpgraded>(), cam.transform);
        var ui = BootUi();
        BootPlayer(ui, cam.transform);
        Mgr<MixPanelManager>(); // after the UI, so a death is counted before the records are sent
    }

    static void BootTexts(TextManager text)
    {
        var texts = new Dictionary<string, string>
        {
            ["StarCode"] = "*", ["CollectRewardText"] = "Collect your reward", ["MenuProgressionText"] = "Progress: ",
            ["MenuGemsText"] = "Gems: ", ["GameCenterNotLoggedInText"] = "Sign in to see achievements",
            ["NotEnoughGemsText"] = "Not enough gems", ["RateUsText"] = "Enjoying the game? Rate us!",
            ["GameOverGemsText"] = "Gems earned: ", ["GemsPurchasedText"] = "Gems added!", ["AddOnPurchasedText"] = "Add-on ready!",
            ["DailyRewardNoInternetText"] = "Connect to the internet for your daily reward",
            ["StoreNoInternetText"] = "The store needs the internet", ["NextProgressReward"] = "Next reward at level ",
            ["ProgressRewardsCompleted"] = "All progress rewards claimed", ["ProgressRewardClaim"] = "Claim your progress reward",
            ["NextDailyReward"] = "Next reward in ", ["ClaimText"] = "Claim ", ["SelectText"] = "Select", ["SelectedText"] = "Selected",
            ["SoundOnText"] = "Sound On", ["SoundOffText"] = "Sound Off",
            ["facebookLink"] = "https://example.com/facebook", ["twitterLink"] = "https://example.com/twitter",
            ["instaLink"] = "https://example.com/instagram", ["youTubeLink"] = "https://example.com/youtube",
        };
        // Each key names a TextManager field, which gets the matching text.
        foreach (var t in texts) Set(text, t.Key, t.Value);
        text.PencilNameTexts = Many(PencilCount, i => "Pencil " + (i + 1));
        text.PencilDescriptionTexts = Many(PencilCount, i => "A fine pencil, number " + (i + 1));
        // Indexes 7 to 13, which are pencils 8 to 14 by their names, get the longer power-up text:
        // i = 7 is "Pencil 8".
        text.pencilPowerupDescriptionTexts = Many(PencilCount, i => i >= 7 ? "Its power-up lasts longer" : "No special power");
        text.titleText = new[] { "Climb", "Collect", "Survive" };
        text.bodyText = new[] { "Hold a finger where the pencil should go.", "Stars fill the bar and earn gems.", "Five hits and the run ends." };
    }

    // Pooled prefabs (inactive), the 14 pencil presets and their DragonBones data.
    static void BootPool(Instantiater inst)
    {
        // Each prefab has a SpriteRenderer, the given extra types and the tag, gets a trigger
        // circle only when radius > 0, and is left inactive.
        GameObject Prefab(string name, string tag, float radius, params Type[] more)
        {
            var go = Obj(name, null, new[] { typeof(SpriteRenderer) }.Concat(more).ToArray());
            go.tag = tag;
            if (radius > 0)
            {
                var c = go.AddComponent<CircleCollider2D>();
                c.isTrigger = true;
                c.radius = radius;
            }
            return Off(go);
        }
        Set(inst, "eraserMaskObj", Prefab("EraserMask", "Untagged", 0));
        // Plain stars and mini stars go on StarLayer, the only layer the magnet collides with; the
        // magnetic copies keep the default layer.
        Set(inst, "starObj", Prefab("Star", "Star", 0.3f, typeof(ResetObj)).Also(s => s.layer = StarLayer));
        Set(inst, "miniStarObj", Prefab("MiniStar", "MiniStar", 0.2f, typeof(ResetObj)).Also(s => s.layer = StarLayer));
        Set(inst, "magneticStarObj", Prefab("MagneticStar", "MagnetizedObj", 0.3f, typeof(StarMovesToTarget)));
        Set(inst, "magneticMiniStarObj", Prefab("MagneticMiniStar", "MagnetizedObj", 0.2f, typeof(StarMovesToTarget)));
        // One preset per pencil, named Pencil0 to Pencil13, at 0.3 scale and sorting order 10.
        var presets = Many(PencilCount, i =>
        {
            var p = ScriptableObject.CreateInstance<PencilPresetData>();
            p.armatureName = "Pencil" + i;
            p.dragonBoneName = "Pencil" + i + "_Data";
            p.objName = "Pencil" + i;
            p.localScale = Vector3.one * 0.3f;
            p.sortingMode = SortingMode.SortByOrder;
            p.sortingOrder = 10;
            return p;
        });
        Set(inst, "pencilPresetDatas", presets.ToList());
        // One DragonBones data per preset, whose data and armature names match the preset's, so
        // the two lists pair by index.
        Set(inst, "dragonBoneData", presets.Select(p =>
        {
            var d = ScriptableObject.CreateInstance<UnityDragonBonesData>();
            d.dataName = p.dragonBoneName;
            d.armatureNames.Add(p.armatureName);
            return d;
        }).ToList());
        // Fourteen empty slots, one per pencil.
        Set(inst, "armatureComponents", new List<UnityArmatureComponent>(new UnityArmatureComponent[PencilCount]));
    }

    static void BootBosses(BullyControllerUpgraded bully, Transform cam)
    {
        // A sprite named after the boss, white with the given alpha.
        SpriteRenderer Boss(string name, Transform parent, float alpha)
        {
            var r = Obj(name, parent, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            r.sprite = Spr(name);
            r.color = new Color(1, 1, 1, alpha);
            return r;
        }
        // The bosses are children of the camera, so they keep its position; Boss1 sits 4 units to
        // the left and opaque.
        var boss1 = Boss("Boss1", cam, 1).gameObject;
        boss1.transform.localPosition = new Vector3(-4f, 0, 0);
        // Boss2 is an empty parent for a dark layer, flattened to zero height and fully
        // transparent, and a glow at half alpha.
        var boss2 = Obj("Boss2", cam);
        var dark = Boss("Boss2Dark", boss2.transform, 0);
        dark.transform.localScale = new Vector3(1, 0, 1);
        // All three bosses start inactive.
        Set(bully, "boss1", Off(boss1));
        Set(bully, "boss2", Off(boss2));
        Set(bully, "boss3", Off(Boss("Boss3", cam, 0).gameObject));
        Set(bully, "sprRendGlowBoss2", Boss("Boss2Glow", boss2.transform, 0.5f));
        Set(bully, "sprRendDarkBoss2", dark);
        Set(bully, "moveSpeedBoss1", 1.5f);
        Set(bully, "halfFadedColorLerpSpeed", 0.5f);
        Set(bully, "colorScaleLerpSpeedBoss2", 0.5f);
    }

    // The in-game canvas: HUD, star bar, health, power-up timer and the pause, death and game-complete panels.
    static UIControllerUpgraded BootUi()
    {
        var canvas = Ui("GameCanvas", null, typeof(Animator), typeof(UIControllerUpgraded));
        var ui = canvas.GetComponent<UIControllerUpgraded>();
        Transform c = canvas.transform;

        var converter = Add<StarConverter>("StarBar", c);
        var hud = Add<StarHUD>("OldStarBar", c);
        // The StarConverter and the StarHUD get the same sliders and the same tuning.
        foreach (MonoBehaviour bar in new MonoBehaviour[] { converter, hud })
        {
            Set(bar, "gemSlider", Sld(bar.name + "GemSlider", bar.transform, 0, 3));
            Set(bar, "fillSlider", Sld(bar.name + "FillSlider", bar.transform, 0, 5));
            float[] fill = { 5, 8, 12 }, decrease = { 1, 1.5f, 2 }, hit = { 2, 3, 4 }, hold = { 3, 2.5f, 2 };
            // Tier i+1 takes the i-th values: tier 2 gets fillSize2 = 8, decreaseAmount2 = 1.5,
            // lifeLoseDecreaseAmount2 = 3 and decrementHoldTime2 = 2.5.
            for (int i = 0; i < 3; i++)
            {
                Set(bar, "fillSize" + (i + 1), fill[i]);
                Set(bar, "decreaseAmount" + (i + 1), decrease[i]);
                Set(bar, "lifeLoseDecreaseAmount" + (i + 1), hit[i]);
                Set(bar, "decrementHoldTime" + (i + 1), hold[i]);
            }
        }
        Set(converter, "multiplierText", Tmp("MultiplierText", converter.transform));

        var health = Add<HealthManagerHUD>("HealthHUD", c);
        Set(health, "healtSliderMain", Sld("HealthSlider", health.transform, 0, 5));
        Set(health, "heartSlider", Sld("HeartSlider", health.transform, 0, 5));
        Set(health, "healthAnim", Anim("Heart", health.transform));

        // The power-up border gets eight slider images, one sprite per power-up field and a
        // slider, and is hidden once built; BootPlayer finds it by including inactive objects.
        var timer = Ui("PowerUpBorder", c, typeof(Animator), typeof(PowerUpTimer)).GetComponent<PowerUpTimer>();
        Set(timer, "anim", timer.GetComponent<Animator>());
        Set(timer, "sliderImages", Many(8, i => Img("PowerUpSliderImage" + i, timer.transform)));
        foreach (string s in new[] { "freeze", "ballonbelly", "composheild", "eraser", "shrunkie", "magnet" }) Set(timer, s, Spr(s));
        Sld("PowerUpSlider", timer.transform, 0, 1);
        Off(timer.gameObject);

        var pause = Ui("PausePanel", c).transform;
        Btn("PauseResumeButton", pause, ui.ClickPause_ResumeButton);
        var mute = Btn("PauseMuteButton", pause, ui.ClickPause_MuteButton);
        var death = Ui("DeathPanel", c).transform;
        Btn("DeathRetryButton", death, ui.ClickDeath_RetryButton);
        Btn("DeathRespekButton", death, ui.ClickDeath_RespekButton);
        Btn("DeathHomeButton", death, ui.ClickDeath_HomeButton);
        var complete = Ui("GameCompletePanel", c).transform;
        // The complete panel's home button uses the death panel's home handler.
        Btn("CompleteHomeButton", complete, ui.ClickDeath_HomeButton);

        ui.powerupAnimator = Anim("PowerupAnimator", c);
        Set(ui, "pauseHomeButton", Btn("PauseHomeButton", pause, ui.ClickPause_HomeButton));
        Set(ui, "mainUIAnimator", canvas.GetComponent<Animator>());
        Set(ui, "starConverter", converter);
        // The three panels are the objects listed for iPad scaling.
        Set(ui, "IPadScaleObjects", new[] { pause.gameObject, death.gameObject, complete.gameObject });
        Set(ui, "muteButtonImage", mute.GetComponent<Image>());
        Set(ui, "muteButtontext", Tmp("PauseMuteText", mute.transform));
        Set(ui, "gemsConvertedText", Tmp("GemsText", c));
        Set(ui, "totalGemsCollectedText", Tmp("GameOverGemsText", death));
        Set(ui, "tombStoneText", Tmp("TombStoneText", death));
        Set(ui, "muteSprite", Spr("mute"));
        Set(ui, "unMuteSprite", Spr("unmute"));
        // One dead and one idle sprite per pencil, dead0 to dead13 and idle0 to idle13.
        Set(ui, "playerDeadSprites", Many(PencilCount, i => Spr("dead" + i)).ToList());
        Set(ui, "playerIdleSprites", Many(PencilCount, i => Spr("idle" + i)).ToList());
        Set(ui, "playerDeadImages", Many(4, i => Img("Coffin" + i, death)).ToList());
        // Every level is 20 tall; Level reads this array back by level number.
        Set(ui, "levelsHeight", Many(LevelCount, i => LevelHeight));
        // Each level records four stars on alternating sides and four mini stars up the middle, at
        // fifths of its height. With 20, the stars are at (-1.2, 4), (1.2, 8), (-1.2, 12) and
        // (1.2, 16), and the mini stars at y 2, 6, 10 and 14.
        ui.starPositions = Many(LevelCount, n =>
        {
            var r = ScriptableObject.CreateInstance<StarRecorder>();
            for (int k = 1; k <= 4; k++)
            {
                r.starPositions.Add(new Vector3(k % 2 == 0 ? 1.2f : -1.2f, LevelHeight * k / 5, 0));
                r.miniStarPositions.Add(new Vector3(0, LevelHeight * (k - 0.5f) / 5, 0));
            }
            return r;
        });
        return ui;
    }

    static void BootPlayer(UIControllerUpgraded ui, Transform cam)
    {
        // The player is a trigger circle of radius 0.25 that starts with five lives.
        var player = Obj("Player", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(TrailRenderer),
            typeof(PlayerControllerUpgraded));
        player.tag = "Player";
        var body = player.GetComponent<CircleCollider2D>();
        body.isTrigger = true;
        body.radius = 0.25f;
        var pc = player.GetComponent<PlayerControllerUpgraded>();
        Transform p = player.transform, c = ui.transform;
        pc.totalNumberOfPlayers = PencilCount;
        pc.playerLife = 5;
        // The [0] lookups rely on BootUi having built these objects.
        pc.healthHUD = c.gameObject.GetComponentsInChildren<HealthManagerHUD>()[0];
        // GetComponentsInChildren(true) includes the hidden timer, which the plain call would
        // skip.
        var border = c.gameObject.GetComponentsInChildren<PowerUpTimer>(true)[0].gameObject;
        Set(pc, "powerUpBorderObj", border);
        // The first slider under the border, which is the PowerUpSlider that BootUi built.
        Set(pc, "powerUpTimeSlider", border.GetComponentsInChildren<Slider>(true)[0]);
        Set(pc, "powerUpTimeSliderSpeed", 0.1f);
        Set(pc, "eraserParticles", Obj("EraserParticles", p, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(pc, "enragePopParticles", Obj("EnragePopParticles", p, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        Set(pc, "obstacleHitGap", 1f);
        Set(pc, "playerTrailRend", player.GetComponent<TrailRenderer>());
        var lightning = Obj("Lightning", p, typeof(UnityArmatureComponent)).GetComponent<UnityArmatureComponent>();
        lightning.armatureName = "Lightning";
        Set(pc, "lightningObj", Off(lightning.gameObject).GetComponent<UnityArmatureComponent>());
        Set(pc, "flashAnim", Anim("Flash", c));
        Set(pc, "playerStartingPos", new Vector3(0, -3, 0));
        // 1 << 8 is 256, a mask that holds only PauseMaskLayer.
        Set(pc, "pauseMask", (LayerMask)(1 << PauseMaskLayer));
        Set(pc, "sheildObj", Off(Obj("Shield", p, typeof(SpriteRenderer))));
        var magnet = Obj("Magnet", p, typeof(CircleCollider2D), typeof(Magnetizer));
        magnet.GetComponent<CircleCollider2D>().isTrigger = true;
        magnet.GetComponent<CircleCollider2D>().radius = 1.5f;
        magnet.layer = MagnetLayer; // the magnet meets only the stars
        // IgnoreLayerCollision sets the project-wide matrix: every pair with MagnetLayer is
        // ignored except StarLayer, including the magnet layer with itself.
        for (int l = 0; l < 32; l++) Physics2D.IgnoreLayerCollision(MagnetLayer, l, l != StarLayer);
        Set(pc, "magnetObj", Off(magnet));
        var mask = Ui("PauseMask", c);
        mask.layer = PauseMaskLayer;
        Set(pc, "pauseMaskObj", mask);
        // The star corner is a child of the camera, so it moves with the view.
        pc.starCornerPos = Obj("StarCorner", cam);
    }

    static void LoadingScreen()
    {
        // A canvas whose LoadingSceneController has a 1-second default delay, with a "Loading..."
        // text.
        var loader = Ui("LoadingCanvas", null, typeof(LoadingSceneController));
        Set(loader.GetComponent<LoadingSceneController>(), "defaultDelayTime", 1f);
        Tmp("LoadingText", loader.transform).text = "Loading...";
    }
}
