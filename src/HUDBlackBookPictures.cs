/*
 * Lists a chapter's level pictures in a grid and can zoom one picture to the grid center and back.
 * Init fills the grid with one HUDPictureElement per level and hands each one SelectPictureElement
 * and ShareBtn as callbacks. A four-step state (Normal, Selecting, Selected, Deselecting) gates
 * input: a picture is selected, and the quit button works, only from Normal. While Selected, any
 * key press starts a 0.1 s delayed deselect, which is skipped if the share button's flag is still
 * set when it checks.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDBlackBookPictures : HUDBlackBookElement
{
    [SerializeField]
    private TextMeshProUGUI txt_chapterName = null;
    [SerializeField]
    private GridLayoutGroup gridParent = null;
    private ChaptersManager.Chapter currentChapter = null;
    [SerializeField]
    private HUDPictureElement pictureElementPrefab = null;
    /// <summary>
    /// Kept in level order. EndDeselect uses an element's position in this list as its sibling
    /// index.
    /// </summary>
    private List<HUDPictureElement> gridElements = new List<HUDPictureElement>();

    /// <summary>
    /// Kept so that a repeated key press can restart the pending deselect.
    /// </summary>
    private Coroutine waitAndDeselectCo = null;
    /// <summary>
    /// The zoom or return move under way, which ForceDeselectPicture stops.
    /// </summary>
    private Coroutine moveCo = null;

    private AnimState currentState = AnimState.Normal;
    private enum AnimState
    {
        Normal,
        Selecting,
        Selected,
        Deselecting
    }

    private HUDPictureElement selectedPicture = null;

    /// <summary>
    /// Raised for 0.1 s after a share press, matching the delay in WaitAndDeselect.
    /// </summary>
    private bool shareBtnPressed = false;
    private Coroutine shareBtnCo = null;

    public void Init(HUDBlackBookChapterElement _parentElement, ChaptersManager.Chapter _chapter)
    {
        base.Init(_parentElement);
        // Picture pages are always marked unlocked.
        this.unlocked = true;
        currentChapter = _chapter;

        txt_chapterName.text = LanguageManager.Localize(_chapter.name).ToUpper();
        InitGrid();
    }

    private void InitGrid()
    {
        // Clears earlier elements first, so calling Init again does not stack a second set.
        DestroyGrid();
        foreach (ChaptersManager.Level level in currentChapter.levels)
        {
            GeneratePictureElement(level);
        }
    }

    private void GeneratePictureElement(ChaptersManager.Level _level)
    {
        HUDPictureElement element = Instantiate(pictureElementPrefab);
        element.Init(currentChapter, _level, SelectPictureElement, ShareBtn);
        // worldPositionStays false keeps the prefab's local layout values under the grid instead
        // of its world position.
        element.transform.SetParent(gridParent.transform, false);
        gridElements.Add(element);
    }

    private void DestroyGrid()
    {
        foreach (HUDPictureElement element in gridElements)
        {
            Destroy(element.gameObject);
        }
        gridElements.Clear();
    }

    public void BtnQuit()
    {
        // Only Normal leaves the screen. In the other three states the press does nothing.
        switch (currentState)
        {
            case AnimState.Normal:
                HUDMainMenu.instance.ShowHUDLevelHUBZoomOut(currentChapter);
                break;

            case AnimState.Selecting:
                break;

            case AnimState.Selected:
                break;

            case AnimState.Deselecting:
                break;
        }
    }

    private void Update()
    {
        // Input.anyKeyDown is also true for mouse buttons, so a click while Selected starts a
        // deselect.
        if (Input.anyKeyDown)
        {
            if (currentState == AnimState.Selected)
            {
                // Stops the earlier wait, so repeated presses restart the 0.1 s delay rather than
                // run it twice.
                StopWaitAndDeselectCoroutine();
                waitAndDeselectCo = StartCoroutine(WaitAndDeselect());
            }
        }
    }

    IEnumerator WaitAndDeselect()
    {
        yield return new WaitForSeconds(0.1f);
        // A share press during the wait keeps the picture zoomed.
        if (shareBtnPressed == false)
        {
            DeselectPicture();
        }
    }

    private void StopWaitAndDeselectCoroutine()
    {
        if (waitAndDeselectCo != null)
        {
            StopCoroutine(waitAndDeselectCo);
        }
    }

    public void SelectPictureElement(HUDPictureElement _element)
    {
        // Selection starts only from Normal. Clicks during a zoom or while a picture is zoomed are
        // ignored.
        switch (currentState)
        {
            case AnimState.Normal:
                StartSelection(_element);
                break;

            case AnimState.Selected:
                break;

            default:
                break;
        }
    }

    private void ShareBtn()
    {
        shareBtnPressed = true;
        shareBtnCo = StartCoroutine(ShareBtnPressedCoroutine());
    }

    IEnumerator ShareBtnPressedCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        shareBtnPressed = false;
    }

    private void StopShareBtnCoroutine()
    {
        if (shareBtnCo != null)
        {
            StopCoroutine(shareBtnCo);
        }
    }

    private void StartSelection(HUDPictureElement _element)
    {
        currentState = AnimState.Selecting;
        selectedPicture = _element;
        // Disabling the layout group stops it from snapping the moving picture back into its cell.
        gridParent.enabled = false;
        // The last sibling is drawn on top of the other pictures while zoomed.
        selectedPicture.GetComponent<RectTransform>().SetAsLastSibling();

        RectTransform rectTransform = gridParent.GetComponent<RectTransform>();
        // Half the width and minus half the height, because UI y grows upward; an 800×600 grid
        // gives (400, -300).
        Vector2 centerPos = new Vector2(rectTransform.rect.width / 2f, -rectTransform.rect.height / 2f);
        // EndSelect runs when the move finishes and moves the state to Selected.
        moveCo = StartCoroutine(_element.MovePictureToCenter(centerPos, EndSelect));
    }

    private void EndSelect()
    {
        currentState = AnimState.Selected;
    }

    private void DeselectPicture()
    {
        // With no picture selected nothing happens, and the state is left unchanged.
        if (selectedPicture != null)
        {
            currentState = AnimState.Deselecting;
            moveCo = StartCoroutine(selectedPicture.BackToNormal(EndDeselect));
        }
    }
    /// <summary>
    /// Snaps the picture back without animation, for leaving the screen mid-zoom; the zoom under
    /// way is stopped.
    /// </summary>
    public void ForceDeselectPicture()
    {
        if (selectedPicture == null)
        {
            return;
        }
        if (moveCo != null)
        {
            StopCoroutine(moveCo);
        }
		selectedPicture.ForceNormalPos();
		// Shares the animated path's cleanup: sibling order, layout and state are restored.
		EndDeselect();
	}

    private void EndDeselect()
    {
        // Puts the picture back at its list index (the third picture returns to sibling 2) before
        // the layout is re-enabled, so the grid reflows in its original order.
        selectedPicture.GetComponent<RectTransform>().SetSiblingIndex(gridElements.IndexOf(selectedPicture));
        selectedPicture = null;
        gridParent.enabled = true;
        currentState = AnimState.Normal;
    }
}
