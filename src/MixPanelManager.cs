/*
 * Sends gameplay, purchase, screen-time and pencil analytics to Mixpanel from a scene-wide
 * singleton. Awake fills a 30-slot list of per-level counters and starts the total-time timer, and
 * the public methods let other code identify the user, fill those counters and record individual
 * events. When the player dies or quits to the main menu, RestartProcedure sends the level
 * counters as people-property increments, resets them and closes the play-time timer. Quitting the
 * app closes the total-time timer.
 */
using System.Collections.Generic;
using UnityEngine;
using CloudOnce;
using mixpanel;
using UnityEngine.SceneManagement;

public class MixPanelManager : MonoSingleton<MixPanelManager>
{
    Mixpanel mixPanelComp;

    
    /// <summary>
    /// Per-level counters, where slot i is reported under the suffix i+1. Other code fills them
    /// between sends, and after each send they are rebuilt as 30 zeroed entries. Hidden from the
    /// Inspector, so their contents come only from code.
    /// </summary>
    [HideInInspector]
    public List<GameAnalyticsdataLevelRecords> analyitcsLevelRecords = new List<GameAnalyticsdataLevelRecords>();

    /// <summary>
    /// Seeds 30 zeroed slots so indices 0 to 29 are valid from the start. It also starts the "Total
    /// game time" timed event that OnApplicationQuit later tracks.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 30; i++)
        {
            analyitcsLevelRecords.Add(new GameAnalyticsdataLevelRecords());
        }

        Mixpanel.StartTimedEvent("Total game time");
    }

    /// <summary>
    /// Identifies the Mixpanel user by the device's unique identifier, then picks a display name.
    /// The signed-in cloud name comes first; otherwise an offline name is built from a number kept
    /// in PlayerPrefs under "OfflineNumber", so the device keeps the same offline name across runs.
    /// It then records device name and model and tracks "App Opened".
    /// </summary>
    public void SetOnce()
    {
        Mixpanel.Identify(SystemInfo.deviceUniqueIdentifier);

        if (Cloud.IsSignedIn)
        {
            Mixpanel.people.Name = Cloud.PlayerDisplayName;
        }
        else if(PlayerPrefs.HasKey("OfflineNumber"))
        {
            Mixpanel.people.Name = "Offline User _" + PlayerPrefs.GetInt("OfflineNumber");

        }
        else
        {
            // On the first offline run, draws a number from 1 to int.MaxValue - 1, since the int
            // overload of Random.Range excludes its upper bound. The number is stored so later
            // runs take the branch above. The key is absent here, so GetInt returns this fallback:
            // a draw of 42 gives "Offline User _42".
            int randomNUmber = Random.Range(1, int.MaxValue);

            Mixpanel.people.Name = "Offline User _" + PlayerPrefs.GetInt("OfflineNumber", randomNUmber);
           
            PlayerPrefs.SetInt("OfflineNumber", randomNUmber);
        }

        


        Mixpanel.people.Set("Device Name", SystemInfo.deviceName);

        Mixpanel.people.Set("Device Model", SystemInfo.deviceModel);

        Mixpanel.Track("App Opened");
    }
    /// <summary>
    /// Pushes each slot's counters as increments on people properties named by 1-based level. For
    /// example, slot 0 with NOTPlayerPlayed 3 adds 3 to "NOT_Played_1". Increments add to what the
    /// profile already holds, so the list is zeroed after the push to keep the same plays from
    /// being sent again. The loop runs to Count, so every slot present is sent.
    /// </summary>
    public void MixPanelAnalyticsLevelRecords()
    {
        for (int i = 0; i < analyitcsLevelRecords.Count; i++)
        {
            string tmpGamePlayedString = "NOT_Played_" + (i + 1).ToString();
            string tmpGameLostLifeString = "NOT_Lost Life_" + (i + 1).ToString();
            string tmpGameDeathString = "NOT_Dead_" + (i + 1).ToString();


            Mixpanel.people.Increment(tmpGamePlayedString, analyitcsLevelRecords[i].NOTPlayerPlayed);
            Mixpanel.people.Increment(tmpGameLostLifeString, analyitcsLevelRecords[i].NOTPlayerGotHit);
            Mixpanel.people.Increment(tmpGameDeathString, analyitcsLevelRecords[i].NOTPlayerDied);

        }

        // Clearing and then re-adding 30 fresh entries returns the list to exactly 30 zeroed
        // slots, however many existed before the send.
        analyitcsLevelRecords.Clear();

        for (int j = 0; j < 30; j++)
        {
            analyitcsLevelRecords.Add(new GameAnalyticsdataLevelRecords());
        }
    }

    public void GamesPlayedEvent()
    {
        Mixpanel.people.Increment("Games Played", 1);
    }

    /// <summary>
    /// Mixpanel's SetOnce writes only when the profile has no value yet, so this records the
    /// starting gem count a single time. TotalGemsCollected then adds to the same "Total Gems"
    /// property.
    /// </summary>
    public void SetInitialGems(int Gems)
    {
        Mixpanel.people.SetOnce("Total Gems", Gems);
    }

    public void TotalGemsCollected(int Gems)
    {
        Mixpanel.people.Increment("Total Gems", Gems);
    }

    /// <summary>
    /// Starts the timer that RestartProcedure ends by tracking "Game Play time", and Mixpanel
    /// attaches the elapsed duration to that tracked event.
    /// </summary>
    public void StartGamePlayTime()
    {
        Mixpanel.StartTimedEvent("Game Play time");
    }

    public void SetCurrentMaxLevel(int maxLevel)
    {
        Mixpanel.people.Set("Current Max Level", maxLevel);
    }

    public void IncreaseTutorialCount()
    {
        Mixpanel.people.Increment("Tutorial Played", 1);
    }

    public void IncreaseRespekCount()
    {
        Mixpanel.people.Increment("Respect Count", 1);
    }

    public void IncreaseStoreScreenCount()
    {
        Mixpanel.people.Increment("Purchase screen open", 1);
    }

    /// <summary>
    /// Records a charge of the given whole amount on the current user's profile. TrackPurchases
    /// passes a fixed amount for each product.
    /// </summary>
    public void TrackRevenue(int cost)
    {
        Mixpanel.people.TrackCharge(cost);

    }

    public void TrackAchievements()
    {
        Mixpanel.people.Increment("Achievements Unlocked", 1);

    }

    /// <summary>
    /// Maps product numbers 1 to 7 to a purchase counter and a fixed charge: 65, 130, 200 and 340
    /// for products 1 to 4, and 30 each for products 5 to 7. Any other number records neither a
    /// counter nor a charge.
    /// </summary>
    public void TrackPurchases(int purchaseNumber)
    {

        switch (purchaseNumber)
        {
            case 1:

                Mixpanel.people.Increment("100 Assignment Purchase Count", 1);
                TrackRevenue(65);
                break;

            case 2:

                Mixpanel.people.Increment("250 Assignment Purchase Count", 1);
                TrackRevenue(130);
                break;

            case 3:

                Mixpanel.people.Increment("500 Assignment Purchase Count", 1);
                TrackRevenue(200);
                break;

            case 4:

                Mixpanel.people.Increment("1000 Assignment Purchase Count", 1);
                TrackRevenue(340);
                break;

            case 5:

                Mixpanel.people.Increment("Doublement Purchase Count", 1);
                TrackRevenue(30);
                break;
            case 6:

                Mixpanel.people.Increment("LongLaster Purchase Count", 1);
                TrackRevenue(30);
                break;

            case 7:
                Mixpanel.people.Increment("HealthTwinner Purchase Count", 1);
                TrackRevenue(30);
                break;
        }
    }


    /// <summary>
    /// Numbers 1 to 6 each bump their matching click counter. Any other number falls to default and
    /// is ignored.
    /// </summary>
    public void TrackNotificationClicks(int notificationNumber)
    {


        switch (notificationNumber)
        {
            case 1:
                Mixpanel.people.Increment("Notification 1 Click Count", 1);
                break;

            case 2:
                Mixpanel.people.Increment("Notification 2 Click Count", 1);
                break;

            case 3:
                Mixpanel.people.Increment("Notification 3 Click Count", 1);
                break;

            case 4:
                Mixpanel.people.Increment("Notification 4 Click Count", 1);

                break;

            case 5:
                Mixpanel.people.Increment("Notification 5 Click Count", 1);

                break;

            case 6:
                Mixpanel.people.Increment("Notification 6 Click Count", 1);

                break;

            default:
                break;
        }

    }

    /// <summary>
    /// Adds time to one of eight menu counters, chosen by ScreenNumber 1 to 8; other numbers are
    /// ignored. The float seconds are truncated toward zero, so 12.9 seconds adds 12 and anything
    /// under one second adds nothing.
    /// </summary>
    public void SetScreenTime(int ScreenNumber, float seconds)
    {

        switch (ScreenNumber)
        {
            case 1:
                Mixpanel.people.Increment("Time Spent in Main Menu", (int)seconds);
                break;

            case 2:
                Mixpanel.people.Increment("Time Spent in Checkpoint Menu", (int)seconds);
                break;

            case 3:
                Mixpanel.people.Increment("Time Spent in Settings Menu", (int)seconds);
                break;

            case 4:
                Mixpanel.people.Increment("Time Spent in Rewards Menu", (int)seconds);
                break;

            case 5:
                Mixpanel.people.Increment("Time Spent in Skins Menu", (int)seconds);
                break;

            case 6:
                Mixpanel.people.Increment("Time Spent in Store Menu", (int)seconds);
                break;

            case 7:
                Mixpanel.people.Increment("Time Spent in Info Menu", (int)seconds);
                break;

            case 8:
                Mixpanel.people.Increment("Time Spent in About Menu", (int)seconds);
                break;
        }
    }


    /// <summary>
    /// For pencil indices 0 to 13, sets a text property: "Purchased" when purchased is positive,
    /// "Not Purchased" otherwise. Indices outside that range set nothing.
    /// </summary>
    public void SetPencilPurchases(int pencilNumber, int purchased)
    {
        switch (pencilNumber)
        {

            // Pencil 0 is reported as "Default" whatever value purchased holds.
            case 0:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("White_Pencil", "Default");
                }
                else
                {
                    Mixpanel.people.Set("White_Pencil", "Default");
                }

                break;


            case 1:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Glow_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Glow_Pencil", "Not Purchased");
                }

                break;

            case 2:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Rocket_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Rocket_Pencil", "Not Purchased");
                }

                break;


            case 3:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Rockstar_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Rockstar_Pencil", "Not Purchased");
                }

                break;


            case 4:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Magic_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Magic_Pencil", "Not Purchased");
                }

                break;


            case 5:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Halloween_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Halloween_Pencil", "Not Purchased");
                }

                break;

            case 6:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Santa_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Santa_Pencil", "Not Purchased");
                }

                break;


            case 7:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("BigGuy_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("BigGuy_Pencil", "Not Purchased");
                }

                break;


            case 8:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Freeze_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Freeze_Pencil", "Not Purchased");
                }

                break;


            case 9:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("MetalGuy_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("MetalGuy_Pencil", "Not Purchased");
                }

                break;

            case 10:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Thug_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Thug_Pencil", "Not Purchased");
                }

                break;


            case 11:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Flash_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Flash_Pencil", "Not Purchased");
                }

                break;


            case 12:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Thor_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Thor_Pencil", "Not Purchased");
                }

                break;


            case 13:

                if (purchased > 0)
                {
                    Mixpanel.people.Set("Gold_Pencil", "Purchased");
                }
                else
                {
                    Mixpanel.people.Set("Gold_Pencil", "Not Purchased");
                }

                break;
        }

    }


    /// <summary>
    /// Counts one use of the pencil at index 0 to 13 under that pencil's own use-count property.
    /// Other indices are ignored.
    /// </summary>
    public void SetPencilUses(int pencilNumber)
    {
        switch (pencilNumber)
        {
            case 0:

                Mixpanel.people.Increment("White_Pencil_Use_Count", 1);

                break;


            case 1:

                Mixpanel.people.Increment("Glow_Pencil_Use_Count", 1);

                break;

            case 2:

                Mixpanel.people.Increment("Rocket_Pencil_Use_Count", 1);
                break;


            case 3:
                Mixpanel.people.Increment("Rockstar_Pencil_Use_Count", 1);

                break;


            case 4:

                Mixpanel.people.Increment("Magic_Pencil_Use_Count", 1);
                break;


            case 5:
                Mixpanel.people.Increment("Halloween_Pencil_Use_Count", 1);

                break;

            case 6:

                Mixpanel.people.Increment("Santa_Pencil_Use_Count", 1);
                break;


            case 7:

                Mixpanel.people.Increment("BigGuy_Pencil_Use_Count", 1);

                break;


            case 8:

                Mixpanel.people.Increment("Freeze_Pencil_Use_Count", 1);
                break;


            case 9:
                Mixpanel.people.Increment("MetalGuy_Pencil_Use_Count", 1);

                break;

            case 10:

                Mixpanel.people.Increment("Thug_Pencil_Use_Count", 1);
                break;


            case 11:

                Mixpanel.people.Increment("Flash_Pencil_Use_Count", 1);

                break;


            case 12:

                Mixpanel.people.Increment("Thor_Pencil_Use_Count", 1);
                break;


            case 13:
                Mixpanel.people.Increment("Gold_Pencil_Use_Count", 1);

                break;

        }

    }


    /// <summary>
    /// Runs on player death or on quitting to the main menu. It sends and resets the per-level
    /// counters, then tracks "Game Play time" to close the timer started by StartGamePlayTime.
    /// </summary>
    private void RestartProcedure()
    {
        MixPanelAnalyticsLevelRecords();

        Mixpanel.Track("Game Play time");
    }

    /// <summary>
    /// Tracking "Total game time" closes the timer started in Awake, so this event carries the
    /// length of the whole session.
    /// </summary>
    private void OnApplicationQuit()
    {
        Mixpanel.Track("Total game time");
    }
    /// <summary>
    /// Subscribes to the static quit and death events while enabled. OnDisable removes the same
    /// handlers, so a disabled or destroyed manager is not called and the static events stop
    /// holding a reference to it.
    /// </summary>
    void OnEnable()
    {

        UIControllerUpgraded.quitGameToMainMenuEvent += RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent += RestartProcedure;
    }



    private void OnDisable()
    {
        UIControllerUpgraded.quitGameToMainMenuEvent -= RestartProcedure;
        PlayerControllerUpgraded.playerDeathEvent -= RestartProcedure;
    }





}




/// <summary>
/// Three per-level counters for deaths, plays and hits, marked Serializable so Unity can store
/// them. MixPanelManager sends them as increments and then replaces them with new zeroed instances.
/// </summary>
[System.Serializable]
public class GameAnalyticsdataLevelRecords
{
    public int NOTPlayerDied;
    public int NOTPlayerPlayed;
    public int NOTPlayerGotHit;
}
