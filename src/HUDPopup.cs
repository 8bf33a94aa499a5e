/*
 * Shows a yes/no popup with a title and message, using animator triggers to show and hide it.
 * Confirm or Cancel records which callback to run, and EndHide then hides the popup and runs that
 * callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDPopup : MonoBehaviour
{
	public delegate void VoidDelegate();

	public Image img_backgroundPanel;

	public RectTransform parentFrame;

	public TextMeshProUGUI txt_title;

	public TextMeshProUGUI txt_message;

	[SerializeField]
	private Animator myAnimator;

	private VoidDelegate yesCallback;

	private VoidDelegate noCallback;

	private VoidDelegate selectedCallback;

	public void Show(string _title, string _message, VoidDelegate _yesCallback, VoidDelegate _noCallback)
	{
		txt_title.text = _title;
		txt_message.text = _message;
		yesCallback = _yesCallback;
		noCallback = _noCallback;
		gameObject.SetActive(true);
		myAnimator.SetTrigger("show");
	}

	private void EndShow()
	{
	}

	public void Confirm()
	{
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
		selectedCallback = yesCallback;
		Hide();
	}

	public void Cancel()
	{
		selectedCallback = noCallback;
		Hide();
		AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}

	public void Hide()
	{
		myAnimator.SetTrigger("hide");
	}

	private void EndHide()
	{
		// The chosen callback runs only after the object is deactivated, so a callback that calls
		// Show again makes the popup visible again.
		ForceHide();
		if (selectedCallback != null)
		{
			selectedCallback();
		}
	}

	public void ForceHide()
	{
		gameObject.SetActive(false);
	}
}
