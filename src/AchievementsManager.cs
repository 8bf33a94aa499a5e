/*
 * Forwards achievement events to a SocialManager. Numbered public wrappers each pick a fixed
 * achievement index. Private helpers turn that index into an identifier from an inspector-filled
 * array, then ask SocialManager to complete, increment or set progress on it. One instance is
 * found or created from a Resources prefab on demand and survives scene loads. Steam achievement
 * and stat pairings are stored alongside, with lookup helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Cached by GetInstance and null until its first call.
    /// </summary>
    private static AchievementsManager instance;

    //PRIVATES
    private SocialManager socialManager;

    //EDITOR
    [SerializeField] private int[] achievementsQuantity;
    /// <summary>
    /// Indexed by achievement number. GetAchievementIdentifier reads identifiers from here, so its
    /// length limits which numbers can be reported.
    /// </summary>
    [SerializeField] private string[] androidAchievmentsID;
    [SerializeField] private string[] iOSAchievmentsID;
    [SerializeField] private bool debugOn;

    /// <summary>
    /// Serializable so Unity can show and save steamAchievements entries in the inspector. Each
    /// entry pairs an achievement id with a stat id.
    /// </summary>
    [System.Serializable]
    private class SteamAchievementStatsInfos
    {
        public string achievementId;
        public string statId;
    }
    [SerializeField] private List<SteamAchievementStatsInfos> steamAchievements = new List<SteamAchievementStatsInfos>();

    public static AchievementsManager GetInstance()
    {
        // Lookup order is the cached field, then an object named AchievementsManager already in
        // the scene, then a new copy of the Resources prefab of that name.
        if(instance == null)
        {
            GameObject go = GameObject.Find("AchievementsManager");

            if (go == null)
            {
                go = Instantiate(Resources.Load("AchievementsManager")) as GameObject;
                // Instantiate adds a "(Clone)" suffix to the copy's name, so renaming it lets
                // later GameObject.Find calls locate it.
                go.name = "AchievementsManager";
            }

            instance = go.GetComponent<AchievementsManager>();
        }

        return instance;
    }

    //______________________________________________

    private void Awake()
    {
        // Keeps the manager, and so the cached instance, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // Fetched once here, and every report helper sends through this reference.
        socialManager = SocialManager.GetInstance();
    }

    //______________________________________________
    private string GetAchievementIdentifier(int _id)
    {
        // _id must be below the androidAchievmentsID length. Otherwise an error is logged and
        // null is returned in place of an ID.
        if(androidAchievmentsID.Length <= _id)
        {
            Debug.LogError("Not enought android ID for " + _id);
            return null;
        }

        return androidAchievmentsID[_id];
    }
    //______________________________________________
    private SteamAchievementStatsInfos[] GetSteamAchievementsWithStatID(string _statId)
    {
        // Returns every entry whose statId matches, in list order, or an empty array when none
        // match.
        return steamAchievements.Where(a => a.statId == _statId).ToArray();
    }
    //______________________________________________
    private SteamAchievementStatsInfos GetSteamAchInfos(int _id)
    {
        // Same bound rule as GetAchievementIdentifier: an index at or past Count logs an error and
        // yields null.
        if (steamAchievements.Count <= _id)
        {
            Debug.LogError("Not enought steam ID for " + _id);
            return null;
        }

        return steamAchievements[_id];
    }
    //______________________________________________
    private void IncrementAchievement(int _id, int _increment)
    {
        // ToString("00") pads the index, so id 8 with increment 1 logs "IncrementAchievement08 =>
        // 1" when debugOn is set.
        DebugLog("IncrementAchievement" + _id.ToString("00") + " => " + _increment);

        //Get the socialMedia identifier
        string identifier = GetAchievementIdentifier(_id);

        //Check if identifier exist
        if (string.IsNullOrEmpty(identifier))
        {
            // Both a null from an out-of-range index and an empty configured string stop here, so
            // nothing is sent.
            return;
        }

        //Do the increment
        socialManager.IncrementAchievement(identifier, _increment);
    }
    //______________________________________________
    private void CompleteAchievement(int _id)
    {
        DebugLog("CompleteAchievement" + _id.ToString("00"));

        //Get the socialMedia identifier
        string identifier = GetAchievementIdentifier(_id);

        //Check if identifier exist
        if (string.IsNullOrEmpty(identifier))
        {
            return;
        }

        //Complete the achievement
        socialManager.ReportProgress(identifier, 100);
    }
    //______________________________________________
    private void UpdateAchievement(int _id, int _curValue)
    {
        DebugLog("UpdateAchievement" + _id.ToString("00") + " => " + _curValue);

        //Get the socialMedia identifier
        string identifier = GetAchievementIdentifier(_id);

        //Check if identifier exist
        if (string.IsNullOrEmpty(identifier))
        {
            return;
        }

        // Sends the current total rather than a step. The 01 and 02 wrappers pass counts read from
        // other managers.
        socialManager.ReportIncrementalProgress(identifier, _curValue);
    }

    //______________________________________________

    public void CompleteAchievement00()//Bon boulot
    {
        CompleteAchievement(0);
    }

    public void UpdateAchievement01()//Seigneur des étoiles
    {
        // Progress for achievement 1 is the number of unlocked stars across all chapters.
        UpdateAchievement(1, ChaptersManager.Instance.GetAllUnlockedStarsCount());
    }

    public void UpdateAchievement02()//Influenceur
    {
        // Progress for achievement 2 is the number of unlocked arts.
        UpdateAchievement(2, BlackBookManager.Instance.GetUnlockedArtsCount());
    }

    public void CompleteAchievement03()//Traître
    {
        CompleteAchievement(3);
    }

    public void CompleteAchievement04()//Pugiliste
    {
        CompleteAchievement(4);
    }

    public void CompleteAchievement05()//Brûlant
    {
        CompleteAchievement(5);
    }

    public void CompleteAchievement06()//Au boulot !
    {
        CompleteAchievement(6);
    }

    public void CompleteAchievement07()//Ennemi public
    {
        CompleteAchievement(7);
    }

    /// <summary>
    /// The caller chooses the step here, while the other increment wrappers always add 1.
    /// </summary>
    public void IncrementAchievement08(int _increment)//Désinvolte
    {
        IncrementAchievement(8, _increment);
    }

    public void IncrementAchievement09()//J'ai mis un serpent dans mon sac !
    {
        IncrementAchievement(9, 1);
    }

    public void CompleteAchievement10()//Perdant
    {
        CompleteAchievement(10);
    }

    public void CompleteAchievement11()//Peu recommandable
    {
        CompleteAchievement(11);
    }

    public void CompleteAchievement12()//Bavure au Grand Palais
    {
        CompleteAchievement(12);
    }

    public void IncrementAchievement13()//È Maggiore in Fa
    {
        IncrementAchievement(13, 1);
    }

    public void IncrementAchievement14()//Inflation
    {
        IncrementAchievement(14, 1);
    }

    public void IncrementAchievement15()//Saquebouté
    {
        IncrementAchievement(15, 1);
    }

    public void IncrementAchievement16()//Et au milieu du jeu
    {
        IncrementAchievement(16, 1);
    }

    public void CompleteAchievement17()//Le passé repasse les plats
    {
        CompleteAchievement(17);
    }

    //UTILITY
    //____________________
    private void DebugLog(string _log)
    {
        // Messages are dropped unless debugOn is ticked in the inspector.
        if (!debugOn)
            return;

        Debug.Log("[AchievementManager] " + _log);
    }
}
