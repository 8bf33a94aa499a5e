/*
 * Keeps one persistent object, found by name or created and cached by GetInstance, that starts the
 * Facebook SDK once in Start.
 */
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	private static FacebookManager instance;

	public static FacebookManager GetInstance ()
	{
		if (instance == null)
		{
			GameObject facebookInstance = GameObject.Find ("FacebookManager");
			if (facebookInstance == null)
			{
				facebookInstance = new GameObject ("FacebookManager");
				facebookInstance.AddComponent<FacebookManager> ();
			}

			instance = facebookInstance.GetComponent<FacebookManager> ();
		}
		return instance;
	}

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}

	private void Start()
	{
		// OnFacebookInit runs when initialization completes; the hide-unity callback is passed as
		// null.
		Facebook.Unity.FB.Init(OnFacebookInit, null);
	}

	private void OnFacebookInit()
	{
		Debug.Log ("OnFacebookInit");
	}
}
