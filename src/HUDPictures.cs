/*
 * Shows one chapter's levels as a grid of picture elements and can animate one picture to the
 * grid's centre and back. Show stores the chapter, localizes its title and rebuilds the grid. A
 * four-state machine gates input, so clicks during an animation are ignored. The coroutine
 * callbacks EndSelect and EndDeselect move the state on.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDPictures : MonoBehaviour
{
	private enum AnimState
	{
		Normal,
		Selecting,
		Selected,
		Deselecting
	}

	[SerializeField]
	private TextMeshProUGUI txt_chapterName;

	[SerializeField]
	private GridLayoutGroup gridParent;

	private ChaptersManager.Chapter currentChapter;

	[SerializeField]
	private HUDPictureElement pictureElementPrefab;

	private AnimState currentState;

	private HUDPictureElement selectedPicture;

	private List<HUDPictureElement> gridElements = new List<HUDPictureElement>();

	public void Show(ChaptersManager.Chapter _chapter)
	{
		currentChapter = _chapter;
		txt_chapterName.text = LanguageManager.Localize(_chapter.name).ToUpper();
		InitGrid();
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void InitGrid()
	{
		// Destroying the old elements first keeps gridElements matching the current chapter's
		// levels, so list indices line up with grid order.
		DestroyGrid();
		foreach (ChaptersManager.Level level in currentChapter.levels)
		{
			GeneratePictureElement(level);
		}
	}

	private void GeneratePictureElement(ChaptersManager.Level _level)
	{
		HUDPictureElement element = Instantiate(pictureElementPrefab);
		element.Init(currentChapter, _level, SelectPictureElement, null);
		element.transform.SetParent(gridParent.transform, false);
		gridElements.Add(element);
	}

	private void DestroyGrid()
	{
		foreach (HUDPictureElement gridElement in gridElements)
		{
			Destroy(gridElement.gameObject);
		}
		gridElements.Clear();
	}

	public void BtnQuit()
	{
		// Quitting leaves the screen only in Normal. In Selected it deselects first, and during
		// either animation it does nothing.
		switch (currentState)
		{
		case AnimState.Normal:
			HUDMainMenu.instance.ShowHUDLevelHUBZoomOut(currentChapter);
			break;
		case AnimState.Selecting:
			break;
		case AnimState.Selected:
			DeselectPicture();
			break;
		case AnimState.Deselecting:
			break;
		}
	}

	public void SelectPictureElement(HUDPictureElement _element)
	{
		switch (currentState)
		{
		case AnimState.Normal:
			StartSelection(_element);
			break;
		case AnimState.Selected:
			DeselectPicture();
			break;
		}
	}

	private void StartSelection(HUDPictureElement _element)
	{
		currentState = AnimState.Selecting;
		selectedPicture = _element;
		// The layout group is turned off so it cannot pull the picture back while it moves.
		// SetAsLastSibling draws the picture above the others.
		gridParent.enabled = false;
		selectedPicture.GetComponent<RectTransform>().SetAsLastSibling();
		RectTransform rectTransform = gridParent.GetComponent<RectTransform>();
		// This target is half the width and minus half the height, so an 800x600 grid gives (400,
		// -300).
		Vector2 rectPos = new Vector2(rectTransform.rect.width / 2f, -rectTransform.rect.height / 2f);
		StartCoroutine(_element.MovePictureToCenter(rectPos, EndSelect));
	}

	private void EndSelect()
	{
		currentState = AnimState.Selected;
	}

	private void DeselectPicture()
	{
		if (selectedPicture != null)
		{
			currentState = AnimState.Deselecting;
			StartCoroutine(selectedPicture.BackToNormal(EndDeselect));
		}
	}

	private void EndDeselect()
	{
		// The picture goes back to its list index, which matches its order from creation, before
		// the layout group is turned on again.
		selectedPicture.GetComponent<RectTransform>().SetSiblingIndex(gridElements.IndexOf(selectedPicture));
		selectedPicture = null;
		gridParent.enabled = true;
		currentState = AnimState.Normal;
	}
}
