using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstSceneLoader : MonoBehaviour
{
    void Start()
    {
        LoadMainMenu();
    }

    // Load main menu scene
    void LoadMainMenu()
    {
        StartCoroutine(LoadingMainMenu());
    }

    /// <summary>
    /// Runs as a coroutine so that the load is issued a frame after Start.
    /// </summary>
    IEnumerator LoadingMainMenu()
    {
		// Wait the end of this frame to make sure the game is loaded
		yield return null;
		SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetMainSceneName());
    }
}
