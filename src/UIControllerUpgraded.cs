/*
 * Runs the session flow around the menu, tutorial and level scenes: starting play, streaming
 * levels in as the player climbs, pausing, muting, and handling death, tutorial completion and
 * game completion. Levels are loaded additively, and their numbers are queued so that older ones
 * can be unloaded, while currentLevelPos accumulates their heights for placement. isRushing is the
 * flag other components poll to decide whether the game world moves. Gems gathered in a run build
 * up in gemsConverted and are added to gems, saved and reported only when the run or the first
 * tutorial ends. Static events announce game start, tutorial start, tutorial completion and return
 * to menu.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIControllerUpgraded : MonoSingleton<UIControllerUpgraded>
{
    [HideInInspector]
    public int gems;
    [HideInInspector]
    public int tutorialInt;
    [HideInInspector]
    public int stars;
    [HideInInspector]
    public bool isPlayingTutorial;
    [HideInInspector]
    public bool isPaused;
    [HideInInspector]
    public bool isRushing;
    [HideInInspector]
    public bool isLoadComplete;
    [HideInInspector]
    public bool isIPad;
    /// <summary>
    /// Gem multiplier applied in UpdateCollectedGems; reset to 1 at the end of a run when the
    /// stored value in prefs is 2.
    /// </summary>
    [HideInInspector]
    public int doubleMint = 1;

    public Animator powerupAnimator;

    [SerializeField]
    private Button pauseHomeButton;
    [SerializeField]
    private Animator mainUIAnimator;

    [SerializeField]
    private StarConverter starConverter;

    [SerializeField]
    private GameObject[] IPadScaleObjects;

    [SerializeField]
    private Image muteButtonImage;
    [SerializeField]
    private TextMeshProUGUI muteButtontext;
    [SerializeField]
    private TextMeshProUGUI gemsConvertedText, totalGemsCollectedText, tombStoneText;
    [SerializeField]
    private Sprite muteSprite, unMuteSprite;

    [SerializeField]
    private List<Sprite> playerDeadSprites = new List<Sprite>();
    [SerializeField]
    private List<Sprite> playerIdleSprites = new List<Sprite>();
    [SerializeField]
    private List<Image> playerDeadImages = new List<Image>();

    /// <summary>
    /// Scratch pool of player indices, used to pick distinct coffin sprites in
    /// PlayerDeathProcedure.
    /// </summary>
    private List<int> playerCoffinPos = new List<int>();

    public bool hasRated;
    public bool showCheckpointUnlockedRateScreen;
    /// <summary>
    /// Level numbers loaded additively, in load order; index 0 is the oldest level still loaded.
    /// </summary>
    private List<int> UnLoadingLevelInts = new List<int>();

    [HideInInspector]
    public int currentLevelValue;
    /// <summary>
    /// Height of each level, indexed by level number minus one, added to currentLevelPos as levels
    /// complete.
    /// </summary>
    [SerializeField]
    private float[] levelsHeight;
    public StarRecorder[] starPositions;
    [HideInInspector]
    public float currentLevelPos, posToSpawnNextLevel;
    [HideInInspector]
    public int gemsConverted;
    [HideInInspector]
    public int gemMultiplier;
    [HideInInspector]
    public int LifetimeDeaths;
    /// <summary>
    /// Reapplied in Update whenever Application.targetFrameRate differs; vSync is turned off in
    /// Awake so that the rate target takes effect.
    /// </summary>
    private int targetFPS = 800;
    /// <summary>
    /// True until the first run after launch or after returning home, gating the one-time
    /// LoadComplete trigger.
    /// </summary>
    private bool isFirstGame = true;

    //Event
    public delegate void GameStarted();
    public static event GameStarted gameStartedEvent;
    public delegate void TutorialStarted();
    public static event TutorialStarted tutorialStartedEvent;
    public delegate void TutorialCompletedStarted();
    public static event TutorialCompletedStarted tutorialCompletedEvent;
    public delegate void QuitToMainMenuCondition();
    public static event QuitToMainMenuCondition quitGameToMainMenuEvent;
    private bool deviceIsIphoneX;

    void Awake()
    {
        QualitySettings.vSyncCount = 0;
        int muteSetting = PlayerPrefsController.Instance.GetmuteSettingsFromPrefs();
        // A stored mute value of 0 means sound on; any other value means muted.
        AudioManagerUpgraded.Instance.isMute = muteSetting == 0 ? false : true;
        AudioManagerUpgraded.Instance.MuteFunction(AudioManagerUpgraded.Instance.isMute);
        muteButtonImage.sprite = AudioManagerUpgraded.Instance.isMute ? muteSprite : unMuteSprite;
        muteButtontext.text = AudioManagerUpgraded.Instance.isMute ? TextManager.Instance.SoundOffText : TextManager.Instance.SoundOnText;
        hasRated = PlayerPrefsController.Instance.GetHasRatedFromPrefs() == 1; // 0 is NOT rated, 1 is yes

        // Android screens whose diagonal exceeds 6.5 inches get the isIPad flag and have the
        // listed UI objects scaled to 85%.
        if (Application.platform == RuntimePlatform.Android && DeviceDiagonalSizeInInches() > 6.5f)
        {
            isIPad = true;
            for (int i = 0; i < IPadScaleObjects.Length; i++)
            {
                IPadScaleObjects[i].GetComponent<RectTransform>().localScale = new Vector2(0.85f, 0.85f);
            }
        }
    }

    private void Update()
    {
        // Writing only on change avoids setting the frame rate every frame while still undoing any
        // outside change.
        if (targetFPS != Application.targetFrameRate)
        {
            Application.targetFrameRate = targetFPS;
        }
    }

    public void StartTutorial()
    {
        AudioManagerUpgraded.Instance.PlayTutorialInGameBG();
        PlayerControllerUpgraded.Instance.healthHUD.gameObject.SetActive(false);
        if (isFirstGame)
        {
            mainUIAnimator.SetTrigger("LoadComplete");
            isFirstGame = false;
        }

        mainUIAnimator.SetBool("ToMenu", false);
        gemsConverted = 0;
        gemsConvertedText.text = TextManager.Instance.MenuGemsText + (gemsConverted.ToString()) + 0;
        Time.timeScale = 1;

        //EVENT
        if (tutorialStartedEvent != null)
        {
            tutorialStartedEvent();
        }
        // Player index 13 earns double gems for the run.
        if (PlayerControllerUpgraded.Instance.currentPlayer == 13) { gemMultiplier = 2; }
        else { gemMultiplier = 1; }
        isRushing = true;
        // The pause menu's home button is enabled only once the tutorial has been finished before
        // (tutorialInt 1).
        if (tutorialInt == 1)
        {
            pauseHomeButton.interactable = true;
        }
        else
        {
            pauseHomeButton.interactable = false;
        }

        // The menu scene is dropped if it is loaded, and the tutorial is added additively
        // alongside the scenes already open.
        if (SceneManager.GetSceneByName("Menu2.0").isLoaded == true)
        {
            SceneManager.UnloadSceneAsync("Menu2.0");
        }

        SceneManager.LoadSceneAsync("Tutorial", LoadSceneMode.Additive);
    }

    public void StartGame(int levelToLoad)
    {
        PlayerControllerUpgraded.Instance.healthHUD.gameObject.SetActive(true);
        if (isFirstGame)
        {
            mainUIAnimator.SetTrigger("LoadComplete");
            isFirstGame = false;
        }
        gemsConverted = 0;
        gemsConvertedText.text = TextManager.Instance.MenuGemsText + (gemsConverted.ToString()) + 0;
        mainUIAnimator.SetBool("ToMenu", false);
        mainUIAnimator.SetBool("Tutorial", false);
        Time.timeScale = 1;
        currentLevelValue = levelToLoad;
        // isRushing turns on 0.3 seconds later through PlayerDelayStart, so the world starts
        // moving only after the scene load has begun.
        Invoke("PlayerDelayStart", 0.3f);
        // The first level is placed at height 0; SpawnNextLevel raises this value for each
        // following level.
        currentLevelPos = 0;

        //EVENT
        if (gameStartedEvent != null)
        {
            gameStartedEvent();
        }
        if (PlayerControllerUpgraded.Instance.currentPlayer == 13) { gemMultiplier = 2; }
        else { gemMultiplier = 1; }

        if (SceneManager.GetSceneByName("Menu2.0").isLoaded == true)
        {
            SceneManager.UnloadSceneAsync("Menu2.0");
        }

        string currentLevel = "Level" + levelToLoad.ToString();
        SceneManager.LoadSceneAsync(currentLevel, LoadSceneMode.Additive);
        UnLoadingLevelInts.Add(levelToLoad);

        // Analytics records are indexed by level minus one, so levelToLoad must be at least 1.
        MixPanelManager.Instance.analyitcsLevelRecords[levelToLoad - 1].NOTPlayerPlayed++;
        MixPanelManager.Instance.GamesPlayedEvent();

        //Analytics for pencil uses
        MixPanelManager.Instance.SetPencilUses(PlayerControllerUpgraded.Instance.currentPlayer);
        MixPanelManager.Instance.StartGamePlayTime();
    }

    /// <summary>
    /// Pixel size divided by dots per inch gives inches per side, and Pythagoras combines them:
    /// 1080 by 1920 at 400 dpi gives 2.7 and 4.8 inches, about 5.51 inches diagonally.
    /// </summary>
    public float DeviceDiagonalSizeInInches()
    {
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        return Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
    }
    private void PlayerDelayStart()
    {
        isRushing = true;
    }
    /// <summary>
    /// Advances to the next level while keeping at most two level scenes queued: with [4, 5]
    /// queued, 4 is unloaded and 6 is loaded, leaving [5, 6].
    /// </summary>
    public void SpawnNextLevel()
    {
        if (UnLoadingLevelInts.Count > 1)
        {
            string levelToUnload = "Level" + UnLoadingLevelInts[0].ToString();
            SceneManager.UnloadSceneAsync(levelToUnload);
            UnLoadingLevelInts.RemoveAt(0);
        }

        CloudOnceController.Instance.SetProgressInt(currentLevelValue);
        var checkpointCount = PlayerPrefsController.Instance.GetCheckpointsFromPrefs();
        // Checkpoints advance by one per completed level, only through level 27 and only while the
        // saved count is below the level just finished.
        if (currentLevelValue <= 27 && checkpointCount < currentLevelValue)
        {
            CloudOnceController.Instance.SetCheckpoints(checkpointCount + 1);
            PlayerPrefs.Save();
        }

        // Read before currentLevelValue is incremented, so the completed level's height is the one
        // added.
        currentLevelPos += levelsHeight[currentLevelValue - 1];
        // Finishing a level whose number is a multiple of 5 ends the bully section. Entering such
        // a level, as in going from 4 to 5, starts the section and switches the background music,
        // while entering any other level switches the music back if bully music is still playing.
        if (currentLevelValue % 5 == 0)
        {
            BullyControllerUpgraded.Instance.BullyLevelCompleted();
        }
        currentLevelValue++;

        if (currentLevelValue % 5 == 0)
        {
            BullyControllerUpgraded.Instance.GameStart();
            AudioManagerUpgraded.Instance.SwitchBGSounds(true);

            // checkpointCount is the value read before any increment; for example, reaching level
            // 15 with 10 saved checkpoints and no rating shows the rate screen.
            if (!hasRated && currentLevelValue >= 15 && (checkpointCount + 1 < currentLevelValue))
            {
                showCheckpointUnlockedRateScreen = true;
            }
        }
        else
        {
            if (AudioManagerUpgraded.Instance.isPlayingBullyBG())
            {
                AudioManagerUpgraded.Instance.SwitchBGSounds(false);
            }
        }

        string currentLevel = "Level" + currentLevelValue.ToString();
        SceneManager.LoadSceneAsync(currentLevel, LoadSceneMode.Additive);
        UnLoadingLevelInts.Add(currentLevelValue);
        MixPanelManager.Instance.analyitcsLevelRecords[currentLevelValue - 1].NOTPlayerPlayed++;
        // Max-level analytics update only when the new level is past the stored checkpoint count.
        if (currentLevelValue > checkpointCount)
        {
            MixPanelManager.Instance.SetCurrentMaxLevel(currentLevelValue);
        }
    }
    public void MiniStarCollected()
    {
        starConverter.PlayerCollectedAStar(true);
    }
    public void StarCollected()
    {
        starConverter.PlayerCollectedAStar(false);
    }
    public void PlayerGotHit()
    {
        starConverter.PlayerGotHit();
    }
    public void UpdateCollectedGems(int multiplier)
    {
        // Each collection adds multiplier × gemMultiplier × doubleMint, so 1 × 2 × 2 adds 4.
        gemsConverted += multiplier * gemMultiplier * doubleMint;
        gemsConvertedText.text = TextManager.Instance.MenuGemsText + gemsConverted;
    }
    public void PauseGame()
    {
        // The same Pause trigger is fired again on resume and on home; timeScale 0 halts
        // scaled-time updates until one of those restores it to 1.
        mainUIAnimator.SetTrigger("Pause");
        Time.timeScale = 0;
        isPaused = true;
    }

    public void ClickPause_MuteButton()
    {
        AudioManagerUpgraded.Instance.isMute = !AudioManagerUpgraded.Instance.isMute;
        AudioManagerUpgraded.Instance.MuteFunction(AudioManagerUpgraded.Instance.isMute);
        muteButtonImage.sprite = AudioManagerUpgraded.Instance.isMute ? muteSprite : unMuteSprite;
        muteButtontext.text = AudioManagerUpgraded.Instance.isMute ? TextManager.Instance.SoundOffText : TextManager.Instance.SoundOnText;
        PlayerPrefsController.Instance.SavemuteSettingsToPrefs(AudioManagerUpgraded.Instance.isMute ? 1 : 0);
    }
    public void ClickPause_ResumeButton()
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound();
        mainUIAnimator.SetTrigger("Pause");
        Time.timeScale = 1;
        isPaused = false;
        PlayerControllerUpgraded.Instance.canRotate = true;
    }

    /// <summary>
    /// Returning home resets isFirstGame so the next start fires LoadComplete again; the tutorial
    /// scene is unloaded directly, and level scenes are unloaded through UnloadScenesInAsync while
    /// the menu loads.
    /// </summary>
    public void ClickPause_HomeButton()
    {
        //Go to menu
        AudioManagerUpgraded.Instance.PlaySelectionSound();
        AudioManagerUpgraded.Instance.StopBullyBG();
        Time.timeScale = 1;
        isPaused = isRushing = false;
        mainUIAnimator.SetTrigger("Pause");
        mainUIAnimator.SetBool("ToMenu", true);
        isFirstGame = true;
        //EVENT
        if (quitGameToMainMenuEvent != null)
        {
            quitGameToMainMenuEvent();
        }
        StartCoroutine(MenuLoader());
        if (isPlayingTutorial)
        {
            isPlayingTutorial = false;
            SceneManager.UnloadSceneAsync("Tutorial");
        }
        else
        {
            StartCoroutine(UnloadScenesInAsync());
        }
    }

    public void ClickDeath_RetryButton()
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound();
        mainUIAnimator.SetTrigger("GameOver");
        mainUIAnimator.SetBool("ToMenu", false);
        var checkpointLevelInt = PlayerPrefsController.Instance.GetCheckpointsFromPrefs();

        // Retry beyond level 28 restarts at 28 unless the saved checkpoint count is 29; for
        // example, dying on level 30 with 28 saved restarts at 28.
        if (currentLevelValue > 28 && checkpointLevelInt != 29)
        {
            currentLevelValue = 28;
        }
        StartGame(currentLevelValue);
    }

    public void ClickDeath_RespekButton()
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound();
        MixPanelManager.Instance.IncreaseRespekCount();
        // The F trigger is skipped while the GameOverRespekk state is playing, so repeated taps
        // don't set it again.
        if (!mainUIAnimator.GetCurrentAnimatorStateInfo(0).IsName("GameOverRespekk"))
        {
            mainUIAnimator.SetTrigger("F");
        }
    }

    public void ClickDeath_HomeButton()
    {
        AudioManagerUpgraded.Instance.PlaySelectionSound();
        AudioManagerUpgraded.Instance.StopBullyBG();
        mainUIAnimator.SetTrigger("GameOver");
        mainUIAnimator.SetBool("ToMenu", true);
        Time.timeScale = 1;
        powerupAnimator.SetBool("Star", false);
        isFirstGame = true;
        // The menu load starts 0.15 seconds later through LoadMenu.
        Invoke("LoadMenu", 0.15f);
        isPaused = isRushing = false;
    }

    public void PlayerOnDeathMenuAnimations()
    {
        mainUIAnimator.SetTrigger("GameOver");
    }
    public void LoadMenu()
    {
        StartCoroutine(MenuLoader());
    }
    IEnumerator UnloadScenesInAsync()
    {
        // Each unload is awaited before the next one starts, and the list is cleared only after
        // all of them have finished.
        for (int i = 0; i < UnLoadingLevelInts.Count; i++)
        {
            yield return SceneManager.UnloadSceneAsync("Level" + UnLoadingLevelInts[i].ToString());
        }
        UnLoadingLevelInts.Clear();
    }

    public IEnumerator MenuLoader()
    {
        // The loading screen finishes loading before the menu load begins; isLoadComplete is set
        // only if the loading screen is still loaded afterwards.
        AsyncOperation loadingOperation = SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
        yield return loadingOperation;

        AsyncOperation menuLoadOperation = SceneManager.LoadSceneAsync("Menu2.0", LoadSceneMode.Additive);
        yield return menuLoadOperation;

        AudioManagerUpgraded.Instance.PlayMainMenuSound();
        if (SceneManager.GetSceneByName("LoadingScreen").isLoaded == true)
        {
            isLoadComplete = true;
        }
    }

    public void TutorialCompleted()
    {
        if (tutorialCompletedEvent != null)
        {
            tutorialCompletedEvent();
        }
        AchievementController.Instance.Achievement1Unlock();
        isRushing = false;
        SceneManager.UnloadSceneAsync("Tutorial");
        isPlayingTutorial = false;
        // Only a first completion (tutorialInt 0) banks and saves the gems and marks the tutorial
        // as done; a replay discards its gems.
        if (tutorialInt == 0)
        {
            gems += gemsConverted;
            MixPanelManager.Instance.TotalGemsCollected(gemsConverted);
            PlayerPrefsController.Instance.SaveAssignmentsToPrefs(gems);
            tutorialInt = 1;
            PlayerPrefsController.Instance.SavetutorialIntToPrefs(tutorialInt);
            CloudOnceController.Instance.SetTutorialInt();
            pauseHomeButton.interactable = true;
        }
        else if (tutorialInt == 1)
        {
            gemsConverted = 0;
        }
        mainUIAnimator.SetTrigger("GameOver");
        mainUIAnimator.SetBool("Tutorial", true);
        MixPanelManager.Instance.IncreaseTutorialCount();
        // After 0.7 seconds the camera is reset and the player's dead procedure runs.
        Invoke("TutorialCompleteProcedure", 0.7f);
    }

    private void TutorialCompleteProcedure()
    {
        CameraControllerUpgraded.Instance.moveCam.ResetProcedure();
        PlayerControllerUpgraded.Instance.PlayerDeadProcedure();
    }

    /// <summary>
    /// Runs on PlayerControllerUpgraded.playerDeathEvent, subscribed in OnEnable and removed in
    /// OnDisable.
    /// </summary>
    private void PlayerDeathProcedure()
    {
        tombStoneText.text = "LVL\n" + currentLevelValue;
        mainUIAnimator.SetTrigger("GameOver");
        mainUIAnimator.SetBool("IsDead", true);
        isPaused = isRushing = false;
        // The run's gems are banked, shown, and sent to cloud and prefs, and gemsConverted is
        // reset so the next run starts at zero.
        gems += gemsConverted;
        MixPanelManager.Instance.TotalGemsCollected(gemsConverted);
        totalGemsCollectedText.text = TextManager.Instance.GameOverGemsText + gemsConverted;
        CloudOnceController.Instance.SetAssignments(gems);

        MixPanelManager.Instance.analyitcsLevelRecords[currentLevelValue - 1].NOTPlayerDied++;

        // Lifetime deaths stop counting at 999; a death at that count unlocks the achievement
        // instead of incrementing the count.
        if (LifetimeDeaths == 999)
        {
            MonoSingleton<AchievementController>.Instance.Achievement10Unlock(2);
        }
        else if (LifetimeDeaths < 999)
        {
            LifetimeDeaths++;
            // The death is recorded through the cloud controller when signed in, and otherwise
            // added to the count in prefs.
            if (CloudOnce.Cloud.IsSignedIn)
            {
                MonoSingleton<CloudOnceController>.Instance.SetLifetimeDeaths(1);
            }
            else
            {
                MonoSingleton<PlayerPrefsController>.Instance.SaveLifetimeDeathsToPrefs(MonoSingleton<PlayerPrefsController>.Instance.GetLifetimeDeathsFromPrefs() + 1);
            }
        }
        StartCoroutine(UnloadScenesInAsync());

        PlayerPrefsController.Instance.SaveAssignmentsToPrefs(gems);
        CloudOnceController.Instance.SaveData();
        gemsConverted = 0;
        // A stored double-mint value of 2 is used up by this run: the multiplier returns to 1 and
        // the stored value to 0.
        if (PlayerPrefsController.Instance.GetDoubleMentFromPrefs() == 2)
        {
            doubleMint = 1;
            PlayerPrefsController.Instance.SaveDoubleMentToPrefs(0);
        }
        // The first coffin shows the current player's dead sprite, and each other coffin gets an
        // idle sprite of a different player, drawn without repeats, so there must be at least as
        // many other players as extra coffins.
        playerCoffinPos.Clear();
        for (int i = 0; i < playerIdleSprites.Count; i++)
        {
            playerCoffinPos.Add(i);
        }

        playerDeadImages[0].sprite = playerDeadSprites[PlayerControllerUpgraded.Instance.currentPlayer];

        playerCoffinPos.Remove(PlayerControllerUpgraded.Instance.currentPlayer);

        for (int i = 1; i < playerDeadImages.Count; i++)
        {
            int index = Random.Range(0, playerCoffinPos.Count);
            playerDeadImages[i].sprite = playerIdleSprites[playerCoffinPos[index]];
            playerCoffinPos.Remove(playerCoffinPos[index]);
        }
    }

    /// <summary>
    /// Ends a run as a win, with the same banking and unloading as a death but without death
    /// analytics; the Star powerup animation is turned on and the completion screen is shown 0.7
    /// seconds later.
    /// </summary>
    public void PlayerGameCompletedProcedure()
    {
        mainUIAnimator.SetTrigger("GameOver");
        Invoke("GameCompleteScreen", 0.7f);
        powerupAnimator.SetBool("Star", true);
        isPaused = isRushing = false;
        gems += gemsConverted;
        MixPanelManager.Instance.TotalGemsCollected(gemsConverted);
        totalGemsCollectedText.text = TextManager.Instance.GameOverGemsText + gemsConverted;
        CloudOnceController.Instance.SetAssignments(gems);
        StartCoroutine(UnloadScenesInAsync());

        PlayerPrefsController.Instance.SaveAssignmentsToPrefs(gems);
        CloudOnceController.Instance.SaveData();
        gemsConverted = 0;
        if (PlayerPrefsController.Instance.GetDoubleMentFromPrefs() == 2)
        {
            doubleMint = 1;
            PlayerPrefsController.Instance.SaveDoubleMentToPrefs(0);
        }
    }

    /// <summary>
    /// IsDead is cleared, the opposite of the death path, before the return-to-menu event fires.
    /// </summary>
    public void GameCompleteScreen()
    {
        mainUIAnimator.SetTrigger("GameOver");
        mainUIAnimator.SetBool("IsDead", false);
        //EVENT
        if (quitGameToMainMenuEvent != null)
        {
            quitGameToMainMenuEvent();
        }
        Time.timeScale = 1;
    }

    private void OnEnable()
    {
        PlayerControllerUpgraded.playerDeathEvent += PlayerDeathProcedure;
    }

    private void OnDisable()
    {
        PlayerControllerUpgraded.playerDeathEvent -= PlayerDeathProcedure;
    }
}
