/*
 * Shows a card for one Black Book article, with its localized title, description and sprite, and
 * pauses the game while it is open. A first background tap flips the card and a later tap plays
 * "disappear". EndFlip sets the flag that makes the next tap hide the card, and EndHide resumes
 * the game, deactivates the card and ends the player's action after 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//--------------------

public class HUDNewCard : MonoBehaviour
{
	public TextMeshProUGUI txt_title;
	public TextMeshProUGUI txt_content;
	public Image img_article;

    Animator animator;
    bool alreadyFlip;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    //--------------------
    void Start()
    {
		gameObject.SetActive(false);
    }

    //--------------------
	public void Show(BlackBookManager.BlackBookArticle _article, bool _noAnimation = false)
    {
        // Cleared on every Show so a reused card starts unflipped.
        alreadyFlip = false;

		GameManager.Instance.PauseGame ();

		gameObject.SetActive(true);

		if (_noAnimation) 
		{
			// Without the flip animation the card counts as already flipped, so the first tap
			// hides it.
			animator.SetTrigger ("tutoAppear");
			alreadyFlip = true;
		} 
		else 
		{
			animator.SetTrigger ("appear");
		}

        txt_title.text = LanguageManager.Instance.Get(_article.name);
        // The description key is the article name plus "_des".
        txt_content.text = LanguageManager.Instance.Get(_article.name + "_des");
		img_article.sprite = _article.sprite;
    }

    //--------------------
    public void BackgroundTap()
    {
        if(!alreadyFlip)
        {
            animator.SetTrigger("flip");
        }
        else
        {
            animator.SetTrigger("disappear");
        }
    }

    //--------------------
    public void BtnShare()
    {
        Debug.Log("SHARE");
    }

    //--------------------
    public void EndFlip()
    {
        alreadyFlip = true;
    }

    //--------------------
    public void EndHide()
    {
        GameManager.Instance.ResumeGame();
		gameObject.SetActive(false);

        Player.Instance.EndActionDelayed(0.5f);
    }
}
