/*
 * Exercises the game's service components (achievements, cloud save, analytics, the bat server
 * client and the time fetcher) inside a simulated host. Each test builds a scene with Boot or
 * Scene and Make, and may start a local GameServer. It then advances the host with Host.Step or
 * Host.Run and checks the Mixpanel profile, the cloud variables, the server's records and the
 * components' flags. Shared statics such as CloudHost.PlayerId and Host.Offline are set before the
 * scene is built. Most tests end by requiring Host.Errors to be empty, so any logged error fails
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CloudOnce;
using mixpanel;
using UnityEngine;
using Xunit;

public class ServiceTests : World
{
    /// <summary>
    /// ServerUnix is this instant in seconds since the Unix epoch. Both BatServer.GetDateTime and
    /// TimeFetcher.GetDateTime must return exactly this value once they have read the server's
    /// clock.
    /// </summary>
    static readonly DateTime ServerNow = new DateTime(2024, 3, 17, 7, 8, 9, DateTimeKind.Utc);
    static readonly double ServerUnix = (ServerNow - DateTime.UnixEpoch).TotalSeconds;

    /// <summary>
    /// Makes the four controllers before BatServer inside one scene. A null baseUrl leaves
    /// BatServer's own base_url unchanged. The returned reference is assigned inside the callback,
    /// so it is only set once Scene has run it.
    /// </summary>
    static BatServer Boot(string baseUrl)
    {
        BatServer bat = null;
        Scene(() =>
        {
            Make<PlayerPrefsController>();
            Make<CloudOnceController>();
            Make<MixPanelManager>();
            Make<AchievementController>();
            bat = Make<BatServer>();
            if (baseUrl != null) Set(bat, "base_url", baseUrl);
        });
        return bat;
    }

    /// <summary>
    /// Reads a private static delegate field by name and invokes it with no arguments, firing the
    /// event as its owning class would. The null-conditional makes a field with no subscribers a
    /// no-op.
    /// </summary>
    static void Raise(Type type, string evt) =>
        ((Delegate)type.GetField(evt, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.DynamicInvoke();

    /// <summary>
    /// Returns null for a missing key, so tests can tell a property that was never sent from one
    /// sent as 0.
    /// </summary>
    static object Profile(string key) => Mixpanel.Profile.TryGetValue(key, out object v) ? v : null;

    [Fact]
    public void AchievementUnlocksOnceAndCountsOnce()
    {
        CloudHost.PlayerId = "ada";
        using var server = GameServer.GameServer.Start();
        Boot(server.Url + "/api/");
        // Three host steps let sign-in finish before any achievement or score call.
        Host.Step(3);
        Assert.True(Cloud.IsSignedIn);

        AchievementController.Instance.Achievement1Unlock();
        Assert.True(Achievements.TutorialCompleted.IsUnlocked);
        Assert.Equal(1, Profile("Achievements Unlocked"));
        // A repeat unlock must leave the unlocked count at 1.
        AchievementController.Instance.Achievement1Unlock();
        Assert.Equal(1, Profile("Achievements Unlocked"));

        // Checkpoint 3 is level 15 only; pencil count 3 is no achievement, 4 is all pencils.
        AchievementController.Instance.Achievement2Unlock(3);
        Assert.True(Achievements.ReachLevel15.IsUnlocked);
        Assert.False(Achievements.ReachLevel5.IsUnlocked);
        AchievementController.Instance.Achievement4Unlock(3);
        // The count is 2 because pencil count 3 adds nothing; only ReachLevel15 joined
        // TutorialCompleted.
        Assert.Equal(2, Profile("Achievements Unlocked"));
        AchievementController.Instance.Achievement4Unlock(4);
        Assert.True(Achievements.BuyAllPencils.IsUnlocked);
        Assert.Equal(3, Profile("Achievements Unlocked"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HighScoreGoesToCloudAndLeaderboardKeepsTheBest()
    {
        CloudHost.PlayerId = "ada";
        using var server = GameServer.GameServer.Start();
        Boot(server.Url + "/api/");
        Host.Step(3);

        // 99.7 becomes 99, truncated rather than rounded. That value lands in the cloud variable,
        // the leaderboard and ada.json under CloudHost.Folder.
        CloudOnceController.Instance.SetHighScore(99.7f);
        Assert.Equal(99, CloudVariables.Highscore);
        Assert.Equal(99, Leaderboards.HighScore.BestScore);
        Assert.Contains("\"Highscore\": 99", System.IO.File.ReadAllText(System.IO.Path.Combine(CloudHost.Folder, "ada.json")));
        // A lower score leaves the leaderboard best at 99.
        CloudOnceController.Instance.SetHighScore(50f);
        Assert.Equal(99, Leaderboards.HighScore.BestScore);
    }

    [Fact]
    public void LevelRecordsAreSentOnDeathOrQuitThenStartFresh()
    {
        MixPanelManager mix = null;
        Scene(() => mix = Make<MixPanelManager>());
        mix.StartGamePlayTime();
        // Record index 4 is reported under level 5 and index 0 under level 1, so keys use index +
        // 1.
        mix.analyitcsLevelRecords[4].NOTPlayerPlayed = 2;
        mix.analyitcsLevelRecords[4].NOTPlayerDied = 1;
        mix.analyitcsLevelRecords[0].NOTPlayerGotHit = 3;
        // Two simulated seconds pass, so the "Game Play time" duration must fall between 1.9 and
        // 2.1.
        Host.Run(2);

        Raise(typeof(PlayerControllerUpgraded), "playerDeathEvent");
        Assert.Equal(2, Profile("NOT_Played_5"));
        Assert.Equal(1, Profile("NOT_Dead_5"));
        Assert.Equal(3, Profile("NOT_Lost Life_1"));
        // Levels never touched are still sent, as 0, across all 30 records.
        Assert.Equal(0, Profile("NOT_Played_30"));
        Assert.Equal(30, mix.analyitcsLevelRecords.Count);
        // Sending resets every counter, so the next send only adds new activity.
        Assert.All(mix.analyitcsLevelRecords, r => Assert.Equal(0, r.NOTPlayerPlayed + r.NOTPlayerDied + r.NOTPlayerGotHit));
        var played = Mixpanel.Events.Single(e => e.Name == "Game Play time");
        Assert.InRange((double)played.Properties["$duration"], 1.9, 2.1);

        mix.analyitcsLevelRecords[4].NOTPlayerPlayed = 1;
        Raise(typeof(UIControllerUpgraded), "quitGameToMainMenuEvent");
        // The profile accumulates: 2 earlier plus 1 new gives 3. The death count stays 1 because
        // its reset counter added 0.
        Assert.Equal(3, Profile("NOT_Played_5"));
        Assert.Equal(1, Profile("NOT_Dead_5"));

        // Quitting the application sends "Total game time", which covers the same two seconds.
        Application.Quit();
        var total = Mixpanel.Events.Single(e => e.Name == "Total game time");
        Assert.InRange((double)total.Properties["$duration"], 1.9, 2.1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ScreenTimesAddWholeSecondsPerScreen()
    {
        MixPanelManager mix = null;
        Scene(() => mix = Make<MixPanelManager>());
        // Each call adds only whole seconds: 12 + 0 + 3 = 15. Summing first would give 17.
        mix.SetScreenTime(2, 12.9f);
        mix.SetScreenTime(2, 0.9f);
        mix.SetScreenTime(2, 3.5f);
        mix.SetScreenTime(9, 5f);
        Assert.Equal(15, Profile("Time Spent in Checkpoint Menu"));
        Assert.Null(Profile("Time Spent in Main Menu"));
        // Screen 9 adds no profile entry, so only the screen 2 key exists.
        Assert.Single(Mixpanel.Profile);
    }

    [Fact]
    public void PushTokenRegistersUpdatesFirebaseIdAndReadsServerTime()
    {
        CloudHost.PlayerId = "ada";
        using var server = GameServer.GameServer.Start();
        server.Clock = () => ServerNow;
        BatServer bat = Boot(server.Url + "/api/");
        Host.Step(10);

        // Registration makes exactly one device, keyed by the authorization token. That token is
        // then kept in player prefs, the cloud variable and ada.json.
        string token = Assert.Single(server.Devices.Keys);
        Assert.Equal("ada", server.Devices[token]["play_store_id"]);
        string firebaseId = server.Devices[token]["firebase_id"];
        Assert.False(string.IsNullOrEmpty(firebaseId));
        Assert.Equal(firebaseId, server.FirebaseIds[token]);
        Assert.Equal(token, PlayerPrefsController.Instance.GetAuthorizationToken());
        Assert.Equal(token, CloudVariables.AuthoriseToken);
        Assert.Contains(token, System.IO.File.ReadAllText(System.IO.Path.Combine(CloudHost.Folder, "ada.json")));
        Assert.True(bat.isConnectedToServer);
        // The server's time must be read exactly.
        Assert.Equal(ServerUnix, bat.GetDateTime());

        // A saved token skips registration and only updates the firebase id.
        bat.StartCoroutine(bat.StartBatServer());
        Host.Step(10);
        // Rerunning with a saved token must not register a second device.
        Assert.Single(server.Devices);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OfflineOrFailingServerLeavesTheGameUnconnected()
    {
        // Disposing at once leaves a URL that nothing answers.
        var server = GameServer.GameServer.Start();
        server.Dispose();
        BatServer bat = Boot(server.Url + "/api/");
        Host.Step(10);
        // A failed registration leaves the literal string "null" as the saved token.
        Assert.Equal("null", PlayerPrefsController.Instance.GetAuthorizationToken());
        Assert.False(bat.isConnectedToServer);

        // Connected before, the server's time now fails: the old time is not taken as current.
        bat.isConnectedToServer = true;
        // GetTime against the dead server must clear the connected flag.
        bat.StartCoroutine(bat.GetTime());
        Host.Step(10);
        Assert.False(bat.isConnectedToServer);

        // Offline start clears the connection and still sets cloudOnceValuesReceivedCheck to true.
        Host.Offline = true;
        bat.isConnectedToServer = true;
        bat.cloudOnceValuesReceivedCheck = false;
        bat.StartCoroutine(bat.StartBatServer());
        Host.Step(2);
        Assert.False(bat.isConnectedToServer);
        Assert.True(bat.cloudOnceValuesReceivedCheck);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PushMessagePayloadCountsNotificationClick()
    {
        Host.Offline = true;
        Boot(null);
        Host.Step(2);
        // The payload is a JSON string inside the "message" entry. Payload 3 raises its click
        // count to 1.
        Firebase.Messaging.FirebaseMessaging.Deliver(new Dictionary<string, string> { ["message"] = "{\"payload\": \"3\"}" });
        Host.Step(2);
        Assert.Equal(1, Profile("Notification 3 Click Count"));
        Firebase.Messaging.FirebaseMessaging.Deliver(new Dictionary<string, string> { ["message"] = "{\"payload\": \"7\"}" });
        Host.Step(2);
        // Payload 7 adds no notification key at all.
        Assert.DoesNotContain(Mixpanel.Profile.Keys, k => k.StartsWith("Notification 7"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TimeFetcherReadsDataPhpAndReportsFailures()
    {
        using var server = GameServer.GameServer.Start();
        server.Clock = () => ServerNow;
        TimeFetcher fetcher = null;
        // _url is set inside the scene, before any fetch runs.
        Scene(() => { fetcher = Make<TimeFetcher>(); Set(fetcher, "_url", server.Url + "/game/missing.php"); });

        fetcher.GetCurrentTime();
        Host.Step(3);
        // A missing page leaves both flags false.
        Assert.False(fetcher.isTimeReceived);
        Assert.False(fetcher.dateTimeCheckFromServer);

        Set(fetcher, "_url", server.Url + "/game/data.php");
        fetcher.GetCurrentTime();
        Host.Step(3);
        Assert.True(fetcher.isTimeReceived);
        Assert.True(fetcher.dateTimeCheckFromServer);
        Assert.Equal(ServerUnix, fetcher.GetDateTime());

        // A later failure is not read as the old time.
        Set(fetcher, "_url", server.Url + "/game/missing.php");
        fetcher.GetCurrentTime();
        Host.Step(3);
        // After a success, a failure must clear isTimeReceived again.
        Assert.False(fetcher.isTimeReceived);

        Host.Offline = true;
        fetcher.GetCurrentTime();
        Host.Step(2);
        Assert.False(fetcher.isTimeReceived);
        // Offline fetching still sets cloudOnceValuesReceivedCheck.
        Assert.True(fetcher.cloudOnceValuesReceivedCheck);
        Assert.Empty(Host.Errors);
    }
}
