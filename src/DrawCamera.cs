/*
 * Makes the attached camera render into a screen-sized ARGB32 texture with a 24-bit depth buffer.
 * InitRenderTexture rebuilds that texture, and OnDestroy frees it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DrawCamera : MonoBehaviour
{
	Camera usedCamera;
	public RenderTexture outPutRenderTexture;

	/// <summary>
	/// Returns null until InitRenderTexture has run.
	/// </summary>
	public Camera UsedCamera
	{
		get
		{
			return usedCamera;
		}
	}

	public void InitRenderTexture()
	{
		usedCamera = GetComponent<Camera>();

		// Releasing and destroying the old texture first keeps repeated calls from holding several
		// textures at once.
		if (outPutRenderTexture != null)
		{
			outPutRenderTexture.DiscardContents();
			outPutRenderTexture.Release();
			Destroy(outPutRenderTexture);
		}
		outPutRenderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
		outPutRenderTexture.DiscardContents();
		usedCamera.targetTexture = outPutRenderTexture;
	}

	void OnDestroy()
	{
		if (outPutRenderTexture == null)
			return;
		outPutRenderTexture.DiscardContents();
		outPutRenderTexture.Release();
		Destroy(outPutRenderTexture);
		outPutRenderTexture = null;
	}
}
