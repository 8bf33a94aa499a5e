/*
 * Any key press leaves the start screen through the main menu, once skipping is allowed or the
 * first chapter's first level has ended.
 */
using UnityEngine;

public class HUDStartScreen : MonoBehaviour
{
	public bool allowSkip;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!Input.anyKeyDown)
		{
			return;
		}
		if (allowSkip || ChaptersManager.Instance.Chapters[0].levels[0].Ended)
		{
			HUDMainMenu.instance.TouchStartScreen();
		}
	}
}
