/*
 * Shows one level's picture as a thumbnail. Init locks it with a tinted empty image, and on
 * enable, if the level is ended and no picture has loaded yet, a coroutine reads the image file,
 * scales it to 320×320 and unlocks the thumbnail. Pressing an unlocked thumbnail passes this
 * element to OnSelectPicture, and the caller then runs MovePictureToCenter and later BackToNormal.
 * Those two share startAnchorPos and moveVelocity, so the return tween ends where the zoom began.
 * The share button fades in with the zoom, and OnDestroy frees the textures.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class HUDPictureElement : MonoBehaviour
{
	private RectTransform recTrans;
	private ChaptersManager.Chapter chapter;
	private ChaptersManager.Level level;

	[SerializeField]
	private Color offColor;

	[SerializeField]
	private Image img_cadre;

	[SerializeField]
	private RawImage img_picture;

	[SerializeField]
	private SVGImporter.SVGImage img_Locked;

	[SerializeField]
	private SVGImporter.SVGImage btn_share;

	private Texture2D screenshotTexture;
	private string screenshotPath;

	[Header("Move to center")]
	public float moveSmoothDamp = 10f;
	private float moveVelocity;
	private Vector2 startAnchorPos;
	public float maxSize = 5f;
	[Header("Fade")]
	public float alphaSmoothDamp = 10f;
	private float alphaVelocity;

	public delegate void PictureElementDelegate(HUDPictureElement _picture);

	public PictureElementDelegate OnSelectPicture;

	public delegate void VoidDelegate();

	public VoidDelegate OnShare;

	/// <summary>
	/// Init must run before MovePictureToCenter, BackToNormal or ForceNormalPos, because recTrans
	/// is assigned only here.
	/// </summary>
	public void Init(ChaptersManager.Chapter _chapter, ChaptersManager.Level _level, PictureElementDelegate _OnSelectPicture, VoidDelegate _OnShare)
	{
		chapter = _chapter;
		level = _level;
		OnSelectPicture = _OnSelectPicture;
		OnShare = _OnShare;

		recTrans = GetComponent<RectTransform>();
		btn_share.gameObject.SetActive(false);
		img_Locked.gameObject.SetActive(true);
		img_picture.color = offColor;
		img_picture.texture = null;
	}

	private void OnEnable()
	{
		// screenshotPath is set only after a successful load, so a failed or interrupted load is
		// retried on the next enable, while a loaded picture is never read again.
		if (level != null && level.Ended && screenshotPath == null)
		{
			GetPicture(chapter, level);
		}
	}

	private void OnDisable()
	{
		if (getPictureCoroutine != null) StopCoroutine(getPictureCoroutine);
	}

	private Coroutine getPictureCoroutine;

	private void GetPicture(ChaptersManager.Chapter _chapter, ChaptersManager.Level _level)
	{
		if (getPictureCoroutine != null) StopCoroutine(getPictureCoroutine);

		getPictureCoroutine = StartCoroutine(GetPictureAtPath(_chapter, _level));
	}
	public IEnumerator GetPictureAtPath(ChaptersManager.Chapter _chapter, ChaptersManager.Level _level)
	{
		// Waits one frame before the blocking file read.
		yield return null;
		try
		{
			string path = _chapter.GetPicturePathForLevel(_level);

			byte[] bytes = System.IO.File.ReadAllBytes(path);

			// The 1280 size is only the initial allocation, because LoadImage resizes the texture
			// to the decoded image before Bilinear scales it down and Compress shrinks its memory.
			screenshotTexture = new Texture2D(1280, 1280);
			screenshotTexture.LoadImage(bytes);

			TextureScale.Bilinear(screenshotTexture, 320, 320);

			screenshotTexture.Compress(false);

			bytes = null;

			if (screenshotTexture != null)
			{
				img_Locked.gameObject.SetActive(false);
				img_picture.color = Color.white;
				screenshotPath = _chapter.GetPicturePathForLevel(_level);
				img_picture.texture = screenshotTexture;
			}
		}
		catch (System.Exception e)
		{
			// Any failure, such as a missing file, is logged and leaves the thumbnail locked.
			Debug.LogError("GetPictureForLevel => " + _level.levelDisplayName + " : " + e.Message);
		}
	}

	public void PressPicture()
	{
		// A locked thumbnail has no picture, so it ignores presses.
		if (!img_Locked.gameObject.activeSelf && OnSelectPicture != null)
		{
			OnSelectPicture(this);
		}
	}

	public IEnumerator MovePictureToCenter(Vector2 _anchoredCenter, VoidDelegate _onEnd)
	{
		startAnchorPos = recTrans.anchoredPosition;

		float progress = 0f;

		// The share button appears only when sharing is enabled, and it starts transparent before
		// fading in with the progress.
		if (ShareManager.IsShareButtonEnable())
		{
			btn_share.gameObject.SetActive(true);
			SetShareBtnAlpha(0f);
		}

		// SmoothDamp only approaches 1, so the loop stops past 0.995 and then snaps the exact
		// scale and position.
		while (progress <= .995f)
		{
			progress = Mathf.SmoothDamp(progress, 1f, ref moveVelocity, moveSmoothDamp);

			// With maxSize 5, a progress of 0.5 gives a scale of 3 and a position halfway to the
			// center.
			float scale = Mathf.Lerp(1f, maxSize, progress);
			recTrans.localScale = new Vector3(scale, scale, 1f);

			Vector2 position = Vector2.Lerp(startAnchorPos, _anchoredCenter, progress);
			recTrans.anchoredPosition = position;

			SetShareBtnAlpha(Mathf.Lerp(0f, 1f, progress));

			yield return null;
		}

		recTrans.localScale = new Vector3(maxSize, maxSize, 1f);
		recTrans.anchoredPosition = _anchoredCenter;

		if (_onEnd != null)
		{
			_onEnd();
		}
	}

	public IEnumerator BackToNormal(VoidDelegate _onEnd)
	{
		float progress = 0f;
		// The tween runs from the current position back to the startAnchorPos recorded by the last
		// MovePictureToCenter.
		Vector2 initAnchoredPos = recTrans.anchoredPosition;
		while (progress <= .995f)
		{
			progress = Mathf.SmoothDamp(progress, 1f, ref moveVelocity, moveSmoothDamp);
			float scale = Mathf.Lerp(maxSize, 1f, progress);
			recTrans.localScale = new Vector3(scale, scale, 1f);
			Vector2 position = Vector2.Lerp(initAnchoredPos, startAnchorPos, progress);
			recTrans.anchoredPosition = position;

			SetShareBtnAlpha(Mathf.Lerp(1f, 0f, progress));

			yield return null;
		}
		ForceNormalPos();
		if (_onEnd != null)
		{
			_onEnd();
		}
	}

	public void ForceNormalPos()
	{
		// Snaps to scale 1 at startAnchorPos and hides the share button, whether it is called at
		// the end of BackToNormal or directly.
		recTrans.localScale = new Vector3(1f, 1f, 1f);
		recTrans.anchoredPosition = startAnchorPos;

		btn_share.gameObject.SetActive(false);
	}

	private void SetShareBtnAlpha(float _alpha)
	{
		// Color is a struct, so it is copied, changed and then assigned back.
		Color tempColor = btn_share.color;
		tempColor.a = _alpha;
		btn_share.color = tempColor;
	}

	public void BtnShare()
	{
		// OnShare runs before the downscaled 320×320 texture, rather than the file, is handed to
		// ShareManager.
		if (OnShare != null)
		{
			OnShare();
		}

		Debug.Log("ICI");
		Debug.Log("BtnShare => " + screenshotTexture.width + " / " + screenshotTexture.height);

		ShareManager.instance.ShareScreenshot(screenshotTexture);
	}

	private void OnDestroy()
	{
		// After a successful load, the image and screenshotTexture refer to the same texture
		// object.
		if (img_picture.texture != null)
		{
			Destroy(img_picture.texture);
			img_picture.texture = null;
		}

		if (screenshotTexture != null)
		{
			Destroy(screenshotTexture);
			screenshotTexture = null;
		}
	}
}
