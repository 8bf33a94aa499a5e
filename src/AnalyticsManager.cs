/*
 * Sends gameplay events to Unity Analytics through a lazily found or created singleton. Each
 * victory or game-over call posts one custom event with a parameter dictionary that identifies the
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour
{
	// STATIC
	static private AnalyticsManager instance;
	
	/// <summary>
	/// Finds an object named AnalyticsManager, or creates a bare one with this component attached,
	/// and caches the component.
	/// </summary>
	static public AnalyticsManager GetInstance()
	{
		if(instance == null)
		{
			GameObject go = GameObject.Find("AnalyticsManager");
			
			if (go == null)
			{
				go = new GameObject("AnalyticsManager");
				go.AddComponent<AnalyticsManager>();
			}
			
			instance = go.GetComponent<AnalyticsManager>();
		}
		
		return instance;
    }
    //_________________________
    public void LogVictory(bool _firstVictory, int _chapterNbr, int _lvlNbr, int _levelStars, int _totalStars, float _duration, int _actionsNbr)
    {
        UnityEngine.Analytics.Analytics.CustomEvent("victory", new Dictionary<string, object>
        {
            { "firstVictory", _firstVictory },
            { "levelId", _chapterNbr.ToString("00") + "-" + _lvlNbr.ToString("00") },
            { "chapter", _chapterNbr },
            { "level", _lvlNbr },
            { "stars", _levelStars },
            { "totalStars", _totalStars},
            { "duration", _duration},
            { "actionsNbr", _actionsNbr}
        });
    }

    /// <summary>
    /// Posts a gameOver event with the same levelId format plus the caller-supplied square string.
    /// </summary>
    public void LogGameOver(int _chapterNbr, int _lvlNbr, string _square)
    {
        UnityEngine.Analytics.Analytics.CustomEvent("gameOver", new Dictionary<string, object>
        {
            { "levelId", _chapterNbr.ToString("00") + "-" + _lvlNbr.ToString("00") },
            { "chapter", _chapterNbr },
            { "level", _lvlNbr },
            { "square", _square }
        });
    }
}
