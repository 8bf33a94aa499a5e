// Stand-in for Unity's Social (UnityEngine): a local user that signs in at once; achievements and scores kept in memory; each call logs one line.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        #region Local user and records

        private class LocalUser : ILocalUser
        {
            public string userName { get; private set; }
            public string id { get; private set; }
            public bool underage { get { return false; } }
            public bool authenticated { get; private set; }

            /// <summary>
            /// Succeeds at once with a fixed name and id, and the callback runs before the call
            /// returns, while Unity's Authenticate goes through the active platform.
            /// </summary>
            public void Authenticate(Action<bool> _callback)
            {
                authenticated = true;
                userName = "Local player";
                id = "local";
                Debug.Log("[Social] Authenticate: " + userName);
                if (_callback != null)
                {
                    _callback(true);
                }
            }

            public void SignOut()
            {
                authenticated = false;
                userName = null;
                id = null;
            }
        }

        // One achievement's progress: percent from ReportProgress, steps from Play Games increments.
        internal class AchievementRecord : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public int steps;
        }

        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, AchievementRecord> achievements = new Dictionary<string, AchievementRecord>();
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        internal static AchievementRecord GetRecord(string _id, bool _create)
        {
            AchievementRecord record;
            if (!achievements.TryGetValue(_id, out record) && _create)
            {
                record = new AchievementRecord { id = _id };
                achievements[_id] = record;
            }
            return record;
        }

        // For Host.Reset: signed out, nothing kept.
        internal static void Clear()
        {
            user.SignOut();
            achievements.Clear();
            scores.Clear();
        }

        #endregion

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportProgress(string _achievementId, double _progress, Action<bool> _callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(_achievementId);
            if (ok)
            {
                GetRecord(_achievementId, true).percentCompleted = _progress;
            }
            Debug.Log("[Social] ReportProgress " + _achievementId + " " + _progress + (ok ? "" : " (refused)"));
            if (_callback != null)
            {
                _callback(ok);
            }
        }

        public static void ReportScore(long _score, string _board, Action<bool> _callback)
        {
            bool ok = user.authenticated && !string.IsNullOrEmpty(_board);
            if (ok)
            {
                scores[_board] = _score;
            }
            Debug.Log("[Social] ReportScore " + _score + " on " + _board + (ok ? "" : " (refused)"));
            if (_callback != null)
            {
                _callback(ok);
            }
        }

        public static void LoadAchievements(Action<IAchievement[]> _callback)
        {
            // Gives only the records reported since the last Clear, not the platform's list.
            IAchievement[] loaded = achievements.Values.Cast<IAchievement>().ToArray();
            Debug.Log("[Social] LoadAchievements: " + loaded.Length);
            if (_callback != null)
            {
                _callback(loaded);
            }
        }

        // No catalogue of descriptions exists here: the list is empty.
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> _callback)
        {
            Debug.Log("[Social] LoadAchievementDescriptions: 0");
            if (_callback != null)
            {
                _callback(new IAchievementDescription[0]);
            }
        }

        /// <summary>
        /// Only logs, and no screen is shown, unlike Unity, which opens the active platform's UI;
        /// the same holds for the leaderboard call.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Debug.Log("[Social] ShowAchievementsUI");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] ShowLeaderboardUI");
        }
    }
}
