/*
 * Shows a black book article card like HUDArt, but with a subtitle and without pausing the game.
 * The Animator on this object runs the "show" and "hide" triggers, and EndHide deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDArticle : MonoBehaviour {

    Animator animator;

    public TextMeshProUGUI txt_subtitle;
    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_descriptif;
    public Image img_tutorial;
    BlackBookManager.BlackBookArticle linkedArticle;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        ForceHide();
    }

    public void Show(BlackBookManager.BlackBookArticle _linkedArticle)
    {
        linkedArticle = _linkedArticle;
        txt_title.text = LanguageManager.Localize(_linkedArticle.name);
        txt_subtitle.text = LanguageManager.Localize(_linkedArticle.name + "_sub");
        txt_descriptif.text = LanguageManager.Localize(_linkedArticle.name + "_des");
        img_tutorial.sprite = _linkedArticle.sprite;

        // The Animator sits on this same object, so the object is activated before the trigger is
        // set.
        gameObject.SetActive(true);

        animator.SetTrigger("show");
    }

    public void Hide()
    {

        animator.SetTrigger("hide");
    }

    public void EndHide()
    {
        gameObject.SetActive(false);
    }

    void ForceHide()
    {
        gameObject.SetActive(false);
    }

    public void ButtonClose()
    {
        Hide();
    }

}
