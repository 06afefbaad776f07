using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Wraps every persisted player value behind one accessor per key. Each setter calls Save
/// immediately, so a value survives a crash right after it is written, at the cost of one write per
/// call.
/// </summary>
public class PlayerPrefsController : MonoSingleton<PlayerPrefsController>
{
    private void Awake()
    {
        // Must run before any other method here reads or writes, because ZPlayerPrefs needs its
        // password and salt first. Changing either pair makes values written under the old pair
        // unreadable.
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
    }

    /// <summary>
    /// Save Assignments to Prefs
    /// </summary>
    public void SaveAssignmentsToPrefs(int assignments)
    {
        ZPlayerPrefs.SetInt("Assignments", assignments);
        ZPlayerPrefs.Save();
    }

    public int GetAssignmentsFromPrefs()
    {
        return ZPlayerPrefs.GetInt("Assignments");
    }

    /// <summary>
    /// Save HighScore to prefs
    /// </summary>
    public void SaveHighScoreToPrefs(float highScore)
    {
        ZPlayerPrefs.SetFloat("HighScore", highScore);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get High Score from Prefs
    /// </summary>
    public float GetHighScoreFromPrefs()
    {
        return ZPlayerPrefs.GetFloat("HighScore");
    }

    /// <summary>
    /// Save Checkpoints to Prefs
    /// </summary>
    public void SaveCheckpointsToPrefs(int maxLevel)
    {
        ZPlayerPrefs.SetInt("MaxLevel", maxLevel);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Checkpoints from Prefs
    /// </summary>
    public int GetCheckpointsFromPrefs()
    {
        // Reads default to 1 rather than 0, so a fresh install starts at level 1. The key
        // "MaxLevel" is separate from "CurrentMaxLevel" used by the max-level accessors.
        return ZPlayerPrefs.GetInt("MaxLevel", 1, true);
    }

    /// <summary>
    /// Save Checkpoint Reward to Prefs
    /// </summary>
    public void SaveCheckpointRewardsToPrefs(int checkPointsRewards)
    {
        ZPlayerPrefs.SetInt("CheckPointsRewards", checkPointsRewards);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Checkpoint Rewards from Prefs
    /// </summary>
    public int GetCheckpointRewardsFromPrefs()
    {
        return ZPlayerPrefs.GetInt("CheckPointsRewards");
    }

    /// <summary>
    /// Save All Levels Completed to Prefs
    /// </summary>
    public void SaveAllLevelsCompletedToPrefs(int alLevelsCompleted)
    {
        ZPlayerPrefs.SetInt("AllLevelsCompleted", alLevelsCompleted);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get All Levels Completed from Prefs
    /// </summary>
    public int GetAllLevelsCompletedFromPrefs()
    {
        return ZPlayerPrefs.GetInt("AllLevelsCompleted");
    }

    /// <summary>
    /// Save Has Rated to Prefs
    /// </summary>
    public void SaveHasRatedToPrefs(int hasRated)
    {
        ZPlayerPrefs.SetInt("HasRated", hasRated);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Has Rated from Prefs
    /// </summary>
    public int GetHasRatedFromPrefs()
    {
        return ZPlayerPrefs.GetInt("HasRated");
    }

    /// <summary>
    /// Save Lifetime Deaths to Prefs
    /// </summary>
    public void SaveLifetimeDeathsToPrefs(int lifetimeDeaths)
    {
        ZPlayerPrefs.SetInt("LifetimeDeaths", lifetimeDeaths);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Lifetime Deaths from Prefs
    /// </summary>
    public int GetLifetimeDeathsFromPrefs()
    {
        return ZPlayerPrefs.GetInt("LifetimeDeaths");
    }

    /// <summary>
    /// Save Lifetime Powerups to Prefs
    /// </summary>
    public void SaveLifetimePowerupsToPrefs(int LifetimePowerups)
    {
        ZPlayerPrefs.SetInt("LifetimePowerups", LifetimePowerups);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Lifetime Powerups from Prefs
    /// </summary>
    public int GetLifetimePowerupsFromPrefs()
    {
        return ZPlayerPrefs.GetInt("LifetimePowerups");
    }

    /// <summary>
    /// Set Level one first time teach
    /// </summary>
    public void SavefirstTimeLevelTeachToPrefs(int firstTimeLevelTeach)
    {
        ZPlayerPrefs.SetInt("firstTimeLevelTeach", firstTimeLevelTeach);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Level one first time teach
    /// </summary>
    public int GetfirstTimeLevelTeachFromPrefs()
    {
        return ZPlayerPrefs.GetInt("firstTimeLevelTeach");
    }

    /// <summary>
    /// Set Player Selection Image Int
    /// </summary>
    public void SaveplayerSelectionImageIntToPrefs(int playerSelectionImageInt)
    {
        ZPlayerPrefs.SetInt("playerSelectionImageInt", playerSelectionImageInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Player Selection Image Int
    /// </summary>
    public int GetplayerSelectionImageIntFromPrefs()
    {
        return ZPlayerPrefs.GetInt("playerSelectionImageInt");
    }

    /// <summary>
    /// Set Tutorial Int
    /// </summary>
    public void SavetutorialIntToPrefs(int tutorialInt)
    {
        ZPlayerPrefs.SetInt("TutorialInt", tutorialInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Tutorial Int
    /// </summary>
    public int GettutorialIntFromPrefs()
    {
        return ZPlayerPrefs.GetInt("TutorialInt");
    }

    /// <summary>
    /// Set Mute Settings
    /// </summary>
    public void SavemuteSettingsToPrefs(int muteSettings)
    {
        ZPlayerPrefs.SetInt("muteSettings", muteSettings);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Mute Settings
    /// </summary>
    public int GetmuteSettingsFromPrefs()
    {
        return ZPlayerPrefs.GetInt("muteSettings");
    }

    /// <summary>
    /// Set Long Laster
    /// </summary>
    public void SaveLongLasterToPrefs(int LongLaster)
    {
        ZPlayerPrefs.SetInt("LongLaster", LongLaster);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Long Laster
    /// </summary>
    public int GetLongLasterFromPrefs()
    {
        return ZPlayerPrefs.GetInt("LongLaster");
    }

    /// <summary>
    /// Set Health Twinner
    /// </summary>
    public void SaveHealthTwinnerToPrefs(int HealthTwinner)
    {
        ZPlayerPrefs.SetInt("HealthTwinner", HealthTwinner);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Health Twinner
    /// </summary>
    public int GetHealthTwinnerFromPrefs()
    {
        return ZPlayerPrefs.GetInt("HealthTwinner");
    }

    /// <summary>
    /// Set Double Ment
    /// </summary>
    public void SaveDoubleMentToPrefs(int DoubleMent)
    {
        ZPlayerPrefs.SetInt("DoubleMent", DoubleMent);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Double Ment
    /// </summary>
    public int GetDoubleMentFromPrefs()
    {
        return ZPlayerPrefs.GetInt("DoubleMent");
    }

    /// <summary>
    /// Set Local Reward Int to Prefs
    /// </summary>
    public void SaveLocalRewardIntToPrefs(int LocalRewardInt)
    {
        ZPlayerPrefs.SetInt("LocalRewardInt", LocalRewardInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Local Reward Int from Prefs
    /// </summary>
    public int GetLocalRewardIntFromPrefs()
    {
        // Reads with default 0 and the extra true flag, unlike the plain GetInt calls that pass
        // only the key.
        return ZPlayerPrefs.GetInt("LocalRewardInt", 0, true);
    }

    /// <summary>
    /// Set Local Progress Int to Prefs
    /// </summary>
    public void SaveLocalProgressIntToPrefs(int LocalProgressInt)
    {
        ZPlayerPrefs.SetInt("LocalProgressInt", LocalProgressInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Local Progress Int from Prefs
    /// </summary>
    public int GetLocalProgressIntFromPrefs()
    {
        return ZPlayerPrefs.GetInt("LocalProgressInt", 0, true);
    }

    /// <summary>
    /// Set StreakInt to Prefs
    /// </summary>
    public void SaveStreakIntToPrefs(int StreakInt)
    {
        ZPlayerPrefs.SetInt("StreakInt", StreakInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get StreakInt from Prefs
    /// </summary>
    public int GetStreakIntFromPrefs()
    {
        return ZPlayerPrefs.GetInt("StreakInt", 0, true);
    }

    /// <summary>
    /// Set BonusPencilInt to Prefs
    /// </summary>
    public void SaveBonusPencilIntToPrefs(int StreakInt)
    {
        ZPlayerPrefs.SetInt("BonusPencilInt", StreakInt);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get BonusPencilInt from Prefs
    /// </summary>
    public int GetBonusPencilIntFromPrefs()
    {
        return ZPlayerPrefs.GetInt("BonusPencilInt", 0, true);
    }

    /// <summary>
    /// Set TimeStamp to Prefs
    /// </summary>
    public void SaveTimeStampToPrefs(double timeStamp)
    {
        // Stored as text because the store has no double setter, in the invariant culture, as the
        // reader parses it.
        ZPlayerPrefs.SetString("TimeStamp", timeStamp.ToString(System.Globalization.CultureInfo.InvariantCulture));
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get TimeStamp from Prefs
    /// </summary>
    public double GetTimeStampFromPrefs()
    {
        // With no saved value this parses "0" and returns 0. RewardController treats 0 as "never
        // claimed".
        return Double.Parse(ZPlayerPrefs.GetString("TimeStamp", "" + 0), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Set Max Level to prefs
    /// </summary>
    public void SaveMaxLevelToPrefs(int maxLevel)
    {
        ZPlayerPrefs.SetInt("CurrentMaxLevel", maxLevel);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Max Level Pref
    /// </summary>
    public int GetMaxLevelFromPrefs()
    {
        return ZPlayerPrefs.GetInt("CurrentMaxLevel");
    }

    /// <summary>
    /// Set SetPurchaseDefaultsSetToPref to Pref
    /// </summary>
    public void SavePurchaseDefaultsSetToPrefs(int setDefaults)
    {
        ZPlayerPrefs.SetInt("PurchaseDefaultsSetCheck", setDefaults);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get SetPurchaseDefaultsSetFromPref from Pref
    /// </summary>
    public bool GetPurchaseDefaultsSetFromPrefs()
    {
        // Any stored value above zero counts as set, and both zero and a missing key read as
        // false.
        return ZPlayerPrefs.GetInt("PurchaseDefaultsSetCheck", 0, true) > 0 ? true : false;
    }

    /// <summary>
    /// Set Authorization Token to Prefs
    /// </summary>
    public void SetAuthorizationToken(string n)
    {
        ZPlayerPrefs.SetString("AuthoriseToken", n);
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Get Authorization Token From Prefs
    /// </summary>
    public string GetAuthorizationToken()
    {
        // A missing token comes back as the literal text "null", not a null reference, so callers
        // must compare against that string.
        return ZPlayerPrefs.GetString("AuthoriseToken", "null");
    }
}
