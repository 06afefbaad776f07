/*
 * Builds the tutorial, the thirty play levels and the haptics sample in code. At places a named
 * object at a local spot under a parent, with an optional tag and trigger box, and Also lets a
 * setup step run inside an expression. Level(n) reads its height from the UI's levelsHeight array.
 * It places two fixed obstacles, an end trigger, an optional power-up and one hazard built by
 * Hazard. Levels 8 and 11 get extras, and levels 20, 25 and 30 also get the spider boss set from
 * SpiderSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using TapticPlugin;
using UnityEngine;

// The play scenes. The path straight up the middle (x = 0) is clear: hazards and obstacles sit at |x| >= 1.2.
public static partial class Scenes
{
    /// <summary>
    /// Indexed by level number. Index 0 is never used since levels start at 1, so levels 2 to 9
    /// each place one power-up and levels 10 and up place none here.
    /// </summary>
    static readonly string[] LevelPowerUps = { null, null, "Eraser", "Sheild", "Magnet", null, "Shrunkiee", "BallonBelly", "Freeze", "Life" };

    // A thing at a local spot, with a trigger box when size > 0.
    static GameObject At(string name, Transform parent, float x, float y, string tag = null, float size = 0.4f, params Type[] more)
    {
        var go = Obj(name, parent, more);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) go.tag = tag;
        // A size of 0 gives no collider, as used for parents, markers and controllers.
        if (size > 0)
        {
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(size, size);
        }
        return go;
    }

    /// <summary>
    /// Typed form whose tag defaults to Obstacle; callers pass null to keep the object's own tag.
    /// </summary>
    static T At<T>(string name, Transform parent, float x, float y, string tag = "Obstacle", float size = 0.4f) where T : Component
    {
        return At(name, parent, x, y, tag, size, typeof(T)).GetComponent<T>();
    }

    static void Tutorial()
    {
        var t = Obj("Tutorial").transform;
        var tc = At<TutorialController>("Tutorial Controller", t, 0, 0, null, 0);
        Set(tc, "drawingQuota", 1f);
        Set(tc, "incrementerPerInch", 0.05f);
        // Camera checkpoints at heights 17, 40 and 64.
        Set(tc, "cameraCheckpointPositions", new List<Vector3> { new Vector3(0, 17, 0), new Vector3(0, 40, 0), new Vector3(0, 64, 0) });
        Set(tc, "healthTeachObject", Off(Ui("HealthTeachText", t)));
        Set(tc, "powerUpsInTutorialArray", new[] { At("Sheild", t, 0, 48, "Sheild"), At("Eraser", t, 1.6f, 54, "Eraser"), At("Magnet", t, -1.6f, 58, "Magnet") });
        // Stars and mini stars run up the middle lane; the two obstacles sit at x = ±2 and the
        // life at height 76.
        foreach (float y in new float[] { 3, 5, 7, 9, 11, 20, 24, 44, 68, 84 }) At("Star", t, 0, y, "Star", 0.6f, typeof(ResetObj));
        foreach (float y in new float[] { 4, 6, 8, 10 }) At("MiniStar", t, 0, y, "MiniStar", 0.4f, typeof(ResetObj));
        At("Obstacle", t, 2, 28, "Obstacle", 0.6f);
        At("Obstacle", t, -2, 34, "Obstacle", 0.6f);
        At("Life", t, 0, 76, "Life");
    }

    // Level n is placed by its LevelPositionController at the height the UI has reached; its stars come from the
    // Instantiater's pool at the UI's recorded positions. Every level holds one moving hazard in turn.
    static void Level(int n)
    {
        var ui = UnityEngine.Object.FindObjectOfType<UIControllerUpgraded>();
        // Falls back to LevelHeight when no UI exists; with the UI, index n - 1 must lie inside
        // BootUi's thirty entries.
        float h = ui != null ? ((float[])Field(ui, "levelsHeight").GetValue(ui))[n - 1] : LevelHeight;
        var t = Obj("Level" + n, null, typeof(LevelPositionController)).transform;
        // Spider levels are 20, 25 and 30; their hazard sits at a quarter of the height (5 when h
        // = 20) instead of half (10).
        bool spider = n >= 20 && n % 5 == 0;
        float y = spider ? h * 0.25f : h * 0.5f;
        // With h = 20, the fixed obstacles sit at heights 6 and 16, one on each side.
        At("Obstacle", t, -2.1f, h * 0.3f, "Obstacle", 0.6f);
        At("Obstacle", t, 2.1f, h * 0.8f, "Obstacle", 0.6f);
        // The top trigger is named AllLevelCompleted on the last level and is tagged CurrentLevel.
        // At gets size 0, so this 6 by 0.5 box is its only collider.
        At(n == 30 ? "AllLevelCompleted" : "LevelEnd", t, 0, h, "CurrentLevel", 0).AddComponent<BoxCollider2D>().Also(b => { b.isTrigger = true; b.size = new Vector2(6, 0.5f); });
        if (n < LevelPowerUps.Length && LevelPowerUps[n] != null) At(LevelPowerUps[n], t, 0, h * 0.5f, LevelPowerUps[n]);
        // Level 11 also gets a PowerUpsRandom shield at x 2.4, with two candidate spots at x =
        // ±1.6 at mid-height.
        if (n == 11)
            Set(At<PowerUpsRandom>("Sheild", t, 2.4f, h * 0.5f, "Sheild"), "positions", new[] { new Vector3(-1.6f, h * 0.5f, 0), new Vector3(1.6f, h * 0.5f, 0) });
        // Hazard kinds cycle through eleven: level 1 gets kind 0, level 11 kind 10 (the swinger)
        // and level 12 kind 0 again.
        Hazard((n - 1) % 11, t, y);
        // The eight extras sit at 0.7 of the height; kinds 4, 7 and 8 are left out.
        if (n == 8) foreach (int k in new[] { 0, 1, 2, 3, 5, 6, 9, 10 }) Hazard(k, t, h * 0.7f); // the freeze's level: hazards that ease
        if (spider) SpiderSet(t, h * 0.5f);
    }

    static void Hazard(int kind, Transform t, float y)
    {
        switch (kind)
        {
            case 0:
                At<JustRotate>("Rotator", t, 2, y, null, 0).speed = 90;
                // The arm goes under the rotator just added, which is the level's last child, 0.6
                // out from its centre.
                At("Arm", t.GetChild(t.childCount - 1), 0.6f, 0, "Obstacle");
                break;
            case 1:
                var rep = At<Repeators>("Repeator", t, 2, y, null, 0);
                // Four corner markers named 1 to 4, at ±0.4 across and ±0.8 up inside the
                // repeater; the spike starts on the first corner's spot.
                rep.destinationGameObjectBag = new[] { (-.4f, -.8f), (.4f, -.8f), (.4f, .8f), (-.4f, .8f) }.Select((p, i) => At((i + 1).ToString(), rep.transform, p.Item1, p.Item2, null, 0)).ToArray();
                rep.repeatorChildrenBag.Add(new RepeatorChildren { RepeatorChild = At("Spike", rep.transform, -.4f, -.8f, "Obstacle"), currDestination = 1, nextDestination = 2 });
                rep.clockWise = true;
                rep.speed = 1.5f;
                break;
            case 2:
                var gear = At("GearBlade", t, 2, y, "Obstacle", 0.5f, typeof(Rigidbody2D), typeof(GearBlade)).GetComponent<GearBlade>();
                // Markers tagged Position1 to Position4 mark the corners of a 0.8 by 2 area around
                // the blade; they go under the level, not the blade, so they don't follow its
                // transform.
                gear.position = new[] { (1.6f, -1f), (2.4f, -1f), (2.4f, 1f), (1.6f, 1f) }.Select((p, i) => At("Position" + (i + 1), t, p.Item1, y + p.Item2, "Position" + (i + 1), 0.2f).transform).ToArray();
                gear.speed = 90;
                gear.moveTowardsSpeed = 1;
                gear.rotate = true;
                break;
            case 3:
                var box = At<InfiniteBox>("InfiniteBox", t, 0, y, null, 0);
                box.speed = 1;
                box.initPosition = 2.6f;
                box.relocationPosition = 1.4f;
                box.movingLeft = true;
                // The pooled boxes sit at 1.5, 2 and 2.5 inside the InfiniteBox, which itself
                // stands at x 0.
                for (int i = 0; i < 3; i++) box.infiniteBoxPooler.Add(At("Box", box.transform, 1.5f + 0.5f * i, 0, "Obstacle", 0.3f));
                break;
            case 4:
                var lr = At<LeftRightAndRotate>("Spinner", t, 2, y);
                Set(lr, "speed", 1f);
                Set(lr, "rotateSpeed", 180f);
                break;
            case 5:
                var shm = At<SHMB_Behaviour>("Slider", t, 2, y);
                shm.speed = 1;
                shm.leftCeilValue = 1.4f;
                shm.rightCeilValue = 2.5f;
                break;
            case 6:
                var group = At("Kisser", t, 2.2f, y, null, 0).transform;
                At<JustRotate>("Rotor", group, 0, 0.8f, null, 0).speed = 60;
                // group.GetChild(0) is the rotor, the group's first child, so the arm goes under
                // it.
                At("Arm", group.GetChild(0), 0.5f, 0, "Obstacle");
                var kiss = At("Kiss", group, 0, 0, "Obstacle", 0.4f, typeof(JustRotate), typeof(TheKisser));
                kiss.GetComponent<JustRotate>().speed = 60;
                var kisser = kiss.GetComponent<TheKisser>();
                kisser.targetRot = new Vector3(0, 0, 90);
                kisser.travelLength = 0.6f;
                break;
            case 7:
                var trap = At<VenusTrapLeftToRight>("VenusTrap", t, 2.1f, y, null, 0);
                // Only the Trap child carries a box; the mouths are animators alone.
                trap.moveTrap = At<Animator>("Trap", trap.transform, 0, 0, "Obstacle", 0.5f);
                trap.leftMouth = At<Animator>("LeftMouth", trap.transform, -0.2f, 0, null, 0);
                trap.rightMouth = At<Animator>("RightMouth", trap.transform, 0.2f, 0, null, 0);
                break;
            case 8:
                var wave = At("Wave", t, 2.1f, y, "Obstacle", 0.6f, typeof(MeshFilter), typeof(WaveGen));
                // A 0.6 square quad made of two triangles.
                wave.GetComponent<MeshFilter>().sharedMesh = new Mesh
                {
                    name = "WaveMesh",
                    vertices = new[] { new Vector3(-.3f, -.3f, 0), new Vector3(.3f, -.3f, 0), new Vector3(.3f, .3f, 0), new Vector3(-.3f, .3f, 0) },
                    triangles = new[] { 0, 2, 1, 0, 3, 2 },
                };
                break;
            case 9:
                // The planet's star is the Sun marker 0.6 to its left, which has no collider.
                At<planetScript>("Planet", t, 2.6f, y).star = At("Sun", t, 2, y, null, 0);
                break;
            default:
                At("Swinger", t, 2.1f, y, "Obstacle", 0.5f, typeof(Animator), typeof(AnimSpeedReducer));
                break;
        }
    }

    // Bosses 4-6: the camera stops at s. The spider hangs above the view, right of the middle lane, and
    // SpiderClips brings it down to the crushers' height, over a blade; the special is on the left.
    static void SpiderSet(Transform t, float s)
    {
        // The 6 by 0.2 stopper trigger at s is what Boot's camera box meets.
        At("OffenceBullyCamStopper", t, 0, s, null, 0).AddComponent<BoxCollider2D>().Also(b => { b.isTrigger = true; b.size = new Vector2(6, 0.2f); });
        // The set's root is 10 below s, so with s = 10 it is at 0: the spider and the fast rotate
        // sit at 16, 6 above the stopper, the crushers at 11 to 11.5 and the lone blade at 7.
        var set = At<BullyOffenseUpgraded>("SpiderSet", t, 0, s - 10, null, 0);
        Transform r = set.transform;
        var spider = At("Spider", r, 1.2f, 16, null, 0.8f, typeof(Rigidbody2D), typeof(Animator), typeof(UnityArmatureComponent), typeof(SpiderSmasher));
        var killer = At<SpideyKiller>("SpiderWeb", spider.transform, 0, 1.2f, null, 0);
        killer.gameObject.AddComponent<Rigidbody2D>(); // a body of its own: the web's touches reach SpideyKiller only
        killer.gameObject.AddComponent<BoxCollider2D>().Also(b => { b.isTrigger = true; b.size = new Vector2(2, 1.5f); });
        var crushers = At<Animator>("Crushers", r, 0, 0, null, 0);
        var killers = new[] { (-2.2f, 11.5f), (2.4f, 11.5f), (2.4f, 11f) }.Select((p, i) => At("Crusher" + i, crushers.transform, p.Item1, p.Item2, "BullyComponent", 0.5f)).ToArray();
        At("Blade", r, 1.2f, 7, "BullyComponent");
        var rotate = At("FastRotate", r, 1.2f, 16, null, 0);
        At("Blade", rotate.transform, -1.2f, 0, "BullyComponent");
        At("Blade", rotate.transform, 1.2f, 0, "BullyComponent");
        // Two balloon bellies on the left, at 12 and 6.5, start with their colliders disabled.
        var bellies = new[] { 12f, 6.5f }.Select(y => At("BallonBelly", r, -1.5f, y, "BallonBelly").GetComponent<Collider2D>().Also(c => c.enabled = false)).ToArray();
        // SpiderClips gets the spider's animator, the crushers' animator and the web.
        var clips = r.gameObject.AddComponent<SpiderClips>();
        clips.spider = spider.GetComponent<Animator>();
        clips.crushers = crushers;
        clips.web = killer;
        spider.GetComponent<UnityArmatureComponent>().armatureName = "Spider";
        Set(spider.GetComponent<SpiderSmasher>(), "spideyKiller", killer);
        Set(spider.GetComponent<SpiderSmasher>(), "bullyOffenseUpgraded", set);
        Set(killer, "bullyOffenseUpgraded", set);
        Set(set, "specialPowerUp", At("SpecialPowerUp", r, -1.5f, 9));
        Set(set, "spiderAnim", spider.GetComponent<Animator>());
        Set(set, "otherAnim", crushers);
        Set(set, "fastRotate", rotate);
        Set(set, "ballonBellys", bellies);
        set.spiderBones = spider.GetComponent<UnityArmatureComponent>();
        Set(set, "spiderReposionedObj", spider);
        Set(set, "bullyKillersReposionedObj", killers);
        Set(set, "spiderPosIpad", new Vector3(1.2f, 15.5f, 0));
        Set(set, "spiderScaleIpad", Vector3.one * 0.85f);
        // The Ipad values put the killers at 0.9 of their positions, so (-2.2, 11.5) becomes
        // (-1.98, 10.35), all at 0.85 scale.
        Set(set, "bullyKillersPosIpad", killers.Select(k => k.transform.localPosition * 0.9f).ToArray());
        Set(set, "bullyKillersScaleIpad", killers.Select(k => Vector3.one * 0.85f).ToArray());
    }

    // The haptics sample: a ball dropped on a floor, a button per feedback, and a button that loads a scene.
    static void TapticSample()
    {
        Obj("Main Camera", null, typeof(Camera)).Also(c => { c.tag = "MainCamera"; c.transform.position = new Vector3(0, 1, -10); });
        Obj("Floor", null, typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(10, 1, 10);
        // The ball starts 3 up with a Rigidbody, above the 10 by 10 floor.
        var ball = Obj("SampleBall", null, typeof(SphereCollider), typeof(Rigidbody), typeof(AudioSource), typeof(SampleBall));
        ball.transform.position = new Vector3(0, 3, 0);
        ball.GetComponent<SampleBall>().se = Clip("se");
        var canvas = Ui("SampleCanvas", null, typeof(SampleUI));
        var ui = canvas.GetComponent<SampleUI>();
        for (int i = 0; i < 3; i++)
        {
            // k copies i on each pass; the loop has a single i, so handlers that captured it would
            // all see 3.
            int k = i;
            Btn("Notification" + i, canvas.transform, () => ui.OnNotificationClick(k));
            Btn("Impact" + i, canvas.transform, () => ui.OnImpactClick(k));
        }
        Btn("Selection", canvas.transform, ui.OnSelectionUpdate);
        Btn("Retry", canvas.transform, ball.GetComponent<SampleBall>().Retey);
        // The button gets no click action of its own; the SceneLoadButton added to it names Boot.
        Btn("SceneLoadButton", canvas.transform, null).gameObject.AddComponent<SceneLoadButton>().sceneName = "Boot";
    }

    /// <summary>
    /// Runs f on x and returns x, so setup such as a collider's size can happen inside an
    /// expression.
    /// </summary>
    static T Also<T>(this T x, Action<T> f) { f(x); return x; }
}
