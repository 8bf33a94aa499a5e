/*
 * Wraps Unity's Social API on top of Google Play Games. A singleton that is found or created on
 * demand activates the platform in Start, tries to sign in, and on success loads achievements into
 * a cache and into PlayerPrefs. A failed sign-in is remembered in PlayerPrefs, so later automatic
 * attempts are skipped until a caller forces login. Every reporting or UI method first checks that
 * the local user is authenticated and silently returns otherwise, and the result callbacks only
 * log. OnAuthentificationDone lets other code react once a sign-in attempt finishes.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour {

	public delegate void BoolDelegate( bool _isLogged  );

	private static SocialManager instance;

	[SerializeField] private bool debugOn = true;	

	/// <summary>
	/// Filled by AchievementsLoaded and searched by GetAchievement; stays null until the first
	/// successful load.
	/// </summary>
	private IAchievement[] reportedAchievements;

	/// <summary>
	/// Looks for a GameObject named "SocialManager" before creating one with the component, so a
	/// scene-placed instance is reused. A found object lacking the component would yield null here.
	/// </summary>
	public static SocialManager GetInstance()
	{
		if(instance == null)
		{
			GameObject go = GameObject.Find("SocialManager");
			if(go == null)
			{
				go = new GameObject("SocialManager");
				go.AddComponent<SocialManager>();
			}
			instance = go.GetComponent<SocialManager>();
		}
		return instance;
	}

	public bool Authenticated {
		get{ return Social.localUser.authenticated;}
	}

	/// <summary>
	/// Stored as a string through bool.ToString and bool.Parse, so the saved values are "True" or
	/// "False" and the default "false" means a first launch always tries to sign in.
	/// </summary>
	private bool SocialLoginCancelled{
		get { return bool.Parse(PlayerPrefs.GetString("socialLoginCancelled", "false")); }
		set{
			PlayerPrefs.SetString("socialLoginCancelled", value.ToString());
			PlayerPrefs.Save();
		}
	}

	public BoolDelegate OnAuthentificationDone;


	#region PUBLIC METHODS  

	void Start()
	{
        // The object survives scene loads, so one sign-in and one achievement cache serve the
        // whole session.
        DontDestroyOnLoad(gameObject);

        // Activate makes Play Games the platform behind the Social calls used throughout this
        // class, so it has to run before Authenticate.
        PlayGamesPlatform.Activate();
		PlayGamesPlatform.DebugLogEnabled = Debug.isDebugBuild;
	 	Authenticate();
	}

	public void Authenticate(bool _forceLogin = false) {
		// authenticate user:
		if (!Social.localUser.authenticated) {
            // A previous failure blocks automatic sign-in; passing true bypasses that and retries.
            if (!SocialLoginCancelled || _forceLogin)
				Social.localUser.Authenticate (AuthenticationDone);
		}
	}


	bool AuthenticationTest()
	{
		if(Authenticated)
			return true;
		
		return false;
	}

	/// <summary>
	/// Success clears the cancelled flag and starts both achievement loads; failure sets the flag
	/// so Start on later launches won't prompt again.
	/// </summary>
	void AuthenticationDone( bool _succes  )
	{
        
		if (_succes) {
			DebugLog ("Authentication successful");
		
			string userInfo = "Username: " +  Social.localUser.userName + 
				"\nUser ID: " + Social.localUser.id + 
				"\nIsUnderage: " + Social.localUser.underage;
			DebugLog(userInfo);
			LoadAchievementsDescritpion();
			LoadAchievements();
			SocialLoginCancelled = false;
		}
		else
		{
			DebugLog ("Authentication failed");
			SocialLoginCancelled = true;
		}

		// The listener receives the live authenticated state rather than the callback's argument.
		if(OnAuthentificationDone != null)
			OnAuthentificationDone( Social.localUser.authenticated );
	}

	public void LoadAchievements()
	{
		if(!AuthenticationTest())
			return;
		
		DebugLog("LoadAchievements");
		// load achievements (to make the sample display the list of completed achievements)
		Social.LoadAchievements(AchievementsLoaded);
	}


	/// <summary>
	/// A null result leaves any earlier cache untouched. Each non-null entry's percentCompleted is
	/// saved as a PlayerPrefs float keyed by its achievement id, so progress can be read later
	/// without a server call.
	/// </summary>
	private void AchievementsLoaded( IAchievement[] _achievements )
	{
		if(_achievements == null)
			return;
		
		DebugLog("AchievementsLoaded : " + _achievements.Length);
		
		reportedAchievements = _achievements;
		for (int i = 0; i < _achievements.Length; i++) 
		{
			if(_achievements[i] == null)
				continue;
			
			DebugLog(_achievements[i].id + " => " + _achievements[i].percentCompleted);
			
			PlayerPrefs.SetFloat(_achievements[i].id, (float)_achievements[i].percentCompleted);
		}

		PlayerPrefs.Save();
    }

	void LoadAchievementsDescritpion()
	{
		Social.LoadAchievementDescriptions(AchievementsDescriptionLoaded);
	}

	/// <summary>
	/// Only logs the descriptions; nothing is stored.
	/// </summary>
	private void AchievementsDescriptionLoaded( IAchievementDescription[] _achieDesc )
	{
		DebugLog("AchievementsDescriptionLoaded : " + _achieDesc.Length);
		for (int i = 0; i < _achieDesc.Length; i++) 
		{
			DebugLog(_achieDesc[i].id + " => " + _achieDesc[i].title);
		}
	}
		
	/// <summary>
	/// Linear search by id through the cached array; returns null before the first load or when no
	/// id matches.
	/// </summary>
	public IAchievement GetAchievement(string _id)
	{
		if(reportedAchievements == null)
			return null;
		
		foreach(IAchievement archievement in reportedAchievements)
		{
			if(archievement.id == _id)
			{
				return archievement;
			}
		}

		return null;
	}

	public void IncrementAchievement(string _achievementId, int _increment)
	{
		if(!AuthenticationTest())
			return;
		
		PlayGamesPlatform.Instance.IncrementAchievement(
			_achievementId, _increment, IncrementAchievementReported);
	}

	void IncrementAchievementReported( bool _success )
    {
		DebugLog(_success? "IncrementAchievement reported successfully":"Failed to IncrementAchievement");
	}

	/// <summary>
	/// Turns an absolute step total into the increment Play Games expects: with 4 current steps and
	/// a new total of 7, it increments by 3.
	/// </summary>
	public void ReportIncrementalProgress(string _achievementId, int _newTotalValue)
	{
		if(!AuthenticationTest())
			return;
		
		int newSteps = 0;
		Achievement googlArchievement = PlayGamesPlatform.Instance.GetAchievement(_achievementId);
		if(googlArchievement!=null)
		{
			newSteps = _newTotalValue - PlayGamesPlatform.Instance.GetAchievement(_achievementId).CurrentSteps;
		}

		DebugLog("ReportIncrementalProgress : " + _newTotalValue + " / " + newSteps);
		// A total at or below the current steps, or an id Play Games does not return (newSteps
		// stays 0), sends nothing.
		if(newSteps > 0)
		IncrementAchievement(_achievementId, newSteps);
	}

	public void ReportProgress(string _achievementId, double _progress)
	{
		if(!AuthenticationTest())
			return;

        DebugLog("Reporting progress " + _progress + " on achievement " + _achievementId);
        
		// Percentages above 100 are capped, so 150 is reported as 100.
		Social.ReportProgress(_achievementId, Mathf.Min((float)_progress, 100), ProgressReported);
	}

	void ProgressReported( bool _success )
    {
        DebugLog(_success ? "Reported progress successfully" : "Failed to report progress");
	}

	public void ReportScore(string _leaderboardId, long _score)
	{
		if(!AuthenticationTest())
			return;
		
		DebugLog( "Reporting score " + _score + " on leaderboard " + _leaderboardId);

		Social.ReportScore(_score, _leaderboardId, ScoreReported );
	}

	void ScoreReported( bool _success )
	{
		DebugLog(_success ? "Reported score successfully" : "Failed to report score");
    }
		
	public void ShowAchievementsUI()
	{
		if(!AuthenticationTest())
			return;
		
		Social.ShowAchievementsUI();
	}
	
	public void ShowLeaderboardUI()
	{
		if(!AuthenticationTest())
			return;
		
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// Every message is prefixed with the class tag and suppressed when debugOn is unchecked in the
	/// inspector.
	/// </summary>
	void DebugLog(string _log)
	{
		if(debugOn)
			Debug.Log("[SocialManager] " + _log);
	}

	#endregion
	
}
