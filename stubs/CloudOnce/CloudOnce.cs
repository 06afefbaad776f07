// Plain stand-in for the CloudOnce plug-in (sign-in, cloud save, achievements, leaderboard), for running the game here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace CloudOnce
{
    // Stand-in-only settings, kept across Host.Reset like Host.DataPath: the player this device signs in
    // as (none: sign-in fails) and the folder holding each player's cloud file, <Folder>/<PlayerId>.json.
    public static class CloudHost
    {
        public static string PlayerId { get; set; }
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "game-cloud");
    }

    public static class Cloud
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        static string player;
        static bool saveEnabled;
        internal static CloudData Data = new CloudData();
        internal static Dictionary<string, string> Achieved = new Dictionary<string, string>();
        internal static long Best;

        static Cloud()
        {
            Host.OnReset += () =>
            {
                player = null;
                saveEnabled = false;
                Data = new CloudData();
                Achieved = new Dictionary<string, string>();
                Best = 0;
                OnInitializeComplete = null;
                OnCloudLoadComplete = null;
                OnSignInFailed = null;
            };
        }

        public static event Action OnInitializeComplete;
        public static event Action<bool> OnCloudLoadComplete;
        public static event Action OnSignInFailed;
        public static bool IsSignedIn { get { return player != null; } }
        public static string PlayerID { get { return player ?? string.Empty; } }
        public static string PlayerDisplayName { get { return player ?? string.Empty; } }

        /// <summary>
        /// In this stub, sign-in succeeds only when CloudHost.PlayerId is set and Host.Offline is
        /// false, and data loads from a local JSON file. CloudOnce instead signs in through the
        /// platform's game service and loads from its cloud.
        /// </summary>
        public static void Initialize(bool cloudSaveEnabled = true, bool autoSignIn = true, bool autoCloudLoad = true)
        {
            saveEnabled = cloudSaveEnabled;
            Host.Later(() =>
            {
                string id = CloudHost.PlayerId;
                if (!autoSignIn || string.IsNullOrEmpty(id) || Host.Offline)
                {
                    Debug.Log("[CloudOnce] sign-in failed" + (Host.Offline ? " (offline)" : " (no player)"));
                    OnSignInFailed?.Invoke();
                    return;
                }
                player = id;
                JsonObject file = Read();
                Achieved = file["Achievements"]?.Deserialize<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
                Best = (long?)file["HighScore"] ?? 0;
                Debug.Log("[CloudOnce] signed in as " + id);
                OnInitializeComplete?.Invoke();
                if (cloudSaveEnabled && autoCloudLoad)
                {
                    Data = file["Variables"]?.Deserialize<CloudData>(json) ?? new CloudData();
                    OnCloudLoadComplete?.Invoke(true);
                }
            });
        }

        public static class Storage
        {
            /// <summary>
            /// Writes to the local player file rather than the platform cloud, and does nothing if
            /// no one is signed in or Initialize turned cloud save off.
            /// </summary>
            public static void Save()
            {
                if (IsSignedIn && saveEnabled)
                {
                    Write("Variables", JsonSerializer.SerializeToNode(Data, json));
                }
            }
        }

        internal static void SetAchievement(string id, string state)
        {
            if (!IsSignedIn)
            {
                return;
            }
            Achieved[id] = state;
            Write("Achievements", JsonSerializer.SerializeToNode(Achieved, json));
        }

        internal static void SetBest(long score)
        {
            Best = score;
            Write("HighScore", JsonValue.Create(score));
        }

        static string FilePath { get { return Path.Combine(CloudHost.Folder, player + ".json"); } }

        static JsonObject Read()
        {
            return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject() : new JsonObject();
        }

        static void Write(string section, JsonNode value)
        {
            JsonObject file = Read();
            file[section] = value;
            Directory.CreateDirectory(CloudHost.Folder);
            File.WriteAllText(FilePath, file.ToJsonString(json));
        }
    }

    // A new save starts from the game's own first-run values (PlayerPrefsController's defaults).
    internal class CloudData
    {
        public int MaxLevel = 1;
        public int DailyReward, Highscore, Assignments, LifetimeDeaths, LifetimePowerups;
        public int FirstTimeLevelTeach, TutorialInt, LocalProgressInt, LocalRewardInt, Streak;
        public int PencilInt1, PencilInt2, PencilInt3, PencilInt4, PencilInt5, PencilInt6, PencilInt7;
        public int PencilInt8, PencilInt9, PencilInt10, PencilInt11, PencilInt12, PencilInt13;
        public double TimeStamp;
        public string AuthoriseToken = "null";
    }

    public static class CloudVariables
    {
        public static int DailyReward { get { return Cloud.Data.DailyReward; } set { Cloud.Data.DailyReward = value; } }
        public static double TimeStamp { get { return Cloud.Data.TimeStamp; } set { Cloud.Data.TimeStamp = value; } }
        public static string AuthoriseToken { get { return Cloud.Data.AuthoriseToken; } set { Cloud.Data.AuthoriseToken = value; } }
        public static int Highscore { get { return Cloud.Data.Highscore; } set { Cloud.Data.Highscore = value; } }
        public static int Assignments { get { return Cloud.Data.Assignments; } set { Cloud.Data.Assignments = value; } }
        public static int MaxLevel { get { return Cloud.Data.MaxLevel; } set { Cloud.Data.MaxLevel = value; } }
        public static int LifetimeDeaths { get { return Cloud.Data.LifetimeDeaths; } set { Cloud.Data.LifetimeDeaths = value; } }
        public static int LifetimePowerups { get { return Cloud.Data.LifetimePowerups; } set { Cloud.Data.LifetimePowerups = value; } }
        public static int FirstTimeLevelTeach { get { return Cloud.Data.FirstTimeLevelTeach; } set { Cloud.Data.FirstTimeLevelTeach = value; } }
        public static int TutorialInt { get { return Cloud.Data.TutorialInt; } set { Cloud.Data.TutorialInt = value; } }
        public static int LocalProgressInt { get { return Cloud.Data.LocalProgressInt; } set { Cloud.Data.LocalProgressInt = value; } }
        public static int LocalRewardInt { get { return Cloud.Data.LocalRewardInt; } set { Cloud.Data.LocalRewardInt = value; } }
        public static int Streak { get { return Cloud.Data.Streak; } set { Cloud.Data.Streak = value; } }
        public static int PencilInt1 { get { return Cloud.Data.PencilInt1; } set { Cloud.Data.PencilInt1 = value; } }
        public static int PencilInt2 { get { return Cloud.Data.PencilInt2; } set { Cloud.Data.PencilInt2 = value; } }
        public static int PencilInt3 { get { return Cloud.Data.PencilInt3; } set { Cloud.Data.PencilInt3 = value; } }
        public static int PencilInt4 { get { return Cloud.Data.PencilInt4; } set { Cloud.Data.PencilInt4 = value; } }
        public static int PencilInt5 { get { return Cloud.Data.PencilInt5; } set { Cloud.Data.PencilInt5 = value; } }
        public static int PencilInt6 { get { return Cloud.Data.PencilInt6; } set { Cloud.Data.PencilInt6 = value; } }
        public static int PencilInt7 { get { return Cloud.Data.PencilInt7; } set { Cloud.Data.PencilInt7 = value; } }
        public static int PencilInt8 { get { return Cloud.Data.PencilInt8; } set { Cloud.Data.PencilInt8 = value; } }
        public static int PencilInt9 { get { return Cloud.Data.PencilInt9; } set { Cloud.Data.PencilInt9 = value; } }
        public static int PencilInt10 { get { return Cloud.Data.PencilInt10; } set { Cloud.Data.PencilInt10 = value; } }
        public static int PencilInt11 { get { return Cloud.Data.PencilInt11; } set { Cloud.Data.PencilInt11 = value; } }
        public static int PencilInt12 { get { return Cloud.Data.PencilInt12; } set { Cloud.Data.PencilInt12 = value; } }
        public static int PencilInt13 { get { return Cloud.Data.PencilInt13; } set { Cloud.Data.PencilInt13 = value; } }
    }

    public class UnifiedAchievement
    {
        readonly string id;

        internal UnifiedAchievement(string id)
        {
            this.id = id;
        }

        public bool IsUnlocked { get { return Cloud.Achieved.TryGetValue(id, out string state) && state == "unlocked"; } }

        public void Unlock()
        {
            Cloud.SetAchievement(id, "unlocked");
        }

        public void Reveal()
        {
            if (!IsUnlocked)
            {
                Cloud.SetAchievement(id, "revealed");
            }
        }
    }

    public static class Achievements
    {
        public static UnifiedAchievement TutorialCompleted { get; } = new UnifiedAchievement("TutorialCompleted");
        public static UnifiedAchievement ReachLevel5 { get; } = new UnifiedAchievement("ReachLevel5");
        public static UnifiedAchievement ReachLevel10 { get; } = new UnifiedAchievement("ReachLevel10");
        public static UnifiedAchievement ReachLevel15 { get; } = new UnifiedAchievement("ReachLevel15");
        public static UnifiedAchievement ReachLevel20 { get; } = new UnifiedAchievement("ReachLevel20");
        public static UnifiedAchievement ReachLevel25 { get; } = new UnifiedAchievement("ReachLevel25");
        public static UnifiedAchievement ReachLevel30 { get; } = new UnifiedAchievement("ReachLevel30");
        public static UnifiedAchievement Level5FullHP { get; } = new UnifiedAchievement("Level5FullHP");
        public static UnifiedAchievement Level15FullHP { get; } = new UnifiedAchievement("Level15FullHP");
        public static UnifiedAchievement CompleteGame { get; } = new UnifiedAchievement("CompleteGame");
        public static UnifiedAchievement Buy1Pencil { get; } = new UnifiedAchievement("Buy1Pencil");
        public static UnifiedAchievement Buy2Pencils { get; } = new UnifiedAchievement("Buy2Pencils");
        public static UnifiedAchievement BuyAllPencils { get; } = new UnifiedAchievement("BuyAllPencils");
        public static UnifiedAchievement RateUs { get; } = new UnifiedAchievement("RateUs");
        public static UnifiedAchievement BoughtCheckpoint { get; } = new UnifiedAchievement("BoughtCheckpoint");
        public static UnifiedAchievement InB4Five { get; } = new UnifiedAchievement("InB4Five");
        public static UnifiedAchievement Got400 { get; } = new UnifiedAchievement("Got400");
        public static UnifiedAchievement Got650 { get; } = new UnifiedAchievement("Got650");
        public static UnifiedAchievement CloseCall { get; } = new UnifiedAchievement("CloseCall");
        public static UnifiedAchievement LifetimePowerups { get; } = new UnifiedAchievement("LifetimePowerups");
        public static UnifiedAchievement LifetimeDeaths { get; } = new UnifiedAchievement("LifetimeDeaths");
        public static UnifiedAchievement BoughtAssignments { get; } = new UnifiedAchievement("BoughtAssignments");
        public static UnifiedAchievement BoughtAddOn { get; } = new UnifiedAchievement("BoughtAddOn");
        public static UnifiedAchievement FirstBully { get; } = new UnifiedAchievement("FirstBully");
        public static UnifiedAchievement Reach5InTilt { get; } = new UnifiedAchievement("Reach5InTilt");
    }

    public class CloudRequestResult<T>
    {
        internal CloudRequestResult(T result, string error)
        {
            Result = result;
            Error = error;
        }

        public T Result { get; }
        public string Error { get; }
    }

    public class UnifiedLeaderboard
    {
        // Stand-in-only: the signed-in player's best submitted score.
        public long BestScore { get { return Cloud.Best; } }

        /// <summary>
        /// Keeps the score in the local file only when it beats the stored best, instead of
        /// submitting to the platform leaderboard. The callback reports success exactly when
        /// someone is signed in.
        /// </summary>
        public void SubmitScore(long score, Action<CloudRequestResult<bool>> onComplete = null)
        {
            bool signedIn = Cloud.IsSignedIn;
            if (signedIn && score > Cloud.Best)
            {
                Cloud.SetBest(score);
            }
            Host.Later(() => onComplete?.Invoke(new CloudRequestResult<bool>(signedIn, signedIn ? null : "Not signed in")));
        }
    }

    public static class Leaderboards
    {
        public static UnifiedLeaderboard HighScore { get; } = new UnifiedLeaderboard();
    }
}
