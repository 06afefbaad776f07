/*
 * Runs the main menu's daily and progress reward panels. At start it asks the game server for the
 * time and decides whether a daily reward is due, then checks level progress for an unclaimed
 * milestone reward. The last claim time is the later of the cloud value and the local prefs copy,
 * and a daily claim writes both. While no daily reward is due, Update counts down the remaining
 * time and runs the check again at zero. Both claim paths add gems, report them and store the new
 * total, and a pending reward of either kind locks the panel's exit button until it is claimed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardController : MonoBehaviour
{
    [SerializeField]
    Slider LevelProgressSlider;

    [SerializeField]
    MenuUpgraded mainMenuController;

    public Animator MenuAnimator;

    /// <summary>
    /// Wait after the last claim before the next daily reward is due, in the same units as the
    /// server date; the countdown in Update subtracts frame seconds from values derived from it.
    /// </summary>
    public double time1;
    /// <summary>
    /// Time after the last claim from which the streak counts as broken: a reward is due with the
    /// streak kept from time1 up to, but not including, time2, and at or past time2 the days
    /// restart at 1.
    /// </summary>
    public double time2;
    public bool isRewardAvailable;
    public bool isProgressRewardAvailable;
    public bool lockRewardPanel;
    /// <summary>
    /// Gems for each progress milestone, indexed by the number of milestones already claimed.
    /// </summary>
    public int[] rewardAmount;

    /// <summary>
    /// Gems for daily days 1 to 7, read at index day - 1.
    /// </summary>
    public int[] dailyRewardAmount;


    public List<GameObject> progressCircles = new List<GameObject>();
    private bool runDailyRewardTimer;

    private double dailyRewardTime;

    public GameObject rewardPanel;

    public Button dailyRewardClaimButton;
    public Button progressRewardClaimButton;
    public Button exitRewardPanelButton;
    private double currentDate;

    private double savedDate;

    /// <summary>
    /// Daily day number: loaded from the cloud store as the last claimed day, then advanced or
    /// reset to the day being offered.
    /// </summary>
    int rewardInt;
    /// <summary>
    /// Whether the offered day extends the streak; it is written to the cloud store only when the
    /// reward is claimed.
    /// </summary>
    bool streakContinues;

    public TextMeshProUGUI dailyRewardTimerText;
    public TextMeshProUGUI nextProgressLevelText;
    public TextMeshProUGUI nextDailyRewardText;
    public TextMeshProUGUI dailyRewardNumberText;
    public TextMeshProUGUI claimDailyRewardButtonText;
    public TextMeshProUGUI claimProgressRewardButtonText;

    void Start()
    {
        // Stays off until the server check finds a daily reward due.
        dailyRewardClaimButton.interactable = false;
        StartCoroutine(CheckForBothRewards());
    }

    public IEnumerator CheckForBothRewards ()
    {
        // The progress check runs only after the daily check finishes, so it sees
        // isRewardAvailable and can leave the panel on the daily view.
        yield return CheckForDailyRewardsEnumerator();
        CheckForProgressRewards();
    }

    public IEnumerator CheckForDailyRewardsEnumerator()
    {
        

        yield return CheckForRewardEnumerator();

        if (isRewardAvailable)
        {
 
            MenuAnimator.SetFloat("DailyRewardNetCheck", 0);

            dailyRewardTimerText.text = string.Empty;

            nextDailyRewardText.text = string.Empty;

            dailyRewardClaimButton.gameObject.SetActive(true);

            exitRewardPanelButton.interactable = false;

            dailyRewardClaimButton.interactable = true;

            lockRewardPanel = true;

            // Opens the rewards panel from home unless the animator already shows a rewards state;
            // from the progress view it switches over to the daily one.
            if (!MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("DailyRewards") && !MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle"))
            {
                mainMenuController.ClickHome_RewardsButton(true);
            }
            else if (MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle"))
            {
                mainMenuController.ClickRewards_SwitchButtons(true);
            }
        }
        else
        {

            // 1 is set only when the device reports a network and the server call succeeded; with
            // no server connection, CheckForRewardEnumerator has already set 2.
            if (Application.internetReachability != NetworkReachability.NotReachable && MonoSingleton<BatServer>.Instance.isConnectedToServer)
            {

                MenuAnimator.SetFloat("DailyRewardNetCheck", 1);
            }


            dailyRewardClaimButton.gameObject.SetActive(false);

            exitRewardPanelButton.interactable = true;

            dailyRewardClaimButton.interactable = false;

            lockRewardPanel = false;

            if (MonoSingleton<BatServer>.Instance.isConnectedToServer)
            {
                double serverDate = MonoSingleton<BatServer>.Instance.GetDateTime();

                // Takes the later of the cloud and local claim times, so a stamp held by only one
                // of the stores still counts.
                double lastClaimDate = MonoSingleton<CloudOnceController>.Instance.GetLastDateTime() > MonoSingleton<PlayerPrefsController>.Instance.GetTimeStampFromPrefs() ? MonoSingleton<CloudOnceController>.Instance.GetLastDateTime() : MonoSingleton<PlayerPrefsController>.Instance.GetTimeStampFromPrefs();

                // Example: time1 86400, last claim 1000 and server time 51000 leave 86400 - 50000
                // = 36400, which the timer shows as 10:06:40.
                if (serverDate < lastClaimDate + time1)
                {
                    if (lastClaimDate == 0)
                    {
                        dailyRewardTime = time1;
                    }
                    else
                    {
                        dailyRewardTime = time1 - (serverDate - lastClaimDate);
                    }
                    runDailyRewardTimer = true;
                }
            }
        }
    }



    public IEnumerator CheckForRewardEnumerator ()
    {
        // Waits for the server time request; isConnectedToServer is read only after it completes.
        yield return MonoSingleton<BatServer>.Instance.GetTime();

        if (MonoSingleton<BatServer>.Instance.isConnectedToServer)
        {
            rewardInt = MonoSingleton<CloudOnceController>.Instance.GetDailyRewardInt();

            currentDate = MonoSingleton<BatServer>.Instance.GetDateTime();

            savedDate = MonoSingleton<CloudOnceController>.Instance.GetLastDateTime() > MonoSingleton<PlayerPrefsController>.Instance.GetTimeStampFromPrefs() ? MonoSingleton<CloudOnceController>.Instance.GetLastDateTime() : MonoSingleton<PlayerPrefsController>.Instance.GetTimeStampFromPrefs();

            // Three cases by time since the saved claim: inside [time1, time2) the next day is
            // due, at or past time2 the streak restarts at day 1, otherwise nothing is due yet.
            if (currentDate >= savedDate + time1 && currentDate < savedDate + time2)
            {
                isRewardAvailable = true;

                streakContinues = true;

                // Day 7 wraps to day 1; for example a stored 3 offers day 4.
                rewardInt = rewardInt == 7 ? 1 : rewardInt + 1;

                // Nothing is stored until the claim, so running the check again, or in the next
                // run, finds the same day still due.
                UpdateDayNumber(false);
            }
            else if (currentDate >= savedDate + time2)
            {
                rewardInt = 1;
                isRewardAvailable = true;
                streakContinues = false;
                UpdateDayNumber(false);
            }
            else
            {

                // Here rewardInt still holds the last claimed day, so the day label shows the one
                // after it and no claim amount is set.
                isRewardAvailable = false;
                //daily rewards button is unavaialble, button should not be clickable
                UpdateDayNumber(true);
            }
        }
        else
        {
            //no internet
            MenuAnimator.SetFloat("DailyRewardNetCheck", 2);

            isRewardAvailable = false;
        }

    }

    IEnumerator OnDailyRewardClaimed()
    {
        //claim the reward

        MenuAnimator.SetFloat("DailyRewardNetCheck", 1);

        dailyRewardClaimButton.interactable = false;

        // Refreshes the server time so the claim stamp below uses a current value.
        yield return MonoSingleton<BatServer>.Instance.GetTime();

        MonoSingleton<CloudOnceController>.Instance.SetStreakint(streakContinues);
        MonoSingleton<CloudOnceController>.Instance.SetDailyRewardInt(rewardInt);
        // Reads the day back from the cloud store, so CheckForRewardEnumerator must already have
        // found the day in 1..7, or the index falls outside dailyRewardAmount.
        MonoSingleton<UIControllerUpgraded>.Instance.gems += dailyRewardAmount[MonoSingleton<CloudOnceController>.Instance.GetDailyRewardInt() - 1];

        MonoSingleton<MixPanelManager>.Instance.TotalGemsCollected(dailyRewardAmount[MonoSingleton<CloudOnceController>.Instance.GetDailyRewardInt() - 1]);

        MonoSingleton<CloudOnceController>.Instance.SetAssignments(MonoSingleton<UIControllerUpgraded>.Instance.gems);

        double CurrentDate = MonoSingleton<BatServer>.Instance.GetDateTime();

        // Stamped in both stores so the maximum taken by the checks reads this claim.
        MonoSingleton<CloudOnceController>.Instance.SetLastDateTime(CurrentDate);

        MonoSingleton<PlayerPrefsController>.Instance.SaveTimeStampToPrefs(CurrentDate);

        // Restarts the countdown with the full wait.
        dailyRewardTime = time1;

        runDailyRewardTimer = true;

        isRewardAvailable = false;

        // A progress reward found while the daily one was pending was held back; the panel now
        // switches to it and keeps the exit button locked.
        if (isProgressRewardAvailable)
        {
            mainMenuController.ClickRewards_SwitchButtons(true);
        }
        else
        {
            exitRewardPanelButton.interactable = true;
            lockRewardPanel = false;
        }
    }

    public void ClickDailyRewardClaimButton()
    {
        StartCoroutine(OnDailyRewardClaimed());
    }


    public void CheckForProgressRewards ()
    {
        

        // Integer division: every five progress units count as one reached milestone, so 17 gives
        // 3.
        int completedLevels = MonoSingleton<CloudOnceController>.Instance.GetProgressInt() / 5;
        // check progress balls that need to be active


        int rewardsClaimed = MonoSingleton<CloudOnceController>.Instance.GetRewardInt();

        LevelProgressSlider.value = completedLevels;

        // Marks each claimed milestone by turning child 0 off and child 1 on, so progressCircles
        // needs at least rewardsClaimed entries.
        for (int i = 0; i < rewardsClaimed; i++)
        {
            progressCircles[i].transform.GetChild(0).gameObject.SetActive(false);
            progressCircles[i].transform.GetChild(1).gameObject.SetActive(true);
        }

        // At six or more claims the completed text replaces the next target; otherwise the target
        // is the next multiple of five, so 2 claims show 15.
        if (rewardsClaimed >= 6)
        {
            nextProgressLevelText.text = MonoSingleton<TextManager>.Instance.ProgressRewardsCompleted;
        }
        else
        {
            nextProgressLevelText.text = MonoSingleton<TextManager>.Instance.NextProgressReward + (rewardsClaimed + 1) * 5;
        }

        if (completedLevels > rewardsClaimed)
        {
            // The claimed count is advanced by the claim handler, which then indexes with
            // GetRewardInt() - 1.
            exitRewardPanelButton.interactable = false;
            progressRewardClaimButton.gameObject.SetActive(true);
            lockRewardPanel = true;
            // Example: with 2 claimed and 3 reached, the button offers rewardAmount[2] and the
            // label names milestone 15.
            claimProgressRewardButtonText.text = MonoSingleton<TextManager>.Instance.ClaimText + rewardAmount[rewardsClaimed] + MonoSingleton<TextManager>.Instance.StarCode;
            nextProgressLevelText.text = MonoSingleton<TextManager>.Instance.ProgressRewardClaim + (rewardsClaimed + 1) * 5;


            // With a daily reward pending, the panel stays on the daily view and the flag tells
            // OnDailyRewardClaimed to switch here after that claim.
            if (!isRewardAvailable)
            {
                if (!MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("DailyRewards") && !MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle"))
                {
                    mainMenuController.ClickHome_RewardsButton(false);
                }
                else if (MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("DailyRewards"))
                {
                    mainMenuController.ClickRewards_SwitchButtons(true);
                }
                
            }
            else
            {
                isProgressRewardAvailable = true;
            }
            

            

            
        }
    }

    public void ClickProgressRewardClaimButton()
    {
        // The claim count is advanced in the cloud first, so every index below, count - 1, is the
        // milestone that was just offered.
        MonoSingleton<CloudOnceController>.Instance.SetRewardInt(MonoSingleton<CloudOnceController>.Instance.GetRewardInt() + 1);
        progressCircles[MonoSingleton<CloudOnceController>.Instance.GetRewardInt() - 1].transform.GetChild(0).gameObject.SetActive(false);
        progressCircles[MonoSingleton<CloudOnceController>.Instance.GetRewardInt() - 1].transform.GetChild(1).gameObject.SetActive(true);

        MonoSingleton<UIControllerUpgraded>.Instance.gems += rewardAmount[MonoSingleton<CloudOnceController>.Instance.GetRewardInt() - 1];

        MonoSingleton<MixPanelManager>.Instance.TotalGemsCollected(rewardAmount[MonoSingleton<CloudOnceController>.Instance.GetRewardInt() - 1]);

        MonoSingleton<CloudOnceController>.Instance.SetAssignments(MonoSingleton<UIControllerUpgraded>.Instance.gems);

        progressRewardClaimButton.gameObject.SetActive(false);

        exitRewardPanelButton.interactable = true;

        lockRewardPanel = false;

        isProgressRewardAvailable = false;

        // Runs the check again so that any further unclaimed milestone, as when several were
        // reached at once, is offered straight away.
        CheckForProgressRewards();
    }

    /// <summary>
    /// With onClicked true it shows the day after rewardInt, wrapping 7 to 1, for the countdown;
    /// with false it shows rewardInt itself and its gem amount on the claim button, so rewardInt
    /// must then be 1 to 7.
    /// </summary>
    public void UpdateDayNumber (bool onClicked)
    {
        if (onClicked)
        {
            dailyRewardNumberText.text = (rewardInt == 7 ? 1 : rewardInt + 1) + "";
        }
        else
        {
            dailyRewardNumberText.text = rewardInt + "";

            claimDailyRewardButtonText.text = MonoSingleton<TextManager>.Instance.ClaimText + dailyRewardAmount[rewardInt -1 ] + MonoSingleton<TextManager>.Instance.StarCode;
        }
    }


    /// <summary>
    /// Repeats the check once the countdown ends; if no reward is due or the server is unreachable,
    /// nothing opens and the timer stays stopped until another check starts it.
    /// </summary>
    IEnumerator CollectRewardEnumerator()
    {
        yield return CheckForRewardEnumerator();

        if (!isRewardAvailable)
            yield break;

        MenuAnimator.SetFloat("DailyRewardNetCheck", 0);

        dailyRewardClaimButton.gameObject.SetActive(true);

        exitRewardPanelButton.interactable = false;

        dailyRewardClaimButton.interactable = true;

        lockRewardPanel = true;






        if (!MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("DailyRewards") && !MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle"))
        {
            mainMenuController.ClickHome_RewardsButton(true);
        }
        else if (MenuAnimator.GetCurrentAnimatorStateInfo(0).IsName("ProgressRewardIdle"))
        {
            mainMenuController.ClickRewards_SwitchButtons(true);
        }
    }

    void Update()
    {


        if (runDailyRewardTimer)
        {
            dailyRewardTime -= Time.deltaTime;

            // The cast truncates toward zero, so the last fraction of a second shows 00:00:00
            // before the timer stops.
            dailyRewardTimerText.text = RunTimer((int)dailyRewardTime);

            dailyRewardClaimButton.gameObject.SetActive(false);

            nextDailyRewardText.text = MonoSingleton<TextManager>.Instance.NextDailyReward;



            if (dailyRewardTime <= 0)
            {

                

                runDailyRewardTimer = false;

                StartCoroutine(CollectRewardEnumerator());

                

            }
        }
    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds, each padded to two digits; for example 3725
    /// gives 01:02:05.
    /// </summary>
    public string RunTimer(int secs)
    {
        int hour = secs / 3600;
        int min = (secs % 3600) / 60;
        secs %= 60;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, secs);
    }



}
