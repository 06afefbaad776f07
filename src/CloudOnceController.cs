/*
 * Moves game state between CloudOnce cloud variables and local storage (PlayerPrefsController and
 * ZPlayerPrefs). Getters that take a cloud flag work in one of two modes: they either copy the
 * cloud value into local storage as-is, or keep the larger of the cloud and local values and write
 * that back locally. GetProgressInt, GetRewardInt and GetStreakInt instead merge only while
 * Cloud.IsSignedIn and never write anything. Every setter ends with Cloud.Storage.Save, and
 * SetProgressInt reads through GetProgressInt before writing, so the two must keep the same merge
 * rule.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CloudOnce;
public class CloudOnceController : MonoSingleton<CloudOnceController>
{



    /// <summary>
    /// Read straight from Cloud with no local copy or merge.
    /// </summary>
    public string GetUserID()
    {
        return Cloud.PlayerID;
    }


    /// <summary>
    /// Read straight from the cloud variable; SetDailyRewardInt is the only writer here, and
    /// neither keeps a local copy.
    /// </summary>
    public int GetDailyRewardInt()
    {
        return CloudVariables.DailyReward;
    }


    /// <summary>
    /// The time stamp is held as a double in the cloud only and is written back by SetLastDateTime.
    /// </summary>
    public double GetLastDateTime()
    {
        return CloudVariables.TimeStamp;
    }

    /// <summary>
    /// The cloud token wins only when both conditions hold: the player is signed in and the stored
    /// value is not the literal text "null". In every other case the token kept by
    /// PlayerPrefsController is returned, including when a cloud token exists but the player is
    /// signed out.
    /// </summary>
    public string GetAuthorizationToken()
    {
        if (CloudVariables.AuthoriseToken != "null"&& Cloud.IsSignedIn)
        {
            return CloudVariables.AuthoriseToken;
        }
        else
        {
           return PlayerPrefsController.Instance.GetAuthorizationToken();
        }
    

    }
    /// <summary>
    /// With cloud set to true, the cloud value is trusted and copied into prefs even if the local
    /// one is higher. For example, cloud 50 and prefs 80 leave both at 50.
    /// </summary>
    public float GetHighScore(bool cloud)
    {   
        if (cloud)
        {
            PlayerPrefsController.Instance.SaveHighScoreToPrefs(CloudVariables.Highscore);
            return CloudVariables.Highscore;
        }
        else
        {
            // Merge mode keeps the larger of the cloud and local values and saves it locally. For
            // example, cloud 50 and prefs 80 saves 80, and cloud 90 and prefs 80 saves 90. The
            // cloud variable itself is not updated here.
            PlayerPrefsController.Instance.SaveHighScoreToPrefs((CloudVariables.Highscore > PlayerPrefsController.Instance.GetHighScoreFromPrefs()) ? CloudVariables.Highscore : PlayerPrefsController.Instance.GetHighScoreFromPrefs());
            
            // This runs after the save, so prefs already holds the maximum and the value just
            // stored is returned.
            return (CloudVariables.Highscore > PlayerPrefsController.Instance.GetHighScoreFromPrefs()) ? CloudVariables.Highscore : PlayerPrefsController.Instance.GetHighScoreFromPrefs();
            
        }
        
    }
    
  


    /// <summary>
    /// Assignments follow the same two modes as GetHighScore. Neither mode writes to
    /// CloudVariables.Assignments; only SetAssignments does.
    /// </summary>
    public int GetAssignments(bool cloud)
    {
        if (cloud)
        {
            PlayerPrefsController.Instance.SaveAssignmentsToPrefs(CloudVariables.Assignments);
            return CloudVariables.Assignments;
        }
        else
        {
            PlayerPrefsController.Instance.SaveAssignmentsToPrefs((CloudVariables.Assignments > PlayerPrefsController.Instance.GetAssignmentsFromPrefs()) ? CloudVariables.Assignments : PlayerPrefsController.Instance.GetAssignmentsFromPrefs());
            return (CloudVariables.Assignments > PlayerPrefsController.Instance.GetAssignmentsFromPrefs()) ? CloudVariables.Assignments : PlayerPrefsController.Instance.GetAssignmentsFromPrefs();
        }
    }


    /// <summary>
    /// Checkpoints are stored in CloudVariables.MaxLevel. In merge mode the higher level from
    /// either side wins, for example cloud 3 and prefs 7 gives 7.
    /// </summary>
    public int GetCheckpoints(bool cloud)
    {
        if (cloud)
        {
            PlayerPrefsController.Instance.SaveCheckpointsToPrefs(CloudVariables.MaxLevel);
            return CloudVariables.MaxLevel;
        }

        else
        {
            PlayerPrefsController.Instance.SaveCheckpointsToPrefs((CloudVariables.MaxLevel > PlayerPrefsController.Instance.GetCheckpointsFromPrefs()) ? CloudVariables.MaxLevel : PlayerPrefsController.Instance.GetCheckpointsFromPrefs());

            return (CloudVariables.MaxLevel > PlayerPrefsController.Instance.GetCheckpointsFromPrefs()) ? CloudVariables.MaxLevel : PlayerPrefsController.Instance.GetCheckpointsFromPrefs();
        }

    }

    /// <summary>
    /// n selects one of thirteen cloud slots, PencilInt1 to PencilInt13. Each slot is paired with
    /// the ZPlayerPrefs key "buyListOfPlayers" followed by the same number. An n outside 1 to 13
    /// matches no case and returns 0 without touching either store.
    /// </summary>
    public int GetPencilInts(int n, bool cloud)
    {
        if (cloud)
        {
            switch (n)
            {

                case 1:
                    // Cloud mode overwrites the local key with the cloud value before returning
                    // it.
                    ZPlayerPrefs.SetInt("buyListOfPlayers1", CloudVariables.PencilInt1);
                    return CloudVariables.PencilInt1;
                case 2:
                    ZPlayerPrefs.SetInt("buyListOfPlayers2", CloudVariables.PencilInt2);
                    return CloudVariables.PencilInt2;
                case 3:
                    ZPlayerPrefs.SetInt("buyListOfPlayers3", CloudVariables.PencilInt3);
                    return CloudVariables.PencilInt3;
                case 4:
                    ZPlayerPrefs.SetInt("buyListOfPlayers4", CloudVariables.PencilInt4);
                    return CloudVariables.PencilInt4;
                case 5:
                    ZPlayerPrefs.SetInt("buyListOfPlayers5", CloudVariables.PencilInt5);
                    return CloudVariables.PencilInt5;
                case 6:
                    ZPlayerPrefs.SetInt("buyListOfPlayers6", CloudVariables.PencilInt6);
                    return CloudVariables.PencilInt6;
                case 7:
                    ZPlayerPrefs.SetInt("buyListOfPlayers7", CloudVariables.PencilInt7);
                    return CloudVariables.PencilInt7;
                case 8:
                    ZPlayerPrefs.SetInt("buyListOfPlayers8", CloudVariables.PencilInt8);
                    return CloudVariables.PencilInt8;
                case 9:
                    ZPlayerPrefs.SetInt("buyListOfPlayers9", CloudVariables.PencilInt9);
                    return CloudVariables.PencilInt9;
                case 10:
                    ZPlayerPrefs.SetInt("buyListOfPlayers10", CloudVariables.PencilInt10);
                    return CloudVariables.PencilInt10;
                case 11:
                    ZPlayerPrefs.SetInt("buyListOfPlayers11", CloudVariables.PencilInt11);
                    return CloudVariables.PencilInt11;
                case 12:
                    ZPlayerPrefs.SetInt("buyListOfPlayers12", CloudVariables.PencilInt12);
                    return CloudVariables.PencilInt12;
                case 13:
                    ZPlayerPrefs.SetInt("buyListOfPlayers13", CloudVariables.PencilInt13);
                    return CloudVariables.PencilInt13;

            }
            // Reached only when n is outside 1 to 13.
            return 0;
        }
        else {
            switch (n)
            {

                case 1:
                    // Merge mode keeps the larger of the cloud slot and the local key. Because
                    // SetPencilints only ever writes 1, a slot holding 1 on either side stays at 1
                    // here: cloud 0 and local 1 keeps 1.
                    ZPlayerPrefs.SetInt("buyListOfPlayers1", (CloudVariables.PencilInt1 > ZPlayerPrefs.GetInt("buyListOfPlayers1")) ? CloudVariables.PencilInt1 : ZPlayerPrefs.GetInt("buyListOfPlayers1"));
                    return (CloudVariables.PencilInt1 > ZPlayerPrefs.GetInt("buyListOfPlayers1")) ?CloudVariables.PencilInt1 : ZPlayerPrefs.GetInt("buyListOfPlayers1");
                case 2:
                    ZPlayerPrefs.SetInt("buyListOfPlayers2", (CloudVariables.PencilInt2 > ZPlayerPrefs.GetInt("buyListOfPlayers2")) ? CloudVariables.PencilInt2 : ZPlayerPrefs.GetInt("buyListOfPlayers2"));
                    return (CloudVariables.PencilInt2 > ZPlayerPrefs.GetInt("buyListOfPlayers2")) ? CloudVariables.PencilInt2 : ZPlayerPrefs.GetInt("buyListOfPlayers2");
                case 3:
                    ZPlayerPrefs.SetInt("buyListOfPlayers3", (CloudVariables.PencilInt3 > ZPlayerPrefs.GetInt("buyListOfPlayers3")) ? CloudVariables.PencilInt3 : ZPlayerPrefs.GetInt("buyListOfPlayers3"));
                    return (CloudVariables.PencilInt3 > ZPlayerPrefs.GetInt("buyListOfPlayers3")) ? CloudVariables.PencilInt3 : ZPlayerPrefs.GetInt("buyListOfPlayers3");
                case 4:
                    ZPlayerPrefs.SetInt("buyListOfPlayers4", (CloudVariables.PencilInt4 > ZPlayerPrefs.GetInt("buyListOfPlayers4")) ? CloudVariables.PencilInt4 : ZPlayerPrefs.GetInt("buyListOfPlayers4"));
                    return (CloudVariables.PencilInt4 > ZPlayerPrefs.GetInt("buyListOfPlayers4")) ? CloudVariables.PencilInt4 : ZPlayerPrefs.GetInt("buyListOfPlayers4");
                case 5:
                    ZPlayerPrefs.SetInt("buyListOfPlayers5", (CloudVariables.PencilInt5 > ZPlayerPrefs.GetInt("buyListOfPlayers5")) ? CloudVariables.PencilInt5 : ZPlayerPrefs.GetInt("buyListOfPlayers5"));
                    return (CloudVariables.PencilInt5 > ZPlayerPrefs.GetInt("buyListOfPlayers5")) ? CloudVariables.PencilInt5 : ZPlayerPrefs.GetInt("buyListOfPlayers5");
                case 6:
                    ZPlayerPrefs.SetInt("buyListOfPlayers6", (CloudVariables.PencilInt6 > ZPlayerPrefs.GetInt("buyListOfPlayers6")) ? CloudVariables.PencilInt6 : ZPlayerPrefs.GetInt("buyListOfPlayers6"));
                    return (CloudVariables.PencilInt6 > ZPlayerPrefs.GetInt("buyListOfPlayers6")) ? CloudVariables.PencilInt6 : ZPlayerPrefs.GetInt("buyListOfPlayers6");
                case 7:
                    ZPlayerPrefs.SetInt("buyListOfPlayers7", (CloudVariables.PencilInt7 > ZPlayerPrefs.GetInt("buyListOfPlayers7")) ? CloudVariables.PencilInt7 : ZPlayerPrefs.GetInt("buyListOfPlayers7"));
                    return (CloudVariables.PencilInt7 > ZPlayerPrefs.GetInt("buyListOfPlayers7")) ? CloudVariables.PencilInt7 : ZPlayerPrefs.GetInt("buyListOfPlayers7");
                case 8:
                    ZPlayerPrefs.SetInt("buyListOfPlayers8", (CloudVariables.PencilInt8 > ZPlayerPrefs.GetInt("buyListOfPlayers8")) ? CloudVariables.PencilInt8 : ZPlayerPrefs.GetInt("buyListOfPlayers8"));
                    return (CloudVariables.PencilInt8 > ZPlayerPrefs.GetInt("buyListOfPlayers8")) ? CloudVariables.PencilInt8 : ZPlayerPrefs.GetInt("buyListOfPlayers8");
                case 9:
                    ZPlayerPrefs.SetInt("buyListOfPlayers9", (CloudVariables.PencilInt9 > ZPlayerPrefs.GetInt("buyListOfPlayers9")) ? CloudVariables.PencilInt9 : ZPlayerPrefs.GetInt("buyListOfPlayers9"));
                    return (CloudVariables.PencilInt9 > ZPlayerPrefs.GetInt("buyListOfPlayers9")) ? CloudVariables.PencilInt9 : ZPlayerPrefs.GetInt("buyListOfPlayers9");
                case 10:
                    ZPlayerPrefs.SetInt("buyListOfPlayers10", (CloudVariables.PencilInt10 > ZPlayerPrefs.GetInt("buyListOfPlayers10")) ? CloudVariables.PencilInt10 : ZPlayerPrefs.GetInt("buyListOfPlayers10"));
                    return (CloudVariables.PencilInt10 > ZPlayerPrefs.GetInt("buyListOfPlayers10")) ? CloudVariables.PencilInt10 : ZPlayerPrefs.GetInt("buyListOfPlayers10");
                case 11:
                    ZPlayerPrefs.SetInt("buyListOfPlayers11", (CloudVariables.PencilInt11 > ZPlayerPrefs.GetInt("buyListOfPlayers11")) ? CloudVariables.PencilInt11 : ZPlayerPrefs.GetInt("buyListOfPlayers11"));
                    return (CloudVariables.PencilInt11 > ZPlayerPrefs.GetInt("buyListOfPlayers11")) ? CloudVariables.PencilInt11 : ZPlayerPrefs.GetInt("buyListOfPlayers11");
                case 12:
                    ZPlayerPrefs.SetInt("buyListOfPlayers12", (CloudVariables.PencilInt12 > ZPlayerPrefs.GetInt("buyListOfPlayers12")) ? CloudVariables.PencilInt12 : ZPlayerPrefs.GetInt("buyListOfPlayers12"));
                    return (CloudVariables.PencilInt12 > ZPlayerPrefs.GetInt("buyListOfPlayers12")) ? CloudVariables.PencilInt12 : ZPlayerPrefs.GetInt("buyListOfPlayers12");
                case 13:
                    ZPlayerPrefs.SetInt("buyListOfPlayers13", (CloudVariables.PencilInt13 > ZPlayerPrefs.GetInt("buyListOfPlayers13")) ? CloudVariables.PencilInt13 : ZPlayerPrefs.GetInt("buyListOfPlayers13"));
                    return (CloudVariables.PencilInt13 > ZPlayerPrefs.GetInt("buyListOfPlayers13")) ? CloudVariables.PencilInt13 : ZPlayerPrefs.GetInt("buyListOfPlayers13");

            }
            // Reached only when n is outside 1 to 13; local storage is left untouched.
            return 0;
        }
    }


    /// <summary>
    /// Lifetime totals are read from the cloud only. SetLifetimeDeaths and SetLifetimePowerups add
    /// to these totals rather than replacing them.
    /// </summary>
    public int GetLifetimedeaths() {

        return CloudVariables.LifetimeDeaths;
    
    }

    public int GetLifetimePowerups()
    {

        return CloudVariables.LifetimePowerups;

    }

    /// <summary>
    /// Same two modes. SetFirstTimeLevelTeach writes only 1 or 2, so in merge mode a 2 on either
    /// side wins over a 1.
    /// </summary>
    public int GetFirstTimeLevelTeach(bool cloud)
    {
        if (cloud)
        {
            PlayerPrefsController.Instance.SavefirstTimeLevelTeachToPrefs(CloudVariables.FirstTimeLevelTeach);
            return CloudVariables.FirstTimeLevelTeach;
        }
        else
        {
            PlayerPrefsController.Instance.SavefirstTimeLevelTeachToPrefs((CloudVariables.FirstTimeLevelTeach > PlayerPrefsController.Instance.GetfirstTimeLevelTeachFromPrefs()) ? CloudVariables.FirstTimeLevelTeach : PlayerPrefsController.Instance.GetfirstTimeLevelTeachFromPrefs());
            return (CloudVariables.FirstTimeLevelTeach > PlayerPrefsController.Instance.GetfirstTimeLevelTeachFromPrefs()) ? CloudVariables.FirstTimeLevelTeach : PlayerPrefsController.Instance.GetfirstTimeLevelTeachFromPrefs();
        }
    }

    /// <summary>
    /// Same two modes. SetTutorialInt writes only 1 to the cloud, so in merge mode that 1 wins over
    /// any lower local value.
    /// </summary>
    public int GetTutorialInt(bool cloud)
    {   
        if (cloud)
        {
            PlayerPrefsController.Instance.SavetutorialIntToPrefs(CloudVariables.TutorialInt);
            return CloudVariables.TutorialInt;
        }else
        {
            PlayerPrefsController.Instance.SavetutorialIntToPrefs((CloudVariables.TutorialInt > PlayerPrefsController.Instance.GettutorialIntFromPrefs()) ? CloudVariables.TutorialInt : PlayerPrefsController.Instance.GettutorialIntFromPrefs());
            return (CloudVariables.TutorialInt > PlayerPrefsController.Instance.GettutorialIntFromPrefs()) ? CloudVariables.TutorialInt : PlayerPrefsController.Instance.GettutorialIntFromPrefs();
        }
    }

    /// <summary>
    /// The cloud value counts only while signed in. When signed out it is ignored and only prefs is
    /// read. No write-back happens in either branch.
    /// </summary>
    public int GetProgressInt()
    {
        if (Cloud.IsSignedIn)
        {
           return (CloudVariables.LocalProgressInt > PlayerPrefsController.Instance.GetLocalProgressIntFromPrefs()) ? CloudVariables.LocalProgressInt : PlayerPrefsController.Instance.GetLocalProgressIntFromPrefs();
        }
        else
        {
            return PlayerPrefsController.Instance.GetLocalProgressIntFromPrefs();
            
        }
    }

    /// <summary>
    /// Same signed-in merge rule as GetProgressInt, also without write-back.
    /// </summary>
    public int GetRewardInt()
    {
        if (Cloud.IsSignedIn)
        {
            return (CloudVariables.LocalRewardInt > PlayerPrefsController.Instance.GetLocalRewardIntFromPrefs()) ? CloudVariables.LocalRewardInt : PlayerPrefsController.Instance.GetLocalRewardIntFromPrefs();
        }
        else
        {
            return PlayerPrefsController.Instance.GetLocalRewardIntFromPrefs();

        }
    }


    /// <summary>
    /// SetStreakint increments the cloud and local streaks separately, so they can drift apart;
    /// this picks the larger of the two.
    /// </summary>
    public int GetStreakInt()
    {
        if (Cloud.IsSignedIn)
        {
            return (CloudVariables.Streak > PlayerPrefsController.Instance.GetStreakIntFromPrefs()) ? CloudVariables.Streak : PlayerPrefsController.Instance.GetStreakIntFromPrefs();
        }
        else
        {
            return PlayerPrefsController.Instance.GetStreakIntFromPrefs();

        }
    }


    /// <summary>
    /// Adds n to the cloud total instead of replacing it: a total of 10 with n = 3 becomes 13. No
    /// local copy is kept.
    /// </summary>
    public void SetLifetimeDeaths(int n) {
        CloudVariables.LifetimeDeaths += n;
        Cloud.Storage.Save();
    }

    /// <summary>
    /// The token is stored in the cloud only. GetAuthorizationToken still returns the
    /// PlayerPrefsController token whenever the player is signed out or this value is "null".
    /// </summary>
    public void SetAuthorizationToken(string n)
    {
        CloudVariables.AuthoriseToken = n;
        Cloud.Storage.Save();
    }

    /// <summary>
    /// Accumulates into the cloud total in the same way as SetLifetimeDeaths.
    /// </summary>
    public void SetLifetimePowerups(int n)
    {
        CloudVariables.LifetimePowerups += n;
        Cloud.Storage.Save();
    }
    
    /// <summary>
    /// Overwrites the cloud value directly; no local copy is kept.
    /// </summary>
    public void SetDailyRewardInt(int n)
    {
        CloudVariables.DailyReward = n;
        Cloud.Storage.Save();
    }
  
    /// <summary>
    /// Replaces the stored time stamp; no local copy is kept.
    /// </summary>
    public void SetLastDateTime(double n)
    {
        CloudVariables.TimeStamp = n;
        Cloud.Storage.Save();

    }

    /// <summary>
    /// Sets slot n to 1 in the cloud only. The matching ZPlayerPrefs key is written on the next
    /// GetPencilInts call for that slot. An n outside 1 to 13 changes nothing.
    /// </summary>
    public void SetPencilints(int n) {
        switch (n)
        {

            case 1:
                CloudVariables.PencilInt1 = 1;
                    break;
                case 2:
                CloudVariables.PencilInt2 = 1;
                    break;

                case 3:
                CloudVariables.PencilInt3 = 1;
                    break;
                case 4:
                CloudVariables.PencilInt4 = 1;

                    break;
                case 5:
                CloudVariables.PencilInt5 = 1;

                    break;
                case 6:
                CloudVariables.PencilInt6 = 1;

                    break;
                case 7:
                CloudVariables.PencilInt7 = 1;

                    break;
                case 8:
                CloudVariables.PencilInt8 = 1;

                    break;
                case 9:
                CloudVariables.PencilInt9 = 1;

                    break;
                case 10:
                CloudVariables.PencilInt10 = 1;

                    break;
                case 11:
                CloudVariables.PencilInt11 = 1;

                    break;
                case 12:
                CloudVariables.PencilInt12 = 1;

                    break;
                case 13:
                CloudVariables.PencilInt13 = 1;

                    break;




            }
        // Save runs even when no case matched.
        Cloud.Storage.Save();
    
    }

    /// <summary>
    /// Writes maxLevel as given to both stores. Unlike merge mode in GetCheckpoints, no comparison
    /// is made here.
    /// </summary>
    public void SetCheckpoints(int maxLevel)
    {
        CloudVariables.MaxLevel = maxLevel;
        PlayerPrefsController.Instance.SaveCheckpointsToPrefs(maxLevel);
        Cloud.Storage.Save();
    }


    /// <summary>
    /// The cloud copy is truncated to an int, so 12.9 becomes 12, while the leaderboard receives
    /// the same float cast to long. The score submission passes null as its callback.
    /// </summary>
    public void SetHighScore(float highScore)
    {
        CloudVariables.Highscore =(int)highScore;
        Leaderboards.HighScore.SubmitScore((long)highScore, null);
        Cloud.Storage.Save();


    }

    /// <summary>
    /// Writes the given value to prefs and then to the cloud, with no comparison against either
    /// stored value.
    /// </summary>
    public void SetAssignments(int gems)
    {
        PlayerPrefsController.Instance.SaveAssignmentsToPrefs(gems);
        CloudVariables.Assignments= gems;
        Cloud.Storage.Save();
    }

    /// <summary>
    /// Progress only ever rises. The new value is compared with GetProgressInt (the merged maximum
    /// while signed in, or the local value otherwise), and equal or lower values are dropped: with
    /// 5 stored, a progress of 4 leaves 5. Save still runs.
    /// </summary>
    public void SetProgressInt(int progress)
    {
        if (progress > GetProgressInt())
        {
            // When signed out, only prefs is updated and the cloud variable stays as it was.
            if (Cloud.IsSignedIn)
            {
                CloudVariables.LocalProgressInt = progress;
                PlayerPrefsController.Instance.SaveLocalProgressIntToPrefs(progress);
            }
            else
            {
                PlayerPrefsController.Instance.SaveLocalProgressIntToPrefs(progress);
            }
        }
        Cloud.Storage.Save();
    }

    /// <summary>
    /// Unlike SetProgressInt, the value is written as given with no comparison, so it can lower the
    /// stored reward.
    /// </summary>
    public void SetRewardInt(int rewardint)
    {
        if (Cloud.IsSignedIn)
        {
             
            CloudVariables.LocalRewardInt = rewardint;
            PlayerPrefsController.Instance.SaveLocalRewardIntToPrefs(rewardint);
        }
        else
        {
            
            PlayerPrefsController.Instance.SaveLocalRewardIntToPrefs(rewardint);
        }
        Cloud.Storage.Save();
    }

    /// <summary>
    /// true extends the streak by one; false restarts it at 1, not 0.
    /// </summary>
    public void SetStreakint(bool streakBool)
    {

        if (Cloud.IsSignedIn)
        {
            if (streakBool)
            {
                // The cloud and local streaks each grow from their own current value: cloud 4 and
                // prefs 2 become 5 and 3, and GetStreakInt then reports 5.
                CloudVariables.Streak++;
                PlayerPrefsController.Instance.SaveStreakIntToPrefs(PlayerPrefsController.Instance.GetStreakIntFromPrefs()+1);
            }
            else
            {
                CloudVariables.Streak = 1;
                PlayerPrefsController.Instance.SaveStreakIntToPrefs(1);
                
            }

        }
        else
        {
            // When signed out, only the local streak changes.
            if (streakBool)
            {
                PlayerPrefsController.Instance.SaveStreakIntToPrefs(PlayerPrefsController.Instance.GetStreakIntFromPrefs() + 1);
            }
            else
            {
                PlayerPrefsController.Instance.SaveStreakIntToPrefs(1);
            }
        }
        Cloud.Storage.Save();
    }
    /// <summary>
    /// Stores 1 when n is 1 and 2 for any other n, including 0 or negative values. Only the cloud
    /// is written; the local copy is updated through GetFirstTimeLevelTeach.
    /// </summary>
    public void SetFirstTimeLevelTeach(int n)
    {
        if (n==1) {
            CloudVariables.FirstTimeLevelTeach = 1;
        } else
        {
            CloudVariables.FirstTimeLevelTeach = 2;
        }
        Cloud.Storage.Save();
    }
    /// <summary>
    /// Always stores 1, and in the cloud only.
    /// </summary>
    public void SetTutorialInt()
    {
        CloudVariables.TutorialInt = 1;
        Cloud.Storage.Save();
    }

    /// <summary>
    /// Saves the current cloud variables; each setter above already makes this same call itself.
    /// </summary>
    public void SaveData()
    {
        Cloud.Storage.Save();
        
    }
  
}
