/*
 * Shows a timed banner for a tutorial, fragment progress or a new article. Each public Show method
 * sets the icon and localized texts and records the type, then Show activates the object, triggers
 * "show" and schedules Hide after delay seconds. Hide triggers "hide" and EndHide deactivates the
 * banner. currentMode keeps a press during hiding from acting again, and a press on an article
 * banner opens the Black Book centred on that article.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//--------------------

public class HUDNotification : MonoBehaviour
{
    public TextMeshProUGUI txtNotificationTitle;
	public TextMeshProUGUI txtNotificationContent;
    public SVGImporter.SVGImage imgNotification;
    public GameObject notificationGlow;

	public enum notifType
    {
		Tutorial,
		Fragment,
		Article
	}

	/// <summary>
	/// OnBtnPressed reads type and linkedArticle to decide whether a press opens the Black Book.
	/// </summary>
	notifType type;
	BlackBookManager.BlackBookArticle linkedArticle;

    public SVGImporter.SVGAsset tutoSVG;
    public SVGImporter.SVGAsset articleSVG;
    public SVGImporter.SVGAsset[] fragmentsSVG;

	enum Mode
    {
		Disable,
		Showing,
		Hiding
	}

    Mode currentMode;
    Animator animator;

	public float delay = 3f;

    //--------------------
    void Awake()
    {
        animator = GetComponent<Animator>();
        notificationGlow.SetActive(false);
    }

    //--------------------
    void Start()
    {
		gameObject.SetActive(false);
    }

    //--------------------
	public void ShowTuto(int _tutoId)
	{
        notificationGlow.SetActive(false);
        type = notifType.Tutorial;
        imgNotification.vectorGraphics = tutoSVG;
		txtNotificationTitle.text = LanguageManager.Localize("Tutorial").ToUpper();

		// With a negative id, or no tutorial for it, the content text and linkedArticle keep
		// whatever the previous notification set.
		if (_tutoId >= 0) 
		{
			linkedArticle = BlackBookManager.Instance.GetTutorialById(_tutoId);
			if (linkedArticle != null) 
			{
				txtNotificationContent.text = LanguageManager.Localize(linkedArticle.name);
				Debug.Log("Show tuto " + linkedArticle.name);
			}
		}

		Show ();
	}

    //--------------------
    public void ShowFragmentsProgress()
    {
        notificationGlow.SetActive(false);
        type = notifType.Fragment;

        ChaptersManager.Chapter currentChapter = ChaptersManager.Instance.GetCurrentChapter();

		// Integer division keeps the remainder within the current set; with 7 unlocked and 3
		// required, 7 - 7/3*3 = 1.
		int fragCount = currentChapter.GetUnlockedFragmentsCount() - currentChapter.GetUnlockedFragmentsCount()
			/ ChaptersManager.Instance.FragmentsRequired
			* ChaptersManager.Instance.FragmentsRequired;

        if(!ChaptersManager.Instance.CurrentLevel.FragmentUnlocked)
        {
            // One more is added when the current level's fragment isn't marked unlocked yet, so
            // the example shows 2/3.
            fragCount++;
        }

		// The count can run from 0 up to FragmentsRequired, so fragmentsSVG needs
		// FragmentsRequired + 1 entries.
		imgNotification.vectorGraphics = fragmentsSVG[fragCount];

		txtNotificationTitle.text = LanguageManager.Localize("Fragments").ToUpper();
		txtNotificationContent.text = fragCount.ToString() + "/" + ChaptersManager.Instance.FragmentsRequired.ToString();

        Show();
    }

    //--------------------
    public void ShowArticle(BlackBookManager.BlackBookArticle _article)
    {
        type = notifType.Article;
        imgNotification.vectorGraphics = articleSVG;

        linkedArticle = _article;

        if(linkedArticle != null)
        {
			txtNotificationTitle.text = LanguageManager.Localize("NewArticle").ToUpper();
            txtNotificationContent.text = LanguageManager.Localize(linkedArticle.name);
            notificationGlow.SetActive(true);
        }
        else
        {
            Debug.LogError("No article to unlock !");
        }

        Show();
    }

    //--------------------
    void Show()
    {
        gameObject.SetActive(true);
        animator.SetTrigger("show");
        // Cancelling first means a new notification restarts the full delay instead of inheriting
        // an earlier timer.
        CancelInvoke("Hide");
        Invoke("Hide", delay);
        currentMode = Mode.Showing;
    }

    //--------------------
    public void Hide()
    {
		// A Hide that fires after the banner is already inactive does nothing.
		if (!gameObject.activeInHierarchy)
			return;
        CancelInvoke("Hide");
        animator.SetTrigger("hide");
        currentMode = Mode.Hiding;
    }

    //--------------------
    public void EndHide()
    {
        gameObject.SetActive(false);
        currentMode = Mode.Disable;
    }

    public void OnBtnPressed()
    {
        // Ignoring presses while hiding stops a second tap from re-triggering "hide" or opening
        // the Black Book twice.
        if(currentMode != Mode.Hiding)
        {
            Hide();

            if (type == notifType.Article && linkedArticle != null)
            {
                Debug.Log("Show article " + linkedArticle.name);
                HUDBlackBook.GetInstance().ShowAndCenterOnArticle(ChaptersManager.Instance.GetCurrentChapter(), linkedArticle);
            }
        }        
    }
}
