/*
 * Drives the graffiti painting screen. Show locks the orientation, hooks RefreshBtns to
 * DrawManager actions and starts FadeInToShow, which, behind a one-second black fade, restores a
 * saved painting for the level and then shows either the painting panel or the pseudo-entry panel.
 * Confirm and cancel both end in FadeInToHide, which captures and saves the painting unless the
 * action is cancelled or a pseudo is being asked, brings back the action buttons and lets
 * HUDInGameManager hide this HUD. isFinalizing blocks a second finalize while that runs.
 */
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDGraf : MonoBehaviour
{
    public delegate void VoidDelegate();

    private GrafVisualManager grafVisualManager;
    #region Global fade
    [Header("Global fade")]
    public Fade fadeUI;
    #endregion

    #region Graf pseudo
    [Header("Graf pseudo")]
    public GameObject innerPanel;
    public GameObject grid_switchElements;
    #endregion

    #region Ask pseudo
    [Header("Ask pseudo")]
    public GameObject askPseudoPanel;
    public InputField inputField;
    #endregion
    public VoidDelegate OnFadeInToShow;
    public VoidDelegate OnFadeInToHide;

    /// <summary>
    /// Set by Show and read by both fades: when true, the pseudo panel replaces the painting panel
    /// and no screenshot is saved.
    /// </summary>
    private bool askPseudo;
    /// <summary>
    /// True from the start of FadeInToHide until its end; BtnFinalize and BtnCancel do nothing in
    /// the meantime.
    /// </summary>
    private bool isFinalizing;
    /// <summary>
    /// Set only by BtnCancel; FadeInToHide then plays the cancel animation, skips saving and clears
    /// the flag.
    /// </summary>
    private bool isActionCanceled;

    /// <summary>
    /// True while a restored painting is shown; RefreshBtns then keeps confirm enabled even with
    /// zero draw actions.
    /// </summary>
    private bool backgroundLoaded = false;

    #region Categories btn
    [Header("Categories btn")]
    public UISwitchAnim switchAnimator;
    #endregion

    #region Global btn
    [Header("Global btn")]
    public Button btn_undo;
    public Button btn_redo;
    public Button btn_reset;
    public Button btn_confirm;
    public Button btn_cancel;
    #endregion

    #region DrawManager
    [Header("DrawManager")]
    public DrawManager drawManager;
    public UIEvents uievent;
    #endregion

    private Coroutine textInputFeedbackCoroutine;

    float startTime = 0f;

    public bool IsActionCanceled
    {
        get { return isActionCanceled; }
    }

    #region deviceOrientation
    DeviceOrientationManager deviceOrientationManager;
    [SerializeField]
    GridLayoutGroup colorsParent;
    [SerializeField]
    UnityEngine.RectTransform sizeBarParent, switchParent, undoBarParent;
    #endregion

    void Start()
    {
        grafVisualManager = GrafVisualManager.Instance;
        grafVisualManager.OnGenerateElement += OnGeneratePaintElement;

        SetColorFromChapter();

        Hide();
    }

    void SetColorFromChapter()
    {
    }

    public void Show( bool _askPseudo = false)
    {
        deviceOrientationManager.LockCurrentOrientation();

        // This expects PaintSquare.CurrentPaintedSquare to be set; Hide checks it for null, Show
        // does not.
        PaintSquare.CurrentPaintedSquare.mask.gameObject.SetActive(true);
        PaintSquare.CurrentPaintedSquare.mask.useMaskAlphaChannel = true;

        // Paired with the removal in Hide; removing a handler that was never added, as when Start
        // calls Hide, does nothing.
        drawManager.OnActionDone += RefreshBtns;

        btn_cancel.gameObject.SetActive(false);
        btn_confirm.gameObject.SetActive(false);

        gameObject.SetActive(true);
        innerPanel.SetActive(false);
        askPseudoPanel.SetActive(false);

        // Savoir pour la confirmation par le joueur.
        askPseudo = _askPseudo;
        // Cleared so that a painting from an earlier session doesn't keep confirm enabled;
        // FadeInToShow sets it again if it restores one.
        backgroundLoaded = false;

        StartCoroutine(FadeInToShow());

        // With 0 of 0 actions, undo, redo and confirm all start disabled; FadeInToShow may enable
        // confirm again after its fade.
        RefreshBtns(0, 0);
    }

    public void Hide()
    {
        if(PaintSquare.CurrentPaintedSquare != null)
            PaintSquare.CurrentPaintedSquare.mask.gameObject.SetActive(false);

        drawManager.OnActionDone -= RefreshBtns;

        gameObject.SetActive(false);
    }

    IEnumerator FadeInToShow()
    {
        // The screen goes black first, so the restore and the panel swap happen out of sight.
        fadeUI.FadeBlack(true, 1f);
        yield return new WaitForSeconds(1f);

        // init
        ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetCurrentChapter();

        // Debug fix
        if (chapter == null )
        {
            chapter = ChaptersManager.Instance.Chapters[0];
        }

        var loadedTexture = chapter.GetTempPaintForLevel(ChaptersManager.Instance.CurrentLevel);

        // Draw mode is set before the restore, so that a saved pattern painting can switch to
        // pattern mode right after.
        SelectDrawMode();

        if (loadedTexture != null && !askPseudo)
        {
            // we need to have the correct screen format to aply the captured texture
            if (loadedTexture.width == Screen.width && loadedTexture.height == Screen.height)
            {
                PaintSquare.CurrentPaintedSquare.previousDraw.texture = loadedTexture;
                loadedTexture = null;

                PaintSquare.CurrentPaintedSquare.previousDraw.gameObject.SetActive(true);
                backgroundLoaded = true;
                btn_confirm.interactable = true;

                // SaveTempPaintForLevel in FadeInToHide receives the graf type as an int and the
                // paint index; here a first slot of 1 selects pattern mode, with the second slot
                // as the forced index.
                int[] grafInfos = chapter.GetTempPaintCategoryInfos(ChaptersManager.Instance.CurrentLevel);
                if (grafInfos[0] == 1)
                {
                    SelectPatternMode(grafInfos[1]);
                }
            }
        }

        HUDInGameManager.Instance.ActionButtonsHUD.Hide();

        btn_cancel.gameObject.SetActive(true);
        btn_confirm.gameObject.SetActive(true);

        // Pseudo entry starts with confirm disabled; PseudoValueChange enables it once the name is
        // long enough.
        if (askPseudo)
        {
            askPseudoPanel.SetActive(true);
            innerPanel.SetActive(false);

            btn_confirm.interactable = false;

            inputField.Select();
            TouchScreenKeyboard.Open("", TouchScreenKeyboardType.NamePhonePad);
        } else
        {
            askPseudoPanel.SetActive(false);
            innerPanel.SetActive(true);
        }

        // The draw area takes raycasts only while this screen is open; FadeInToHide turns them off
        // again.
        PaintSquare.CurrentPaintedSquare.grafDrawArea.GetComponent<MaskableGraphic>().raycastTarget = true;

        if (OnFadeInToShow != null)
            OnFadeInToShow();

        fadeUI.FadeBlack(false, 1f);

        // In normal drawing mode the mask is turned off once the screen is visible.
        if (grafVisualManager.CurrentType == GrafVisualManager.GrafType.Normal)
        {
            grafVisualManager.SetMask(false);
        }

        startTime = Time.time;
    }

    /// <summary>
    /// Blinks a "|" caret every 0.7 seconds: one tick appends it, the next strips every "|", and
    /// each tick passes the text through PseudoValueChange. The loop never ends on its own and has
    /// to be stopped.
    /// </summary>
    IEnumerator TextInputFeedback()
    {
        WaitForSeconds tempo = new WaitForSeconds(0.7f);
        bool tildState = false;
        while (true)
        {
            yield return tempo;
            string text = inputField.textComponent.text;

            if (tildState)
            {
                text += "|";
                tildState = false;
            } else
            {
                if (text.Contains("|"))
                {
                    text = text.Replace("|", "");
                }
                tildState = true;
            }

            PseudoValueChange(text);
        }
    }

    IEnumerator FadeInToHide()
    {
        // Set before the first yield, so a second click during the fade is refused.
        isFinalizing = true;
        fadeUI.FadeBlack(true, 1f);
        yield return new WaitForSeconds(1f);

        if (!isActionCanceled)
            Player.Instance.EndGrafAnimation();
        else
            Player.Instance.CancelGrafAnimation();

        // Prise en photo du dessin si ce n'est pas un pseudo et si l'action n'est pas annulee
        if (!askPseudo && !isActionCanceled)
        {
            // The stencil and the current element are turned off, and a short wait plus the end of
            // the frame lets a frame render without them before it is captured.
            grafVisualManager.DisableStencilBeforeScreenshot();
            grafVisualManager.SetCurrentElementActive(false);

         
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForEndOfFrame();

            ScreenCapture screenCapture = PaintSquare.CurrentPaintedSquare.grafViewCamera.GetComponent<ScreenCapture>();

            screenCapture.CaptureScreen(0);

            // Another short wait separates the capture from ToRender, and the element is shown
            // again only after that.
            yield return new WaitForSeconds(0.1f);
            screenCapture.ToRender(0);

            grafVisualManager.SetCurrentElementActive(true);

            // debug patch
            ChaptersManager.Chapter chapter = ChaptersManager.Instance.GetCurrentChapter();

            if (chapter == null)
                chapter = ChaptersManager.Instance.Chapters[0];

            chapter.SaveTempPaintForLevel(screenCapture.Tex2D(0), ChaptersManager.Instance.CurrentLevel, (int)grafVisualManager.CurrentType, grafVisualManager.PaintArrayIndex);
        }

        PaintSquare.CurrentPaintedSquare.grafDrawArea.GetComponent<MaskableGraphic>().raycastTarget = false;

        HUDInGameManager.Instance.ActionButtonsHUD.Show();

        if (OnFadeInToHide != null)
            OnFadeInToHide();

        btn_confirm.gameObject.SetActive(false);
        btn_cancel.gameObject.SetActive(false);

        askPseudoPanel.SetActive(false);
        innerPanel.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        fadeUI.FadeBlack(false, 1f);
        yield return new WaitForSeconds(1f);

        // Hides this object through the manager, which also shows the action buttons again.
        HUDInGameManager.Instance.HideGrafHUD();

        // Reset des variables...
        isFinalizing = false;
        isActionCanceled = false;

        // Sessions longer than 120 seconds complete this achievement: opened at 10 s and closed at
        // 131 s gives 130 < 131.
        if (startTime + 120 < Time.time)
        {
            AchievementsManager.GetInstance().CompleteAchievement00();
        }

        // The switch grid is active only in pattern mode, so this counts sessions finished in
        // pattern mode.
        if (grid_switchElements.gameObject.activeSelf == true)
            AchievementsManager.GetInstance().IncrementAchievement15();

        deviceOrientationManager.AllowAutoRotate();
    }

    /// <summary>
    /// In pattern mode, a generated element other than AskPseudo is enough to allow confirm; in any
    /// other case drawManager.ActionCallback is called instead.
    /// </summary>
    private void OnGeneratePaintElement(PaintElement _element)
    {
        if (grafVisualManager.CurrentType == GrafVisualManager.GrafType.PaintElement
            && grafVisualManager.CurrentElement.Category != PaintElement.GrafType.AskPseudo)
        {
            btn_confirm.interactable = true;
        }
        else
        {
            drawManager.ActionCallback();
        }
    }


    #region btn clicks
    public void BtnFinalize()
    {
        if (textInputFeedbackCoroutine != null)
            StopCoroutine(textInputFeedbackCoroutine);

        // The blinking caret is stripped so that the final pseudo never contains "|".
        if (askPseudo)
            PseudoValueChange(inputField.textComponent.text.Replace("|", ""));

        // If you click twice, it can generate wrong variable state...
        if (!isFinalizing)
        {
            StartCoroutine(FadeInToHide());
        }
    }

    public void BtnNext()
    {
        grafVisualManager.NextElement();
    }

    public void BtnPrevious()
    {
        grafVisualManager.PreviousElement();
    }

    public void BtnUndo()
    {
        // Replays UndoClickEvent as many times as UndoCountList stores for the last step, at index
        // DrawCount - 1, so at least one step must exist.
        for (int i = 0; i < drawManager.UndoCountList[drawManager.DrawCount - 1]; i++)
        {
            uievent.UndoClickEvent();
        }
        drawManager.Undo();
    }

    public void BtnRedo()
    {
        // Redo reads the entry just past the last step done, so DrawCount must be below the list's
        // length.
        for (int i = 0; i < drawManager.UndoCountList[drawManager.DrawCount]; i++)
        {
            uievent.RedoClickEvent();
        }
        drawManager.Redo();
    }

    public void BtnReset()
    {
        // Reset also drops the restored painting, so confirm then depends only on new drawing;
        // running OnGeneratePaintElement again re-evaluates confirm for the current element.
        backgroundLoaded = false;
        uievent.TrashConfirmDialogEvent(true);
        drawManager.ResetAll();
        PaintSquare.CurrentPaintedSquare.previousDraw.gameObject.SetActive(false);
        OnGeneratePaintElement(grafVisualManager.CurrentElement);
    }

    /// <summary>
    /// 2 of 3 actions enables undo, redo and confirm; 0 of 3 enables only redo, and confirm stays
    /// on only if a restored painting is shown.
    /// </summary>
    void RefreshBtns(int _count, int _max)
    {
        if (_count < _max)
        {
            btn_redo.interactable = true;
        }
        else
        {
            btn_redo.interactable = false;
        }

        if (_count > 0)
        {
            btn_undo.interactable = true;
            btn_confirm.interactable = true;
        }
        else
        {
            btn_undo.interactable = false;
            if (!backgroundLoaded)
                btn_confirm.interactable = false;
        }       
    }

    public void PseudoValueChange(string _pseudo)
    {
        // Strips digits and hyphens: "ab-12c" becomes "abc", whose 3 characters enable confirm,
        // while 2 or fewer disable it.
        _pseudo = Regex.Replace(_pseudo, @"[\d-]", string.Empty);

        inputField.text = _pseudo;

        grafVisualManager.PseudoValueChange(_pseudo);

        if (_pseudo.Length <= 2)
            btn_confirm.interactable = false;
        else
            btn_confirm.interactable = true;
    }

    public void BtnCancel()
    {
        if (!isFinalizing)
        {
            isActionCanceled = true;
            StartCoroutine(FadeInToHide());
        }
    }

    public void BtnSwitch()
    {
        switchAnimator.Switch();
        if (grafVisualManager.CurrentType == GrafVisualManager.GrafType.Normal)
            SelectPatternMode();
        else SelectDrawMode();
    }
    #endregion

    #region select mode

    private void SelectDrawMode()
    {
        grafVisualManager.SetGrafType(GrafVisualManager.GrafType.Normal);

        grid_switchElements.SetActive(false);
    }

    private void SelectPatternMode(int _forcedIndex = -1)
    {
        grafVisualManager.SetGrafType(GrafVisualManager.GrafType.PaintElement, _forcedIndex);

        grid_switchElements.SetActive(true);
    }

    #endregion

    #region deviceOrientation

    void OnEnable()
    {
        // Assigned here, before Start hides the object, so that Show can use it later while the
        // object is still inactive.
        deviceOrientationManager = DeviceOrientationManager.GetInstance();
        deviceOrientationManager.Register(UpdateOrientation);
    }

    void OnDisable()
    {
        deviceOrientationManager.Unregister(UpdateOrientation);
    }

    /// <summary>
    /// The landscape values are the defaults. Portrait and upside-down portrait switch the color
    /// grid to vertical filling with fixed columns and move the bars, while the size bar keeps its
    /// spot. Any other orientation, such as face up, keeps the landscape layout.
    /// </summary>
    public void UpdateOrientation(DeviceOrientation _orientation)
    {
        GridLayoutGroup.Corner s_cornerPlacement = GridLayoutGroup.Corner.UpperLeft;
        GridLayoutGroup.Axis s_axisOrder = GridLayoutGroup.Axis.Horizontal;
        TextAnchor s_childAlignment = TextAnchor.MiddleCenter;
        GridLayoutGroup.Constraint s_constraint = GridLayoutGroup.Constraint.FixedRowCount;
        Vector2 s_colorBarPos = new Vector2(0, 15);
        Vector2 s_undoBarPos = new Vector2(100, -15);
        Vector2 s_switchPos = new Vector2(-145, 15);
        Vector2 s_sizeBarPos = new Vector2(-15, -15);

        if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown)
        {
            // rotate constraint 90° to origin upper left corner
            s_cornerPlacement = GridLayoutGroup.Corner.UpperLeft;
            s_axisOrder = GridLayoutGroup.Axis.Vertical;
            s_childAlignment = TextAnchor.LowerLeft;
            s_constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            s_colorBarPos = new Vector2(15, 300);
            s_undoBarPos = new Vector2(-210, -15);
            s_switchPos = new Vector2(-250, 15);
        }

        // set anchors, pivots & positions for this UI component group so that they stay at their designated spot no matter the screen ratio
        colorsParent.startCorner = s_cornerPlacement;
        colorsParent.startAxis = s_axisOrder;
        colorsParent.childAlignment = s_childAlignment;
        colorsParent.constraint = s_constraint;
        colorsParent.GetComponent<RectTransform>().anchoredPosition = s_colorBarPos;
        sizeBarParent.anchoredPosition = s_sizeBarPos;
        switchParent.anchoredPosition = s_switchPos;
        undoBarParent.anchoredPosition = s_undoBarPos;
    }
    #endregion
}
