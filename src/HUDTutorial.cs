/*
 * Shows a modal tutorial panel. Show fills in the localized title, the description (key is the
 * article name plus "_des") and the sprite from an article, pauses the game and triggers "show".
 * ButtonClose and Hide only trigger "hide"; EndHide resumes the game and deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//----------
public class HUDTutorial : MonoBehaviour 
{
    Animator animator;
    public TextMeshProUGUI txt_tutorial;
	public TextMeshProUGUI txt_title;
	public TextMeshProUGUI txt_descriptif;
	public Image img_tutorial;

	BlackBookManager.BlackBookArticle linkedTutorial;

	//----------
	void Awake () 
	{
        animator = GetComponent<Animator>();
	}

    //----------
    void Start()
    {
        // Awake has already cached the animator, so the panel can be hidden here and still animate
        // when Show reactivates it.
        ForceHide();
    }

    //----------
    public void Show(BlackBookManager.BlackBookArticle _linkedTutorial)
    {
		linkedTutorial = _linkedTutorial;
		txt_title.text = LanguageManager.Localize (_linkedTutorial.name);
        txt_descriptif.text = LanguageManager.Localize(_linkedTutorial.name + "_des");
        img_tutorial.sprite = _linkedTutorial.sprite;

		GameManager.Instance.PauseGame ();
        gameObject.SetActive(true);
        animator.SetTrigger("show");
    }

    //----------
    public void Hide()
    {
        // The game stays paused after this until EndHide runs.
        animator.SetTrigger("hide");
    }

    //----------
    public void EndHide()
    {
		GameManager.Instance.ResumeGame ();
        gameObject.SetActive(false);		
    }

    //----------
    void ForceHide()
    {
        gameObject.SetActive(false);
    }

    //----------
    public void ButtonClose()
    {
        Hide();
    }
}
