/*
 * Drives one card of the horizontally scrolling chapter menu. Init fills the card from its chapter
 * and menu type, and a chapter-less Normal card becomes an empty spacer. Locked cards hide their
 * texts by alpha and show a lock image until Reveal fades them in. Every frame, Update scales the
 * polaroid by the card's distance from the scroll view's centre, so Init must supply the hub
 * before the first Update. Taps go to the hub through Select.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using SVGImporter;

public class HUDChapterElement : MonoBehaviour
{
    #region Variables
    private HUDChapterHUB chapterHub;
    private ChaptersManager.Chapter linkedChapter;
    /// <summary>
    /// Stays true until Init passes the real lock state.
    /// </summary>
    private bool isLocked = true;

    [SerializeField] private RectTransform myRectTrans;
    [SerializeField] private RectTransform polaroidParent;
    [SerializeField] private RectTransform content;
    [SerializeField] private Image img_Background;
    [SerializeField] private Image img_locked;
    [SerializeField] private TextMeshProUGUI txt_ChapterName;
    [SerializeField] private TextMeshProUGUI txt_ChapterYear;
    [SerializeField] private TextMeshProUGUI txt_starsNbr;
    [SerializeField] private SVGImage img_Star;
    public bool debugMode;

    /// <summary>
    /// Scale bounds used by Update: a card at the scroll centre gets maxScale, and the scale falls
    /// toward minScale as the card reaches the view's half-width.
    /// </summary>
    public float minScale = 1f;
    public float maxScale = 1.2f;

    private HUDChapterHUB.MenuType type = HUDChapterHUB.MenuType.Normal;
    #endregion

    #region Getters/Setters
    public ChaptersManager.Chapter LinkedChapter
    {
        get { return linkedChapter; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
    }

    public HUDChapterHUB.MenuType Type
    {
        get { return type; }
    }

    public void Init(HUDChapterHUB _chapterHub, ChaptersManager.Chapter _linkedChapter, bool _locked, HUDChapterHUB.MenuType _type = HUDChapterHUB.MenuType.Normal)
    {
        type = _type;
        chapterHub = _chapterHub;
        linkedChapter = _linkedChapter;
        isLocked = _locked;

        switch (type)
        {
            case HUDChapterHUB.MenuType.Normal:
                // The hub creates chapter-less Normal cards at both ends of the list as spacers,
                // and those have their content hidden.
                if (linkedChapter != null) //Chapter element
                {
                    // The chapter named "Tutorial" shows no title.
                    if (linkedChapter.name != "Tutorial")
                    {
						txt_ChapterName.text = LanguageManager.Localize(linkedChapter.name).ToUpper();
                    }
                    else
                    {
                        txt_ChapterName.text = string.Empty;
                    }

                    if (linkedChapter.year > 0)
                    {
                        txt_ChapterYear.text = linkedChapter.year.ToString();
                    }
                    else
                    {
                        txt_ChapterYear.text = string.Empty;
                    }

					img_Background.sprite = linkedChapter.menuSprite;
                    // Shows unlocked over maximum stars, the maximum being level count times
                    // MAX_STARS; with 7 stars unlocked over 3 levels and MAX_STARS of 3 this gives
                    // "7-9".
                    txt_starsNbr.text = _linkedChapter.GetUnlockedStarsCount() + "-" + _linkedChapter.levels.Count * ObjectivesManager.MAX_STARS;
                    // The completion star starts hidden and is shown only on an unlocked card
                    // whose stars are all collected.
                    img_Star.gameObject.SetActive(false);

                    if (IsLocked)
                    {
                        ForceLocked();
                    }
                    else
                    {
                        txt_ChapterName.alpha = 1;
                        txt_ChapterYear.alpha = 1;
                        txt_starsNbr.alpha = 1;
                        img_locked.gameObject.SetActive(false);

                        // Completion is judged against GetTotalStarsCount, not against the maximum
                        // printed in the star text.
                        if (_linkedChapter.GetUnlockedStarsCount() == _linkedChapter.GetTotalStarsCount()) //Chapter complete
                        {
                            img_Star.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    content.gameObject.SetActive(false);
                }
                break;

            case HUDChapterHUB.MenuType.Blackbook:
                // Blackbook cards show the player's pseudo, which OnEnable refreshes.
                txt_ChapterName.text = OptionsManager.Instance.Pseudo;
                break;

            case HUDChapterHUB.MenuType.Demo:
                break;
        }
    }
    #endregion

    #region Unity functions
    private void OnEnable()
    {
        // Re-reads the pseudo each time the card is enabled, so a name changed while the menu was
        // hidden is shown.
        UpdatePseudoChange();
    }
    #endregion

    #region Other methods
    /// <summary>
    /// Hides the texts by alpha rather than by deactivating them, so that Reveal can fade them back
    /// in.
    /// </summary>
    public void ForceLocked()
    {
        txt_ChapterName.alpha = 0;
        txt_ChapterYear.alpha = 0;
        txt_starsNbr.alpha = 0;
        img_locked.gameObject.SetActive(true);
    }

    public void Reveal()
    {
        StartCoroutine(RevealCoroutine());
    }

    /// <summary>
    /// Fades the three texts from 0 to 1 over one second while the lock image cross-fades out, then
    /// deactivates the lock image.
    /// </summary>
    private IEnumerator RevealCoroutine()
    {
        AudioManager.Instance.PlaySound2D("ui_city_reveal");
        float elapsedTime = 0;
        float revealDuration = 1f;
        float alpha = 0;

        img_locked.CrossFadeAlpha(0, revealDuration, false);

        while (elapsedTime < revealDuration)
        {
            alpha = Mathf.Lerp(0, 1, elapsedTime / revealDuration);
            txt_ChapterName.alpha = alpha;
            txt_ChapterYear.alpha = alpha;
            txt_starsNbr.alpha = alpha;

            // Yielding before adding deltaTime makes the first frame draw at alpha 0.
            yield return null;
            elapsedTime += Time.deltaTime;
        }


        // The loop ends on a lerp value below 1, so the exact final alpha is set here.
        alpha = 1;
        txt_ChapterName.alpha = alpha;
        txt_ChapterYear.alpha = alpha;
        txt_starsNbr.alpha = alpha;
        img_locked.gameObject.SetActive(false);
    }

    public void Select()
    {
        // Spacer cards have no chapter and are Normal, so taps on them are ignored.
        if (linkedChapter != null || type == HUDChapterHUB.MenuType.Blackbook || type == HUDChapterHUB.MenuType.Demo)
        {
            chapterHub.SelectChapterHUBElement(this);
            AudioManager.Instance.PlaySound2D("ui_map_locked_tap");
        }
    }
    #endregion

    #region Update
    private void Update()
    {
        float contentRelativeToContainerPosition = chapterHub.ScrollSnap.GetRelativeToContainerPosition(myRectTrans);
        // With a half-width of 400 and the default 1 to 1.2 range, an offset of 200 gives 1.2 -
        // 0.2 * 0.5 = 1.1 and an offset of 400 gives 1.0. Farther cards keep shrinking, and the
        // clamp stops the scale from going below 0.
        float scale = Mathf.Clamp(maxScale - ((maxScale - minScale) * Mathf.Abs(contentRelativeToContainerPosition / (chapterHub.ScrollSnap.ScrollRectTransform.rect.width / 2))), 0, maxScale);
        polaroidParent.localScale = new Vector3(scale, scale, scale);

        if (debugMode)
        {
            Debug.Log(contentRelativeToContainerPosition + " => " + chapterHub.ScrollSnap.ScrollRectTransform.rect.width);
        }
    }
    #endregion

    private void UpdatePseudoChange()
    {
        if (type == HUDChapterHUB.MenuType.Blackbook)
        {
            txt_ChapterName.text = OptionsManager.Instance.Pseudo;
        }
    }
}
