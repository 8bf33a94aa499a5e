using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a paint square's graf view camera. CaptureScreen renders the camera into a screen-sized
/// render texture kept under an index; ToRender reads it back into that index's Texture2D, which
/// Tex2D returns.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScreenCapture : MonoBehaviour
{
    private Camera ownCamera;

    private Dictionary<int, RenderTexture> renderTextures = new Dictionary<int, RenderTexture>();
    private Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();

    void Awake()
    {
        ownCamera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        foreach (RenderTexture renderTexture in renderTextures.Values)
        {
            renderTexture.Release();
            Destroy(renderTexture);
        }
        renderTextures.Clear();

        foreach (Texture2D texture in textures.Values)
        {
            Destroy(texture);
        }
        textures.Clear();
    }

    /// <summary>
    /// Sized to the screen, as the saved paint is only reused at the same screen size.
    /// </summary>
    public void CaptureScreen(int _index)
    {
        RenderTexture renderTexture;
        if (renderTextures.TryGetValue(_index, out renderTexture))
        {
            renderTexture.Release();
            Destroy(renderTexture);
        }

        renderTexture = new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
        renderTextures[_index] = renderTexture;

        // The camera draws into the texture once, then gets its own target back.
        RenderTexture previousTarget = ownCamera.targetTexture;
        ownCamera.targetTexture = renderTexture;
        ownCamera.Render();
        ownCamera.targetTexture = previousTarget;
    }

    /// <summary>
    /// Needs a CaptureScreen with the same index first.
    /// </summary>
    public void ToRender(int _index)
    {
        RenderTexture renderTexture = renderTextures[_index];

        Texture2D texture;
        if (textures.TryGetValue(_index, out texture))
        {
            Destroy(texture);
        }

        texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);

        // ReadPixels copies from RenderTexture.active, so the capture is made active for the read.
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture.Apply();
        RenderTexture.active = previousActive;

        textures[_index] = texture;
    }

    /// <summary>
    /// Null until ToRender has run for this index.
    /// </summary>
    public Texture2D Tex2D(int _index)
    {
        Texture2D texture;
        textures.TryGetValue(_index, out texture);
        return texture;
    }
}
