// Stand-in for the games-service plugin's PlayGamesPlatform (GooglePlayGames): activation logged; incremental achievements kept with Social's records.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            // Only logs and returns the instance, while the plugin's Activate also installs it as
            // Social.Active.
            Debug.Log("[PlayGames] Activate");
            return Instance;
        }

        public void IncrementAchievement(string _achievementId, int _steps, Action<bool> _callback)
        {
            bool ok = Social.localUser.authenticated && !string.IsNullOrEmpty(_achievementId);
            // The callback runs before the call returns, with no service round trip.
            if (ok)
            {
                Social.GetRecord(_achievementId, true).steps += _steps;
            }
            Debug.Log("[PlayGames] IncrementAchievement " + _achievementId + " +" + _steps + (ok ? "" : " (refused)"));
            if (_callback != null)
            {
                _callback(ok);
            }
        }

        // Every id counts as defined (no catalogue here): one never reported has 0 steps.
        public GooglePlayGames.BasicApi.Achievement GetAchievement(string _achievementId)
        {
            Social.AchievementRecord record = Social.GetRecord(_achievementId, false);
            return new GooglePlayGames.BasicApi.Achievement(_achievementId, record == null ? 0 : record.steps);
        }
    }
}
