/*
 * Runs the main menu. At startup it shows the loading screen and loads the save. A player who has
 * not finished the first level is sent straight into that level's scene; otherwise the code builds
 * the black book and chapter hub in a callback chain and picks which menu to show. The choice
 * depends on the static first-load flag and on the strings the scene loader carries between
 * scenes. Menu switches go through PlayTransition, which scales and fades out the current menu,
 * calls a Show method midway to swap currentMenu, then scales the new menu back to normal size.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HUDMainMenu : MonoBehaviour
{
    #region Variables
    // Static variables.
    public static HUDMainMenu instance;
    /// <summary>
    /// Static, so it keeps its value when the menu scene is loaded again; OnChaptersHUDLoaded
    /// clears it, so the start screen path runs only on the first menu load of the session.
    /// </summary>
    private static bool firstLoad = true;

    // Sub-HUDs references.
    public HUDStartScreen startScreenHUD;
    public HUDChapterHUB hubChapterHUD;
    public HUDLevelHUB hubLevelHUD;
    public HUDOptions optionsHUD;
    public HUDCredits creditsHUD;
    public HUDPopup popupHUD;
    public HUDBlackBook blackBookHUD;

    // Transition variables.
    public enum ZoomMode { NoZoom, ZoomIn, ZoomOut }
    /// <summary>
    /// Callback type PlayTransition calls between its fade-out and fade-in phases to swap the
    /// visible menu.
    /// </summary>
    private delegate void VoidDelegate();
    [Header("Zoom")]
    public float maxScaleModifier = 0.4f;
    /// <summary>
    /// Multiplied by Time.deltaTime to form the SmoothDamp smooth time, e.g. 0.0167 s per frame *
    /// 15 gives about 0.25 s.
    /// </summary>
    public float smoothDamp = 15f;
    /// <summary>
    /// The RectTransform PlayTransition scales; each Show…NoTransition method and ShowStartScreen
    /// reassign it, so after the mid-transition callback it refers to the new menu.
    /// </summary>
    private RectTransform currentMenu;

    // Start intro animation.
    [Header("Animators")]
    [SerializeField]
    private Animator cameraAnimator;
    /// <summary>
    /// Ready is set by EndAnimation or at once for players who already saw the intro animation;
    /// Done stops a second tap from replaying the first transition.
    /// </summary>
    private bool startScreenInteractionReady, startScreenInteractionDone;

    // Loading variables.
    private SceneLoader sceneM;
    [Header("TransitionParticle")]
    [SerializeField]
    private SprayTransition transitionSpray;
    private SaveManager saveManager;

    // Start title.
    [Header("Start intro")]
    [SerializeField]
    private GameObject prefStartTitle;
    [SerializeField]
    private TextMeshUIFade tapToStart;

    // ChapterTransition variables,
    private ChaptersManager.Chapter selectedChapter;
    /// <summary>
    /// SmoothDamp velocity shared by both phases of every transition; it is never reset here, so
    /// each phase starts with the speed the previous one ended with.
    /// </summary>
    private float velocity;
    /// <summary>
    /// Full-screen overlay whose alpha PlayTransition drives through SetGlobalAlphaValue.
    /// </summary>
    public Image img_GlobalAlpha;

    #endregion

    #region INIT

    public static bool FirstLoad
    {
        get { return firstLoad; }
        set { firstLoad = value; }
    }

    /// <summary>
    /// Unity runs Awake before OnEnable, so sceneM and saveManager are cached before OnEnable
    /// subscribes to their events.
    /// </summary>
    private void Awake()
    {
        instance = this;
        sceneM = SceneLoader.Instance;
        saveManager = SaveManager.Instance;
    }

    private void OnEnable()
    {
        // Both subscriptions are removed in OnDisable, so a disabled menu no longer reacts to
        // scene loads or save loads.
        sceneM.OnStartLoading += PlayTransitionSpray;
        saveManager.OnGameLoaded += OnGameLoaded;
    }

    private void OnDisable()
    {
        sceneM.OnStartLoading -= PlayTransitionSpray;
        saveManager.OnGameLoaded -= OnGameLoaded;
    }

    private void PlayTransitionSpray(string _sceneName, float _waitingTime)
    {
        // Scene name and waiting time are ignored; any scene load start plays the spray.
        transitionSpray.PlayTransition();
    }


    // Use this for initialization
    void Start()
    {
        // Kept invisible until EndAnimation fades it in.
        tapToStart.SetAlpha(0);
        FacebookManager.GetInstance(); //Init Facebook Manager
        AppFlyersManager.GetInstance(); //Init AppFlyer Manager

        StartCoroutine(InitCoroutine());
    }

    /// <summary>
    /// Hides the title, clears the overlay and shows the loading logo fully opaque. It then waits
    /// one frame before touching the singletons, which creates them.
    /// </summary>
    private IEnumerator InitCoroutine()
    {
        prefStartTitle.SetActive(false);
        SetGlobalAlphaValue(0);
        HUDLoader.Instance._logo.gameObject.SetActive(true);
        HUDLoader.Instance.SetLoadingElementsAlpha(1);
        yield return null;

        //Init Audio managers
        VandalsAudioManager audioInstance;
        audioInstance = VandalsAudioManager.Instance;
        ChaptersManager lvlM = ChaptersManager.Instance;
        AudioManager audioM = AudioManager.Instance;

        blackBookHUD = HUDBlackBook.GetInstance();
        // Closing the black book zooms back out to the chapter hub.
        blackBookHUD.OnHide += HideBlackBook;

        // When Load returns false, OnGameLoaded is called here so the menu still starts; otherwise
        // that call is left to the OnGameLoaded event subscribed in OnEnable.
        if (!SaveManager.Instance.Load("vandalsSavegame"))
        {
            OnGameLoaded();
        }
    }

    // HUD Chapter HUB init.
    private void OnGameLoaded()
    {
        // First level is not ended, go for intro/titem.
        if (!ChaptersManager.Instance.Chapters[0].levels[0].Ended)
        {
            // The -1f argument and the empty array pass no between-scene strings to the level.
            SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.Chapters[0].levels[0].sceneName, -1f, new string[0]);
        }
        // Else apply classic "MainMenu" workflow.
        else
        {
            VandalsAudioManager.Instance.PlayEpicMenuMusic();
            prefStartTitle.SetActive(true);
            // Start of the chain: black book Init calls OnBlackBookLoaded, which initializes the
            // chapter hub and then calls OnChaptersHUDLoaded.
            blackBookHUD.Init(true, OnBlackBookLoaded);
        }
    }

    private void OnBlackBookLoaded()
    {
        hubChapterHUD.Initialize(OnChaptersHUDLoaded);
    }

    // Choose GUI to display on loading screen window closing.
    private void OnChaptersHUDLoaded()
    {
        // 1st time app is open.
        if (firstLoad)
        {
            HUDLoader.Instance.FadeLoading(false, 1f);
            VandalsAudioManager.Instance.ResumeGameVolume();

            cameraAnimator.SetTrigger("playUsual");

            // Show Start screen.
            ShowStartScreen();

            // Reset first load value.
            firstLoad = false;
            // If player has already seen the initial screen animation, activate touch to start.
            if (PlayerPrefs.GetInt("seeMenuAnimation", 0) == 1)
            {
                // Returning players can tap immediately instead of waiting for EndAnimation.
                startScreenInteractionReady = true;
            }
        }
        // A new chapter just opened.
        else if (SceneLoader.Instance.BetweenScenesVariables.Length > 0)
        {
            // Entry 0 is a chapter name. A second entry requests the new-chapter reveal; a single
            // entry means a level just closed and the level hub of that chapter is reopened.
            selectedChapter =
                ChaptersManager.Instance.GetChapterByName(SceneLoader.Instance.BetweenScenesVariables[0]);

            // If another string passed as argument -> fully play transition coroutine at initialisation.
            if (SceneLoader.Instance.BetweenScenesVariables.Length >= 2)
            {
                Debug.Log("Transition d'apparition de chapitre");
                // The chapter is shown locked first so the later Reveal call can animate it
                // opening.
                hubChapterHUD.ForceLockChapter(selectedChapter);
                HUDLoader.Instance.FadeLoading(false, 2f);
                HideAll();
                GetComponent<Animator>().SetTrigger("instantShow");
                cameraAnimator.SetTrigger("forceEnd");

                AudioManager.Instance.StopAllAmbiances(0f);
                VandalsAudioManager.Instance.ResumeGameVolume();

                ShowHUDChapterHUBNoTransition();
                EndInitHudForNewChapterTransition();
            }
            // A level has closed, just fade out, re-center HUD and load levelHUB.
            else
            {
                Debug.Log("Apparition directe du chapitre");
                HUDLoader.Instance.FadeLoading(false, 2f);
                HideAll();
                GetComponent<Animator>().SetTrigger("instantShow");
                cameraAnimator.SetTrigger("forceEnd");

                ShowHUDChapterHUBNoTransition();

                AudioManager.Instance.StopAllAmbiances(0f);
                VandalsAudioManager.Instance.ResumeGameVolume();

                // Centers on selectedChapter and opens its level hub without a zoom.
                EndInitHudToLoadLevelHUB();
            }
        }
        // Classic "main menu" behavior : print ChapterHUB without "junction transitions"
        else
        {
            // Hide all but chapter HUB.
            HideAll();
            ShowHUDChapterHUBNoTransition();

            AudioManager.Instance.StopAllAmbiances(0f);
            VandalsAudioManager.Instance.ResumeGameVolume();

            GetComponent<Animator>().SetTrigger("instantShow");
            cameraAnimator.SetTrigger("forceEnd");
            EndInitHudForFadeOut();
        }
    }

    /// <summary>
    /// Hides every sub-HUD; the popup uses ForceHide. Each Show…NoTransition method calls this
    /// first so only one menu stays visible.
    /// </summary>
    private void HideAll()
    {
        startScreenHUD.Hide();
        hubChapterHUD.Hide();
        hubLevelHUD.Hide();
        optionsHUD.Hide();
        creditsHUD.Hide();
        blackBookHUD.Hide();
        popupHUD.ForceHide();
    }

    #endregion

    #region AUDIO&VISUAL_EFFECTS
    public void ShowStartScreen()
    {
        HideAll();
        startScreenHUD.Show();
        currentMenu = startScreenHUD.GetComponent<RectTransform>();
    }

    public void EndAnimation()
    {
        tapToStart.FadeIn();
        startScreenInteractionReady = true;
        // The flag is written only once, the first time the intro animation finishes.
        if (PlayerPrefs.GetInt("seeMenuAnimation") == 0)
        {
            PlayerPrefs.SetInt("seeMenuAnimation", 1);
            PlayerPrefs.Save();
        }
    }

    public void TouchStartScreen()
    {
        // Needs the intro finished or already seen, the save loaded, and no earlier tap.
        if (startScreenInteractionReady && SaveManager.Instance.Loaded && !startScreenInteractionDone)
        {
            startScreenInteractionDone = true;
            PlayFirstTransition();
        }
    }

    private void PlayFirstTransition()
    {
        AudioManager.Instance.StopAllAmbiances(0f);
        hubChapterHUD.Show();
        currentMenu = hubChapterHUD.GetComponent<RectTransform>();
        GetComponent<Animator>().SetTrigger("firstTransition");
        cameraAnimator.SetTrigger("forceEnd");
        // Called here to create the achievements manager once the player enters the menus.
        AchievementsManager.GetInstance();
    }
    #endregion

    #region INIT_TRANSITIONS_TREATMENT
    // Launch a fade to 0 alpha on loading screen.
    private void EndInitHudForFadeOut()
    {
        HUDLoader.Instance.FadeLoading(false, 1f);
    }

    // Re-center HUD and load levelHUB.
    private void EndInitHudToLoadLevelHUB()
    {
        hubChapterHUD.CenterToChapter(selectedChapter, false);
        ShowHUDLevelHUBNoTransition();
    }

    // Switch to hubChapterHUD, manage the transition between last chapter and this new one.
    private void EndInitHudForNewChapterTransition()
    {
        StartCoroutine(NewChapterTransitionCoroutine());
    }

    private IEnumerator NewChapterTransitionCoroutine()
    {
        // Blocks input on this canvas for the whole scripted sequence of about four seconds plus
        // the zoom.
        GetComponent<GraphicRaycaster>().enabled = false;

        // selectedChapter must not be chapter 0, since the previous index is read; e.g. chapter 2
        // centers first on chapter 1, then pans to 2.
        ChaptersManager.Chapter previousChapter = ChaptersManager.Instance.Chapters[ChaptersManager.Instance.GetChapterIndex(selectedChapter) - 1];
        hubChapterHUD.CenterToChapter(previousChapter, false);

        // Timeline: hold 1 s on the previous chapter, pan, wait 1 s, reveal, wait 2 s, then zoom
        // into the level hub.
        yield return new WaitForSeconds(1f);
        hubChapterHUD.CenterToChapter(selectedChapter, true);
        yield return new WaitForSeconds(1f);

        hubChapterHUD.GetHUDChapterElementFromChapter(selectedChapter).Reveal();
        yield return new WaitForSeconds(2f);

        ShowHUDLevelHUBZoomIn(selectedChapter);
        GetComponent<GraphicRaycaster>().enabled = true;
    }
    #endregion

    #region CHANGE_HUD_PRESETS
    // HUD CHAPTER HUB METHODS.
    public void ShowHUDChapterHUBZoomIn()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomIn, true, ShowHUDChapterHUBNoTransition));
    }

    public void ShowHUDChapterHUBZoomOut()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomOut, true, ShowHUDChapterHUBNoTransition));
    }

    public void ShowHUDChapterHUBNoTransition()
    {
        HideAll();
        hubChapterHUD.Show();
        currentMenu = hubChapterHUD.GetComponent<RectTransform>();
    }

    // HUD LEVEL HUB METHODS.
    public void ShowHUDLevelHUBZoomIn(ChaptersManager.Chapter _chapter)
    {
        // Stored before the coroutine because ShowHUDLevelHUBNoTransition reads it at the midpoint
        // of the transition.
        selectedChapter = _chapter;
        StartCoroutine(PlayTransition(ZoomMode.ZoomIn, true, ShowHUDLevelHUBNoTransition));
    }

    public void ShowHUDLevelHUBZoomOut(ChaptersManager.Chapter _chapter)
    {
        selectedChapter = _chapter;
        StartCoroutine(PlayTransition(ZoomMode.ZoomOut, true, ShowHUDLevelHUBNoTransition));
    }

    private void ShowHUDLevelHUBNoTransition()
    {
        HideAll();
        hubLevelHUD.Show(selectedChapter);
        currentMenu = hubLevelHUD.GetComponent<RectTransform>();
    }

    // HUD OPTIONS METHODS.
    public void ShowOptionsZoomIn()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomIn, true, ShowOptionsNoTransition));
    }

    public void ShowOptionsZoomOut()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomOut, true, ShowOptionsNoTransition));
    }

    public void ShowOptionsNoTransition()
    {
        HideAll();
        optionsHUD.Show();
        currentMenu = optionsHUD.GetComponent<RectTransform>();
    }

    // HUD CREDITS METHODS.

    public void ShowCreditsZoomIn()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomIn, true, ShowCreditsNoTransition));
    }

    public void ShowCreditsNoTransition()
    {
        HideAll();
        creditsHUD.Show();
        currentMenu = creditsHUD.GetComponent<RectTransform>();
    }


    // HUD POPUP METHODS.
    public void ShowPopup(string _title, string _message, HUDPopup.VoidDelegate _yesCallback, HUDPopup.VoidDelegate _noCallback)
    {
        popupHUD.Show(_title, _message, _yesCallback, _noCallback);
    }

    // HUD BLACK BOOK METHODS.
    public void ShowBlackBookZoomIn()
    {
        StartCoroutine(PlayTransition(ZoomMode.ZoomIn, true, ShowBlackBookNoTransition));
    }

    public void ShowBlackBookNoTransition()
    {
        HideAll();
        // Centers on Chapters[1], so at least two chapters must exist.
        blackBookHUD.ShowAndCenterOnFirst(ChaptersManager.Instance.Chapters[1]);
        currentMenu = blackBookHUD.GetComponent<RectTransform>();
    }

    private void HideBlackBook()
    {
        ShowHUDChapterHUBZoomOut();
    }
    #endregion

    #region TRANSITIONS
    /// <summary>
    /// Phase one pushes progress from 0 toward 1 and stops at 0.8 or above. Zoom-in scales the old
    /// menu to about 1.32 and zoom-out to about 0.68, while the overlay alpha rises to about 0.8.
    /// </summary>
    private IEnumerator PlayTransition(ZoomMode _mode, bool _alphaTransition, VoidDelegate _nextFunction)
    {
        float progress = 0f;
        SetGlobalAlphaValue(0);
        while (progress < 0.8f)
        {
            progress = Mathf.SmoothDamp(progress, 1f, ref velocity, Time.deltaTime * smoothDamp);
            switch (_mode)
            {
                case ZoomMode.ZoomIn:
                    currentMenu.localScale = new Vector3(1 + maxScaleModifier * progress, 1 + maxScaleModifier * progress, 1 + maxScaleModifier * progress);
                    break;

                case ZoomMode.ZoomOut:
                    currentMenu.localScale = new Vector3(1 - maxScaleModifier * progress, 1 - maxScaleModifier * progress, 1 - maxScaleModifier * progress);
                    break;

                default:
                    break;
            }

            if (_alphaTransition)
            {
                SetGlobalAlphaValue(progress);
            }

            yield return null;
        }

        // The old menu is restored to normal size before the callback replaces currentMenu, so it
        // is not left scaled when shown later.
        currentMenu.localScale = Vector3.one;

        // With a null callback, phase two animates the same menu again.
        if (_nextFunction != null)
        {
            _nextFunction();
        }

        // The 0.6 start scale is replaced on the first frame of phase two. That frame sets the
        // scale for the mode: zoom-in grows the new menu from about 0.6 toward 1, and zoom-out
        // shrinks it from about 1.4 toward 1.
        currentMenu.localScale = new Vector3(1 - maxScaleModifier, 1 - maxScaleModifier, 1 - maxScaleModifier);

        progress = 0f;
        // Stops at 0.98: zoom-in ends near 0.6 + 0.4 * 0.98 = 0.992 before the snap to
        // Vector3.one. Alpha ends at 1 - 0.98 = 0.02, low enough for the overlay to be
        // deactivated.
        while (progress < 0.98f)
        {
            progress = Mathf.SmoothDamp(progress, 1f, ref velocity, Time.deltaTime * smoothDamp);
            switch (_mode)
            {
                case ZoomMode.ZoomIn:
                    currentMenu.localScale = new Vector3(1 - maxScaleModifier + maxScaleModifier * progress,
                        1 - maxScaleModifier + maxScaleModifier * progress, 1 - maxScaleModifier + maxScaleModifier * progress);
                    break;

                case ZoomMode.ZoomOut:
                    currentMenu.localScale = new Vector3(1 + maxScaleModifier - maxScaleModifier * progress,
                        1 + maxScaleModifier - maxScaleModifier * progress, 1 + maxScaleModifier - maxScaleModifier * progress);

                    break;
                default:
                    break;
            }

            if (_alphaTransition)
            {
                SetGlobalAlphaValue(1 - progress);
            }


            yield return null;
        }

        currentMenu.localScale = Vector3.one;

    }

    /// <summary>
    /// Alphas above 0.05 activate the overlay; 0.05 or less deactivates it, e.g. 0 at the start of
    /// each transition and 0.02 at its end.
    /// </summary>
    private void SetGlobalAlphaValue(float _alpha)
    {
        Color c = img_GlobalAlpha.color;
        c.a = _alpha;
        img_GlobalAlpha.color = c;
        if (_alpha > 0.05f)
        {
            img_GlobalAlpha.gameObject.SetActive(true);
        }
        else
        {
            img_GlobalAlpha.gameObject.SetActive(false);
        }
    }
    #endregion
}
