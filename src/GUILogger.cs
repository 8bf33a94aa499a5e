/*
 * Shows logged strings on screen as well as in the Unity console. Lines stack in a scroll view
 * over the top 40% of the screen, and each new entry scrolls the view to the bottom.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILogger : MonoBehaviour {

	public static GUILogger instance;

	List<string> logsList = new List<string>();

	private Vector2 scrollPos;

	private GUIStyle myStyle;

	public static GUILogger GetInstance ()
	{
		if (instance == null)
		{
			GameObject GUILoggerInstance = GameObject.Find ("GUILogger");
			if (GUILoggerInstance == null)
			{
				GUILoggerInstance = new GameObject ("GUILogger");
				GUILoggerInstance.AddComponent<GUILogger> ();
			}

			instance = GUILoggerInstance.GetComponent<GUILogger> ();
		}
		return instance;
	}

	public static void Log(string _log)
	{
		GUILogger.GetInstance().AddLog(_log);
		Debug.Log(_log);
	}

	public void AddLog(string _log)
	{
		logsList.Add(_log);
		// Each line is 5% of screen height, so with 4 logs on a 1000-pixel-high screen the scroll
		// position becomes 200, the bottom of the content.
		scrollPos.y = (logsList.Count) * Screen.height * 0.05f;
	}

	void Awake()
	{
		myStyle = new GUIStyle();
		myStyle.fontSize = 30;
		myStyle.normal.textColor = Color.red;
	}

	void OnGUI()
	{
		// The content rect grows by 5% of screen height per entry, so the view scrolls only once
		// the entries fill the 40% viewport.
		scrollPos = GUI.BeginScrollView(new Rect(0, 0, Screen.width, Screen.height * 0.4f), scrollPos, new Rect(0, 0, Screen.width, Screen.height * 0.05f * logsList.Count));
		for(int i = 0; i < logsList.Count; i++)
		{
			GUI.Label(new Rect(0, Screen.height * 0.05f * i, Screen.width, Screen.height * 0.05f), logsList[i], myStyle);
		}
		GUI.EndScrollView();
	}
}
