using System;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HUDBlackBookArtElement : HUDBlackBookElement {
    private BlackBookManager.BlackBookArticle currentArticle;
    public BlackBookManager.BlackBookArticle CurrentArticle {
        get { return currentArticle; }
    }
    public TextMeshProUGUI   txt_ArticleTitle;
    public TextMeshProUGUI   txt_ArticleCopyright;
    public Image             img_Article;
    public Image             img_locked;

    public void Init(HUDBlackBookChapterElement _parentElement, BlackBookManager.BlackBookArticle _article, bool _forceUnlocked = false) {
        base.Init(_parentElement);
        currentArticle = _article;
        // Records the article's own flag, not _forceUnlocked, so a forced display still leaves
        // this false.
        unlocked = currentArticle != null && currentArticle.unlocked;
        if (currentArticle != null && (currentArticle.unlocked || _forceUnlocked)) {
            Debug.Log("Unlocked");
            txt_ArticleTitle.text = LanguageManager.Localize(_article.name).ToUpper();
            txt_ArticleCopyright.text = LanguageManager.Localize(_article.name + "_cop");
            Color fixColor = txt_ArticleCopyright.color;
            fixColor.a = 1.0f;
            txt_ArticleCopyright.color = fixColor;
            img_Article.sprite = _article.sprite;
            img_Article.gameObject.SetActive(true);
            img_locked.gameObject.SetActive(false);
        } else {
            txt_ArticleTitle.text = LanguageManager.Localize("lockedArt_title").ToUpper();
            txt_ArticleCopyright.text = LanguageManager.Localize("lockedArt_cop");
            img_Article.gameObject.SetActive(false);
            img_locked.gameObject.SetActive(true);
        }
    }

    public void UpdateArticle() {
        // Rebuilds without forcing, so it shows the locked view unless the article itself is now
        // unlocked.
        Init(parentElement, currentArticle);
    }

    public override void IsFocus() {
        // Only the first focus of an unlocked, unread article saves; later focuses find
        // hasBeenRead set and do nothing.
        if(currentArticle != null && currentArticle.unlocked && !currentArticle.hasBeenRead) {
            currentArticle.hasBeenRead = true;
            SaveManager.Instance.Save("vandalsSavegame");
        }
    }
}
