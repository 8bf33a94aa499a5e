/*
 * Runs the black book panel, a singleton UI that shows each chapter flagged showInMenu as its own
 * page of elements, with a row of pagination toggles and three content filters (photo, article,
 * art). Init builds one chapter toggle and one chapter element per shown chapter, plus nine
 * reusable page buttons. Each element reports back through OnChapterLoaded, and the loaded
 * callback fires once all have reported. The Show methods first call SelectChapter, then Show,
 * then center the view. Show calls ResetFilters, which looks up currentChapter in the dictionary,
 * so a chapter must be selected before the panel is shown or a filter is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using SVGImporter;

public class HUDBlackBook : MonoBehaviour {
    /// <summary>
    /// Signature shared by the loaded callback and OnHide.
    /// </summary>
    public delegate void VoidDelegate();
    
    #region Singleton
    private static HUDBlackBook instance;

    /// <summary>
    /// Uses the cached component if there is one. Otherwise it finds a scene object named
    /// "HUDBlackBook", or instantiates the Resources prefab of that name, and caches its
    /// HUDBlackBook component.
    /// </summary>
    public static HUDBlackBook GetInstance() {
        if(instance == null) {
            GameObject blackbookSingleton = GameObject.Find("HUDBlackBook");
            if (blackbookSingleton == null) {
                blackbookSingleton = Instantiate(Resources.Load("HUDBlackBook")) as GameObject;
                // The rename lets a later GameObject.Find locate this instance instead of creating
                // a second one.
                blackbookSingleton.name = "HUDBlackBook";
                // Passing false keeps the prefab's local RectTransform layout under the canvas. An
                // object tagged BlackBookCanvas must exist in the scene when this runs.
                blackbookSingleton.transform.SetParent(GameObject.FindGameObjectWithTag("BlackBookCanvas").transform, false);
            }

            instance = blackbookSingleton.GetComponent<HUDBlackBook>();
        }
        return instance;    
    }
    #endregion

    #region Delegates
    /// <summary>
    /// Set by Init and invoked from OnChapterLoaded once every chapter element has reported.
    /// </summary>
    private VoidDelegate OnBlackBookLoaded;
    /// <summary>
    /// PressBtnCancel does nothing unless this is assigned, and it never calls Hide itself; the
    /// assigned handler decides what closing means.
    /// </summary>
    public VoidDelegate OnHide;
    #endregion

    #region Graphic elements
    /// <summary>
    /// Fetched in Awake; Show and Hide drive it with the "show", "hide" and "forceToVisible"
    /// triggers.
    /// </summary>
    private Animator myAnimator;
    [Header("Graphic elements")]
    [SerializeField]
    private Image img_background;
    #endregion

    #region Chapters
    [Header("Blackbook chapters")]
    [SerializeField]
    private RectTransform hudBlackbookChapterParent;
    [SerializeField]
    private HUDBlackBookChapterElement hudBlackbookChapterPrefab;
    #endregion

    #region Pagination
    [Header("Pagination")]
    [SerializeField]
    private RectTransform paginationParent;
    public HUDPaginationButton paginationTogglePrefab;
    public HUDBlackBookChapterToogle paginationChapterPrefabs;
    #endregion

    #region Filtres
    [Header("Filters")]
    [SerializeField]
    private SVGImage img_photoFilter;
    [SerializeField]
    private SVGImage img_articleFilter;
    [SerializeField]
    private SVGImage img_artFilter;
    [SerializeField]
    private SVGAsset photoFilterOn;
    [SerializeField]
    private SVGAsset photoFilterOff;
    [SerializeField]
    private SVGAsset articleFilterOn;
    [SerializeField]
    private SVGAsset articleFilterOff;
    [SerializeField]
    private SVGAsset artFilterOn;
    [SerializeField]
    private SVGAsset artFilterOff;

    /// <summary>
    /// All three start on and are set on again by every Show. The press handlers never leave all
    /// three off at once.
    /// </summary>
    private bool photoFilter = true;
    private bool articlesFilter = true;
    private bool artFilter = true;
    #endregion

    #region parameters
    /// <summary>
    /// Chapter toggles are created in shown-chapter order, so toggle i is child i of
    /// paginationParent. The nine page buttons are reused for whichever chapter is current.
    /// </summary>
    List<HUDBlackBookChapterToogle> chaptersTogglesList = new List<HUDBlackBookChapterToogle>();
    List<HUDPaginationButton> paginationTogglesList = new List<HUDPaginationButton>();

    /// <summary>
    /// Holds only the page buttons, filled at the end of InitPagination.
    /// </summary>
    List<Button> allButtons = new List<Button>();
    public List<Button> AllButtons {
        get { return allButtons; }
    }
    /// <summary>
    /// Keys are the shown chapters. showChapters holds the same chapters in creation order, and the
    /// index-based code uses that list instead of dictionary order.
    /// </summary>
    Dictionary<ChaptersManager.Chapter, HUDBlackBookChapterElement> hudBBChaptersDict = new Dictionary<ChaptersManager.Chapter, HUDBlackBookChapterElement>();

    List<ChaptersManager.Chapter> showChapters = new List<ChaptersManager.Chapter>();
    bool initialized = false;
    /// <summary>
    /// When true, Show skips the background and animation, and Hide deactivates the panel at once.
    /// </summary>
    bool isInMainMenu;
    int loadedChaptersCount;

    public bool PhotoFilter {
        get { return photoFilter; }
    }
    public bool ArticlesFilter {
        get { return articlesFilter; }
    }
    public bool ArtFilter {
        get { return artFilter; }
    }
    #endregion

    /// <summary>
    /// Null until the first SelectChapter.
    /// </summary>
    ChaptersManager.Chapter currentChapter;

    #region Unity functions
    void Awake () {
        myAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// Meant to run once: a second call would add the same chapters to the dictionary again, and
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void Init(bool _mainMenu, VoidDelegate _loadedCallback) {
        isInMainMenu = _mainMenu;
        OnBlackBookLoaded = _loadedCallback;
        InitPagination();
        InitChapters();
    }

    /// <summary>
    /// Escape closes the book once per press.
    /// </summary>
    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PressBtnCancel();
        }
    }
    #endregion

    #region Init
    void InitPagination() {
        foreach (ChaptersManager.Chapter chapter in ChaptersManager.Instance.Chapters) {
            if (chapter.showInMenu) {
                GeneratePaginationChapter(chapter);
            }
        }

        // The page buttons are indexed by active-element position in
        // UpdateTogglesPositionsAndVisual, so a chapter is expected to show at most nine active
        // elements.
        for (int i = 0; i < 9; i++) {
            GeneratePaginationElement(i);
        }

        for (int i = 0; i < paginationTogglesList.Count; i++) {
            allButtons.Add(paginationTogglesList[i].GetComponent<Button>());
        }
    }

    void GeneratePaginationChapter(ChaptersManager.Chapter _chapter) {
        HUDBlackBookChapterToogle chapterToogle = Instantiate(paginationChapterPrefabs);
        chapterToogle.transform.SetParent(paginationParent.transform, false);
        // Clicking a chapter toggle selects that chapter and centers it on its first element with
        // a fade.
        chapterToogle.Init(_chapter, new HUDBlackBookChapterToogle.ChapterDelegate(SelectAndCenterOnFirst));
        chaptersTogglesList.Add(chapterToogle);
    }

    void GeneratePaginationElement(int _id) {
        HUDPaginationButton element = Instantiate(paginationTogglePrefab);
        element.transform.SetParent(paginationParent.transform, false);
        // The button's id comes back through SelectToggle as the element index to center on.
        element.Init(_id, new HUDPaginationButton.IntDelegate(SelectToggle));
        paginationTogglesList.Add(element);
    }

    /// <summary>
    /// Moves the page buttons in right after the current chapter's toggle. It then shows one button
    /// per active element, with its locked or unlocked visual, and hides the rest. For example, a
    /// chapter at index 1 with 4 active elements shows buttons 0–3 after toggle 1 and hides buttons
    /// 4–8.
    /// </summary>
    public void UpdateTogglesPositionsAndVisual() {
        SetPaginationElementsSiblingIndex(showChapters.IndexOf(currentChapter), hudBBChaptersDict[currentChapter].GetActiveElementsCount());
        List<HUDBlackBookElement> activeElements = hudBBChaptersDict[currentChapter].GetActiveElements();
        int i = 0;
        for (i = 0; i < activeElements.Count; i++) {
            paginationTogglesList[i].gameObject.SetActive(true);
            paginationTogglesList[i].UpdateVisual(activeElements[i].Unlocked);
        }
        for (i = activeElements.Count; i < paginationTogglesList.Count; i++) {
            paginationTogglesList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sending every button to the end first leaves only chapter toggles ahead of them, so
    /// _siblingIndex points at the current chapter's toggle. With _siblingIndex 1, the buttons land
    /// at indices 2 to 10, between toggle 1 and the toggle that followed it.
    /// </summary>
    void SetPaginationElementsSiblingIndex(int _siblingIndex, int _quantity) {
        for (int i = 0; i < paginationTogglesList.Count; i++) {
            paginationTogglesList[i].transform.SetAsLastSibling();
        }
        for (int i = 0; i < paginationTogglesList.Count; i++) {
            _siblingIndex++;
            paginationTogglesList[i].transform.SetSiblingIndex(_siblingIndex);
            if (i < _quantity) {
                paginationTogglesList[i].gameObject.SetActive(true);
            } else {
                paginationTogglesList[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Init chapters
    void InitChapters() {
        // Reset before any element is created, because each element counts itself in through
        // OnChapterLoaded.
        loadedChaptersCount = 0;

        foreach (ChaptersManager.Chapter chapter in ChaptersManager.Instance.Chapters) {
            if (chapter.showInMenu) {
                GenerateHUDBlackbookChapterElement(chapter);
            }
        }
    }

    void GenerateHUDBlackbookChapterElement(ChaptersManager.Chapter _chapter) {
        HUDBlackBookChapterElement newHUDBlackbook = Instantiate(hudBlackbookChapterPrefab);
        newHUDBlackbook.name = "HUDBlackBookChapterElement_" + _chapter.name;
        newHUDBlackbook.transform.SetParent(hudBlackbookChapterParent.transform, false);
        // The element gets this reference so it can call OnChapterLoaded later.
        newHUDBlackbook.Init(this, _chapter);  
        hudBBChaptersDict.Add(_chapter, newHUDBlackbook);
        showChapters.Add(_chapter);
    }

    public void OnChapterLoaded() {
        loadedChaptersCount++;

        // Because the test is >=, the callback fires on the report that reaches the count, e.g.
        // the third of three, and again on any extra report.
        if (loadedChaptersCount >= hudBBChaptersDict.Keys.Count) {
            if (OnBlackBookLoaded != null) { OnBlackBookLoaded(); }
        }
    }
    #endregion

    #region Pagination Functions
    /// <summary>
    /// Clears the picture selection in the chapter being left, shows only the new one and rebuilds
    /// the pagination for it. It then gives the chapter object UI focus for navigation.
    /// </summary>
    void SelectChapter(ChaptersManager.Chapter _chapter) {
        if (currentChapter != null) {
            hudBBChaptersDict[currentChapter].ForcePicturesDeselection();
        }
        currentChapter = _chapter;
        HideAllChapters();
        hudBBChaptersDict[currentChapter].Show();
        UpdateTogglesPositionsAndVisual();
        EventSystem.current.SetSelectedGameObject(hudBBChaptersDict[currentChapter].gameObject);
    }

    void SelectAndCenterOnFirst(ChaptersManager.Chapter _chapter) {
        SelectChapter(_chapter);
        hudBBChaptersDict[currentChapter].WaitAndCenterOnFirstWithFade();
    }

    void HideAllChapters() {
        foreach(ChaptersManager.Chapter chapter in hudBBChaptersDict.Keys) {
            hudBBChaptersDict[chapter].Hide();
        }
    }

    /// <summary>
    /// Centers the current chapter on the clicked page button's index, using the same flag the
    /// filter handlers never pass.
    /// </summary>
    void SelectToggle(int _index) {
        if (hudBBChaptersDict.ContainsKey(currentChapter)) {
            hudBBChaptersDict[currentChapter].CenterOnIndex(_index, true);
        }
    }
    #endregion

    #region Show & hide
    /// <summary>
    /// All Show variants follow the same order: SelectChapter, then Show (which resets filters and
    /// refreshes content), then centering on the already refreshed content.
    /// </summary>
    public void ShowAndCenterOnFirst(ChaptersManager.Chapter _chapter) {
        SelectChapter(_chapter);
        Show();
        hudBBChaptersDict[currentChapter].WaitAndCenterOnFirstWithFade();
    }

    public void ShowAndCenterOnLast(ChaptersManager.Chapter _chapter) {
        SelectChapter(_chapter);
        Show();
        hudBBChaptersDict[currentChapter].CenterOnLast();
    }

    public void ShowAndCenterOnIndex(ChaptersManager.Chapter _chapter, int _index) {
        SelectChapter(_chapter);
        Show();
        hudBBChaptersDict[currentChapter].CenterOnIndex(_index, false);
    }

    public void ShowAndCenterOnArticle(ChaptersManager.Chapter _chapter, BlackBookManager.BlackBookArticle _article) {
        SelectChapter(_chapter);
        Show();
        hudBBChaptersDict[currentChapter].CenterOnArticle(_article);
    }

    public void ShowAndCenterOnArt(ChaptersManager.Chapter _chapter, BlackBookManager.BlackBookArticle _art, bool _forceUnlocked = false) {
        SelectChapter(_chapter);
        Show();
        // Unlocks the art in the chapter element and rebuilds the pagination so its page button
        // shows as unlocked before the view centers on it.
        if (_forceUnlocked) {
            hudBBChaptersDict[currentChapter].UnlockArt(_art);
            UpdateTogglesPositionsAndVisual();
        }
        hudBBChaptersDict[currentChapter].CenterOnArt(_art);
    }

    private void Show() {
        gameObject.SetActive(true);
        
        // Clears a pending hide trigger so an earlier Hide cannot play after this show.
        myAnimator.ResetTrigger("hide");
        if (isInMainMenu) { 
            img_background.gameObject.SetActive(false);
            myAnimator.SetTrigger("forceToVisible");
        } else {
            img_background.gameObject.SetActive(true);            
            myAnimator.SetTrigger("show");
        }

        ResetFilters();
        
    }

    /// <summary>
    /// The close sound plays only when a handler is assigned.
    /// </summary>
    public void PressBtnCancel() {
        if(OnHide != null) {
            OnHide();
            AudioManager.Instance.PlaySound2D("ui_blackbook_menu_close");
        }
    }

    public void Hide() {
        if (currentChapter != null) {
            hudBBChaptersDict[currentChapter].ForcePicturesDeselection();
        }
        // In the animated branch the object stays active here; only OnEndHideAnim deactivates it.
        if (isInMainMenu) {
            OnEndHideAnim();
        } else {
            myAnimator.SetTrigger("hide");
        }
    }

    void OnEndHideAnim() {
        gameObject.SetActive(false);
    }
    #endregion

    #region Filters
    /// <summary>
    /// Flips the photo filter, but if that would leave all three off it turns photo back on. For
    /// example, with only photo on, a press leaves it on. Content is then refreshed, recentered on
    /// the first element, and the pagination rebuilt, since the active count may change.
    /// </summary>
    public void PressPhotoFilter() {
        photoFilter = !photoFilter;
        if (!articlesFilter && !artFilter && !photoFilter) {
            photoFilter = true;
        }
        UpdateFiltersVisual();
        hudBBChaptersDict[currentChapter].RefreshContentWithFilters();       
        hudBBChaptersDict[currentChapter].WaitAndCenterOnFirstWithFade();
        UpdateTogglesPositionsAndVisual();
    }

    /// <summary>
    /// Same rule as the photo filter: the last filter still on cannot be switched off.
    /// </summary>
    public void PressArticleFilter() {
        articlesFilter = !articlesFilter;
        if (!articlesFilter && !artFilter && !photoFilter) {
            articlesFilter = true;
        }
        UpdateFiltersVisual();
        hudBBChaptersDict[currentChapter].RefreshContentWithFilters();
        hudBBChaptersDict[currentChapter].WaitAndCenterOnFirstWithFade();
        UpdateTogglesPositionsAndVisual();
    }

    public void PressArtFilter() {
        artFilter = !artFilter;
        if (!articlesFilter && !artFilter && !photoFilter) {
            artFilter = true;
        }
        UpdateFiltersVisual();
        hudBBChaptersDict[currentChapter].RefreshContentWithFilters();
        hudBBChaptersDict[currentChapter].WaitAndCenterOnFirstWithFade();
        UpdateTogglesPositionsAndVisual();
    }

    /// <summary>
    /// Called from Show, so each opening starts with every content type visible; it also refreshes
    /// the current chapter's content and pagination.
    /// </summary>
    void ResetFilters() {
        artFilter = true;
        articlesFilter = true;
        photoFilter = true;
        UpdateFiltersVisual();
        hudBBChaptersDict[currentChapter].RefreshContentWithFilters();
        UpdateTogglesPositionsAndVisual();
    }

    /// <summary>
    /// Swaps each filter icon between its on and off SVG asset.
    /// </summary>
    void UpdateFiltersVisual() {
        if (photoFilter == true) {
            img_photoFilter.vectorGraphics = photoFilterOn;
        } else {
            img_photoFilter.vectorGraphics = photoFilterOff;
        }
        if (artFilter) {
            img_artFilter.vectorGraphics = artFilterOn;
        } else {
            img_artFilter.vectorGraphics = artFilterOff;
        }
        if (articlesFilter) {
            img_articleFilter.vectorGraphics = articleFilterOn;
        } else {
            img_articleFilter.vectorGraphics = articleFilterOff;
        }
    }
    #endregion

    #region Manette
    /// <summary>
    /// Steps through the shown chapters only, which are the ones the dictionary holds.
    /// </summary>
    public void SelectNextChapter() {
        Debug.Log("SelectNextChapter");
        // IndexOf gives -1 when no chapter is current, so "next" then selects index 0.
        int indexCurrentChapter = showChapters.IndexOf(currentChapter);
        
        indexCurrentChapter++;
        // Bounded by the chapter count, so this stops at the last chapter instead of wrapping.
        if (indexCurrentChapter >= 0 && indexCurrentChapter < hudBBChaptersDict.Count) {
            SelectChapter(showChapters[indexCurrentChapter]);
            hudBBChaptersDict[currentChapter].CenterOnFirst();
        }
    }

    public void SelectPreviousChapter() {
        int indexCurrentChapter = showChapters.IndexOf(currentChapter);

        // At the first chapter this gives -1 and nothing changes; with no current chapter it gives
        // -2, which is also ignored.
        indexCurrentChapter--;
        if (indexCurrentChapter >= 0 && indexCurrentChapter < hudBBChaptersDict.Count) {
            SelectChapter(showChapters[indexCurrentChapter]);
            hudBBChaptersDict[currentChapter].CenterOnFirst();
        }
    }
    #endregion


    void UpdateOrientation() {
    }
}
