using System;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HUDBlackBookArticleElement : HUDBlackBookElement {
    private BlackBookManager.BlackBookArticle currentArticle;
    public BlackBookManager.BlackBookArticle CurrentArticle {
        get { return currentArticle; }
    }
    public TextMeshProUGUI txt_ArticleTitle;
    public TextMeshProUGUI txt_ArticleDescriptif;
    public TextMeshProUGUI txt_ArticleCopyright;
    public RectTransform    img_art_parent;
    public Image            img_Article;
    public Image            img_locked;

    public Color            copyrightColorLocked;
    public Color            copyrightColorUnlocked;

    private DeviceOrientationManager deviceOrientationManager;

    public void Init(HUDBlackBookChapterElement _parentElement, BlackBookManager.BlackBookArticle _article, bool _forceUnlocked = false) {
        base.Init(_parentElement);
        currentArticle = _article;
        // Reflects the article's own flag even when _forceUnlocked shows the content.
        unlocked = currentArticle != null && currentArticle.unlocked;
        if (currentArticle != null && (currentArticle.unlocked || _forceUnlocked)) {
            txt_ArticleTitle.text = LanguageManager.Localize(_article.name).ToUpper();
            txt_ArticleDescriptif.text = LanguageManager.Localize(_article.name + "_des");
            txt_ArticleCopyright.text = LanguageManager.Localize(_article.name + "_cop");
            txt_ArticleCopyright.color = copyrightColorUnlocked;
            Color fixColor = txt_ArticleDescriptif.color;
            fixColor.a = 1.0f;
            // Restores full opacity, which the locked branch lowers.
            txt_ArticleDescriptif.color = fixColor;
            img_Article.sprite = _article.sprite;
            img_Article.gameObject.SetActive(true);
            img_locked.gameObject.SetActive(false);
        } else {
            txt_ArticleTitle.text = LanguageManager.Localize("lockedArticle_title").ToUpper();
            txt_ArticleDescriptif.text = LanguageManager.Localize("lockedArticle_des");
            txt_ArticleCopyright.text = LanguageManager.Localize("lockedArticle_cop");
            txt_ArticleCopyright.color = copyrightColorLocked;
            Color fixColor = txt_ArticleDescriptif.color;
            // An alpha of 0.02 leaves the locked placeholder description almost invisible.
            fixColor.a = 0.02f;
            txt_ArticleDescriptif.color = fixColor;
            img_Article.gameObject.SetActive(false);
            img_locked.gameObject.SetActive(true);
        }
    }

    public void UpdateArticle() {
        // Re-runs Init without forcing, so the view matches the article's current locked state.
        Init(parentElement, currentArticle);
    }

    public override void IsFocus() {
        if (currentArticle != null && currentArticle.unlocked && !currentArticle.hasBeenRead) {
            currentArticle.hasBeenRead = true;
            SaveManager.Instance.Save("vandalsSavegame");
        }
    }

    void OnEnable() {
        // Registered on every enable and removed on disable, so only visible entries react to
        // orientation changes; OnDisable relies on the reference cached here.
        deviceOrientationManager = DeviceOrientationManager.GetInstance();
        deviceOrientationManager.Register(UpdateOrientation);
    }

    private void OnDisable() {
        deviceOrientationManager.Unregister(UpdateOrientation);
    }

    /// <summary>
    /// Sets the corner offsets for each child, relative to its anchors. The defaults place the
    /// image on the left (x -470 to -50) and the title and description on the right. Every
    /// orientation except the two portrait ones keeps these defaults.
    /// </summary>
    public void UpdateOrientation(DeviceOrientation _orientation) {
        Vector2 title_min = new Vector2(-20, 85);
        Vector2 title_max = new Vector2(480, 135);

        Vector2 img_art_min = new Vector2(-470, -140);
        Vector2 img_art_max = new Vector2(-50, 140);

        Vector2 descr_min = new Vector2(-10, -135);
        Vector2 descr_max = new Vector2(470, 65);

        // Portrait
        if (_orientation == DeviceOrientation.Portrait || _orientation == DeviceOrientation.PortraitUpsideDown) {
            title_min = new Vector2(-265, -65);
            title_max = new Vector2(265, -15);

            img_art_min = new Vector2(-265, 35);
            img_art_max = new Vector2(265, 425);

            descr_min = new Vector2(-250, -385);
            descr_max = new Vector2(250, -110);
            
        }
        txt_ArticleTitle.rectTransform.offsetMin = title_min;
        txt_ArticleTitle.rectTransform.offsetMax = title_max;

        img_art_parent.offsetMin = img_art_min;
        img_art_parent.offsetMax = img_art_max;

        txt_ArticleDescriptif.rectTransform.offsetMin = descr_min;
        txt_ArticleDescriptif.rectTransform.offsetMax = descr_max;

    }
}
