/*
 * Each test builds its own GameHost over "device" and "cloud" folders under Root, starts it, and
 * drives it with text commands such as touch, lift, wait, push, link, pause and resume. After the
 * commands it checks the loaded scenes, the cloud sign-in, the analytics profile and events, and
 * singletons the game exposes. Timings are tested by advancing time with wait commands and
 * asserting state just before and just after a threshold. Most tests end by asserting that
 * UnityEngine.Host recorded no errors. Every host is held in a using declaration, so it is
 * disposed when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using CloudOnce;
using mixpanel;
using UnityEngine;
using Xunit;

// The start's jobs, driven through the example's Boot scene as a player would.
public class BootJobsTests : World
{
    /// <summary>
    /// A null player leaves the cloud signed out, and the profile name then starts with "Offline
    /// User _"; a name such as "ada" signs in and becomes the profile's $name, as the first two
    /// tests assert.
    /// </summary>
    GameHost Start(string player = null)
    {
        var host = new GameHost(new GameHost.Options { Data = Path.Combine(Root, "device"), Cloud = Path.Combine(Root, "cloud"), Player = player });
        host.Start();
        return host;
    }

    static bool Loaded(string scene) => UnityEngine.Host.LoadedScenes.Contains(scene);

    /// <summary>
    /// Console.Out is swapped for a StringWriter while act runs and is restored in finally, even if
    /// act throws; the text printed meanwhile is returned. The full name System.Console is needed
    /// because inside this method the bare name Console means the method itself.
    /// </summary>
    static string Console(Action act)
    {
        var was = System.Console.Out;
        var o = new StringWriter();
        System.Console.SetOut(o);
        try { act(); } finally { System.Console.SetOut(was); }
        return o.ToString();
    }

    [Fact]
    public void SplashWaitsItsVideo_LoaderThenMenu_LoaderLeavesASecondAfterTheMenuIsReady()
    {
        using var host = Start();
        // On a first run this tap does not skip the splash: at 2.8 s the loading screen is still
        // absent, and by 3.1 s it and Menu2.0 are loaded.
        host.Command("touch 500 500");
        host.Command("lift");
        host.Command("wait 2.8");
        Assert.False(Loaded("LoadingScreen"));
        host.Command("wait 0.3");
        Assert.True(Loaded("LoadingScreen") && Loaded("Menu2.0"));
        Assert.False(Cloud.IsSignedIn);
        Assert.StartsWith("Offline User _", (string)Mixpanel.Profile["$name"]);
        Assert.Contains(Mixpanel.Events, e => e.Name == "App Opened");
        // The loader is still up at 3.9 s and gone by 4.3 s, so it leaves between 0.8 and 1.2 s
        // after the menu was loaded.
        host.Command("wait 0.8");
        Assert.True(Loaded("LoadingScreen"));
        host.Command("wait 0.4");
        Assert.False(Loaded("LoadingScreen"));
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void AfterTheFirstRunATapSkipsTheSplash_SignedInTheProfileTakesThePlayersName()
    {
        // Saved before the host starts so that the game reads it at startup; with it set, a tap
        // loads both scenes within 0.1 s and removes the TapToSkipText object.
        PlayerPrefs.SetInt("videoSkipInt", 1);
        PlayerPrefs.Save();
        using var host = Start("ada");
        host.Command("wait 0.5");
        Assert.NotNull(GameObject.Find("TapToSkipText"));
        host.Command("touch 500 500");
        host.Command("wait 0.1");
        Assert.True(Loaded("LoadingScreen") && Loaded("Menu2.0"));
        Assert.Null(GameObject.Find("TapToSkipText"));
        Assert.True(Cloud.IsSignedIn);
        Assert.Equal("ada", Mixpanel.Profile["$name"]);
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void TokenRegistersWithTheServer_PushCountsAClick_LinkIsReceived()
    {
        using var host = Start("ada");
        host.Command("wait 0.5");
        // Assert.Single both checks that exactly one device registered with the server and returns
        // its token, which the game must also have stored in its prefs and in CloudVariables.
        string token = Assert.Single(host.Server.Devices.Keys);
        Assert.Equal(token, PlayerPrefsController.Instance.GetAuthorizationToken());
        Assert.Equal(token, CloudVariables.AuthoriseToken);
        Assert.False(string.IsNullOrEmpty(host.Server.FirebaseIds[token]));
        Assert.True(FirebaseNotificationController.Instance.isTokenReceived);
        Assert.True(BatServer.Instance.isConnectedToServer);

        host.Command("push {\"payload\":\"3\"}");
        // The profile key is built from the push payload, here "3", and a first click sets its
        // count to 1.
        Assert.Equal(1, Mixpanel.Profile["Notification 3 Click Count"]);
        Assert.Contains("Received dynamic link https://example.com/invite", Console(() => host.Command("link https://example.com/invite")));
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void FacebookActivatesOnStartAndOnResumeOnly()
    {
        using var host = Start();
        host.Command("wait 0.1");
        // One activation at start; pausing adds none, and resuming adds exactly one.
        Assert.Equal(1, Facebook.Unity.FB.ActivateCount);
        host.Command("pause");
        Assert.Equal(1, Facebook.Unity.FB.ActivateCount);
        host.Command("resume");
        Assert.Equal(2, Facebook.Unity.FB.ActivateCount);
        Assert.Empty(UnityEngine.Host.Errors);
    }

    [Fact]
    public void TimeFetcherReadsTheServersTime()
    {
        using var host = Start();
        var now = new DateTime(2025, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        // The server clock is pinned to one UTC instant, so the expected value, its seconds since
        // the Unix epoch as a double, is exact.
        host.Server.Clock = () => now;
        TimeFetcher.Instance.GetCurrentTime();
        host.Command("wait 0.1");
        Assert.True(TimeFetcher.Instance.isTimeReceived);
        Assert.Equal((now - DateTime.UnixEpoch).TotalSeconds, TimeFetcher.Instance.GetDateTime());
    }

    [Fact]
    public void FilesUnderPersistentData_UiLayoutRecorded_CameraScaleMatchesTheGameCamera()
    {
        using var host = Start();
        // LoadData gives null for a file that does not exist yet; SaveData then writes it under
        // host.Settings.Data, where the test finds it on disk.
        Assert.Null(Utility.LoadData("notes.txt"));
        Utility.SaveData("notes.txt", "{\"best\":12}");
        Assert.True(File.Exists(Path.Combine(host.Settings.Data, "notes.txt")));
        Assert.Equal("{\"best\":12}", Utility.LoadData("notes.txt"));

        var layout = GameObject.Find("GameCanvas").AddComponent<GetAndSetUIData>();
        layout.uiPresetData = ScriptableObject.CreateInstance<UIPresetData>();
        var pause = GameObject.Find("PausePanel");
        // Scale and size are set to values that differ from the defaults, so the recorded entries
        // prove they were read from the objects. The cast needs PausePanel's transform to be a
        // RectTransform.
        pause.transform.localScale = new Vector3(0.85f, 0.85f, 1);
        ((RectTransform)pause.transform).sizeDelta = new Vector2(300, 200);
        layout.uiDataObjs.AddRange(new[] { pause, GameObject.Find("DeathPanel") });
        layout.RecordAllUIData();
        var saved = layout.uiPresetData.uiDataSet;
        // Entries are recorded in the order of uiDataObjs and keep each object's name.
        Assert.Equal(new[] { "PausePanel", "DeathPanel" }, saved.Select(d => d.objName));
        Assert.Equal(new Vector2(300, 200), saved[0].sizeDelta);
        Assert.Equal(new Vector3(0.85f, 0.85f, 1), saved[0].transformScale);

        var game = CameraControllerUpgraded.Instance;
        var scale = new GameObject("ScaledCamera", typeof(CinemachineVirtualCamera), typeof(CameraScale)).GetComponent<CameraScale>();
        // Right after the object is constructed, before any wait, its lens size and yBounds
        // already match the game camera's.
        Assert.Equal(game.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize, scale.GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize);
        Assert.Equal(game.yBounds, scale.yBounds);
        scale.calculate = true;
        scale.transform.position = new Vector3(0, 10, 0);
        host.Command("wait 0.1");
        // With calculate set and the camera at y = 10, one step later yBounds.x should be 10 + 4.8
        // − 0.1 = 14.7, compared to three decimal places.
        Assert.Equal(10 + 4.8f - 0.1f, scale.yBounds.x, 3);
    }
}
