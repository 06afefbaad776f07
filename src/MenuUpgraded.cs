/*
 * Drives the main menu of a pencil game: it loads the player's gems, tutorial state, checkpoints,
 * pencil skins and add-ons from CloudOnce or from local prefs, then fills the menu widgets from
 * them. Panel changes are made by setting triggers and bools on the menu Animator. The Escape
 * handler in Update reads the current animator state to pick the matching back handler. Store
 * purchases go out through IAPManagerUpgraded and come back through the two purchase-result
 * methods. Most handlers report time spent on the panel being left through ResetScreenTimer, and a
 * completed cloud load reruns the whole UI refresh.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using CloudOnce;

/// <summary>
/// Menu controller attached to the object whose Animator runs the menu panels; it reads and writes
/// shared state on several singletons, mainly UIControllerUpgraded, PlayerControllerUpgraded and
/// PlayerPrefsController.
/// </summary>
public class MenuUpgraded : MonoBehaviour
{
    /// <summary>
    /// Taken from this GameObject in Awake; every panel transition and the Escape handler use it.
    /// </summary>
    private Animator menuAnimator;

    /// <summary>
    /// Drives the objects outside the canvas; it receives the same "Checkpoint" and "Skins"
    /// triggers as the menu so both sides move together.
    /// </summary>
    [SerializeField] private Animator NonUIObjectAnimator;

    /// <summary>
    /// The "Rate" trigger both opens and closes the rate panel, so the cancel, confirm and open
    /// paths all fire the same trigger.
    /// </summary>
    [SerializeField] private Animator RatePanelAnimator;

    /// <summary>
    /// Tint for the selected pencil's border images and for the buy button and its label while they
    /// show the selected state.
    /// </summary>
    public Color pencilSelectedColor;

    [SerializeField] private TextMeshProUGUI gemsText;

    [SerializeField] private TextMeshProUGUI storeGemsText;

    [SerializeField] private TextMeshProUGUI skinsGemText;

    /// <summary>
    /// Label on the skins buy button; it shows the selected text, the select text or the star code
    /// followed by a price.
    /// </summary>
    [SerializeField] private TextMeshProUGUI pencilBuyAmount;

    [SerializeField] private TextMeshProUGUI muteButtontext;

    [SerializeField] private Button playButton;

    [SerializeField] private Button tutorialButton;

    /// <summary>
    /// Set to 1 when more than 15 checkpoints are saved and to 0 otherwise, each time the
    /// checkpoints panel is entered or left.
    /// </summary>
    [HideInInspector] public int checkPointLastOcuurance;

    /// <summary>
    /// Copied from the saved selected-pencil index when the skins panel opens.
    /// </summary>
    [HideInInspector] public int playerSkinLastOcuurance;

    [SerializeField] private Button addonsDoublement;
    [SerializeField] private Button addonsLongLaster;
    [SerializeField] private Button addonsHealthTwinner;
    [SerializeField] private Sprite doublemintSprite;
    [SerializeField] private Sprite longlastSprite;
    [SerializeField] private Sprite healthTwinSprite;
    private Image addonsDoublementImage;
    private Image addonsLongLasterImage;
    private Image addonsHealthTwinnerImage;
    /// <summary>
    /// Filled in order from IAPManagerUpgraded's local price strings when the store opens, so that
    /// array must have at least this many entries.
    /// </summary>
    [SerializeField] private Text[] dynamicPrices;

    /// <summary>
    /// Index 0 is doublement, 1 long laster, 2 health twinner; an entry is shown once that add-on
    /// is owned.
    /// </summary>
    [SerializeField] private GameObject[] addOnSliderGameobjects;

    /// <summary>
    /// Same order as the sliders; the buy button for an add-on is hidden once it is owned.
    /// </summary>
    [SerializeField] private GameObject[] addOnButtonGameobjects;

    [SerializeField] private GameObject[] skinPanels;

    /// <summary>
    /// A whole-number value of 1 means the add-on is switched on and 0 means off; see
    /// ClickStore_AddOnsActivateButton.
    /// </summary>
    [SerializeField] private Slider[] addOnsSlider;

    /// <summary>
    /// Indexed by the saved selected-pencil index, the same index used for buyListOfPlayers and
    /// pencilPrices.
    /// </summary>
    [SerializeField] private Sprite[] pencilSprites;

    [SerializeField] private Sprite muteSprite;
    [SerializeField] private Sprite UnmuteSprite;

    [SerializeField] private Image muteButtonImage;

    [SerializeField] private Image pencilSelectionImage;

    [SerializeField] private Button playerBuyButton;

    /// <summary>
    /// Gem price per pencil index; compared with the current gems in SwitchPencilAnimation and
    /// subtracted on purchase.
    /// </summary>
    [SerializeField] private int[] pencilPrices;

    [SerializeField] private ScrollRect[] scrollRects;

    /// <summary>
    /// Seconds spent on the current panel; grows in Update while RunScreenTimer is set and is
    /// zeroed in ResetScreenTimer.
    /// </summary>
    private float ScreenTimer;

    [SerializeField] private RewardController rewardController;

    /// <summary>
    /// One border per pencil index; every child Image of the selected entry takes
    /// pencilSelectedColor and the rest turn white.
    /// </summary>
    [SerializeField] private List<GameObject> pencilSelectionBorders = new List<GameObject>();

    /// <summary>
    /// Indexed by checkpoint number; entries 1 up to the saved checkpoint count are enabled, and
    /// entry 0 is left as set in the editor.
    /// </summary>
    [SerializeField] private List<Button> levelButtons = new List<Button>();

    [SerializeField] private List<TextMeshProUGUI> levelButtonsText = new List<TextMeshProUGUI>();

    /// <summary>
    /// Index of the pencil currently shown in the skins panel; the buy button acts on this index.
    /// </summary>
    private int lastPlayer;

    /// <summary>
    /// Set when a pencil is bought while the player has not rated, so the rate panel is shown on
    /// the next exit from the skins panel.
    /// </summary>
    private bool boughtPencilAndNotRated;
    private bool RunScreenTimer;

    /// <summary>
    /// Runs once before Start and sets up only the scene's own objects; the cloud and prefs data
    /// are read later.
    /// </summary>
    void Awake ()
    {
        menuAnimator = GetComponent<Animator> ();

        // On an iPhone whose diagonal is larger than 6.5 inches, every skin panel is scaled down
        // to 85 percent.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UIControllerUpgraded.Instance.DeviceDiagonalSizeInInches() > 6.5f) {
            for (int i = 0; i < skinPanels.Length; i++) {
                skinPanels[i].GetComponent<RectTransform>().localScale = new Vector2(0.85f, 0.85f);
            }
        }

        addonsDoublementImage = addonsDoublement.GetComponent<Image>();
        addonsLongLasterImage = addonsLongLaster.GetComponent<Image>();
        addonsHealthTwinnerImage = addonsHealthTwinner.GetComponent<Image>();

        // A vertical normalized position of 1 puts each scroll view at its top.
        for (int i = 0; i < scrollRects.Length; i++) {
            scrollRects[i].verticalNormalizedPosition = 1f;
        }
    }
    
    /// <summary>
    /// The handlers added here are removed in OnDisable, so a disabled menu receives no cloud
    /// events.
    /// </summary>
    void OnEnable ()
    {
        Cloud.OnCloudLoadComplete += OnSuccessfullyLoadingTheValues;
        Cloud.OnSignInFailed += OnPlayerSignInFailed;
    }

    /// <summary>
    /// Loads values and builds the UI before PlayerControllerUpgraded sets its own values, then
    /// starts timing the home screen.
    /// </summary>
    void Start ()
    {
        GettingVariablesAndSettingUI();

        PlayerControllerUpgraded.Instance.SettingVariableValues();

        // The load-complete flag is set only when the menu was reached with the LoadingScreen
        // scene still loaded.
        if (SceneManager.GetSceneByName("LoadingScreen").isLoaded) {
            UIControllerUpgraded.Instance.isLoadComplete = true;
        }

        RunScreenTimer = true;
    }

    /// <summary>
    /// Picks a data source, fills the shared game state and local prefs from it, then refreshes
    /// every menu widget. When signed in, the cloud user ID is compared with the one last stored in
    /// prefs ("default" when none), which selects one of three branches. It runs from Start and
    /// again after each completed cloud load, so the whole refresh, including prefs writes and the
    /// rate-panel check, happens every time.
    /// </summary>
    public void GettingVariablesAndSettingUI () {
        if (Cloud.IsSignedIn) {
            // Same account as last time: cloud values are read with false and the lifetime totals
            // add the cloud count to the local prefs count.
            if (CloudOnceController.Instance.GetUserID() == PlayerPrefs.GetString("UserID", "default")) {
                UIControllerUpgraded.Instance.gems = CloudOnceController.Instance.GetAssignments(false);
                UIControllerUpgraded.Instance.tutorialInt = CloudOnceController.Instance.GetTutorialInt(false);
                UIControllerUpgraded.Instance.LifetimeDeaths = CloudOnceController.Instance.GetLifetimedeaths() + PlayerPrefsController.Instance.GetLifetimeDeathsFromPrefs();
                PlayerControllerUpgraded.Instance.LifetimePowerups = CloudOnceController.Instance.GetLifetimePowerups() + PlayerPrefsController.Instance.GetLifetimePowerupsFromPrefs();
                PlayerPrefsController.Instance.SaveCheckpointsToPrefs (CloudOnceController.Instance.GetCheckpoints(false));
                PlayerPrefsController.Instance.SavefirstTimeLevelTeachToPrefs(CloudOnceController.Instance.GetFirstTimeLevelTeach(false));
                // Index 0 is skipped here, so only pencils 1 and up are copied from the cloud into
                // ZPlayerPrefs.
                for (int i = 1; i < PlayerControllerUpgraded.Instance.buyListOfPlayers.Length; i++) {
                    string key = "buyListOfPlayers" + i;
                    ZPlayerPrefs.SetInt (key, CloudOnceController.Instance.GetPencilInts(i, false));
                    ZPlayerPrefs.Save();
                }
                // Runs after the pencil flags are written, because it counts them back from
                // ZPlayerPrefs.
                CheckAchievementsOnSignIn();
            }
            else if (PlayerPrefs.GetString("UserID", "default") == "default") {
                UIControllerUpgraded.Instance.gems = CloudOnceController.Instance.GetAssignments(false);
                UIControllerUpgraded.Instance.tutorialInt = CloudOnceController.Instance.GetTutorialInt(true);
                // The local lifetime counts are zeroed first, so each sum below equals the cloud
                // value alone; for example 0 local plus 40 cloud deaths gives 40.
                PlayerPrefsController.Instance.SaveLifetimeDeathsToPrefs(0);
                PlayerPrefsController.Instance.SaveLifetimePowerupsToPrefs(0);
                UIControllerUpgraded.Instance.LifetimeDeaths = CloudOnceController.Instance.GetLifetimedeaths() + PlayerPrefsController.Instance.GetLifetimeDeathsFromPrefs();
                PlayerControllerUpgraded.Instance.LifetimePowerups = CloudOnceController.Instance.GetLifetimePowerups() + PlayerPrefsController.Instance.GetLifetimePowerupsFromPrefs();
                PlayerPrefsController.Instance.SaveCheckpointsToPrefs (CloudOnceController.Instance.GetCheckpoints(true));
                PlayerPrefsController.Instance.SavefirstTimeLevelTeachToPrefs(CloudOnceController.Instance.GetFirstTimeLevelTeach(true));
                for (int i = 1; i < PlayerControllerUpgraded.Instance.buyListOfPlayers.Length; i++) {
                    string key = "buyListOfPlayers" + i;
                    ZPlayerPrefs.SetInt (key, CloudOnceController.Instance.GetPencilInts(i, true));
                    ZPlayerPrefs.Save();
                }
            }
            else {
                UIControllerUpgraded.Instance.gems = CloudOnceController.Instance.GetAssignments(true);
                UIControllerUpgraded.Instance.tutorialInt = CloudOnceController.Instance.GetTutorialInt(true);
                PlayerPrefsController.Instance.SaveLifetimeDeathsToPrefs(0);
                PlayerPrefsController.Instance.SaveLifetimePowerupsToPrefs(0);
                PlayerPrefsController.Instance.SaveplayerSelectionImageIntToPrefs(0);
                UIControllerUpgraded.Instance.LifetimeDeaths = CloudOnceController.Instance.GetLifetimedeaths() + PlayerPrefsController.Instance.GetLifetimeDeathsFromPrefs();
                PlayerControllerUpgraded.Instance.LifetimePowerups = CloudOnceController.Instance.GetLifetimePowerups() + PlayerPrefsController.Instance.GetLifetimePowerupsFromPrefs();
                // The checkpoint count is written straight to the "checkpoint" PlayerPrefs key in
                // this branch.
                PlayerPrefs.SetInt("checkpoint", CloudOnceController.Instance.GetCheckpoints(true));
                PlayerPrefsController.Instance.SavefirstTimeLevelTeachToPrefs(CloudOnceController.Instance.GetFirstTimeLevelTeach(true));
                for (int i = 1; i < PlayerControllerUpgraded.Instance.buyListOfPlayers.Length; i++) {
                    string key = "buyListOfPlayers" + i;
                    ZPlayerPrefs.SetInt (key, CloudOnceController.Instance.GetPencilInts(i, true));
                    ZPlayerPrefs.Save();
                }
                CheckAchievementsOnSignIn();
            }
            // Stores the current cloud user ID so the next call compares against this account.
            PlayerPrefs.SetString("UserID", CloudOnceController.Instance.GetUserID());
        }
        else {
            // When not signed in, only gems and the tutorial value come from local prefs and every
            // other value keeps what it already has.
            UIControllerUpgraded.Instance.gems = PlayerPrefsController.Instance.GetAssignmentsFromPrefs();
            UIControllerUpgraded.Instance.tutorialInt = PlayerPrefsController.Instance.GettutorialIntFromPrefs();
        }
        // The menu and store gem labels show the same text: the gems prefix followed by the gem
        // count.
        gemsText.text = storeGemsText.text = TextManager.Instance.MenuGemsText + UIControllerUpgraded.Instance.gems;

        muteButtonImage.sprite = AudioManagerUpgraded.Instance.isMute ? muteSprite : UnmuteSprite;
        muteButtontext.text = AudioManagerUpgraded.Instance.isMute ? TextManager.Instance.SoundOffText : TextManager.Instance.SoundOnText;

        // The tutorial button in the options panel is enabled only when tutorialInt is exactly 1.
        if (UIControllerUpgraded.Instance.tutorialInt == 1) tutorialButton.interactable = true;
        else tutorialButton.interactable = false;


        // Example: a saved count of 3 enables level buttons 1, 2 and 3 and sets their label alpha
        // to 1; a count of 0 runs no iterations.
        int lastCheckpointCehck = PlayerPrefsController.Instance.GetCheckpointsFromPrefs();
        for (int j = 1; j <= lastCheckpointCehck; j++) {
            levelButtons[j].interactable = true;
            levelButtonsText[j].color = levelButtonsText[j].color.SetOnlyAlpha(1f);
        }

        pencilSelectionImage.sprite = pencilSprites[PlayerPrefsController.Instance.GetplayerSelectionImageIntFromPrefs()];

        // This reporting loop starts at index 0, unlike the copy loops above that start at 1.
        for (int i = 0; i < PlayerControllerUpgraded.Instance.buyListOfPlayers.Length; i++) {
            MixPanelManager.Instance.SetPencilPurchases(i, PlayerControllerUpgraded.Instance.buyListOfPlayers[i]);
        }

        MixPanelManager.Instance.SetInitialGems(UIControllerUpgraded.Instance.gems);

        // Add-on values: 0 means not owned, 1 owned with its slider at 0, 2 owned with its slider
        // at 1.
        int storedLongLaster = PlayerPrefsController.Instance.GetLongLasterFromPrefs();
        int storedHealthTwinner = PlayerPrefsController.Instance.GetHealthTwinnerFromPrefs();
        int storedDoublement = PlayerPrefsController.Instance.GetDoubleMentFromPrefs();
        // Example: a stored 2 gives slider value 1 and longLaster 2; a stored 1 gives slider value
        // 0 and leaves longLaster unchanged here.
        if (storedLongLaster > 0) {
            if (storedLongLaster == 2)
                PlayerControllerUpgraded.Instance.longLaster = 2;
            // Every add-on array is in the order doublement, long laster, health twinner, as in
            // ClickStore_AddOnsActivateButton.
            addOnsSlider[1].value = storedLongLaster - 1;
            addOnButtonGameobjects[1].SetActive(false);
            addOnSliderGameobjects[1].SetActive(true);
            addonsLongLaster.interactable = false;
            addonsLongLasterImage.sprite = longlastSprite;
        }
        if (storedHealthTwinner > 0) {
            if (storedHealthTwinner == 2)
                PlayerControllerUpgraded.Instance.healthTwinner = 2;
            addOnsSlider[2].value = storedHealthTwinner - 1;
            addOnButtonGameobjects[2].SetActive(false);
            addOnSliderGameobjects[2].SetActive(true);
            addonsHealthTwinner.interactable = false;
            addonsHealthTwinnerImage.sprite = healthTwinSprite;
        }
        // Doublement sets doubleMint on UIControllerUpgraded, while the other two add-ons set
        // fields on PlayerControllerUpgraded.
        if (storedDoublement > 0) {
            if (storedDoublement == 2)
                UIControllerUpgraded.Instance.doubleMint = 2;
            addOnsSlider[0].value = storedDoublement - 1;
            addOnButtonGameobjects[0].SetActive(false);
            addOnSliderGameobjects[0].SetActive(true);
            addonsDoublement.interactable = false;
            addonsDoublementImage.sprite = doublemintSprite;
        }

        // The flag is cleared before the trigger so the rate panel opens once per request and not
        // on every refresh.
        if (UIControllerUpgraded.Instance.showCheckpointUnlockedRateScreen) {
            UIControllerUpgraded.Instance.showCheckpointUnlockedRateScreen = false;
            RatePanelAnimator.SetTrigger("Rate");
        }
    }

    /// <summary>
    /// Unlocks achievements that the saved progress already earns, so progress made before sign-in
    /// is credited to the signed-in account.
    /// </summary>
    void CheckAchievementsOnSignIn () {
        int totalpapercutsbuyed = 0;
        // Counts pencils 1 and up whose ZPlayerPrefs flag is 1; pencil 0 is not counted.
        for (int i = 1; i < PlayerControllerUpgraded.Instance.buyListOfPlayers.Length; i++) {
            string key = "buyListOfPlayers" + i;
            if (ZPlayerPrefs.GetInt (key, 0, true) == 1) {
                totalpapercutsbuyed += 1;
            }
        }
        // Example: exactly 4 bought unlocks steps 1, 2 and 4; 2 or 3 unlock steps 1 and 2; 1
        // unlocks step 1; 0 unlocks none.
        if (totalpapercutsbuyed == 4) {
            AchievementController.Instance.Achievement4Unlock(1);
            AchievementController.Instance.Achievement4Unlock(2);
            AchievementController.Instance.Achievement4Unlock(4);
        }
        else if (totalpapercutsbuyed >= 2) {
            AchievementController.Instance.Achievement4Unlock(1);
            AchievementController.Instance.Achievement4Unlock(2);
        }
        else if (totalpapercutsbuyed == 1) {
            AchievementController.Instance.Achievement4Unlock(1);
        }

        // Each checkpoint from 1 up to the saved count unlocks its own step; 5 or more also
        // unlocks achievement 12.
        int checkPointCount = PlayerPrefsController.Instance.GetCheckpointsFromPrefs();
        for (int i = 1; i <= checkPointCount; i++) {
            AchievementController.Instance.Achievement2Unlock(i);
        }
        if (checkPointCount >= 5) {
            AchievementController.Instance.Achievement12Unlock();
        }

        if (UIControllerUpgraded.Instance.tutorialInt > 0) {
            AchievementController.Instance.Achievement1Unlock();
        }
        if (PlayerPrefsController.Instance.GetAllLevelsCompletedFromPrefs() > 0) {
            AchievementController.Instance.Achievement3Unlock(3);
        }

        // Lifetime deaths of 1000 or more unlock step 2 of achievement 10, and lifetime power-ups
        // of 100 or more unlock step 1.
        if (UIControllerUpgraded.Instance.LifetimeDeaths >= 1000) {
            AchievementController.Instance.Achievement10Unlock(2);
        }
        if (PlayerControllerUpgraded.Instance.LifetimePowerups >= 100 ) {
            AchievementController.Instance.Achievement10Unlock(1);
        }

        if (PlayerPrefsController.Instance.GetHasRatedFromPrefs() > 0) {
            AchievementController.Instance.Achievement5Unlock();
        }
    }

    /// <summary>
    /// Reruns the whole refresh whatever the result value is.
    /// </summary>
    void OnSuccessfullyLoadingTheValues(bool result)
    {
        GettingVariablesAndSettingUI();
    }

    void OnPlayerSignInFailed()
    {
    }

    /// <summary>
    /// Escape acts as the back button of whichever panel the menu animator's base layer is in.
    /// </summary>
    void Update ()
    {
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("Store")) {
                ClickStore_BackButton ();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("CheckpointsPanelIdle") ||
                menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("CheckpointsPanelIdle2")) {
                ClickLevel_BackButton ();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("SkinsPanelIdle")) {
                ClickSkins_BackButton();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("InfoIdle")) {
                ClickInfo_BackButton();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("SettingsIdle")) {
                ClickOptions_BackButton();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("GameInfoIdle")) {
                ClickGameInfoPanel_BackButton();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("DailyRewards") ||
                menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle")) {
                // While the reward controller locks its panel, Escape does nothing there.
                if (!rewardController.lockRewardPanel) ClickRewards_BackButton();
            } else if (menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("MainMenuIdle") 
                    || menuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ExitConfirmationIdle")) {
                // On the main menu or the exit dialog, Escape fires the same "Exit" trigger, so it
                // opens the confirmation from the menu and closes it from the dialog.
                menuAnimator.SetTrigger("Exit");
            }
        }

        // The timer runs only after Start has set RunScreenTimer.
        if (RunScreenTimer) ScreenTimer += Time.deltaTime;
    }

    /// <summary>
    /// Reports the seconds gathered for the panel being left, then restarts the count from zero.
    /// The numbers the handlers pass are: 1 home, 2 checkpoints, 3 settings, 4 rewards, 5 skins, 6
    /// store, 7 info, 8 game info.
    /// </summary>
    void ResetScreenTimer (int screenNumber) {
        RunScreenTimer = false;
        MixPanelManager.Instance.SetScreenTime(screenNumber, ScreenTimer);
        ScreenTimer = 0;
        RunScreenTimer = true;
    }

    public void ClickHome_PlayButton ()
    {
        ResetScreenTimer(1);

        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        // A tutorialInt of 0 starts the tutorial and returns before any menu animation is
        // triggered.
        if (UIControllerUpgraded.Instance.tutorialInt == 0) {
            UIControllerUpgraded.Instance.StartTutorial();
            UIControllerUpgraded.Instance.isPlayingTutorial = true;
            return;
        }
#region JUST_CHECK_FOR_ANIMATION_NUMBERS
        // Example: 16 saved checkpoints set checkPointLastOcuurance to 1, while 15 set it to 0.
        int checkpointCountFromPref = PlayerPrefsController.Instance.GetCheckpointsFromPrefs ();
        if (checkpointCountFromPref > 15) {
            checkPointLastOcuurance = 1;
        } else {
            checkPointLastOcuurance = 0;
        }
#endregion
        // The menu exit and the checkpoint transition are set together with the non-UI animator's
        // matching trigger.
        menuAnimator.SetTrigger ("ExitMenu");
        menuAnimator.SetBool ("ToCheckpoints", true);
        NonUIObjectAnimator.SetTrigger("Checkpoint");
    }

    public void ClickHome_OptionsButton ()
    {
        ResetScreenTimer(1);

        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        menuAnimator.SetBool ("ToSettings", true);
    }

    public void ClickHome_AchievementsButton ()
    {
    }

    /// <summary>
    /// Like ClickHome_RewardsButton, but it first checks the network: offline sets
    /// DailyRewardNetCheck to 2, online starts the daily reward check coroutine. The panel
    /// transition runs either way.
    /// </summary>
    public void ActuallyClickHome_RewardsButton (bool isDaily)
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            menuAnimator.SetFloat("DailyRewardNetCheck", 2);
        }
        else {
            StartCoroutine(rewardController.CheckForDailyRewardsEnumerator());
        }

        // Both branches open the reward panel; the DailyReward bool chooses between the daily and
        // progress views.
        if (isDaily) {
            menuAnimator.SetTrigger ("ExitMenu");
            menuAnimator.SetBool ("ToReward", true);
            menuAnimator.SetBool ("DailyReward", true);
        }
        else {
            menuAnimator.SetTrigger ("ExitMenu");
            menuAnimator.SetBool ("ToReward", true);
            menuAnimator.SetBool ("DailyReward", false);
        }
    }

    /// <summary>
    /// Opens the reward panel without the network check or the daily reward coroutine.
    /// </summary>
    public void ClickHome_RewardsButton (bool isDaily)
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        if (isDaily) {
            menuAnimator.SetTrigger ("ExitMenu");
            menuAnimator.SetBool ("ToReward", true);
            menuAnimator.SetBool ("DailyReward", true);
        }
        else {
            menuAnimator.SetTrigger ("ExitMenu");
            menuAnimator.SetBool ("ToReward", true);
            menuAnimator.SetBool ("DailyReward", false);
        }
    }

    public void ClickHome_LeaderBoardsButton ()
    {
        ResetScreenTimer(1);
        menuAnimator.SetTrigger("ExitMenu");
        menuAnimator.SetBool("ToInfo", true);
    }

    public void ClickHome_BackButton ()
    {
    }

    /// <summary>
    /// Leaves the checkpoints panel, sending the same "Checkpoint" trigger to both animators that
    /// was sent on entry.
    /// </summary>
    public void ClickLevel_BackButton ()
    {
        ResetScreenTimer(2);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetTrigger ("Checkpoint");
        menuAnimator.SetBool ("ToCheckpoints", false);
        NonUIObjectAnimator.SetTrigger("Checkpoint");
#region JUST_CHECK_FOR_ANIMATION_NUMBERS
        int checkpointCountFromPref = PlayerPrefsController.Instance.GetCheckpointsFromPrefs ();
        if (checkpointCountFromPref > 15) {
            checkPointLastOcuurance = 1;
        } else {
            checkPointLastOcuurance = 0;
        }
#endregion
    }

    /// <summary>
    /// The level number goes to UIControllerUpgraded.StartGame without any check here.
    /// </summary>
    public void ClickLevel_PlaySelectedLevelButton (int level)
    {
        ResetScreenTimer(2);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        UIControllerUpgraded.Instance.StartGame (level);
    }

    /// <summary>
    /// Moves from checkpoints to skins and shows the saved pencil in its selected state: the button
    /// reads the selected text, cannot be pressed and takes the selected colour.
    /// </summary>
    public void ClickLevel_SkinsButton ()
    {
        ResetScreenTimer(2);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        menuAnimator.SetTrigger ("Checkpoint");
        menuAnimator.SetBool ("ToSkins", true);
        NonUIObjectAnimator.SetTrigger("Skins");

        skinsGemText.text = TextManager.Instance.MenuGemsText + UIControllerUpgraded.Instance.gems;

        lastPlayer = PlayerPrefsController.Instance.GetplayerSelectionImageIntFromPrefs ();
        playerSkinLastOcuurance = lastPlayer;
        pencilBuyAmount.text = TextManager.Instance.SelectedText;
        playerBuyButton.interactable = false;
        playerBuyButton.GetComponent<Image> ().color = pencilSelectedColor;
        pencilBuyAmount.color = pencilSelectedColor;
        // Every child Image of each border is tinted, and only the entry at the saved index takes
        // the selected colour.
        for (int i = 0; i < pencilSelectionBorders.Count; i++) {
            for (int j = 0; j < pencilSelectionBorders[i].transform.childCount; j++) {
                if (i == lastPlayer) {
                    pencilSelectionBorders[i].transform.GetChild (j).GetComponent<Image> ().color = pencilSelectedColor;
                }
                else {
                    pencilSelectionBorders[i].transform.GetChild (j).GetComponent<Image> ().color = Color.white;
                }
            }
        }
    }
    
    public void ClickOptions_BackButton () {
        ResetScreenTimer(3);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetTrigger ("Settings");
        menuAnimator.SetBool ("ToSettings", false);
    }

    /// <summary>
    /// With a network connection the store opens with StoreNetCheck 0, shows local prices and is
    /// counted as a store visit; offline it opens with StoreNetCheck 1 and no prices are loaded.
    /// </summary>
    public void ClickOptions_StoreButton () {
        ResetScreenTimer(3);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();
        if (Application.internetReachability != NetworkReachability.NotReachable) {

            menuAnimator.SetTrigger("Settings");
            menuAnimator.SetBool ("ToStore", true);
            menuAnimator.SetFloat("StoreNetCheck", 0);
            string[] prices = IAPManagerUpgraded.Instance.GetLocalPriceString ();
            // Each price label i takes entry i of the returned array, so the price order must
            // match the order of the labels.
            for (int i = 0; i < dynamicPrices.Length; i++) {
                dynamicPrices[i].text = prices[i];
            }

            MixPanelManager.Instance.IncreaseStoreScreenCount();
        }
        else {
            menuAnimator.SetTrigger("Settings");
            menuAnimator.SetBool ("ToStore", true);
            menuAnimator.SetFloat("StoreNetCheck", 1);
        }
    }

    public void ClickOptions_RestorePurchasesButton () {
        IAPManagerUpgraded.Instance.RestorePurchases();
    }

    public void ClickOptions_InfoButton () {
        ResetScreenTimer(3);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        menuAnimator.SetTrigger ("Settings");
        menuAnimator.SetBool ("ToGameInfo", true);
    }

    /// <summary>
    /// Flips the shared mute flag, applies it, updates the button sprite and text, and saves it as
    /// 1 for muted or 0 for sound on.
    /// </summary>
    public void ClickOptions_AudioButton ()
    {
        AudioManagerUpgraded.Instance.isMute = !AudioManagerUpgraded.Instance.isMute;
        AudioManagerUpgraded.Instance.MuteFunction (AudioManagerUpgraded.Instance.isMute);

        muteButtonImage.sprite = AudioManagerUpgraded.Instance.isMute ? muteSprite : UnmuteSprite;
        muteButtontext.text = AudioManagerUpgraded.Instance.isMute ? TextManager.Instance.SoundOffText : TextManager.Instance.SoundOnText;
        
        PlayerPrefsController.Instance.SavemuteSettingsToPrefs(AudioManagerUpgraded.Instance.isMute ? 1 : 0);
    }

    /// <summary>
    /// Starts the tutorial from the options panel even when it was already completed.
    /// </summary>
    public void ClickOptions_TutorialButton() {
        ResetScreenTimer(3);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        UIControllerUpgraded.Instance.StartTutorial();
        UIControllerUpgraded.Instance.isPlayingTutorial = true;
        
    }

    

    public void ClickRewards_BackButton ()
    {
        ResetScreenTimer(4);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetBool ("ToReward", false);
    }

    public void ClickRewards_SwitchButtons (bool isDaily)
    {
        AudioManagerUpgraded.Instance.PlaySwipeSound ();

        menuAnimator.SetTrigger ("RewardPanelSwitch");
    }

    /// <summary>
    /// The daily claim also plays its claim animation; the progress claim is handled only by the
    /// reward controller.
    /// </summary>
    public void ClickRewards_ClaimButtons (bool isDaily)
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        if (isDaily) {
            rewardController.ClickDailyRewardClaimButton ();
            menuAnimator.SetTrigger ("ClaimDailyReward");
        }
        else {
            rewardController.ClickProgressRewardClaimButton ();
        }
    }

    public void NumberChangeEvent () {
        rewardController.UpdateDayNumber(true);
    }

    /// <summary>
    /// Leaving the skins panel opens the rate panel if a pencil was bought since the flag was last
    /// cleared.
    /// </summary>
    public void ClickSkins_BackButton ()
    {
        ResetScreenTimer(5);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetBool ("ToSkins", false);
        NonUIObjectAnimator.SetTrigger("Skins");

        if (boughtPencilAndNotRated) {
            boughtPencilAndNotRated = false;
            RatePanelAnimator.SetTrigger ("Rate");
        }
    }

    /// <summary>
    /// Called when the player scrolls to pencil newLastPlayer; it sets the buy button for that
    /// pencil. An owned pencil shows either the selected state or a select button; an unowned one
    /// shows its price and can be pressed only when affordable.
    /// </summary>
    public void SwitchPencilAnimation (int newLastPlayer) 
    {
        lastPlayer = newLastPlayer;
        // Owned: full label opacity, then the button is turned off if this pencil is already the
        // saved selection and on otherwise.
        if (PlayerControllerUpgraded.Instance.buyListOfPlayers[lastPlayer] == 1) {
            pencilBuyAmount.faceColor = new Color(pencilBuyAmount.faceColor.r, pencilBuyAmount.faceColor.g, pencilBuyAmount.faceColor.b, 1f);
            if (lastPlayer == PlayerPrefsController.Instance.GetplayerSelectionImageIntFromPrefs()) {
                pencilBuyAmount.text = TextManager.Instance.SelectedText;
                playerBuyButton.GetComponent<Image> ().color = pencilSelectedColor;
                pencilBuyAmount.color = pencilSelectedColor;
                playerBuyButton.interactable = false;
            }
            else {
                pencilBuyAmount.text = TextManager.Instance.SelectText;
                playerBuyButton.GetComponent<Image> ().color = Color.white;
                pencilBuyAmount.color = Color.white;
                playerBuyButton.interactable = true;
            }
        }
        else if (PlayerControllerUpgraded.Instance.buyListOfPlayers[lastPlayer] == 0) {
            playerBuyButton.GetComponent<Image> ().color = Color.white;
            pencilBuyAmount.color = Color.white;
            pencilBuyAmount.text = TextManager.Instance.StarCode + pencilPrices[lastPlayer];
            if (UIControllerUpgraded.Instance.gems >= pencilPrices[lastPlayer]) {
                playerBuyButton.interactable = true;
                pencilBuyAmount.faceColor = new Color(pencilBuyAmount.faceColor.r, pencilBuyAmount.faceColor.g, pencilBuyAmount.faceColor.b, 1f);
            }
            else {
                playerBuyButton.interactable = false;
                pencilBuyAmount.faceColor = new Color(pencilBuyAmount.faceColor.r, pencilBuyAmount.faceColor.g, pencilBuyAmount.faceColor.b, 0.4f);
            }
        }
    }

    /// <summary>
    /// Has two roles: for an owned pencil it saves the selection and closes the skins panel; for an
    /// unowned one it buys the pencil.
    /// </summary>
    public void ClickSkins_PlayerBuyButton ()
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        // Selecting saves the index, updates the menu's pencil image and borders, then leaves the
        // skins panel the same way the back button does.
        if (PlayerControllerUpgraded.Instance.buyListOfPlayers[lastPlayer] == 1) {
            ResetScreenTimer(5);
            PlayerPrefsController.Instance.SaveplayerSelectionImageIntToPrefs(lastPlayer);
            pencilSelectionImage.sprite = pencilSprites[lastPlayer];
            pencilBuyAmount.text = TextManager.Instance.SelectedText;
            playerBuyButton.interactable = false;

            playerBuyButton.GetComponent<Image> ().color = pencilSelectedColor;
            pencilBuyAmount.color = pencilSelectedColor;

            for (int i = 0; i < pencilSelectionBorders.Count; i++) {
                for (int j = 0; j < pencilSelectionBorders[i].transform.childCount; j++) {
                    if (i == lastPlayer) {
                        pencilSelectionBorders[i].transform.GetChild (j).GetComponent<Image> ().color = pencilSelectedColor;
                    }
                    else {
                        pencilSelectionBorders[i].transform.GetChild (j).GetComponent<Image> ().color = Color.white;
                    }
                }
            }
            menuAnimator.SetBool ("ToSkins", false);
            NonUIObjectAnimator.SetTrigger("Skins");

            if (boughtPencilAndNotRated) {
                boughtPencilAndNotRated = false;
                RatePanelAnimator.SetTrigger ("Rate");
            }
        }
        else {
            MixPanelManager.Instance.SetPencilPurchases(lastPlayer, 1);
            // Example: 300 gems and a price of 100 leave 200, which is sent to the cloud and shown
            // on the skins label.
            UIControllerUpgraded.Instance.gems -= pencilPrices[lastPlayer];
            CloudOnceController.Instance.SetAssignments(UIControllerUpgraded.Instance.gems);
            skinsGemText.text = TextManager.Instance.MenuGemsText + UIControllerUpgraded.Instance.gems;
            // The pencil is marked owned in memory, in ZPlayerPrefs and in the cloud, and the
            // label switches to select so the next press on the same pencil selects it.
            PlayerControllerUpgraded.Instance.buyListOfPlayers[lastPlayer] = 1;
            string key = "buyListOfPlayers" + lastPlayer;
            ZPlayerPrefs.SetInt (key, 1);
            ZPlayerPrefs.Save();
            CloudOnceController.Instance.SetPencilints (lastPlayer);
            pencilBuyAmount.text = TextManager.Instance.SelectText;

            if (!UIControllerUpgraded.Instance.hasRated) {
                boughtPencilAndNotRated = true;
            }
        }
    }

    public void ClickStore_BackButton ()
    {
        ResetScreenTimer(6);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetBool ("ToStore", false);
    }

    /// <summary>
    /// Codes 1 to 4 buy gem packs and 5 to 7 buy add-ons; offline or with any other code nothing
    /// happens.
    /// </summary>
    public void ClickStore_PurchaseButton (int assignmentType)
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound ();
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            switch (assignmentType) {
                case 1:
                    IAPManagerUpgraded.Instance.BuyGems100 ();
                    break;
                case 2:
                    IAPManagerUpgraded.Instance.BuyGems250 ();
                    break;
                case 3:
                    IAPManagerUpgraded.Instance.BuyGems500 ();
                    break;
                case 4:
                    IAPManagerUpgraded.Instance.BuyGems1000 ();
                    break;
                case 5:
                    IAPManagerUpgraded.Instance.BuyDoublement ();
                    break;
                case 6:
                    IAPManagerUpgraded.Instance.BuyLongLaster ();
                    break;
                case 7:
                    IAPManagerUpgraded.Instance.BuyHealthTwinner ();
                    break;
            }
        }
    }

    /// <summary>
    /// Called with the outcome of a gem purchase; codes 1 to 4 add 100, 250, 500 or 1000 gems.
    /// After any success the gem total is saved to prefs and the cloud, and the rate panel opens if
    /// the player has not rated.
    /// </summary>
    public void Store_AssignmentPurchaseResult (int assignmentType, bool purchaseResult)
    {
        if (purchaseResult == true) {
            switch (assignmentType) {
                case 1:
                    UIControllerUpgraded.Instance.gems += 100;
                    MixPanelManager.Instance.TotalGemsCollected (100);
                    MixPanelManager.Instance.TrackPurchases (1);
                    break;
                case 2:
                    UIControllerUpgraded.Instance.gems += 250;
                    MixPanelManager.Instance.TotalGemsCollected (250);
                    MixPanelManager.Instance.TrackPurchases (2);
                    break;
                case 3:
                    UIControllerUpgraded.Instance.gems += 500;
                    MixPanelManager.Instance.TotalGemsCollected (500);
                    MixPanelManager.Instance.TrackPurchases (3);
                    break;
                case 4:
                    UIControllerUpgraded.Instance.gems += 1000;
                    MixPanelManager.Instance.TotalGemsCollected (1000);
                    MixPanelManager.Instance.TrackPurchases (4);
                    break;
            }
            // Step 1 of achievement 11 is unlocked on any successful result, whatever the code.
            AchievementController.Instance.Achievement11Unlock(1);
        
            PlayerPrefsController.Instance.SaveAssignmentsToPrefs (UIControllerUpgraded.Instance.gems);
            CloudOnceController.Instance.SetAssignments(UIControllerUpgraded.Instance.gems);
            CloudOnceController.Instance.SaveData();


            if (!UIControllerUpgraded.Instance.hasRated) {
                RatePanelAnimator.SetTrigger ("Rate");
            }
        }
    }

    /// <summary>
    /// Called with the outcome of an add-on purchase; types 1 to 3 match store codes 5 to 7. A
    /// bought add-on is saved as 1, owned with its slider at 0, and its buy button is swapped for
    /// the slider.
    /// </summary>
    public void Store_AddOnsPurchaseResult (int addOnsType, bool purchaseResult)
    {
        if (purchaseResult == true) {
            switch (addOnsType) {
                case 1:
                    PlayerPrefsController.Instance.SaveDoubleMentToPrefs(1);
                    MixPanelManager.Instance.TrackPurchases(5);
                    addOnButtonGameobjects[0].SetActive(false);
                    addOnSliderGameobjects[0].SetActive(true);
                    addonsDoublement.interactable = false;
                    addonsDoublementImage.sprite = doublemintSprite;
                    break;
                case 2:
                    PlayerPrefsController.Instance.SaveLongLasterToPrefs(1);
                    MixPanelManager.Instance.TrackPurchases(6);
                    addOnButtonGameobjects[1].SetActive(false);
                    addOnSliderGameobjects[1].SetActive(true);
                    addonsLongLaster.interactable = false;
                    addonsLongLasterImage.sprite = longlastSprite;
                    break;
                case 3:
                    PlayerPrefsController.Instance.SaveHealthTwinnerToPrefs(1);
                    MixPanelManager.Instance.TrackPurchases(7);
                    addOnButtonGameobjects[2].SetActive(false);
                    addOnSliderGameobjects[2].SetActive(true);
                    addonsHealthTwinner.interactable = false;
                    addonsHealthTwinnerImage.sprite = healthTwinSprite;
                    break;
            }
            AchievementController.Instance.Achievement11Unlock(2);
        }
    }

    /// <summary>
    /// Reads the add-on's slider as a whole number: 1 saves 2 and turns the add-on on, 0 saves 1
    /// and turns it off; any other value changes nothing.
    /// </summary>
    public void ClickStore_AddOnsActivateButton (int addOnsType)
    {
        switch (addOnsType) {
            case 1:
                if ((int)addOnsSlider[0].value == 1) {
                    PlayerPrefsController.Instance.SaveDoubleMentToPrefs (2);
                    UIControllerUpgraded.Instance.doubleMint = 2;
                }
                else if ((int)addOnsSlider[0].value == 0) {
                    PlayerPrefsController.Instance.SaveDoubleMentToPrefs (1);
                    UIControllerUpgraded.Instance.doubleMint = 1;
                }
            break;

            case 2:
                if ((int)addOnsSlider[1].value == 1) {
                    PlayerPrefsController.Instance.SaveLongLasterToPrefs (2);
                    PlayerControllerUpgraded.Instance.longLaster = 2;
                }
                else if ((int)addOnsSlider[1].value == 0) {
                    PlayerPrefsController.Instance.SaveLongLasterToPrefs (1);
                    PlayerControllerUpgraded.Instance.longLaster = 1;
                }
            break;

            case 3:
                if ((int)addOnsSlider[2].value == 1) {
                    PlayerPrefsController.Instance.SaveHealthTwinnerToPrefs (2);
                    PlayerControllerUpgraded.Instance.healthTwinner = 2;
                }
                else if ((int)addOnsSlider[2].value == 0) {
                    PlayerPrefsController.Instance.SaveHealthTwinnerToPrefs (1);
                    PlayerControllerUpgraded.Instance.healthTwinner = 1;
                }
            break;
        }
    }

    public void ClickInfo_BackButton ()
    {
        ResetScreenTimer(7);
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetBool ("ToInfo", false);
    }

    /// <summary>
    /// Goes from the info panel straight to the checkpoints panel, clearing both the info and
    /// settings bools so neither is left set underneath.
    /// </summary>
    public void ClickInfo_PlayButton ()
    {
        ResetScreenTimer(7);
        AudioManagerUpgraded.Instance.PlaySelectionSound ();

        #region JUST_CHECK_FOR_ANIMATION_NUMBERS
        int checkpointCountFromPref = PlayerPrefsController.Instance.GetCheckpointsFromPrefs ();
        if (checkpointCountFromPref > 15) {
            checkPointLastOcuurance = 1;
        } else {
            checkPointLastOcuurance = 0;
        }
        #endregion

        menuAnimator.SetBool ("ToInfo", false);
        menuAnimator.SetBool ("ToSettings", false);
        menuAnimator.SetBool ("ToCheckpoints", true);

        NonUIObjectAnimator.SetTrigger("Checkpoint");
    }

    /// <summary>
    /// Fires the same "Exit" trigger that opened the exit confirmation.
    /// </summary>
    public void ClickExit_CancelButton ()
    {
        AudioManagerUpgraded.Instance.PlayBackSound ();

        menuAnimator.SetTrigger ("Exit");
    }

    public void ClickExit_ConfirmButton ()
    {
        Application.Quit ();
    }

    public void ButtonClickEffects()
    {
    }

    /// <summary>
    /// Only closes the panel; hasRated stays false, so later purchases can show it again.
    /// </summary>
    public void ClickRatePanel_CancelButton ()
    {
        RatePanelAnimator.SetTrigger ("Rate");
    }

    /// <summary>
    /// Marks the player as rated in memory and in prefs, which stops later purchases from opening
    /// the rate panel, then closes the panel and opens the store page.
    /// </summary>
    public void ClickRatePanel_ConfirmButton ()
    {
        UIControllerUpgraded.Instance.hasRated = true;
        PlayerPrefsController.Instance.SaveHasRatedToPrefs(1);
        AchievementController.Instance.Achievement5Unlock();
        RatePanelAnimator.SetTrigger ("Rate");
        Application.OpenURL("market://details?id=com.example.pencilgame");
    }

    public void ClickGameInfoPanel_BackButton () {
        ResetScreenTimer(8);
        menuAnimator.SetBool("ToGameInfo", false);
    }

    /// <summary>
    /// Buttons 1 to 4 open the links held by TextManager and 5 opens the store page; offline or
    /// with any other number nothing opens.
    /// </summary>
    public void ClickAbout_FollowUsButton (int buttonNumber) {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            switch (buttonNumber)
            {
                case 1:
                    Application.OpenURL(TextManager.Instance.facebookLink);
                    break;
                case 2:
                    Application.OpenURL(TextManager.Instance.twitterLink);
                    break;
                case 3:
                    Application.OpenURL(TextManager.Instance.instaLink);
                    break;
                case 4:
                    Application.OpenURL(TextManager.Instance.youTubeLink);
                    break;
                case 5:
                    Application.OpenURL("market://details?id=com.example.pencilgame");
                    break;
            }
        }
    }

    /// <summary>
    /// Removes the same two handlers added in OnEnable.
    /// </summary>
    void OnDisable ()
    {
       Cloud.OnCloudLoadComplete -= OnSuccessfullyLoadingTheValues;
       Cloud.OnSignInFailed -= OnPlayerSignInFailed;
    }

}
