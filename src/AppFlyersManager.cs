/*
 * Keeps one persistent object that sets up the AppsFlyer SDK. GetInstance finds or creates the
 * object named "AppFlyersManager" and caches its component. Awake keeps that object across scene
 * loads, and Start sets the key, debug flag and app ID before init.
 */
using UnityEngine;

public class AppFlyersManager : MonoBehaviour
{
	private static AppFlyersManager instance;

	public static AppFlyersManager GetInstance ()
	{
		if (instance == null)
		{
			// The lookup is by object name, so an existing object with this name but no
			// AppFlyersManager component would make GetInstance return null.
			GameObject appFlyersInstance = GameObject.Find ("AppFlyersManager");
			if (appFlyersInstance == null)
			{
				appFlyersInstance = new GameObject ("AppFlyersManager");
				appFlyersInstance.AddComponent<AppFlyersManager> ();
			}

			instance = appFlyersInstance.GetComponent<AppFlyersManager> ();
		}
        return instance;
    }

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}

	private void Start()
	{
		AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setIsDebug (false);
		AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");
		AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }
}
