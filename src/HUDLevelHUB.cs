/*
 * Shows the level map of one chapter. Show fills the header texts, activates only the map parent
 * that matches the chapter's index, and plays its intro movement. For each level button it then
 * works out a level state and a link state. It also moves the current-level marker over the last
 * played level and selects that button, or else the first one. A second pass colours the links
 * from the collected states, and the content is shifted for the device orientation one frame
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.EventSystems;
using SVGImporter;

public class HUDLevelHUB : MonoBehaviour
{
    #region Variables
	private ChaptersManager chapterManager;
	private ChaptersManager.Chapter currentChapter;

    [SerializeField]
	private TextMeshProUGUI txt_chapterName;

    [SerializeField]
	private TextMeshProUGUI txt_chapterYear;

    [SerializeField]
	private TextMeshProUGUI txt_starsCount;

    [SerializeField]
	private TextMeshProUGUI txt_fragmentsCount;

	[SerializeField]
	private SVGImage img_chapterLogo;

    [SerializeField]
    private Button btn_cancel;

    [SerializeField]
	private RectTransform btnCurrentLevel;

    [SerializeField]
    private RectTransform content;

    /// <summary>
    /// One map parent per chapter, indexed like ChaptersManager.Chapters.
    /// </summary>
    [SerializeField]
    private RectTransform[] chaptersParents;

    private RectTransform finalBtnRectTrans;

    private DeviceOrientationManager deviceOrientationManager;

    #endregion

    #region Init/Start/Show/Hide
	private void Awake()
	{
		chapterManager = ChaptersManager.Instance;
	}

    public void Show(ChaptersManager.Chapter _chapter)
    {
        this.gameObject.SetActive(true);
        InitChapter(_chapter);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

	private void InitChapter(ChaptersManager.Chapter _chapter)
	{
        finalBtnRectTrans = null;
        bool currentBtnIsFound = false;
        currentChapter = _chapter;
		txt_chapterName.text = LanguageManager.Localize(_chapter.name).ToUpper();
		if(_chapter.year > 0)
		{
			txt_chapterYear.text = _chapter.year.ToString();
		}
		else
		{
			txt_chapterYear.text = string.Empty;
		}
        img_chapterLogo.vectorGraphics = _chapter.logo;
		// Stars read "unlocked / maximum", and fragments read "unlocked-levels", with one fragment
		// per level.
		txt_starsCount.text = _chapter.GetUnlockedStarsCount() + " / " + _chapter.levels.Count * ObjectivesManager.MAX_STARS;
		txt_fragmentsCount.text = _chapter.GetUnlockedFragmentsCount() + "-" + _chapter.levels.Count;
        btnCurrentLevel.gameObject.SetActive(false);

        // Stays 0 when the chapter is not among the first chaptersParents.Length chapters.
        int chaptersIndex = 0;
        for (int i = 0; i < chapterManager.Chapters.Count; i++)
        {
            if (chaptersParents.Length > i)
            {
                if (chapterManager.Chapters[i] == currentChapter)
                {
                    chaptersIndex = i;
                    chaptersParents[i].gameObject.SetActive(true);
                }
                else
                {
                    chaptersParents[i].gameObject.SetActive(false);
                }
            }
        }

        chaptersParents[chaptersIndex].GetComponentInChildren<ValueMovementVector3>().Move(ValueStartType.START_W_A, ValueMovementType.GO_TO_VALUEB);

		// Last level played in any chapter, used to place the marker.
		ChaptersManager.Level currentLevel = ChaptersManager.Instance.GetLastLevel();
        int nbrStars = currentChapter.GetUnlockedStarsCount();

        List<HUDMapButton.LinkState> levelsLinksState = new List<HUDMapButton.LinkState>();

        for (int i = 0; i < currentChapter.levels.Count; i++)
        {
            // Buttons are found by two-digit name, so level 1 is "Btn_Level_01" and level 12 is
            // "Btn_Level_12".
            Transform levelMapButton = chaptersParents[chaptersIndex].Find("Btn_Level_" + (i + 1).ToString("00"));

            if (levelMapButton == null)
            {
                Debug.LogError("No child for level " + (i + 1));
                // Keeps the link states at their levels' indices.
                levelsLinksState.Add(HUDMapButton.LinkState.Locked);
            }
            else
            {
                HUDMapButton.LevelState state = HUDMapButton.LevelState.Locked;
                HUDMapButton.LinkState linkstate = HUDMapButton.LinkState.Locked;

                ChaptersManager.Level previousLevel = ChaptersManager.Instance.GetPreviousLevel(currentChapter.levels[i]);

                //STAR NEEDED CONDITION
                if (currentChapter.levels[i].NeededStars > 0)
                {
                    // A star-gated level needs its previous level ended and enough chapter stars.
                    // With 5 stars needed and 4 unlocked, the level and its link both stay Locked.
                    if (previousLevel.Ended && nbrStars >= currentChapter.levels[i].NeededStars)
                    {
                        linkstate = HUDMapButton.LinkState.Accessible;

                        if (currentChapter.levels[i].IsTotalyCompleted())
                        {
                            state = HUDMapButton.LevelState.Completed;
                        }
                        else
                        {
                            state = HUDMapButton.LevelState.Accessible;
                        }

                    }
                }
                //DEFAULT
                else
                {
                    // Without a star gate, a level opens when it has no previous level, is its own
                    // previous level, or follows an ended level, and its link becomes Accessible
                    // only once this level itself has ended.
                    if (previousLevel == null || previousLevel == currentChapter.levels[i] || previousLevel.Ended)
                    {
                        if (currentChapter.levels[i].ended)
                        {
                            linkstate = HUDMapButton.LinkState.Accessible;
                        }

                        if (currentChapter.levels[i].IsTotalyCompleted())
                        {
                            state = HUDMapButton.LevelState.Completed;
                        }
                        else
                        {
                            state = HUDMapButton.LevelState.Accessible;
                        }
                    }
                }

                levelMapButton.GetComponent<HUDMapButton>().Init(this, currentChapter.levels[i], state);

                // Appended once per level, so the second pass can index the list by level.
                levelsLinksState.Add(linkstate);

                if (currentLevel == currentChapter.levels[i])
                {
                    btnCurrentLevel.gameObject.SetActive(true);
                    finalBtnRectTrans = levelMapButton.GetComponent<RectTransform>();
                    // The marker sits 80 units above the button, scaled by the chapter map's x
                    // scale. A button at (200, 100) with scale 1.5 gives (300, 230).
                    btnCurrentLevel.anchoredPosition = (finalBtnRectTrans.anchoredPosition * chaptersParents[chaptersIndex].localScale.x) + new Vector2(0, 80);
                    SetEventSystemSelection(levelMapButton.gameObject);
                    currentBtnIsFound = true;
                }
            }

        }

        //Links color;
        for (int i = 0; i < currentChapter.levels.Count; i++)
        {
            Transform levelMapButton = chaptersParents[chaptersIndex].Find("Btn_Level_" + (i + 1).ToString("00"));
            if (levelMapButton == null)
            {
                Debug.LogError("No child for level " + (i + 1));
            }
            else
            {
                levelMapButton.GetComponent<HUDMapButton>().SetLinksColor(levelsLinksState[i], nbrStars);
            }
        }
        if (!currentBtnIsFound)
        {
            // Falls back to selecting the first level button when the last played level is not in
            // this chapter.
            SetEventSystemSelection(chaptersParents[chaptersIndex].Find("Btn_Level_01").gameObject);
        }

        // Applies the current orientation now, because the marker position it reads has just been
        // set.
        UpdateOrientation(DeviceOrientationManager.GetInstance().CurrentOrientation);
    }

    private void SetEventSystemSelection(GameObject _selection)
    {
        EventSystem.current.SetSelectedGameObject(_selection);
    }
    #endregion

    #region User input
    public void PressCancel()
    {
        // Returns to the chapter menu.
        HUDMainMenu.instance.ShowHUDChapterHUBZoomOut();
        AudioManager.Instance.PlaySound2D("sfx_ui_whoosh_out");
    }

    public void PressPlayCurrentLevel()
    {
		// Loads the scene of the last played level, whichever chapter is shown.
		SceneLoader.Instance.LoadSceneAsync(ChaptersManager.Instance.GetLastLevel().sceneName);
    }

    public void PressPlayLevel(HUDMapButton _mapButton)
    {
        SceneLoader.Instance.LoadSceneAsync(_mapButton.Level.sceneName);
    }
    #endregion

    #region Update
    private void Update()
	{

        if(Input.GetButtonDown("Cancel"))
		{
			PressCancel();
		}
	}
    #endregion

    #region Unity functions
    private void OnEnable()
    {
        deviceOrientationManager = DeviceOrientationManager.GetInstance();
        deviceOrientationManager.Register(UpdateOrientation);
    }

    private void OnDisable()
    {
        deviceOrientationManager.Unregister(UpdateOrientation);
    }
    #endregion

    public void UpdateOrientation(DeviceOrientation _orientation)
    {
        StartCoroutine(WaitAndUpdateContentAnchor(_orientation));
    }

    IEnumerator WaitAndUpdateContentAnchor(DeviceOrientation _orientation)
    {
        yield return null;
        Vector2 contentAnchorPos = content.anchoredPosition;
        // In landscape the content stays centred at x = 0.
        contentAnchorPos.x = 0;

		if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown)
		{
            CanvasScaler canvasScaler = transform.GetComponentInParent<CanvasScaler>();
            // On a 1080 by 1920 portrait screen with a 1920 by 1080 reference resolution, 1920 /
            // 1080 * 150 is about 266.7, and dividing by 1.778 gives 150.
            float xLimit = (float)Screen.height / (float)Screen.width * 150 / (canvasScaler.referenceResolution.x / canvasScaler.referenceResolution.y);
            float bounds = xLimit;
            if (btnCurrentLevel.gameObject.activeSelf)
            {
                // Moves the content opposite the marker so the marker comes toward the centre. A
                // marker at x = 300 gives -300, which is clamped to -150 with the limit above.
                bounds = -btnCurrentLevel.anchoredPosition.x;
            }

            contentAnchorPos.x = Mathf.Clamp(bounds, -xLimit, xLimit);
		}

        content.anchoredPosition = contentAnchorPos;
    }
}
