/*
 * Builds and drives one chapter's page of cards in a grid scrolled by a snap control: one pictures
 * card for the chapter, then its article cards, then its art cards. Init gives the parent's
 * buttons to the scroll-snap and starts a coroutine that rebuilds the card lists, waits for the
 * end of the frame, tells the parent the chapter is loaded and then hides this page. Show turns
 * the page on, shows or hides each card group from the parent's filters, applies the screen
 * orientation to article cards and re-initialises article and art cards. While enabled,
 * scroll-snap focus events go to the matching shown card and chapter-change events go to the
 * parent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HUDBlackBookChapterElement : MonoBehaviour
{
    private HUDBlackBook parent;

    [SerializeField]
    private HUDScrollSnap scrollSnap;

    private ChaptersManager.Chapter chapter;

    [SerializeField]
    private GridLayoutGroup chaptersGrid;
    /// <summary>
    /// These prefabs are instantiated once per card, under the grid's transform.
    /// </summary>
    public HUDBlackBookArtElement blackbookArtPrefab;
    public HUDBlackBookArticleElement blackbookArticlePrefab;
    public HUDBlackBookPictures blackbookPicturePrefab;

    [SerializeField]
    private CanvasGroup canvasGrp;
    [SerializeField]
    private float fadeInDuration = 1f;

    /// <summary>
    /// Every card in creation order: the pictures card first, then articles, then art. Centering by
    /// article or art uses positions in this list, hidden cards included.
    /// </summary>
    private List<HUDBlackBookElement> allHUDElements = new List<HUDBlackBookElement>();
    /// <summary>
    /// The three typed lists hold the same cards as allHUDElements, split by kind, so each filter
    /// can switch one kind on or off.
    /// </summary>
    private List<HUDBlackBookArticleElement> articlesHUDList = new List<HUDBlackBookArticleElement>();
    private List<HUDBlackBookArtElement> artHUDList = new List<HUDBlackBookArtElement>();
    private List<HUDBlackBookPictures> pictureHUDList = new List<HUDBlackBookPictures>();

    public HUDScrollSnap ScrollSnap
    {
        get { return scrollSnap; }
    }

    public GridLayoutGroup ChaptersGrid
    {
        get { return chaptersGrid; }
    }

    public void Init(HUDBlackBook _parent, ChaptersManager.Chapter _chapter)
    {
        parent = _parent;
        chapter = _chapter;

        // This must run before the load coroutine, because the coroutine's first step centers the
        // scroll-snap.
        scrollSnap.Init(parent.AllButtons.ToArray());

        StartCoroutine(LoadChapterCoroutine());
    }

    private IEnumerator LoadChapterCoroutine()
    {
        scrollSnap.CenterToChildIndex(0, false);

        // Only the lists are cleared here; the order of the Generate calls below sets each card's
        // place in allHUDElements and in the grid.
        allHUDElements.Clear();
        pictureHUDList.Clear();
        articlesHUDList.Clear();
        artHUDList.Clear();

        var chapterIndex = ChaptersManager.Instance.Chapters.IndexOf(chapter);

        GeneratePicturesElement(chapter);

        foreach (var article in BlackBookManager.Instance.GetArticlesForChapter(chapterIndex))
        {
            GenerateArticleElement(article);
        }

        foreach (var article in BlackBookManager.Instance.GetArtForChapter(chapterIndex))
        {
            GenerateArtElement(article);
        }

        // Notifying the parent waits until the end of the frame, so the cards made above exist in
        // the grid for a whole frame first.
        yield return new WaitForEndOfFrame();

        parent.OnChapterLoaded();

        // Deactivating the object runs OnDisable, which unsubscribes from the scroll-snap until
        // Show reactivates it.
        Hide();
    }

    private void GenerateArticleElement(BlackBookManager.BlackBookArticle _article)
    {
        var newArticle = Instantiate(blackbookArticlePrefab);
        newArticle.transform.SetParent(chaptersGrid.transform, false);
        newArticle.Init(this, _article, false);
        articlesHUDList.Add(newArticle);
        allHUDElements.Add(newArticle);
    }

    private void GenerateArtElement(BlackBookManager.BlackBookArticle _article)
    {
        var newArt = Instantiate(blackbookArtPrefab);
        newArt.transform.SetParent(chaptersGrid.transform, false);
        newArt.Init(this, _article, false);
        artHUDList.Add(newArt);
        allHUDElements.Add(newArt);
    }

    private void GeneratePicturesElement(ChaptersManager.Chapter _chapter)
    {
        var newPicture = Instantiate(blackbookPicturePrefab);
        newPicture.transform.SetParent(chaptersGrid.transform, false);
        newPicture.Init(this, _chapter);
        pictureHUDList.Add(newPicture);
        allHUDElements.Add(newPicture);
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means only an active chapter page
        // reacts to scroll-snap events.
        ScrollSnap.OnFocus += OnFocus;
        ScrollSnap.OnSelectNextChapter += OnNextChapter;
        ScrollSnap.OnSelectPreviousChapter += OnPreviousChapter;
    }

    private void OnDisable()
    {
        ScrollSnap.OnFocus -= OnFocus;
        ScrollSnap.OnSelectNextChapter -= OnNextChapter;
        ScrollSnap.OnSelectPreviousChapter -= OnPreviousChapter;
    }

    private void OnFocus(int _index)
    {
        // The index counts the shown cards; indices at or beyond their count are ignored.
        List<HUDBlackBookElement> shownElements = GetActiveElements();
        if (shownElements.Count > _index)
        {
            shownElements[_index].IsFocus();
        }
    }

    private void OnNextChapter()
    {
        parent.SelectNextChapter();
    }

    private void OnPreviousChapter()
    {
        parent.SelectPreviousChapter();
    }

    public void CenterOnFirst()
    {
        scrollSnap.CenterToChildIndex(0, false);
    }

    public void WaitAndCenterOnFirstWithFade()
    {
        // Alpha goes to zero at once, so the page stays invisible until the end of the frame, when
        // it is centered and FadeIn begins.
        canvasGrp.alpha = 0;
        StartCoroutine(WaitAndCenterOnFirstIndex());
    }

    private IEnumerator WaitAndCenterOnFirstIndex()
    {
        yield return new WaitForEndOfFrame();
        scrollSnap.CenterToChildIndex(0, false);
        StartCoroutine(FadeIn());
    }

    public void CenterOnLast()
    {
        // This is the last index in allHUDElements, which counts cards that the filters have
        // hidden.
        scrollSnap.CenterToChildIndex(allHUDElements.Count - 1, false);
    }

    public void CenterOnIndex(int _index, bool _useLerp = false)
    {
        scrollSnap.CenterToChildIndex(_index, _useLerp);
    }

    /// <summary>
    /// Only cards that carry a HUDBlackBookArticleElement are matched, and the search stops at the
    /// first match. If no card holds the article, nothing is centered.
    /// </summary>
    public void CenterOnArticle(BlackBookManager.BlackBookArticle _article)
    {
        for (int i = 0; i < allHUDElements.Count; i++)
        {
            var article = allHUDElements[i].GetComponent<HUDBlackBookArticleElement>();
            if (article != null)
            {
                if (article.CurrentArticle == _article)
                {
                    CenterOnIndex(i, false);
                    return;
                }
            }
        }
    }

    public void WaitAndCenterOnArticle(BlackBookManager.BlackBookArticle _article)
    {
        Debug.Log("WaitAndCenterOnArticle " + _article.name);
        canvasGrp.alpha = 0;
        StartCoroutine(WaitAndCenterOnArticleCoroutine(_article));
    }

    /// <summary>
    /// This follows the same order as WaitAndCenterOnFirstIndex: wait for the end of the frame,
    /// center, then fade in.
    /// </summary>
    private IEnumerator WaitAndCenterOnArticleCoroutine(BlackBookManager.BlackBookArticle _article)
    {
        yield return new WaitForEndOfFrame();
        Debug.Log("WaitAndCenterOnArticleCoroutine " + _article.name);
        CenterOnArticle(_article);
        StartCoroutine(FadeIn());
    }

    public void CenterOnArt(BlackBookManager.BlackBookArticle _art)
    {
        for (int i = 0; i < allHUDElements.Count; i++)
        {
            var article = allHUDElements[i].GetComponent<HUDBlackBookArtElement>();
            if (article != null)
            {
                if (article.CurrentArticle == _art)
                {
                    CenterOnIndex(i, false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// The art card holding this entry is re-initialised with true as its third argument; the other
    /// paths here always pass false. If no card matches, nothing changes.
    /// </summary>
    public void UnlockArt(BlackBookManager.BlackBookArticle _art)
    {
        for (int i = 0; i < allHUDElements.Count; i++)
        {
            var article = allHUDElements[i].GetComponent<HUDBlackBookArtElement>();
            if (article != null)
            {
                if (article.CurrentArticle == _art)
                {
                    article.Init(this, _art, true);
                    return;
                }
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The filters run before the orientation and data updates, and all three run on every
        // Show.
        RefreshContentWithFilters();

        UpdateScreenOrientation();
        UpdateArticlesData();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ForcePicturesDeselection()
    {
        foreach (var pictures in pictureHUDList)
        {
            pictures.ForceDeselectPicture();
        }
    }

    /// <summary>
    /// Each article and art card is re-initialised with its own CurrentArticle and false, so its
    /// display is rebuilt from the current data.
    /// </summary>
    private void UpdateArticlesData()
    {
        foreach (var articleElt in articlesHUDList)
        {
            articleElt.Init(this, articleElt.CurrentArticle, false);
        }

        foreach (var artElt in artHUDList)
        {
            artElt.Init(this, artElt.CurrentArticle, false);
        }
    }

    public void RefreshContentWithFilters()
    {
        SetArtsState(parent.ArtFilter);
        SetArticlesState(parent.ArticlesFilter);
        SetPhotosState(parent.PhotoFilter);
    }

    /// <summary>
    /// Alpha rises linearly over fadeInDuration. With a duration of 1 and frames of 0.25 s, it
    /// steps 0, 0.25, 0.5, 0.75 and is then set to 1. A duration of 0 or less skips the loop, so
    /// the division never runs and the alpha jumps straight to 1.
    /// </summary>
    IEnumerator FadeIn()
    {
        canvasGrp.alpha = 0;
        float elapsedTime = 0f;
        while (elapsedTime < fadeInDuration)
        {
            canvasGrp.alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeInDuration);
            yield return null;
            elapsedTime += Time.deltaTime;
        }

        canvasGrp.alpha = 1;
    }

    private void SetPhotosState(bool _state)
    {
        foreach (var photoElement in pictureHUDList)
        {
            photoElement.gameObject.SetActive(_state);
        }
    }

    private void SetArtsState(bool _state)
    {
        foreach (var artElement in artHUDList)
        {
            artElement.gameObject.SetActive(_state);
        }
    }

    private void SetArticlesState(bool _state)
    {
        foreach (var articleElement in articlesHUDList)
        {
            articleElement.gameObject.SetActive(_state);
        }
    }

    /// <summary>
    /// This gives the same count as GetActiveElements().Count without building a list. It checks
    /// activeSelf, which the filter methods set on each card.
    /// </summary>
    public int GetActiveElementsCount()
    {
        int count = 0;

        foreach (var element in allHUDElements)
        {
            if (element.gameObject.activeSelf)
                count++;
        }

        return count;
    }

    public List<HUDBlackBookElement> GetActiveElements()
    {
        // The result keeps creation order but leaves out filtered cards, so it is the list that
        // OnFocus indexes into.
        return allHUDElements.Where(h => h.gameObject.activeSelf).ToList();
    }

    // Update article elements for the current screen orientation
    private void UpdateScreenOrientation()
    {
        foreach (var articleElt in articlesHUDList)
        {
            // Each article card gets the orientation currently reported by
            // DeviceOrientationManager.
            articleElt.UpdateOrientation(DeviceOrientationManager.GetInstance().CurrentOrientation);
        }
    }
}
