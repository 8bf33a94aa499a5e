using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes. Loads a scene asynchronously after a waiting time, so that the loading
/// screen can fade in, and hands strings over to the next scene.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public delegate void StartLoadingDelegate(string _sceneName, float _waitingTime);
    public delegate void ProgressDelegate(string _sceneName, float _progress);
    public delegate void EndLoadingDelegate(string _sceneName);

    #region attributes
    /// <summary>
    /// Waiting time used when a load is asked with a negative one.
    /// </summary>
    public static float s_waitingDuration = 1f;

    private static SceneLoader instance;
    public static SceneLoader Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("SceneLoader");
                if (go == null)
                {
                    go = Instantiate(Resources.Load("SceneLoader")) as GameObject;
                    go.name = "SceneLoader";
                }

                instance = go.GetComponent<SceneLoader>();
            }

            return instance;
        }
    }

    private string[] betweenScenesVariables = new string[0];
    private bool isLoading;

    public string[] BetweenScenesVariables { get { return betweenScenesVariables; } }
    #endregion

    #region events
    public StartLoadingDelegate OnStartLoading;
    public ProgressDelegate OnProgressChange;
    public EndLoadingDelegate OnEndLoading;
    #endregion

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #region public functions
    /// <summary>
    /// A second load asked while one runs is ignored.
    /// </summary>
    public void LoadSceneAsync(string _sceneName, float _waitingTime = -1f, params string[] _variables)
    {
        if (isLoading)
        {
            Debug.LogWarning("SceneLoader => already loading, " + _sceneName + " ignored");
            return;
        }

        if (_waitingTime < 0f)
        {
            _waitingTime = s_waitingDuration;
        }

        StartCoroutine(LoadingScene(_sceneName, _waitingTime, _variables ?? new string[0]));
    }

    public void ReloadCurrentSceneAsync(float _waitingTime = -1f)
    {
        LoadSceneAsync(SceneManager.GetActiveScene().name, _waitingTime, betweenScenesVariables);
    }
    #endregion

    private IEnumerator LoadingScene(string _sceneName, float _waitingTime, string[] _variables)
    {
        isLoading = true;
        betweenScenesVariables = _variables;

        if (OnStartLoading != null)
        {
            OnStartLoading(_sceneName, _waitingTime);
        }

        yield return new WaitForSeconds(_waitingTime);

        // The end is raised from sceneLoaded: after the new scene's Awake, before its Start.
        SceneManager.sceneLoaded += SceneLoaded;
        AsyncOperation operation = SceneManager.LoadSceneAsync(_sceneName);
        while (!operation.isDone)
        {
            if (OnProgressChange != null)
            {
                OnProgressChange(_sceneName, operation.progress);
            }
            yield return null;
        }
    }

    private void SceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        SceneManager.sceneLoaded -= SceneLoaded;
        isLoading = false;

        if (OnProgressChange != null)
        {
            OnProgressChange(_scene.name, 1f);
        }
        if (OnEndLoading != null)
        {
            OnEndLoading(_scene.name);
        }
    }
}
