/*
 * End-to-end runs through the whole game. Each test boots a GameHost with its own device and cloud
 * folders, seeds player prefs, taps a level button, then steers the pencil with simulated touches.
 * Every steering helper goes through Touch, which turns a world point into a screen point and
 * advances one frame, so each loop bound of seconds × 60 counts frames. Tests then read live
 * singletons, private fields through Get, scene objects by name and saved prefs, and most end by
 * checking that no errors were logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// From the example's scenes: stars, obstacles and death, power-ups, pause.
public class RunJobsTests : World
{
    static PlayerPrefsController Prefs => Object.FindObjectOfType<PlayerPrefsController>();
    static PlayerControllerUpgraded Player => PlayerControllerUpgraded.Instance;
    static UIControllerUpgraded Ui => UIControllerUpgraded.Instance;
    /// <summary>
    /// GameObject.Find only returns active objects, so the named object must be showing when this
    /// is called.
    /// </summary>
    static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // A run at a level with a pencil and add-ons, saved as earlier runs would have left them before the menu reads them.
    GameHost Run(int level, int pencil = 0, int doublement = 0, int longLaster = 0)
    {
        // Device and cloud storage are two separate folders under Root.
        var game = new GameHost(new GameHost.Options { Data = Path.Combine(Root, "device"), Cloud = Path.Combine(Root, "cloud") });
        game.Start();
        Prefs.SavetutorialIntToPrefs(1);
        Prefs.SaveCheckpointsToPrefs(level);
        Prefs.SaveplayerSelectionImageIntToPrefs(pencil);
        Prefs.SaveDoubleMentToPrefs(doublement);
        Prefs.SaveLongLasterToPrefs(longLaster);
        game.Command("wait 6");
        // Tap's result is asserted so a run that never starts fails here.
        Assert.True(game.Tap("Level" + level + "Button"));
        return game;
    }

    // The finger held on the screen over a world point, one frame.
    static void Touch(Vector3 world)
    {
        Input.SetTouch(Camera.main.WorldToScreenPoint(world));
        Host.Step();
    }

    // The finger follows the lowest thing with one of these tags ahead of the pencil (else goes up), until done.
    static void Chase(float seconds, System.Func<bool> done, params string[] tags)
    {
        // Each frame the target is the active tagged object lowest in y that is no more than 0.2
        // below the pencil. If it is under 4 units above, the finger goes onto it; otherwise it
        // goes 3 units above the pencil. With no tags nothing matches, so the pencil just flies
        // upward.
        for (int i = 0; i < seconds * 60 && !done(); i++)
        {
            Vector3 p = Player.transform.position;
            var next = Host.AllObjects.Where(g => g.activeInHierarchy && tags.Any(g.CompareTag) && g.transform.position.y > p.y - 0.2f)
                .OrderBy(g => g.transform.position.y).FirstOrDefault();
            Touch(next != null && next.transform.position.y < p.y + 4 ? next.transform.position : p + Vector3.up * 3);
        }
    }

    static void Chase(float seconds, params string[] tags) => Chase(seconds, () => false, tags);
    /// <summary>
    /// Fly keeps the finger 3 units above the pencil at a fixed x for seconds × 60 frames, whatever
    /// is in the way.
    /// </summary>
    static void Fly(float seconds, float x = 0) { for (int i = 0; i < seconds * 60; i++) Touch(new Vector3(x, Player.transform.position.y + 3, 0)); }
    static float HitTimer => Get<float>(Player, "obstacleHitTimer");
    /// <summary>
    /// Hit chases obstacles until the private obstacleHitTimer goes above 0, and fails if 15 s pass
    /// without that.
    /// </summary>
    static void Hit() { Chase(15, () => HitTimer > 0, "Obstacle"); Assert.True(HitTimer > 0); }
    static GameObject Touching => Host.AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.CompareTag("Obstacle") && Vector3.Distance(g.transform.position, Player.transform.position) < 0.5f);
    /// <summary>
    /// Bump chases until an obstacle is within 0.5, keeps chasing 0.1 s more, and returns that
    /// obstacle so callers can check whether it survived.
    /// </summary>
    static GameObject Bump() { Chase(15, () => Touching != null, "Obstacle"); var hit = Touching; Assert.NotNull(hit); Chase(0.1f, "Obstacle"); return hit; }
    /// <summary>
    /// Aside holds the finger at x = 0 and at the pencil's height when called; tests use 1.1 s of
    /// it to get past the grace time after a hit.
    /// </summary>
    static void Aside(float seconds) { Vector3 q = Player.transform.position; for (int i = 0; i < seconds * 60; i++) Touch(new Vector3(0, q.y, 0)); }

    [Fact]
    public void StarsFillTheBarRaiseTheMultiplierAndFlyToTheCorner()
    {
        using var game = Run(1);
        // The first star at 1X with no add-ons converts 1 gem.
        Chase(3, () => Ui.gemsConverted > 0, "Star");
        Assert.Equal(1, Ui.gemsConverted);
        var star = Host.AllObjects.Single(g => g.activeInHierarchy && g.GetComponent<StarMovesToTarget>() != null);
        // The collected star's pooled object is back under the Instantiater, inactive, while a
        // separate StarMovesToTarget object flies on.
        Assert.Contains(Instantiater.Instance.starObjectsBag, s => !s.activeSelf && s.transform.parent == Instantiater.Instance.transform);
        Vector3 last = star.transform.position;
        // Keeps the flying star's last position before it switches off; that position must be
        // within 0.5 of the corner.
        for (int i = 0; i < 120 && star.activeSelf; i++) { last = star.transform.position; Host.Step(); }
        Assert.False(star.activeSelf);
        Assert.True(Vector3.Distance(last, Player.starCornerPos.transform.position) < 0.5f, "reached " + last);
        var text = Find<TMPro.TextMeshProUGUI>("MultiplierText");
        // Stars and mini stars are chased until the bar shows 2X, and the next star then pays 2
        // gems.
        Chase(10, () => text.text == "2X", "Star", "MiniStar");
        int gems = Ui.gemsConverted;
        Chase(3, () => Ui.gemsConverted > gems, "Star");
        Assert.Equal(gems + 2, Ui.gemsConverted);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Pencil13AndDoublementEachDoubleAStarsGems()
    {
        // Pencil 13 and a Doublement count of 2 each double the gems: 1 × 2 × 2 = 4 for the first
        // star.
        using var game = Run(1, pencil: 13, doublement: 2);
        Chase(3, () => Ui.gemsConverted > 0, "Star");
        Assert.Equal(4, Ui.gemsConverted);
    }

    [Fact]
    public void HitsCostLivesOutsideTheGraceTimeAndTheLastBanksTheRun()
    {
        // With Doublement every star pays an even number of gems, which the banked total is
        // checked against below.
        using var game = Run(1, doublement: 2);
        Chase(3, () => Ui.gemsConverted > 0, "Star");
        // The first hit takes life from 5 to 4, sets the health slider to 4 and speeds the heart
        // animation to 1.2.
        Hit();
        Assert.Equal(4, Player.playerLife);
        Assert.Equal(4f, Find<Slider>("HealthSlider").value);
        Assert.Equal(1.2f, Find<Animator>("Heart").speed);
        // A second contact 0.2 to 0.7 s after the first costs nothing, because it falls inside the
        // grace time.
        Aside(0.2f);
        Chase(0.5f, "Obstacle");
        Assert.Equal(4, Player.playerLife);
        // Each later hit comes after 1.1 s aside, past the grace time, and costs one life: 3, 2,
        // then 1.
        for (int life = 3; life >= 1; life--) { Aside(1.1f); Hit(); Assert.Equal(life, Player.playerLife); }
        int gems = Ui.gemsConverted;
        Aside(1.1f);
        // The fifth hit ends the run: the pencil's collider is turned off and, 4 s later, only
        // Boot is listed as loaded.
        Hit();
        Assert.False(Player.GetComponent<Collider2D>().enabled);
        game.Command("wait 4");
        Assert.Equal(new[] { "Boot" }, Host.LoadedScenes);
        // The run's gems are banked into Ui.gems and the saved assignments, one lifetime death is
        // added, Doublement is used up to 0, and the profile counter reads 4.
        Assert.True(gems >= 2 && gems % 2 == 0);
        Assert.Equal(gems, Ui.gems);
        Assert.Equal(gems, Prefs.GetAssignmentsFromPrefs());
        Assert.Equal(1, Prefs.GetLifetimeDeathsFromPrefs());
        Assert.Equal(0, Prefs.GetDoubleMentFromPrefs());
        Assert.Equal(4, mixpanel.Mixpanel.Profile["NOT_Lost Life_1"]);
        Assert.Equal(0f, Find<Slider>("HealthSlider").value);
        // The first coffin shows dead0; the other three show three different idle sprites, none of
        // them idle0.
        var coffins = Enumerable.Range(0, 4).Select(i => Find<Image>("Coffin" + i).sprite.name).ToList();
        Assert.Equal("dead0", coffins[0]);
        Assert.Equal(3, coffins.Skip(1).Where(n => n.StartsWith("idle") && n != "idle0").Distinct().Count());
        Assert.True(game.Tap("DeathHomeButton"));
        game.Command("wait 3");
        Assert.Equal(new[] { "Boot", "Menu2.0" }, Host.LoadedScenes);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Pencil12ComesBackOnceAndRetryPastLevel28StartsAt28()
    {
        using var game = Run(28, pencil: 12);
        // 11 s of flight from level 28 reaches level 29.
        Fly(11);
        Assert.Equal(29, Ui.currentLevelValue);
        // Four spaced hits take life from 5 to 1.
        for (int i = 0; i < 4; i++) { Aside(1.1f); Hit(); }
        Assert.Equal(1, Player.playerLife);
        Aside(1.1f);
        // This would be the fatal hit, but with pencil 12 it shows Lightning, keeps life at 1 and
        // leaves the collider on, once.
        Hit();
        Assert.True(GameObject.Find("Lightning") != null);
        Assert.Equal(1, Player.playerLife);
        Assert.True(Player.GetComponent<Collider2D>().enabled);
        Aside(1.1f);
        // With the comeback used up, the next hit kills.
        Hit();
        Assert.False(Player.GetComponent<Collider2D>().enabled);
        game.Command("wait 4");
        // Retry starts at 28, not at 29 where the run ended, with rushing on and full life 5 on
        // both sliders.
        Assert.True(game.Tap("DeathRetryButton"));
        game.Command("wait 1");
        Assert.Equal(28, Ui.currentLevelValue);
        Assert.Equal(new[] { "Boot", "Level28" }, Host.LoadedScenes);
        Assert.Equal(5, Player.playerLife);
        Assert.True(Ui.isRushing);
        Assert.Equal(5f, Find<Slider>("HealthSlider").value);
        Assert.Equal(5f, Find<Slider>("HeartSlider").value);
        Assert.Empty(Host.Errors);
    }

    // Each power-up shows its icon on the timer and lasts 10 s, twice that with its pencil or Long Laster, 2.5 times with both.
    [Theory]
    [InlineData(2, "Eraser", 11, 0, "eraser", 20)]
    [InlineData(3, "Sheild", 9, 0, "composheild", 20)]
    [InlineData(4, "Magnet", 10, 0, "magnet", 20)]
    [InlineData(6, "Shrunkiee", 0, 2, "shrunkie", 20)]
    [InlineData(7, "BallonBelly", 7, 2, "ballonbelly", 25)]
    [InlineData(8, "Freeze", 0, 0, "freeze", 10)]
    public void PowerUpShowsItsIconAndRunsOutByTheSlider(int level, string tag, int pencil, int longLaster, string icon, float seconds)
    {
        // Pencils per row: 11 for Eraser, 9 for Sheild, 10 for Magnet, 7 plus Long Laster for
        // BallonBelly, Long Laster alone for Shrunkiee, and neither for Freeze.
        using var game = Run(level, pencil, longLaster: longLaster);
        Chase(8, () => Player.powerUpOn, tag);
        Assert.True(Player.powerUpOn);
        var timer = Object.FindObjectOfType<PowerUpTimer>();
        // One frame after pickup, every Image under the timer carries the power-up's icon sprite.
        Host.Step();
        Assert.All(timer.GetComponentsInChildren<Image>(), i => Assert.Equal(icon, i.sprite.name));
        // The timer animation is slowed to span the duration, 10 / seconds: for example 10 / 25 =
        // 0.4 for BallonBelly.
        Assert.Equal(10f / seconds, timer.GetComponent<Animator>().speed, 3);
        // Flight at x = 0.6 until 1.5 s before the end finds the power-up still on; 2.5 s more
        // finds it and the timer off.
        Fly(seconds - 1.5f, 0.6f);
        Assert.True(Player.powerUpOn);
        Fly(2.5f, 0.6f);
        Assert.False(Player.powerUpOn);
        Assert.False(timer.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EraserAndShieldTakeHitsAndEachNewPowerUpReplacesTheLastAndTheMagnetPullsStars()
    {
        using var game = Run(2);
        // With the Eraser on, a bumped obstacle stays active, no life is lost, and an EraserMask
        // appears under an obstacle.
        Chase(8, () => Player.eraserOn, "Eraser");
        Assert.True(Bump().activeSelf);
        Assert.Equal(5, Player.playerLife);
        Assert.Contains(Host.AllObjects, g => g.activeInHierarchy && g.name.StartsWith("EraserMask") && g.transform.parent.CompareTag("Obstacle"));
        // Picking up the Shield turns the Eraser off; the Shield object shows and also absorbs a
        // bump.
        Chase(10, () => Player.compoSheildOn, "Sheild");
        Assert.False(Player.eraserOn);
        Assert.True(GameObject.Find("Shield") != null);
        Assert.True(Bump().activeSelf);
        Assert.Equal(5, Player.playerLife);
        // Picking up the Magnet removes the Shield object.
        Chase(10, () => Player.magnetOn, "Magnet");
        Assert.Null(GameObject.Find("Shield"));
        GameObject Pulled() => Host.AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.GetComponent<StarMovesToTarget>()?.isMagnet == true);
        // The fill before the pull is read through the UI controller's private starConverter
        // field.
        float fill = Get<Slider>(Get<StarConverter>(Ui, "starConverter"), "fillSlider").value;
        Chase(4, () => Pulled() != null);
        var star = Pulled();
        Assert.NotNull(star);
        Assert.True(Get<Slider>(Get<StarConverter>(Ui, "starConverter"), "fillSlider").value > fill); // the magnet collects the star it pulls
        float gap = 9;
        // The pulled star is followed frame by frame; the last gap measured before it switches off
        // must be under 0.6.
        for (int i = 0; i < 60 && star.activeSelf; i++) { gap = Vector3.Distance(star.transform.position, Player.transform.position); Fly(1 / 60f); }
        Assert.False(star.activeSelf);
        Assert.True(gap < 0.6f, "gap " + gap);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BalloonBellyDestroysAnObstacleAndLifeRefills()
    {
        using var game = Run(7);
        Chase(8, () => Player.ballonBellyOn, "BallonBelly");
        // During BallonBelly a bumped obstacle is switched off, life stays 5 and the animator's
        // BallonBellyOn flag is set.
        Assert.False(Bump().activeSelf);
        Assert.Equal(5, Player.playerLife);
        Assert.True(Player.GetComponent<Animator>().GetBool("BallonBellyOn"));
        // The pencil flies up with no targets until the power-up ends; then one hit takes life to
        // 4, and chasing Life pickups brings it back to 5.
        Chase(12, () => !Player.powerUpOn);
        Hit();
        Assert.Equal(4, Player.playerLife);
        Chase(25, () => Player.playerLife == 5, "Life");
        Assert.Equal(5f, Find<Slider>("HealthSlider").value);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Pencil7GoingHomeDuringABalloonBellyPutsItsArmatureBack()
    {
        using var game = Run(7, pencil: 7);
        Chase(8, () => Player.ballonBellyOn, "BallonBelly");
        // Entry 7 of the private armatureComponents list runs at time scale 0.5 while the power-up
        // is on.
        var armature = Get<System.Collections.Generic.List<DragonBones.UnityArmatureComponent>>(Instantiater.Instance, "armatureComponents")[7];
        Assert.Equal(0.5f, armature.animation.timeScale);
        // Lifting for 1.1 s pauses the game, so going home happens mid power-up; the armature must
        // then be back at time scale 1, playing mainanim.
        game.Command("lift");
        game.Command("wait 1.1");
        Assert.True(game.Tap("PauseHomeButton"));
        game.Command("wait 3");
        Assert.Contains("Menu2.0", Host.LoadedScenes);
        Assert.Equal(1f, armature.animation.timeScale);
        Assert.Equal("mainanim", armature.animation.lastAnimationState.name);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ALiftedFingerPausesAfterASecondAndThePausePanelResumesMutesAndGoesHome()
    {
        using var game = Run(1);
        // A lift of only 0.5 s, followed by a new touch, does not pause.
        game.Command("touch 540 1700");
        game.Command("wait 1");
        game.Command("lift");
        game.Command("wait 0.5");
        game.Command("touch 540 1700");
        game.Command("wait 1");
        Assert.False(Ui.isPaused);
        // A lift of 1.1 s pauses: time scale is 0 and the camera keeps its height through the next
        // second.
        game.Command("lift");
        game.Command("wait 1.1");
        Assert.True(Ui.isPaused);
        Assert.Equal(0f, Time.timeScale);
        float y = Camera.main.transform.position.y;
        game.Command("wait 1");
        Assert.Equal(y, Camera.main.transform.position.y);
        // Resume unpauses at once, and a second of touching raises the camera by more than 1 unit.
        Assert.True(game.Tap("PauseResumeButton"));
        Assert.False(Ui.isPaused);
        game.Command("touch 540 1700");
        game.Command("wait 1");
        Assert.True(Camera.main.transform.position.y > y + 1);
        // Mute is saved as 1 in prefs and the pause text reads Sound Off.
        Assert.True(game.Tap("PauseMuteButton"));
        Assert.True(AudioManagerUpgraded.Instance.isMute);
        Assert.Equal(1, Prefs.GetmuteSettingsFromPrefs());
        Assert.Equal("Sound Off", Find<TMPro.TextMeshProUGUI>("PauseMuteText").text);
        game.Command("lift");
        game.Command("wait 1.1");
        // Going home from the pause panel loads Menu2.0, ends the rush and sets time scale back to
        // 1.
        Assert.True(game.Tap("PauseHomeButton"));
        game.Command("wait 3");
        Assert.Equal(new[] { "Boot", "Menu2.0" }, Host.LoadedScenes);
        Assert.False(Ui.isRushing);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.Errors);
    }
}
