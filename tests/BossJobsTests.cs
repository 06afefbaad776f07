/*
 * Drives the game end to end through GameHost for the later levels. Each test seeds a checkpoint
 * in the device prefs, boots, taps a level button and then moves a simulated finger while it
 * checks hazards, the spider bosses, finishing the game and the Mixpanel profile. Play must run
 * first in every test, because it sets the shared game field that Finger and Moved send commands
 * through. Time moves only through game.Command waits and the Host.Step calls in WaitFor, so every
 * assertion reads the scene as those steps left it.
 */
using System;
using System.IO;
using System.Linq;
using CloudOnce;
using mixpanel;
using UnityEngine;
using Xunit;

// From the example's scenes: hazards and freeze, the bosses, finishing the game, analytics in play.
public class BossJobsTests : World
{
    /// <summary>
    /// Set by Play and read by Finger and Moved, so those helpers would hit a null field if called
    /// before Play.
    /// </summary>
    GameHost game;

    /// <summary>
    /// These look up the singletons and the main camera on every access instead of caching them, so
    /// they keep working after scene loads replace the objects.
    /// </summary>
    static PlayerControllerUpgraded Player => PlayerControllerUpgraded.Instance;
    static BullyControllerUpgraded Bully => BullyControllerUpgraded.Instance;
    static PlayerPrefsController Prefs => PlayerPrefsController.Instance;
    static MoveCamUpgraded Cam => Camera.main.GetComponent<MoveCamUpgraded>();
    /// <summary>
    /// GameObject.Find returns null when nothing active has that name, so a missing object fails
    /// here with a null reference rather than an assertion.
    /// </summary>
    static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// Gives null for a key the profile never received, so asserting 0 tells an explicit zero apart
    /// from an absent key.
    /// </summary>
    static object Profile(string key) => Mixpanel.Profile.TryGetValue(key, out object v) ? v : null;

    // Boots with the checkpoint saved at `level` by an earlier run, taps that level's button and holds a finger above the pencil.
    GameHost Play(int level, string player = null)
    {
        // Level 1 is played with no checkpoint seeded; for higher levels the checkpoint is written
        // through a separately made controller before any host exists.
        if (level > 1) Make<PlayerPrefsController>().SaveCheckpointsToPrefs(level);
        if (player != null) PlayerPrefs.SetString("UserID", player); // signed in here before
        // Saving before the GameHost is built puts the seeded values in place for the game to read
        // when it boots.
        PlayerPrefs.Save();
        game = new GameHost(new GameHost.Options { Data = Path.Combine(Root, "device"), Cloud = Path.Combine(Root, "cloud"), Player = player });
        game.Start();
        // Six seconds covers boot to the menu, so the level button can be tapped; Tap returns
        // false when it cannot, which fails the assert.
        game.Command("wait 6");
        Assert.True(game.Tap("Level" + level + "Button"));
        // The first touch gives the pencil a finger to follow from the start; later Finger calls
        // move that finger.
        game.Command("touch 540 1700");
        return game;
    }

    // The finger on a world spot, as the screen shows it.
    void Finger(float x, float y)
    {
        // Converts through the main camera, which scrolls with the run, so the same world spot
        // gives different pixels later on; the int casts truncate toward zero.
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        game.Command($"touch {(int)p.x} {(int)p.y}");
    }

    void WaitFor(Func<bool> done, float seconds = 60)
    {
        // Takes one frame per step for at most seconds times 60 steps (3600 by default) and stops
        // as soon as done holds; the final assert turns a timeout into a failed test instead of a
        // hang.
        for (int i = 0; i < seconds * 60 && !done(); i++) Host.Step();
        Assert.True(done());
    }

    /// <summary>
    /// Gathers every transform expected to move in a level: scripted hazards found by component
    /// type, plus the objects held in each Repeators bag and each InfiniteBox pool.
    /// </summary>
    static Transform[] Movers(GameObject level) => level.GetComponentsInChildren<MonoBehaviour>()
        .Where(m => m is JustRotate || m is GearBlade || m is SHMB_Behaviour || m is planetScript || m is TheKisser).Select(m => m.transform)
        .Concat(level.GetComponentsInChildren<Repeators>().SelectMany(r => r.repeatorChildrenBag.Select(c => c.RepeatorChild.transform)))
        .Concat(level.GetComponentsInChildren<InfiniteBox>().SelectMany(b => b.infiniteBoxPooler.Select(g => g.transform))).ToArray();

    // Which of the movers changed place or turn over half a second.
    bool[] Moved(Transform[] ts)
    {
        // Compares the values as formatted text, so only a change that shows in the formatted
        // position or angles counts as a move.
        string[] Snap() => ts.Select(t => "" + t.position + t.rotation.eulerAngles).ToArray();
        string[] a = Snap();
        game.Command("wait 0.5");
        // Pairs each before snapshot with its after snapshot; true means that mover changed within
        // the half second.
        return a.Zip(Snap(), (x, y) => x != y).ToArray();
    }

    [Fact]
    public void HazardsMoveInARunEaseToAStopUnderATakenFreezeAndAPowerUpIsPlacedAtRandom()
    {
        using var g = Play(8);
        var movers = Movers(GameObject.Find("Level8"));
        var swinger = Named<Animator>("Swinger");
        // Requires at least eight movers, so the all-moved and none-moved checks that follow cover
        // a real set.
        Assert.True(movers.Length >= 8);
        game.Command("wait 1");
        Assert.All(Moved(movers), Assert.True);
        var boxes = GameObject.Find("Level8").GetComponentsInChildren<InfiniteBox>();
        // Host.Step runs in the loop increment, so the speed check against the private initSpeed,
        // read through Get, holds on two consecutive frames.
        for (int i = 0; i < 2; i++, Host.Step()) Assert.All(boxes, b => Assert.Equal(Get<float>(b, "initSpeed"), b.speed)); // full speed until a freeze
        // The pencil must take a freeze within six seconds, and the trap animator's Move flag must
        // then be set.
        WaitFor(() => Player.freezeOn, 6);
        Assert.True(Named<Animator>("Trap").GetBool("Move"));
        // Two seconds into the freeze, the easing must be over: no mover changes and the swinger's
        // animator speed is 0.
        game.Command("wait 2");
        Assert.All(Moved(movers), Assert.False);
        Assert.Equal(0f, swinger.speed);
        // Once the freeze ends, the movers move again, the swinger's speed is back to 1 and the
        // rotator's speed is 90.
        WaitFor(() => !Player.freezeOn, 12);
        game.Command("wait 1");
        Assert.All(Moved(movers), Assert.True);
        Assert.Equal(1f, swinger.speed);
        Assert.Equal(90f, GameObject.Find("Rotator").GetComponent<JustRotate>().speed);

        WaitFor(() => Host.LoadedScenes.Contains("Level9"), 10);
        game.Command("wait 1");
        // The first MeshFilter's vertices are joined as text and compared 0.2 seconds apart, so
        // the mesh data itself must change, not just the transform.
        var wave = GameObject.Find("Level9").GetComponentsInChildren<MeshFilter>()[0].mesh;
        string v = string.Join(",", wave.vertices);
        game.Command("wait 0.2");
        Assert.NotEqual(v, string.Join(",", wave.vertices));

        WaitFor(() => Host.LoadedScenes.Contains("Level11"), 40);
        // Math.Abs lets the power-up pass at x +1.6 or -1.6 (to three decimals), which checks the
        // random side without fixing a seed; y must be 10.
        Vector3 sheild = GameObject.Find("Level11").GetComponentsInChildren<PowerUpsRandom>()[0].transform.localPosition;
        Assert.Equal(1.6f, Math.Abs(sheild.x), 3);
        Assert.Equal(10f, sheild.y, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BossesOneToThreeComeInOnTheirLevelAndGoOutOnTheNext()
    {
        using var g = Play(5);
        // boss1 is a private field of the bully controller read by reflection, and its transform
        // is kept so it can still be checked after the object is deactivated.
        var boss1 = Get<GameObject>(Bully, "boss1").transform;
        game.Command("wait 3");
        Assert.Equal(BullyControllerUpgraded.BOSS.BOSS_1, Bully.currBoss);
        // Three seconds into level 5 the first boss is active and has moved right of x -4, the
        // position it returns to once hidden.
        Assert.True(boss1.gameObject.activeSelf && boss1.localPosition.x > -4f);
        // Reaching level 6 puts the bully in its end state; four seconds later boss1 is inactive,
        // back at x -4, and the player is no longer bullied.
        WaitFor(() => UIControllerUpgraded.Instance.currentLevelValue == 6);
        Assert.Equal(BullyControllerUpgraded.State.end, Bully.currState);
        game.Command("wait 4");
        Assert.False(boss1.gameObject.activeSelf);
        Assert.Equal(-4f, boss1.localPosition.x);
        Assert.False(Bully.isBullied);

        // Bosses 2 and 3 are judged by one named sprite's alpha: above 0.4 three seconds after
        // their level starts, and exactly 0 four seconds into the next level. The boss must then
        // be back to normal.
        foreach (var (level, name, render) in new[] { (10, "boss2", "Boss2Dark"), (15, "boss3", "Boss3") })
        {
            WaitFor(() => UIControllerUpgraded.Instance.currentLevelValue == level, 80);
            var boss = Get<GameObject>(Bully, name);
            var sprite = boss.GetComponentsInChildren<SpriteRenderer>().Single(r => r.name == render);
            game.Command("wait 3");
            Assert.True(boss.activeSelf && sprite.color.a > 0.4f, name + " in");
            WaitFor(() => UIControllerUpgraded.Instance.currentLevelValue == level + 1);
            game.Command("wait 4");
            Assert.False(boss.activeSelf, name + " out");
            Assert.Equal(0f, sprite.color.a);
            Assert.Equal(BullyControllerUpgraded.BOSS.normal, Bully.currBoss);
        }
        // The player must have lives left after the whole run from level 5 to 16.
        Assert.True(Player.playerLife > 0);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Looked up on every use, so it follows the spider of whichever spider level is loaded.
    /// </summary>
    static Transform Spider => GameObject.Find("Spider").transform;

    // Runs to the camera stopper, where the offence starts the spider's clip; the spider is still above the view.
    Animator ToTheSpider()
    {
        // The camera stops and a boss other than normal is set when the run reaches the stopper.
        WaitFor(() => !Cam.moveCam && Bully.currBoss != BullyControllerUpgraded.BOSS.normal, 15);
        var spider = Named<Animator>("Spider");
        game.Command("wait 0.5");
        Assert.Contains("Start", spider.Triggers);
        // Assert.False on a non-null check means the stopper object can no longer be found by
        // then.
        Assert.False(GameObject.Find("OffenceBullyCamStopper") != null);
        return spider;
    }

    void TakeTheSpecial()
    {
        // The finger goes to world point -1.5, 9; a second later no SpecialPowerUp object may
        // exist, which is how taking it is confirmed.
        Finger(-1.5f, 9f);
        game.Command("wait 1");
        Assert.True(GameObject.Find("SpecialPowerUp") == null);
    }

    void SpiderGoneCameraOn()
    {
        // The spider's DragonBones armature must have played death last.
        Assert.Equal("death", Spider.GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationState.name);
        float y = Camera.main.transform.position.y;
        game.Command("wait 1");
        // The camera resumes and climbs more than 1.5 units in one second, the boss resets to
        // normal, and five lives mean the fight cost none.
        Assert.True(Cam.moveCam && Camera.main.transform.position.y > y + 1.5f);
        Assert.Equal(BullyControllerUpgraded.BOSS.normal, Bully.currBoss);
        Assert.Equal(5, Player.playerLife);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Spider20_TheSpecialFreezesTheSpiderWhileDownAndTheCrushersKillIt()
    {
        using var g = Play(20);
        var spider = ToTheSpider();
        Assert.Contains("Start", Named<Animator>("Crushers").Triggers);
        // Exact float equality with 11.5, so a spider that stops slightly off that value makes
        // this wait time out.
        WaitFor(() => Spider.localPosition.y == 11.5f, 5);
        game.Command("wait 0.5");
        Assert.Equal(-2.2f, GameObject.Find("Crusher0").transform.localPosition.x, 3); // drawn back while the game holds Reset
        Assert.False(Bully.isSpideyDead);
        TakeTheSpecial();
        // Taking the special while the spider is down sets its animator speed to 0, and it dies
        // where it stopped.
        Assert.Equal(0f, spider.speed);
        WaitFor(() => Bully.isSpideyDead, 3);
        Assert.Equal(11.5f, Spider.localPosition.y);
        SpiderGoneCameraOn();
    }

    [Fact]
    public void Spider25_TheSpecialLetsThePencilCutTheWebAndTheSpiderFallsToItsDeath()
    {
        using var g = Play(25);
        var spider = ToTheSpider();
        TakeTheSpecial();
        // The offence becomes erasable once the special is taken, so the pencil can cut the web.
        Assert.True(Spider.parent.GetComponent<BullyOffenseUpgraded>().isErasable);
        Finger(0f, 13.5f); // the web comes down past the pencil
        WaitFor(() => spider.Triggers.Contains("WebCut"), 4);
        WaitFor(() => Bully.isSpideyDead, 2);
        // Below y 8 shows the spider fell after the cut.
        Assert.True(Spider.localPosition.y < 8f);
        SpiderGoneCameraOn();
    }

    [Fact]
    public void ASpecialTakenLateStillLastsSevenSecondsFromItsTake()
    {
        using var g = Play(30);
        var spin = GameObject.Find("FastRotate").transform;
        ToTheSpider();
        // The special is taken four seconds after reaching the spider, so this test tells timing
        // from the take apart from timing from the spider's arrival.
        game.Command("wait 4");
        TakeTheSpecial();
        Finger(0f, 6f); // away, so the special is not taken again when it comes back
        float turn = spin.rotation.eulerAngles.z;
        game.Command("wait 5");
        // FastRotate holds its z angle and the power-up stays absent for five seconds; 2.5 seconds
        // later, 7.5 after the take, the power-up is back and the spin moves again.
        Assert.Equal(turn, spin.rotation.eulerAngles.z);
        Assert.True(GameObject.Find("SpecialPowerUp") == null);
        game.Command("wait 2.5");
        Assert.True(GameObject.Find("SpecialPowerUp") != null);
        Assert.NotEqual(turn, spin.rotation.eulerAngles.z);
    }

    // Each boss's rule for a pencil the spider comes down on: killable (20), always (25), no balloon belly (30).
    [Theory]
    [InlineData(20)]
    [InlineData(25)]
    [InlineData(30)]
    public void WithoutTheSpecialTheSpiderKillsAPencilUnderIt(int level)
    {
        using var g = Play(level);
        ToTheSpider();
        // The pencil is placed under the spider at y 13.5 and then lowered to 11, and death is
        // detected by the player's collider being disabled.
        Finger(1.2f, 13.5f);
        game.Command("wait 0.3");
        Finger(1.2f, 11f);
        WaitFor(() => !Player.GetComponent<Collider2D>().enabled, 6); // dying
        Assert.True(Spider.localPosition.y < 12f);
        Assert.False(Bully.isSpideyDead);
        game.Command("wait 4");
        // The death counts once in lifetime deaths, the boss resets, the camera returns to y 0 and
        // the level scene is unloaded. The profile's NOT_Dead_ key for that level reads 1.
        Assert.Equal(1, Prefs.GetLifetimeDeathsFromPrefs());
        Assert.Equal(BullyControllerUpgraded.BOSS.normal, Bully.currBoss);
        Assert.Equal(0f, Camera.main.transform.position.y);
        Assert.DoesNotContain("Level" + level, Host.LoadedScenes);
        Assert.Equal(1, Profile("NOT_Dead_" + level));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Spider30_TheSpecialStopsTheSpinABalloonBellyKillsTheSpiderAndTheGameCompletes()
    {
        using var g = Play(30, "p1");
        var spin = GameObject.Find("FastRotate").transform;
        // Before the special, FastRotate's z angle changes within 0.1 seconds.
        float turn = spin.rotation.eulerAngles.z;
        game.Command("wait 0.1");
        Assert.NotEqual(turn, spin.rotation.eulerAngles.z);
        ToTheSpider();
        TakeTheSpecial();
        // After the special the angle stays fixed for half a second.
        turn = spin.rotation.eulerAngles.z;
        game.Command("wait 0.5");
        Assert.Equal(turn, spin.rotation.eulerAngles.z);
        // The finger at -1.5, 12 must switch the balloon belly on.
        Finger(-1.5f, 12f);
        game.Command("wait 0.5");
        Assert.True(Player.ballonBellyOn);
        // With the belly on, the pencil at 13.5 kills the spider and all five lives remain.
        Finger(0f, 13.5f);
        WaitFor(() => Bully.isSpideyDead, 4);
        Assert.Equal(5, Player.playerLife);

        // Waits until no object named AllLevelCompleted can be found.
        WaitFor(() => GameObject.Find("AllLevelCompleted") == null, 20);
        game.Command("wait 3");
        // The checkpoint stays at 29 while local progress reaches 30, and the completion
        // achievement is unlocked.
        Assert.Equal(29, Prefs.GetCheckpointsFromPrefs());
        Assert.Equal(30, Prefs.GetLocalProgressIntFromPrefs());
        Assert.True(Achievements.CompleteGame.IsUnlocked);
        var canvas = Named<Animator>("GameCanvas");
        Assert.False(canvas.GetBool("IsDead"));
        Assert.True(UIControllerUpgraded.Instance.powerupAnimator.GetBool("Star"));
        // The game is not left paused, and the level scene is unloaded before the home button
        // returns to Menu2.0.
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Level30", Host.LoadedScenes);
        Assert.True(game.Tap("CompleteHomeButton"));
        game.Command("wait 3");
        Assert.Contains("Menu2.0", Host.LoadedScenes);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void QuittingARunSendsItsLevelRecordsPencilUseAndPlayTimeOnce()
    {
        using var g = Play(1);
        // Twelve seconds of play from level 1 reaches level 2, so each level's play count is 1 and
        // the max level is 2 when the run is quit.
        game.Command("wait 12");
        game.Command("lift");
        game.Command("wait 1.5");
        Assert.True(game.Tap("PauseHomeButton"));
        game.Command("wait 3");
        Assert.Equal(1, Profile("NOT_Played_1"));
        Assert.Equal(1, Profile("NOT_Played_2"));
        Assert.Equal(0, Profile("NOT_Dead_1"));
        Assert.Equal(1, Profile("Games Played"));
        Assert.Equal(1, Profile("White_Pencil_Use_Count"));
        Assert.Equal(2, Profile("Current Max Level"));
        // Single requires exactly one play-time event, so quitting sends it once.
        var played = Mixpanel.Events.Single(e => e.Name == "Game Play time");
        // The duration must fall between 12 and 15 seconds, covering the twelve-second run and the
        // wait before quitting.
        Assert.InRange((double)played.Properties["$duration"], 12, 15);

        Assert.True(game.Tap("Level1Button"));
        game.Command("wait 2");
        Assert.True(game.Tap("PauseHomeButton"));
        game.Command("wait 3");
        // A second short run raises level 1's count and the pencil use to 2, leaves level 2 at 1
        // and adds a second play-time event, so the counters add up across runs.
        Assert.Equal(2, Profile("NOT_Played_1"));
        Assert.Equal(1, Profile("NOT_Played_2"));
        Assert.Equal(2, Profile("White_Pencil_Use_Count"));
        Assert.Equal(2, Mixpanel.Events.Count(e => e.Name == "Game Play time"));
        Assert.Empty(Host.Errors);
    }
}
