/*
 * Scrolls a credits panel upward from startAnchorY to endAnchorY, faster while any key is held,
 * then hands control back to the main menu options with two UI sounds.
 */
using UnityEngine;

public class HUDCredits : MonoBehaviour
{
	[SerializeField] RectTransform rectCredits;

	Vector2 tempPos;

	[SerializeField] float speed = 50f;
	[SerializeField] float speedUp = 500f;
	[SerializeField] float startAnchorY = -2500f;
	[SerializeField] float endAnchorY = 3200f;


	public void Show()
	{
		gameObject.SetActive(true);
		enabled = true;
		tempPos = new Vector2(0, startAnchorY);
		rectCredits.anchoredPosition = tempPos;

		rectCredits.GetComponent<TextLocalize>().Localize();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (Input.anyKey)
		{
			// With the defaults, the 5700-unit span from -2500 to 3200 takes about 11.4 s at 500
			// units per second while a key is held, versus 114 s at 50.
			tempPos.y += Time.deltaTime * speedUp;
		}
		else
		{
			tempPos.y += Time.deltaTime * speed;
		}

		rectCredits.anchoredPosition = tempPos;

		// Past endAnchorY the credits close once; Show starts the scroll again.
		if (tempPos.y >= endAnchorY)
		{
			enabled = false;
			BtnClose();
		}
	}

	public void BtnClose()
	{
		HUDMainMenu.instance.ShowOptionsZoomOut();

		AudioManager.Instance.PlaySound2D("sfx_ui_whoosh_out");
        AudioManager.Instance.PlaySound2D("sfx_ui_default");
	}
}
