/*
 * Drives the loading screen from SceneLoader events. When a load starts, it starts the black fade
 * and, halfway through the waiting time, fades in the logo and loading text. When a load ends, it
 * fades those out and reverses the black fade unless the target is the main scene. Each handler
 * keeps its coroutine handle so the next event can stop the other's pending sequence.
 * FadeLoadingCoroutine moves the logo and text alpha together through SetLoadingElementsAlpha, and
 * FadeLoading lets callers run both fades at once with one duration.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//----------
public class HUDLoader : MonoBehaviour
{
    /// <summary>
    /// Awake assigns it, so with several loaders the last one awakened wins.
    /// </summary>
    static HUDLoader instance;

    SceneLoader _sceneLoader;

	[SerializeField] Fade _blackFade;
	public SVGImporter.SVGImage _logo;
    public TextMeshProUGUI _txtLoading;

	Coroutine startLoadingCo;
	Coroutine endLoadingCo;

    public float _shortFadeDuration = 1f;
    public float _longFadeDuration = 3f;

    public static HUDLoader Instance { get { return instance; } }
    public Fade BlackFade { get { return _blackFade; } }

    //----------
    void Awake()
    {
        instance = this;

        // Logo and text stay hidden until a fade begins, because FadeLoadingCoroutine is what
        // re-enables them.
        _logo.gameObject.SetActive(false);
        _txtLoading.enabled = false;
    }

    //----------
    void Start()
    {
        // Loading events raised before this Start runs reach no handler here.
        _sceneLoader = SceneLoader.Instance;
        _sceneLoader.OnStartLoading += StartLoadingScene;
        _sceneLoader.OnEndLoading += EndLoadingScene;
        _sceneLoader.OnProgressChange += LoadingProgressChange;

        // SceneLoader's static waiting time becomes the long fade (3 s by default), and
        // StartLoadingScene receives it back as _waitingTime.
        SceneLoader.s_waitingDuration = _longFadeDuration;
    }

    //----------
    void StartLoadingScene(string _sceneName, float _waitingTime)
    {
        if (endLoadingCo != null)
        {
            StopCoroutine(endLoadingCo);
        }
        // Stopping the end sequence first keeps its later black-fade reversal from running over
        // the new load.
        startLoadingCo = StartCoroutine(StartLoadingSceneCoroutine(_waitingTime));
    }

    //----------
    IEnumerator StartLoadingSceneCoroutine(float _waitingTime)
    {
        _blackFade.FadeBlack(true, _waitingTime);
        // With a 3 s wait, the black fade runs for 3 s while the logo and text start at 1.5 s and
        // fade in for 1.5 s, so both finish together.
        yield return new WaitForSeconds(_waitingTime / 2f);
        StartCoroutine(FadeLoadingCoroutine(true, _waitingTime / 2f));
    }

    //----------
    void EndLoadingScene(string _sceneName)
    {
        if (startLoadingCo != null)
        {
            StopCoroutine(startLoadingCo);
        }
        endLoadingCo = StartCoroutine(EndLoadingSceneCoroutine(_sceneName));
    }

    //----------
    IEnumerator EndLoadingSceneCoroutine(string _sceneName)
    {
        StartCoroutine(FadeLoadingCoroutine(false, _shortFadeDuration));
        yield return new WaitForSeconds(_shortFadeDuration/2f);

        // Loads into the main scene leave the black fade in place; every other scene gets it
        // reversed over the short duration.
        if (_sceneName != ChaptersManager.Instance.GetMainSceneName())
        {
            _blackFade.FadeBlack(false, _shortFadeDuration);
        }
    }

    //----------
    void LoadingProgressChange(string _sceneName, float _progress)
    {

    }

    //----------
    IEnumerator FadeLoadingCoroutine(bool _fadeIn, float _duration)
    {
        _logo.gameObject.SetActive(true);
        _txtLoading.enabled = true;

        float startTime = Time.time;
        float progress = 0f;

        while (progress < 1f)
        {
            // On the last pass progress can go past 1, so that frame's alpha lands slightly above
            // 1 on fade-in or below 0 on fade-out.
            progress = (Time.time - startTime) / _duration;

            float alphaValue = progress;
            
            if (!_fadeIn) alphaValue = 1f - progress;

            SetLoadingElementsAlpha(alphaValue);            

            yield return new WaitForEndOfFrame();
        }

        // Only a fade-out hides the elements again, and only once it has fully run, so a fade-in
        // leaves them visible.
        if(!_fadeIn)
        {
            _logo.gameObject.SetActive(false);
            _txtLoading.enabled = false;
        }
    }        

    //----------
    public void FadeLoading(bool _fadeIn, float _duration)
    {
        // Black overlay and loading elements fade in the same direction over the same duration.
        _blackFade.FadeBlack(_fadeIn, _duration);
        StartCoroutine(FadeLoadingCoroutine(_fadeIn, _duration));
    }

    //----------
    public void SetLoadingElementsAlpha(float _alpha)
    {
        Color currentColor = _logo.color;
        currentColor.a = _alpha;
        _logo.color = currentColor;

        currentColor = _txtLoading.color;
        currentColor.a = _alpha;
        _txtLoading.color = currentColor;
    }
}
