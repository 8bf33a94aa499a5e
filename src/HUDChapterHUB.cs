/*
 * Builds and runs the chapter selection menu. Initialize creates the cards in a fixed order, gives
 * each non-spacer card a pagination button, waits one frame, hands the buttons to the scroll snap,
 * and then calls the loaded callback. A tap on a card that is not focused centres it, and a tap on
 * the focused card opens its target. Update handles the Cancel button and keeps EventSystem
 * selection and scroll position in step for controller navigation. The view is centred on the last
 * played chapter on every Show, and once more on the first content resize after initialisation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.EventSystems;
using System.Linq;

public class HUDChapterHUB : MonoBehaviour 
{
    /// <summary>
    /// Signature of the callback given to Initialize.
    /// </summary>
    public delegate void VoidDelegate();

	#region Variables
    [SerializeField]
    private HUDScrollSnap scrollSnap;

    [SerializeField]
    private GridLayoutGroup chaptersGrid;

	public HUDChapterElement chapterHubPrefab;

	public HUDChapterElement blackbookPrefab;

	public HUDChapterElement demoPrefab;

    [SerializeField]
    private RectTransform paginationParent;

	public HUDPaginationButton paginationTogglePrefab;

    [SerializeField]
    private Button btnQuit;

    private ChaptersManager chapManager;

    private bool initialized = false;
    /// <summary>
    /// Set when initialisation ends, so the first layout resize afterwards recentres the view once.
    /// </summary>
    private bool centerOnLastChapter = false;
    private ContentSizeHelper m_contentSizeHelper;

    private VoidDelegate OnChapterHUDLoaded = null;

	private List<HUDChapterElement> chapterHUBList = new List<HUDChapterElement>();
    private List<HUDPaginationButton> paginationTogglesList = new List<HUDPaginationButton>();

    /// <summary>
    /// Card last centred through CenterToChapter.
    /// </summary>
    private Transform selectedChapter;

    /// <summary>
    /// Selection seen on the previous frame, which Update compares against to detect a change.
    /// </summary>
    private GameObject selectedGO;

    private DeviceOrientationManager deviceOrientationManager;
    #endregion

    #region Getters/Setters
    public HUDScrollSnap ScrollSnap
    {
        get { return scrollSnap; }
    }

    public GridLayoutGroup ChaptersGrid
	{
		get {return chaptersGrid; }
	}

    public enum MenuType
    {
        Normal,
        Blackbook,
        Demo
    }
	#endregion

	#region Init/Start/Show/Hide
    public void Show()
    {
        gameObject.SetActive(true);

        HUD_PastilleReadCount pastilleRead = GetComponentInChildren<HUD_PastilleReadCount>();

        if (pastilleRead != null)
        {
            pastilleRead.UpdateCount();
        }

        // Runs on every Show, so reopening the menu returns to the last played chapter.
        CenterOnLastChapter();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Awake()
	{
        chapManager = ChaptersManager.Instance;
        m_contentSizeHelper = chaptersGrid.GetComponent<ContentSizeHelper>();

        // The quit button starts hidden, while the Cancel input in Update still opens the quit
        // popup.
        btnQuit.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// Child order is a spacer, the blackbook, each chapter with showInMenu set, the demo card when
    /// testMode is on, and a trailing spacer. With this order, the first shown chapter sits at
    /// child index 2.
    /// </summary>
    private void GenerateElements()
    {
		GenerateChapterElement(null, MenuType.Normal);
		GenerateChapterElement(null, MenuType.Blackbook);

		foreach(ChaptersManager.Chapter chapter in chapManager.Chapters)
		{
			if(chapter.showInMenu) GenerateChapterElement(chapter, MenuType.Normal);
		}

		if (chapManager.testMode) GenerateChapterElement(null, MenuType.Demo);
		GenerateChapterElement(null, MenuType.Normal);

        // Refreshes the grid's horizontal size so that it covers the newly added cards.
        chaptersGrid.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
    }
	
    public void Initialize(VoidDelegate _loadedCallback)
    {
        gameObject.SetActive(true);
        OnChapterHUDLoaded = _loadedCallback;
        StartCoroutine(InitHUD());
    }

	private IEnumerator InitHUD()
	{
        GenerateElements();
        // Gives the new cards one frame before the scroll snap is initialised with them.
        yield return null;
        List<Button> allButtons = new List<Button>();

        for (int i = 0; i < paginationTogglesList.Count; i++)
        {
            // Buttons are passed in creation order, which matches the order of the cards that have
            // them.
            allButtons.Add(paginationTogglesList[i].GetComponent<Button>());
        }

        scrollSnap.Init(allButtons.ToArray());
        initialized = true;
        centerOnLastChapter = true;

        if (OnChapterHUDLoaded != null) OnChapterHUDLoaded();
	}

    private void CenterOnLastChapter()
    {
        ChaptersManager.Chapter lastChapter = chapManager.GetLastChapter();

        if (lastChapter == null) //Default first chapter
        {
            // Index 2 is the first chapter card after the leading spacer and the blackbook.
            scrollSnap.CenterToChildIndex(2, false);
        }
        else
        {
            HUDChapterElement cElement = GetHUDChapterElementFromChapter(lastChapter);

            if (cElement == null)
            {
                scrollSnap.CenterToChildIndex(2, false);
            }
            else
            {
                CenterToChapter(cElement.transform, false);
            }
        }
    }

    public HUDChapterElement GetHUDChapterElementFromChapter(ChaptersManager.Chapter _chapter)
    {
        foreach (HUDChapterElement element in chapterHUBList)
        {
            if (element.LinkedChapter == _chapter)
            {
                return element;
            }
        }

        return null;
    }
	
    private void GenerateChapterElement(ChaptersManager.Chapter _chapter, MenuType _type = MenuType.Normal) 
    {        
        HUDChapterElement newChapterElement = null;

        switch (_type)
        {
            case MenuType.Normal:
                newChapterElement = Instantiate(chapterHubPrefab);
                break;
            case MenuType.Blackbook:
                newChapterElement = Instantiate(blackbookPrefab);
                break;
            case MenuType.Demo:
                newChapterElement = Instantiate(demoPrefab);
                break;
        }

        // Blackbook and demo cards are never locked.
        bool isLocked = false;

        if (_type == MenuType.Normal)
        {
            if (_chapter != null)
            {
                newChapterElement.name = _chapter.name;
            }

            isLocked = true;

            // IndexOf returns -1 for a spacer, which gives -2, so spacers are unlocked. The first
            // and second chapters give -1 and 0, so they are unlocked too. The chapter at index 3
            // gives 2 and is unlocked only if the last level of GetChapterById(2) has ended.
            int indexOfPreviousChapter = ChaptersManager.Instance.Chapters.IndexOf(_chapter) - 1;
            if (indexOfPreviousChapter <= 0)
            {
                isLocked = false;
            }
            else
            {
                ChaptersManager.Chapter _previousChap = ChaptersManager.Instance.GetChapterById(indexOfPreviousChapter);
                if (_previousChap.levels[_previousChap.levels.Count - 1].Ended)
                {
                    isLocked = false;
                }
            }
        }

        newChapterElement.transform.SetParent(chaptersGrid.transform, false);
        newChapterElement.Init(this, _chapter, isLocked, _type);
        // The card's position in this list equals its child index in the grid, because both are
        // appended together.
        chapterHUBList.Add(newChapterElement);

        // Spacers get no pagination button.
        if (_chapter != null || _type == MenuType.Blackbook || _type == MenuType.Demo)
        {
            HUDPaginationButton newPaginationButton = Instantiate(paginationTogglePrefab);
            newPaginationButton.transform.SetParent(paginationParent.transform, false);
            // The index passed is the card's list and child index, which SelectToggle uses to
            // centre that card.
            newPaginationButton.Init(chapterHUBList.Count - 1, SelectToggle);
			// The button shows an unlocked look unless the card is locked.
			newPaginationButton.UpdateVisual(!isLocked);
            paginationTogglesList.Add(newPaginationButton);
        }
    }

    private void SelectToggle(int _index)
    {
        Debug.Log("SelectToggle " + _index);
        scrollSnap.CenterToChildIndex(_index, true);
    }
    #endregion

    #region User inputs
    public void SelectChapterHUBElement(HUDChapterElement _element)
    {
        // The first tap centres a card, and a tap on the card already focused opens it.
        if (scrollSnap.IsElementFocused(_element.transform))
        {
            switch (_element.Type)
            {
                case MenuType.Normal:
                    // Focusing a locked Normal card opens nothing.
                    if (!_element.IsLocked)
                    {
                        HUDMainMenu.instance.ShowHUDLevelHUBZoomIn(_element.LinkedChapter);
                    }
                    break;
                case MenuType.Blackbook:
                    HUDMainMenu.instance.ShowBlackBookZoomIn();
                    break;
                case MenuType.Demo:
                    // The demo card opens a web page in place of a menu.
                    Application.OpenURL("http://game.example/");
                    break;
            }
        }
        else
        {
            CenterToChapter(_element.transform, true);
        }
    }

    public void CenterToChapter(ChaptersManager.Chapter _chapter, bool _useLerp)
    {
        // Gives null when no card is linked to the chapter, and nothing is centred then.
        HUDChapterElement element = chapterHUBList.Where(c => c.LinkedChapter == _chapter).FirstOrDefault();
        if (element != null)
        {
            CenterToChapter(element.transform, _useLerp);
        }
    }

    private void CenterToChapter(Transform _childTrans, bool _useLerp)
    {
        selectedChapter = _childTrans;
        // Centres the card and gives its first child the EventSystem selection, which keeps
        // controller navigation on the centred card.
        scrollSnap.CenterToChildIndex(scrollSnap.GetChildIndex(selectedChapter), _useLerp);
        EventSystem.current.SetSelectedGameObject(chapterHUBList[scrollSnap.GetChildIndex(selectedChapter)].transform.GetChild(0).gameObject);
    }
    #endregion	

    #region Update
    private void Update()
    {
	
		// Cancel brings up the quit confirmation popup.
		if(Input.GetButtonDown("Cancel"))
		{
			PressBtnQuit();
		}

		//Navigation problem fix
		if (EventSystem.current.currentSelectedGameObject != null && EventSystem.current.currentSelectedGameObject != selectedGO)
        {
            // On a change of selection, if the previous selection was not the child of a card, the
            // selection returns to the card at the scroll snap's current index. Otherwise, a new
            // selection inside a card scrolls that card to the centre.
            if (selectedGO != null && !chapterHUBList.Contains(selectedGO.transform.parent.GetComponent<HUDChapterElement>()))
            {
                SelectLastSelectedChapter();
            }
            else if (chapterHUBList.Contains(EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<HUDChapterElement>()))
            {
                scrollSnap.CenterToChildIndex(scrollSnap.GetChildIndex(EventSystem.current.currentSelectedGameObject.transform.parent), true);
            }
        }
        // Recorded every frame, so the check above reacts only on the frame the selection changes.
        selectedGO = EventSystem.current.currentSelectedGameObject;
    }

    public void SelectLastSelectedChapter()
    {
        // CurrentIndex is used as a list index, which relies on list order matching child order.
        EventSystem.current.SetSelectedGameObject(chapterHUBList[scrollSnap.CurrentIndex].transform.GetChild(0).gameObject);
    }
    #endregion

    public void PressOptions()
    {
        HUDMainMenu.instance.ShowOptionsZoomIn();
        AudioManager.Instance.PlaySound2D("sfx_ui_default");
        AudioManager.Instance.PlaySound2D("sfx_ui_whoosh_in");
      
    }

    public void ForceLockChapter(ChaptersManager.Chapter _chap)
    {
        // First throws InvalidOperationException when no card is linked to the chapter.
        chapterHUBList.Where(c => c.LinkedChapter == _chap).First().ForceLocked();
    }

    private void OnEnable()
    {
        deviceOrientationManager = DeviceOrientationManager.GetInstance();
        deviceOrientationManager.Register(UpdateOrientation);
        // Both subscriptions are removed in OnDisable, so enabling and disabling must stay paired.
        // Awake has already set the size helper by then.
        m_contentSizeHelper.OnRectDimensionsChange += OnRectSizeChange;
    }

    private void OnDisable()
    {
        deviceOrientationManager.Unregister(UpdateOrientation);
        m_contentSizeHelper.OnRectDimensionsChange -= OnRectSizeChange;
    }

    public void UpdateOrientation(DeviceOrientation _orientation)
    {
		
		Vector3 scale = Vector3.one; //"landscape"

		if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown) //"portrait"
		{
			// Portrait enlarges the scroll view by 1.3 on each axis, and every other orientation
			// keeps unit scale.
			scale = new Vector3(1.3f, 1.3f, 1.3f);
		}

		scrollSnap.GetComponent<RectTransform>().localScale = scale;
    }

    public void PressBtnQuit()
    {
        // Empty title, with ConfirmQuit on confirm and no cancel action.
        HUDMainMenu.instance.popupHUD.Show(string.Empty,  LanguageManager.Localize("confirmQuit"), ConfirmQuit, null);
    }

    private void ConfirmQuit()
    {
        Application.Quit();
    }

    private void OnRectSizeChange()
    {
        // The flag is cleared after use, so only the first resize after initialisation recentres
        // the view.
        if (centerOnLastChapter)
        {
            CenterOnLastChapter();
            centerOnLastChapter = false;
        }
    }
}
