/*
 * Runs three end-to-end scenarios through GameHost: the tutorial from the menu's Play button, a
 * level 1 run that streams level scenes upward, and the haptics sample scene booted directly. Game
 * builds a host over the same device and cloud folders the other tests use, with the boot scene as
 * an option, and each test owns its host in a using block.
 */
using System;
using System.IO;
using System.Linq;
using CloudOnce;
using DragonBones;
using UnityEngine;
using Xunit;

// From the example's scenes: the tutorial, playing a level, the haptics sample.
public class PlayJobsTests : World
{
    GameHost Game(string player = null, string scene = "Boot") => new GameHost(new GameHost.Options
    {
        Data = Path.Combine(Root, "device"), Cloud = Path.Combine(Root, "cloud"), Player = player, Scene = scene,
    });

    /// <summary>
    /// Finds the controller in the loaded scenes on every access rather than through a cached
    /// instance.
    /// </summary>
    static PlayerPrefsController Prefs => UnityEngine.Object.FindObjectOfType<PlayerPrefsController>();

    [Fact]
    public void TutorialStagesFollowTheHeightAndOnlyTheFirstCompletionBanksGems()
    {
        using var game = Game("p1");
        game.Start();
        game.Command("wait 6");
        Assert.True(game.Tap("PlayButton"));
        game.Command("touch 540 1700");
        var tutorial = GameObject.Find("Tutorial Controller").GetComponent<TutorialController>();
        // Ten seconds in, the tutorial is at TeachObstacles and shows its health text.
        game.Command("wait 10");
        Assert.Equal(TutorialController.TutorialSection.TeachObstacles, tutorial.currSelection);
        Assert.True(GameObject.Find("HealthTeachText") != null);
        game.Command("wait 40");
        var ui = UIControllerUpgraded.Instance;
        // Once the tutorial scene is gone, the gems earned are saved, the tutorial flag is 1 and
        // the achievement is unlocked.
        Assert.DoesNotContain("Tutorial", UnityEngine.Host.LoadedScenes);
        Assert.True(ui.gems > 0);
        Assert.Equal(ui.gems, Prefs.GetAssignmentsFromPrefs());
        Assert.Equal(1, Prefs.GettutorialIntFromPrefs());
        Assert.True(Achievements.TutorialCompleted.IsUnlocked);

        // A second tutorial run from the menu must leave both shown and saved gems unchanged.
        int gems = ui.gems;
        game.Command("lift");
        Assert.True(game.Tap("CompleteHomeButton"));
        game.Command("wait 3");
        Assert.True(game.Tap("TutorialButton"));
        game.Command("touch 540 1700");
        game.Command("wait 50");
        Assert.DoesNotContain("Tutorial", UnityEngine.Host.LoadedScenes);
        Assert.Equal(gems, ui.gems);
        Assert.Equal(gems, Prefs.GetAssignmentsFromPrefs());
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void PlayingALevelSteersTheArmatureUpAndStreamsLevelsWithCheckpoints()
    {
        using var game = Game("new player"); // signed in for the first time, with no cloud save yet
        game.Start();
        game.Command("wait 6");
        Assert.True(game.Tap("Level1Button"));
        // A touch at x 810, right of the starting touch, pulls the pencil past world x 1 within
        // 1.5 seconds. Lightning is skipped because it is a second armature on the player.
        game.Command("touch 810 1700");
        game.Command("wait 1.5");
        var player = PlayerControllerUpgraded.Instance;
        var armature = player.GetComponentsInChildren<UnityArmatureComponent>().Single(a => a.name != "Lightning");
        Assert.Equal("Pencil0", armature.armatureName);
        Assert.Equal("mainanim", armature.animation.lastAnimationState.name);
        Assert.True(player.transform.position.x > 1f);
        game.Command("touch 540 1700");
        game.Command("wait 8");
        Assert.True(Camera.main.transform.position.y > 15f);
        // Levels load one ahead: after 8 seconds Level1 and Level2 are loaded with Level2 at y 20.
        // Ten seconds later Level1 has been unloaded and Level3 added, while the checkpoint and
        // the progress both reach 2.
        Assert.Equal(new[] { "Boot", "Level1", "Level2" }, UnityEngine.Host.LoadedScenes);
        Assert.Equal(20f, GameObject.Find("Level2").transform.position.y);
        Assert.Equal(1, Prefs.GetLocalProgressIntFromPrefs());
        game.Command("wait 10");
        Assert.Equal(new[] { "Boot", "Level2", "Level3" }, UnityEngine.Host.LoadedScenes);
        Assert.Equal(3, UIControllerUpgraded.Instance.currentLevelValue);
        Assert.Equal(2, Prefs.GetCheckpointsFromPrefs());
        Assert.Equal(2, Prefs.GetLocalProgressIntFromPrefs());
        Assert.Equal(5, player.playerLife);
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void HapticsSampleHitStrengthButtonsAndSceneButton()
    {
        using var game = Game(scene: "TapticSample");
        // Console output is captured to read the haptic calls, and the finally block restores it
        // even when an assert fails.
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            game.Start();
            var ball = GameObject.Find("SampleBall");
            game.Command("wait 1.5");
            // The ball's first drop gives a one-shot volume of at least 5. Placed at y 1.1, its
            // short drop gives under 2, so the volume follows the strength of the hit.
            float hard = ball.GetComponent<AudioSource>().LastOneShotVolume;
            ball.transform.position = new Vector3(0, 1.1f, 0);
            game.Command("wait 1");
            float soft = ball.GetComponent<AudioSource>().LastOneShotVolume;
            Assert.True(hard >= 5f, "heavy: " + hard);
            Assert.True(soft < 2f, "light: " + soft);
            foreach (string b in new[] { "Notification0", "Notification1", "Notification2", "Impact0", "Impact1", "Impact2", "Selection" })
                Assert.True(game.Tap(b));
            string shown = log.ToString();
            // Only some of the tapped buttons' lines are checked in the captured output.
            foreach (string line in new[] { "notification 0", "notification 2", "impact 1", "selection" }) Assert.Contains(line, shown);
            Assert.True(game.Tap("SceneLoadButton"));
            game.Command("wait 0.1");
            // The scene button leaves only Boot loaded.
            Assert.Equal(new[] { "Boot" }, UnityEngine.Host.LoadedScenes);
            Assert.Empty(UnityEngine.Host.Errors);
        }
        finally { Console.SetOut(console); }
    }
}
