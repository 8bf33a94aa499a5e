/*
 * Shows a paused, full-screen card for a black book article with its localized title, its
 * description and its sprite. Show pauses the game and plays the "show" trigger. Hide only plays
 * "hide", and EndHide is the step that resumes the game and deactivates the card.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDArt : MonoBehaviour {

    [SerializeField]
    Animator animatedParent;

    public TextMeshProUGUI txt_tutorial;

    public TextMeshProUGUI txt_title;
    public TextMeshProUGUI txt_descriptif;
    public Image img_tutorial;
    BlackBookManager.BlackBookArticle linkedArt;

    private void Start()
    {
        ForceHide();
    }

    public void Show(BlackBookManager.BlackBookArticle _linkedArt)
    {
        linkedArt = _linkedArt;
        // The localization keys are the article name and the name followed by "_des".
        txt_title.text = LanguageManager.Localize(_linkedArt.name);
        txt_descriptif.text = LanguageManager.Localize(_linkedArt.name +"_des");
        img_tutorial.sprite = _linkedArt.sprite;

        // ON pause le jeu et on affiche le HUD
        GameManager.Instance.PauseGame();

        gameObject.SetActive(true);

        animatedParent.SetTrigger("show");
    }

    public void Hide()
    {
        animatedParent.SetTrigger("hide");
    }

    public void EndHide()
    {

        GameManager.Instance.ResumeGame();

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
