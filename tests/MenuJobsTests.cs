/*
 * Boots the game to its menu scene through GameHost and checks the menu's jobs as a player sees
 * them: saved progress, skins, the store, daily and progress rewards, settings and panels, and the
 * Mixpanel profile. Start is every test's entry point. It can seed device prefs before boot, and
 * with restart it disposes the running host and clears the game's statics by reflection, so the
 * next boot reads only persisted state. The server clock is a lambda over the now field, so a test
 * moves server time by assigning now between boots or taps.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CloudOnce;
using mixpanel;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The menu's jobs through the example's scenes, as a player drives them.
public class MenuJobsTests : World
{
    /// <summary>
    /// A fixed start for server time, so stored time stamps and countdowns in the reward tests come
    /// out exact.
    /// </summary>
    static readonly DateTime T0 = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The current host; Start replaces it and Run sends commands to it.
    /// </summary>
    GameHost host;
    /// <summary>
    /// Read by the server clock on every call, so assigning it takes effect without rebuilding the
    /// host.
    /// </summary>
    DateTime now = T0;

    // Boots to the menu; seed writes the device's saved values first, as an earlier run would have.
    GameHost Start(string player = null, Action<PlayerPrefsController> seed = null, bool restart = false)
    {
        if (restart)
        {
            // Disposing before clearing statics keeps singletons from the first boot out of the
            // second one. ClearGameStatics is found by name as a non-public static on World, and a
            // missing method gives a null reference here.
            host.Dispose();
            typeof(World).GetMethod("ClearGameStatics", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }
        if (seed != null)
        {
            // The seed writes through a controller made outside the game and is saved before the
            // host boots, so the menu treats these values as earlier device state.
            seed(Make<PlayerPrefsController>());
            PlayerPrefs.Save();
        }
        host = new GameHost(new GameHost.Options { Data = Path.Combine(Root, "device"), Cloud = Path.Combine(Root, "cloud"), Player = player });
        // Set before Start, so even the first server request uses the test clock.
        host.Server.Clock = () => now;
        host.Start();
        // Five seconds reaches the menu, and the assert confirms Menu2.0 loaded before any test
        // step runs.
        host.Command("wait 5");
        Assert.Contains("Menu2.0", Host.LoadedScenes);
        return host;
    }

    /// <summary>
    /// These find MenuCanvas on every access, so they follow the canvas after a restart.
    /// </summary>
    static MenuUpgraded Menu => GameObject.Find("MenuCanvas").GetComponent<MenuUpgraded>();
    static RewardController Reward => GameObject.Find("MenuCanvas").GetComponent<RewardController>();
    static Animator MenuAnim => GameObject.Find("MenuCanvas").GetComponent<Animator>();
    static PlayerPrefsController Prefs => PlayerPrefsController.Instance;
    static int Gems => UIControllerUpgraded.Instance.gems;
    static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    static string Text(string name) => Named<TextMeshProUGUI>(name).text;
    static object Profile(string key) => Mixpanel.Profile.TryGetValue(key, out object v) ? v : null;

    /// <summary>
    /// Commands run in order, and their return values are ignored.
    /// </summary>
    void Run(params string[] lines) { foreach (string line in lines) host.Command(line); }

    [Fact]
    public void MenuShowsSavedProgress_SignedInCloudAndDeviceMerge()
    {
        Directory.CreateDirectory(Path.Combine(Root, "cloud"));
        // The cloud save for p1 holds 90 gems and max level 5 while the device holds 40 gems and
        // checkpoint 2; the menu must show the cloud's 90 and unlock levels up to 5.
        File.WriteAllText(Path.Combine(Root, "cloud", "p1.json"), """{"Variables":{"Assignments":90,"MaxLevel":5,"TutorialInt":1,"PencilInt2":1}}""");
        using var h = Start("p1", p =>
        {
            p.SaveAssignmentsToPrefs(40);
            p.SaveCheckpointsToPrefs(2);
            p.SaveplayerSelectionImageIntToPrefs(2);
            p.SaveDoubleMentToPrefs(2);
            p.SaveLongLasterToPrefs(1);
        });

        Assert.Empty(Host.Errors);
        Assert.Equal(90, Gems);
        Assert.Equal("Gems: 90", Text("MenuGemsText"));
        Assert.True(Named<Button>("TutorialButton").interactable);
        // Of the 31 buttons in the private levelButtons list, only indices 1 to 5 are
        // interactable.
        Assert.Equal(Enumerable.Range(0, 31).Select(i => i >= 1 && i <= 5), Get<System.Collections.Generic.List<Button>>(Menu, "levelButtons").Select(b => b.interactable));
        Assert.Equal(1f, Named<TextMeshProUGUI>("Level5Text").color.a);
        // Selected pencil 2 shows its sprite and is marked owned in the player's buy list.
        Assert.Equal("pencil2", Named<Image>("SelectedPencilImage").sprite.name);
        Assert.Equal(1, PlayerControllerUpgraded.Instance.buyListOfPlayers[2]);
        // Doublement bought and on, long laster bought and off: each shows its own switch in its state.
        Assert.Equal(2, UIControllerUpgraded.Instance.doubleMint);
        Assert.Equal(1f, Named<Slider>("DoublementSlider").value);
        Assert.Equal(0f, Named<Slider>("LongLasterSlider").value);
        // The owned doublement shuts its buy button, HealthTwinnerSlider is absent, and
        // BuyProduct7 stays open.
        Assert.False(Named<Button>("BuyProduct5Button").interactable);
        Assert.Null(GameObject.Find("HealthTwinnerSlider"));
        Assert.True(Named<Button>("BuyProduct7Button").interactable);
    }

    [Fact]
    public void Skins_SwipeBuyWhenAffordableSelectOwned_RateFollows()
    {
        using var h = Start(seed: p => p.SaveAssignmentsToPrefs(60));
        Run("tap SkinsButton");
        Assert.Equal("Selected", Text("PencilBuyAmount"));

        // A swipe of -1080 moves one page to pencil 1, priced 10. Buying takes 60 to 50 gems in
        // both the UI and the prefs, and records ownership under buyListOfPlayers1 in
        // ZPlayerPrefs.
        Run("swipe SkinsList -1080");
        Assert.Equal("*10", Text("PencilBuyAmount"));
        Run("tap BuyPencilButton");
        Assert.Equal(50, Gems);
        Assert.Equal(50, Prefs.GetAssignmentsFromPrefs());
        Assert.Equal(1, ZPlayerPrefs.GetInt("buyListOfPlayers1"));
        Assert.Equal("Select", Text("PencilBuyAmount"));

        // Pencil 3 costs 100: shown dimmed, the button refuses.
        Run("swipe SkinsList -2160");
        Assert.Equal("*100", Text("PencilBuyAmount"));
        Assert.Equal(0.4f, Named<TextMeshProUGUI>("PencilBuyAmount").faceColor.a, 3);
        // Tap returns false on the refused button; nothing is spent and pencil 3 stays unowned.
        Assert.False(host.Tap("BuyPencilButton"));
        Assert.Equal(50, Gems);
        Assert.Equal(0, PlayerControllerUpgraded.Instance.buyListOfPlayers[3]);

        // Swiping 2160 back returns to pencil 1. Tapping the button on an owned pencil selects it,
        // moves the selected border colour from pencil 0 to pencil 1 and fires the rate panel's
        // Rate trigger.
        Run("swipe SkinsList 2160", "tap BuyPencilButton");
        Assert.Equal(1, Prefs.GetplayerSelectionImageIntFromPrefs());
        Assert.Equal("pencil1", Named<Image>("SelectedPencilImage").sprite.name);
        Assert.Equal(Menu.pencilSelectedColor, Named<Image>("PencilBorder1Left").color);
        Assert.Equal(Color.white, Named<Image>("PencilBorder0Left").color);
        Assert.Contains("Rate", Named<Animator>("RatePanel").Triggers);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Store_PricesBillingPaidPurchasesAddOnsAndOffline()
    {
        using var h = Start();
        Run("tap StoreButton");
        // StoreNetCheck is 0 online and becomes 1 in the offline check later on.
        Assert.Equal(0f, MenuAnim.GetFloat("StoreNetCheck"));
        Assert.Equal(new[] { "$0.99", "$1.99", "$3.49", "$5.99", "$1.49", "$1.99", "$0.99" }, Enumerable.Range(0, 7).Select(i => Named<Text>("PriceText" + i).text));

        // Unpaid: the loading screen comes and goes, nothing is credited.
        Run("tap BuyProduct1Button");
        Assert.Contains("LoadingScreen", Host.LoadedScenes);
        Run("wait 2");
        Assert.DoesNotContain("LoadingScreen", Host.LoadedScenes);
        Assert.Equal(0, Gems);

        // ApproveNextPurchase lets only the following purchase go through; product 2 then credits
        // 250 gems to both the UI and the prefs.
        UnityPurchasing.ApproveNextPurchase();
        Run("tap BuyProduct2Button", "wait 0.1");
        Assert.Equal(250, Gems);
        Assert.Equal(250, Prefs.GetAssignmentsFromPrefs());

        UnityPurchasing.ApproveNextPurchase();
        // Product 5 sets the stored doublement to 1, owned but off, and shuts its buy button. The
        // slider then toggles the value between 2 (on) and 1 (off), and the UI's doubleMint
        // follows.
        Run("tap BuyProduct5Button", "wait 0.1");
        Assert.Equal(1, Prefs.GetDoubleMentFromPrefs());
        Assert.False(Named<Button>("BuyProduct5Button").interactable);
        Run("slide DoublementSlider 1", "tap DoublementSlider");
        Assert.Equal(2, Prefs.GetDoubleMentFromPrefs());
        Assert.Equal(2, UIControllerUpgraded.Instance.doubleMint);
        Run("slide DoublementSlider 0", "tap DoublementSlider");
        Assert.Equal(1, Prefs.GetDoubleMentFromPrefs());
        Assert.Equal(1, UIControllerUpgraded.Instance.doubleMint);

        // Restore has nothing to do off Apple platforms; offline the store shows its offline state and sells nothing.
        Run("tap RestoreButton", "tap StoreBackButton");
        // Offline, opening the store sets StoreNetCheck to 1, and a purchase attempt leaves gems
        // at 250.
        Host.Offline = true;
        Run("tap StoreButton", "tap BuyProduct1Button", "wait 1");
        Assert.Equal(1f, MenuAnim.GetFloat("StoreNetCheck"));
        Assert.Equal(250, Gems);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DailyReward_DueOnFirstRun_ClaimAddsGems_ThenCountdown_OfflineState()
    {
        using var h = Start();
        // On a first run the reward is due, the menu opens on the reward panel and the back button
        // stays disabled until the claim.
        Assert.True(Reward.isRewardAvailable);
        Assert.True(MenuAnim.GetBool("ToReward"));
        Assert.Equal("Claim 10*", Text("claimDailyRewardButtonText"));
        Assert.False(Named<Button>("RewardsBackButton").interactable);

        // The claim is tapped twice, yet gems reach only 10, so a repeated tap does not pay again.
        Run("tap DailyClaimButton", "tap DailyClaimButton", "wait 1");
        Assert.Equal(10, Gems);
        // The stored time stamp is the server time of the claim in Unix seconds, and the countdown
        // starts just under 24 hours.
        Assert.Equal((T0 - DateTime.UnixEpoch).TotalSeconds, Prefs.GetTimeStampFromPrefs());
        Assert.StartsWith("23:59:5", Text("dailyRewardTimerText"));
        Assert.Null(GameObject.Find("DailyClaimButton"));
        Assert.True(Named<Button>("RewardsBackButton").interactable);

        // Twelve hours on the server: not due yet, the countdown shows what is left.
        now = T0.AddHours(12);
        Run("tap RewardsButton", "wait 1");
        Assert.False(Reward.isRewardAvailable);
        Assert.StartsWith("11:59:5", Text("dailyRewardTimerText"));

        // The countdown runs out while the server's clock says it is not due yet: the claim stays shut.
        now = T0.AddHours(24).AddSeconds(-3);
        Run("tap RewardsButton", "wait 4");
        Assert.False(Reward.isRewardAvailable);
        Assert.Null(GameObject.Find("DailyClaimButton"));

        // Offline, the reward panel sets DailyRewardNetCheck to 2 and adds no gems.
        Host.Offline = true;
        Run("tap RewardsButton");
        Assert.Equal(2f, MenuAnim.GetFloat("DailyRewardNetCheck"));
        Assert.Equal(10, Gems);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DailyReward_StreakAdvancesInsideTheWindow_WrapsAfterDay7_ResetsAfterIt()
    {
        // Each restart disposes the host before it, so only the last host needs a using.
        Start("p1");
        Start("p1", restart: true); // closed before claiming: the day is still due
        Assert.True(Reward.isRewardAvailable);
        Run("tap DailyClaimButton", "wait 0.5");
        int gems = Gems;
        Assert.Equal(Reward.dailyRewardAmount[0], gems);
        // Each later day comes 25 hours after the one before: day 2 at 25 hours, day 7 at 150 and
        // day 8 at 175. Day 8 shows 1 and pays dailyRewardAmount[0] again, so the shown day and
        // payout wrap after seven while the stored streak reaches 8.
        for (int day = 2; day <= 8; day++)
        {
            now = T0.AddHours(25 * (day - 1));
            Start("p1", restart: true);
            Assert.Equal("" + (day == 8 ? 1 : day), Text("dailyRewardNumberText"));
            Run("tap DailyClaimButton", "wait 0.5");
            gems += Reward.dailyRewardAmount[day == 8 ? 0 : day - 1];
            Assert.Equal(gems, Gems);
        }
        Assert.Equal(8, CloudOnceController.Instance.GetStreakInt());

        // Two days after the last claim the streak starts over at day 1.
        now = now.AddHours(48);
        // The last host of the test, so it is the one disposed by using.
        using var h = Start("p1", restart: true);
        Assert.True(Reward.isRewardAvailable);
        Assert.Equal("1", Text("dailyRewardNumberText"));
        Run("tap DailyClaimButton", "wait 0.5");
        Assert.Equal(1, CloudOnceController.Instance.GetStreakInt());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ProgressReward_EveryFiveLevels_ClaimedOneAtATime()
    {
        // Local progress 12 owes two five-level rewards, shown as slider value 2; the restart
        // boots again with them unclaimed.
        Start(seed: p => p.SaveLocalProgressIntToPrefs(12));
        using var h = Start(restart: true); // closed before claiming
        Assert.True(Reward.isProgressRewardAvailable);
        Assert.Equal(2f, Named<Slider>("LevelProgressSlider").value);
        Assert.Equal("Claim 50*", Text("claimProgressRewardButtonText"));

        // Each tap pays one reward, 50 and then 75, and the stored reward count reaches 2. With
        // none left, the button is gone and the next target is level 15.
        Run("tap ProgressClaimButton");
        Assert.Equal(50, Gems);
        Assert.Equal("Claim 75*", Text("claimProgressRewardButtonText"));
        Run("tap ProgressClaimButton");
        Assert.Equal(125, Gems);
        Assert.Equal(125, Prefs.GetAssignmentsFromPrefs());
        Assert.Equal(2, Prefs.GetLocalRewardIntFromPrefs());
        Assert.Null(GameObject.Find("ProgressClaimButton"));
        Assert.Equal("Next reward at level 15", Text("nextProgressLevelText"));
        Assert.True(GameObject.Find("ProgressCircle1").transform.GetChild(1).gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SettingsAndPanels_MuteKept_Panels_Rate_FollowUs_BackKey_Exit()
    {
        // This first host has no using because the restart below disposes it.
        Start("p1");
        // The daily reward panel ignores the back key until its reward is claimed.
        Run("state MenuCanvas DailyRewards", "key escape");
        Assert.True(MenuAnim.GetBool("ToReward"));
        // After the claim, the same back key closes the panel.
        Run("tap DailyClaimButton", "wait 1", "key escape");
        Assert.False(MenuAnim.GetBool("ToReward"));

        // Mute survives a full restart, so it comes from saved state at boot and sets the Sound
        // Off label.
        Run("tap MuteButton");
        Assert.True(AudioManagerUpgraded.Instance.isMute);
        using var h = Start("p1", restart: true);
        Assert.True(AudioManagerUpgraded.Instance.isMute);
        Assert.Equal("Sound Off", Text("MuteText"));

        Run("tap InfoButton");
        Assert.True(MenuAnim.GetBool("ToInfo"));
        // The state command puts MenuCanvas's animator into the named state before each escape, so
        // the key is tested on a settled panel.
        Run("state MenuCanvas InfoIdle", "key escape");
        Assert.False(MenuAnim.GetBool("ToInfo"));
        Run("tap GameInfoButton");
        Assert.True(MenuAnim.GetBool("ToGameInfo"));
        Run("state MenuCanvas GameInfoIdle", "key escape");
        Assert.False(MenuAnim.GetBool("ToGameInfo"));
        Run("tap StoreButton", "state MenuCanvas Store", "key escape");
        Assert.False(MenuAnim.GetBool("ToStore"));

        // Confirming the rating stores has-rated as 1 and unlocks the RateUs achievement.
        Run("tap RateConfirmButton");
        Assert.Equal(1, Prefs.GetHasRatedFromPrefs());
        Assert.True(Achievements.RateUs.IsUnlocked);
        // Six links are recorded in order: the one opened by the rate confirm, then one for each
        // of the five follow buttons.
        for (int n = 1; n <= 5; n++) Run("tap FollowUs" + n + "Button");
        Assert.Equal(new[] { "market://details?id=com.example.pencilgame", "https://example.com/facebook", "https://example.com/twitter",
            "https://example.com/instagram", "https://example.com/youtube", "market://details?id=com.example.pencilgame" }, Application.OpenedUrls);

        // From the main menu idle state, the back key fires Exit. After a second escape and the
        // cancel, Exit has fired three times in all, and Command reports the confirm button as not
        // tappable.
        Run("state MenuCanvas MainMenuIdle", "key escape");
        Assert.Equal("Exit", MenuAnim.Triggers.Last());
        Run("key escape", "tap ExitCancelButton");
        Assert.Equal(3, MenuAnim.Triggers.Count(t => t == "Exit"));
        Assert.False(host.Command("tap ExitConfirmButton"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuAnalytics_ProfileScreenTimesStoreOpensPurchases()
    {
        using var h = Start(seed: p => p.SaveAssignmentsToPrefs(30));
        // With no signed-in player, the profile name carries the offline prefix.
        Assert.StartsWith("Offline User _", (string)Profile("$name"));
        Assert.Equal(30, Profile("Total Gems"));
        Assert.Equal("Default", Profile("White_Pencil"));
        Assert.Equal("Not Purchased", Profile("Glow_Pencil"));

        Run("wait 3", "tap SettingsButton");
        // Main menu time is counted in whole seconds, and the three-second wait plus time since
        // boot gives 3 to 5.
        Assert.InRange((int)Profile("Time Spent in Main Menu"), 3, 5);
        Run("wait 2", "tap StoreButton");
        Assert.Equal(2, Profile("Time Spent in Settings Menu"));
        Assert.Equal(1, Profile("Purchase screen open"));

        // The approved product 1 adds 100 to the seeded 30 gems and records one transaction whose
        // $amount is 65.0; the nested casts follow the profile's list-of-dictionaries shape.
        UnityPurchasing.ApproveNextPurchase();
        Run("tap BuyProduct1Button", "wait 0.1");
        Assert.Equal(1, Profile("100 Assignment Purchase Count"));
        Assert.Equal(130, Profile("Total Gems"));
        Assert.Equal(65.0, ((System.Collections.Generic.Dictionary<string, object>)((System.Collections.Generic.List<object>)Profile("$transactions")).Single())["$amount"]);

        // Buying pencil 1 through the skins page with the new gems marks Glow_Pencil as purchased
        // in the profile.
        Run("tap SkinsButton", "swipe SkinsList -1080", "tap BuyPencilButton");
        Assert.Equal("Purchased", Profile("Glow_Pencil"));
        Assert.Empty(Host.Errors);
    }
}
