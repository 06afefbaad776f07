/*
 * Checks how device saves and cloud saves are merged at sign-in and kept in step afterwards.
 * CloudFile writes a player's cloud variables as JSON in CloudHost's folder, and SetPencils marks
 * owned pencils in device prefs. Boot builds a loading scene whose BatServer signs in and then
 * loads the minimal Menu2.0 that Menu builds. Each test seeds device and cloud before Boot,
 * because the merge happens during Boot's frames, then reads prefs, singletons and achievements.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Cinemachine;
using CloudOnce;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests : World
{
    static PlayerPrefsController Prefs => PlayerPrefsController.Instance;
    static CloudOnceController CloudCtl => CloudOnceController.Instance;

    static void CloudFile(string player, string variables)
    {
        Directory.CreateDirectory(CloudHost.Folder);
        File.WriteAllText(Path.Combine(CloudHost.Folder, player + ".json"), "{\"Variables\":" + variables + "}");
    }

    static void SetPencils(params int[] owned)
    {
        // Ownership is stored per pencil under buyListOfPlayers followed by its index.
        foreach (int i in owned) ZPlayerPrefs.SetInt("buyListOfPlayers" + i, 1);
    }

    // The loading scene's BatServer signs in; once the cloud answers (and the splash has ended) it loads the menu.
    static void Boot(string player)
    {
        CloudHost.PlayerId = player;
        Host.RegisterScene("Menu2.0", Menu);
        Scene(() =>
        {
            var bat = Make<BatServer>();
            bat.isVideoEnded = true;
            Set(bat, "base_url", "http://127.0.0.1:9/");
        }, "LoadingScreen");
        // Tests read the merged data right after these four frames.
        Host.Step(4);
    }

    static void Menu()
    {
        var audio = Make<AudioManagerUpgraded>(null, typeof(AudioSource));
        foreach (string f in new[] { "MainAudioSource", "BackupAudioSource", "BullyAudioSource", "SplashVideoAudioSource" })
            Set(audio, f, audio.GetComponent<AudioSource>());
        // Each field is filled with a component on the same object so none is null; all eight
        // level buttons share one Button.
        var ui = Make<UIControllerUpgraded>(null, typeof(Image), typeof(TextMeshProUGUI));
        Set(ui, "muteButtonImage", ui.GetComponent<Image>());
        Set(ui, "muteButtontext", ui.GetComponent<TextMeshProUGUI>());
        Make<CameraControllerUpgraded>(null, typeof(CinemachineVirtualCamera));
        var player = Make<PlayerControllerUpgraded>();
        player.totalNumberOfPlayers = 14;
        player.starCornerPos = new GameObject("corner");
        var menu = Make<MenuUpgraded>(null, typeof(Animator), typeof(Image), typeof(TextMeshProUGUI), typeof(Button));
        foreach (string f in new[] { "addonsDoublement", "addonsLongLaster", "addonsHealthTwinner", "tutorialButton" })
            Set(menu, f, menu.GetComponent<Button>());
        foreach (string f in new[] { "gemsText", "storeGemsText", "muteButtontext" })
            Set(menu, f, menu.GetComponent<TextMeshProUGUI>());
        Set(menu, "muteButtonImage", menu.GetComponent<Image>());
        Set(menu, "pencilSelectionImage", menu.GetComponent<Image>());
        Set(menu, "scrollRects", new ScrollRect[0]);
        Set(menu, "pencilSprites", new Sprite[1]);
        Set(menu, "levelButtons", Enumerable.Repeat(menu.GetComponent<Button>(), 8).ToList());
        Set(menu, "levelButtonsText", Enumerable.Repeat(menu.GetComponent<TextMeshProUGUI>(), 8).ToList());
    }

    [Fact]
    public void SignedInMenu_GemsKeepLarger_CloudReplacesCheckpointsAndPencils()
    {
        Prefs.SaveAssignmentsToPrefs(50);
        Prefs.SaveCheckpointsToPrefs(4);
        Prefs.SaveLifetimeDeathsToPrefs(7);
        SetPencils(2, 4, 6, 8, 10, 12);
        // The device has 50 gems, checkpoint 4, 7 deaths and the even pencils 2 to 12; the cloud
        // has 30 gems, max level 2, 3 deaths and the odd pencils 1 to 13.
        CloudFile("p1", """{"Assignments":30,"MaxLevel":2,"LifetimeDeaths":3,"PencilInt1":1,"PencilInt3":1,"PencilInt5":1,"PencilInt7":1,"PencilInt9":1,"PencilInt11":1,"PencilInt13":1}""");

        Boot("p1");

        Assert.Empty(Host.Errors);
        Assert.True(Cloud.IsSignedIn);
        // No "UserID" on the device: gems keep the larger, checkpoint and pencils take the cloud's.
        Assert.Equal(50, UIControllerUpgraded.Instance.gems);
        Assert.Equal(50, Prefs.GetAssignmentsFromPrefs());
        Assert.Equal(2, Prefs.GetCheckpointsFromPrefs());
        Assert.Equal(3, UIControllerUpgraded.Instance.LifetimeDeaths);
        // Ownership is the cloud's set alone: entry 0 owned, entries 1, 3 and so on up to 13 from
        // the cloud, and the device's even pencils gone.
        Assert.Equal(new[] { 1, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1, 0, 1 }, PlayerControllerUpgraded.Instance.buyListOfPlayers);
        // With a different user nothing is replayed, so Buy1Pencil stays locked.
        Assert.False(Achievements.Buy1Pencil.IsUnlocked);
        // Pencil flags exist only for 1..13.
        Assert.Equal(0, CloudCtl.GetPencilInts(14, true));
        Assert.Equal(0, CloudCtl.GetPencilInts(0, false));
        // The player is remembered, so the next sign-in on this device takes the same-user rule.
        Assert.Equal("p1", PlayerPrefs.GetString("UserID"));
    }

    [Fact]
    public void SignedInMenu_SameUser_KeepsLargerEverywhere_AndReplaysAchievements()
    {
        Prefs.SaveAssignmentsToPrefs(50);
        Prefs.SaveCheckpointsToPrefs(3);
        Prefs.SavetutorialIntToPrefs(1);
        Prefs.SaveLifetimeDeathsToPrefs(600);
        SetPencils(2);
        PlayerPrefs.SetString("UserID", "p1");
        // The device's UserID matches the cloud player, so the same-user rule applies.
        CloudFile("p1", """{"Assignments":30,"MaxLevel":5,"LifetimeDeaths":500,"PencilInt5":1}""");

        Boot("p1");

        Assert.Empty(Host.Errors);
        Assert.Equal(50, UIControllerUpgraded.Instance.gems);
        // The checkpoint takes the larger, 5, but deaths are added rather than compared: 600 + 500
        // = 1100.
        Assert.Equal(5, Prefs.GetCheckpointsFromPrefs());
        Assert.Equal(1, UIControllerUpgraded.Instance.tutorialInt);
        Assert.Equal(1100, UIControllerUpgraded.Instance.LifetimeDeaths);
        // Ownership is the union: entry 0, device pencil 2 and cloud pencil 5.
        Assert.Equal(new[] { 1, 0, 1, 0, 0, 1 }, PlayerControllerUpgraded.Instance.buyListOfPlayers.Take(6));
        // Progress made offline is credited after sign-in.
        Assert.True(Achievements.TutorialCompleted.IsUnlocked);
        Assert.True(Achievements.Buy2Pencils.IsUnlocked);
        Assert.False(Achievements.BuyAllPencils.IsUnlocked);
        Assert.True(Achievements.ReachLevel25.IsUnlocked);
        Assert.False(Achievements.ReachLevel30.IsUnlocked);
        Assert.True(Achievements.FirstBully.IsUnlocked);
        Assert.True(Achievements.LifetimeDeaths.IsUnlocked);
        Assert.False(Achievements.LifetimePowerups.IsUnlocked);
    }

    [Fact]
    public void SignedIn_ProgressOnlyRises_StreakExtendsOrRestarts()
    {
        Prefs.SaveLocalProgressIntToPrefs(3);
        Prefs.SaveStreakIntToPrefs(2);
        CloudFile("p1", """{"LocalProgressInt":8,"Streak":4}""");
        Boot("p1");

        // 5 is below the cloud's 8, so nothing changes: the getter returns the cloud's 8 and the
        // device keeps 3. Then 10 beats both and is written to both.
        CloudCtl.SetProgressInt(5);
        Assert.Equal(8, CloudCtl.GetProgressInt());
        Assert.Equal(3, Prefs.GetLocalProgressIntFromPrefs());
        CloudCtl.SetProgressInt(10);
        Assert.Equal(10, CloudVariables.LocalProgressInt);
        Assert.Equal(10, Prefs.GetLocalProgressIntFromPrefs());

        // A kept streak adds one to each side separately, cloud 4 to 5 and device 2 to 3, and the
        // getter returns the cloud's 5; a broken streak sets both to 1.
        CloudCtl.SetStreakint(true);
        Assert.Equal(5, CloudVariables.Streak);
        Assert.Equal(3, Prefs.GetStreakIntFromPrefs());
        Assert.Equal(5, CloudCtl.GetStreakInt());
        CloudCtl.SetStreakint(false);
        Assert.Equal(1, CloudVariables.Streak);
        Assert.Equal(1, Prefs.GetStreakIntFromPrefs());
        // The cloud file on disk also holds 10.
        Assert.Equal(10, (int)JsonNode.Parse(File.ReadAllText(Path.Combine(CloudHost.Folder, "p1.json")))["Variables"]["LocalProgressInt"]);

        // The cloud token wins unless it is the text "null".
        Prefs.SetAuthorizationToken("device-tok");
        Assert.Equal("device-tok", CloudCtl.GetAuthorizationToken());
        CloudCtl.SetAuthorizationToken("cloud-tok");
        Assert.Equal("cloud-tok", CloudCtl.GetAuthorizationToken());
    }

    [Fact]
    public void Prefs_FirstRunDefaults_ThenValuesSurviveRestart()
    {
        // A fresh device answers checkpoint 1, the token text "null", timestamp 0 and purchase
        // defaults unset.
        var prefs = Make<PlayerPrefsController>();
        Assert.Equal(1, prefs.GetCheckpointsFromPrefs());
        Assert.Equal("null", prefs.GetAuthorizationToken());
        Assert.Equal(0, prefs.GetTimeStampFromPrefs());
        Assert.False(prefs.GetPurchaseDefaultsSetFromPrefs());

        prefs.SaveCheckpointsToPrefs(7);
        prefs.SaveHighScoreToPrefs(99.5f);
        prefs.SaveTimeStampToPrefs(1712345678.25);
        prefs.SetAuthorizationToken("tok");
        prefs.SavePurchaseDefaultsSetToPrefs(1);

        // Host.Reset clears the scene, and restoring DataPath points the new controller at the
        // same device storage, so every value must come back, including the float and the
        // fractional double exactly.
        string device = Host.DataPath;
        Host.Reset();
        Host.DataPath = device;
        prefs = Make<PlayerPrefsController>();
        Assert.Equal(7, prefs.GetCheckpointsFromPrefs());
        Assert.Equal(99.5f, prefs.GetHighScoreFromPrefs());
        Assert.Equal(1712345678.25, prefs.GetTimeStampFromPrefs());
        Assert.Equal("tok", prefs.GetAuthorizationToken());
        Assert.True(prefs.GetPurchaseDefaultsSetFromPrefs());
    }
}
