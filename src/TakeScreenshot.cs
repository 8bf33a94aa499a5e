using UnityEngine;

/// <summary>
/// Needs a Camera on the same object. That camera stays disabled except while a capture is pending.
/// </summary>
public class TakeScreenshot : MonoBehaviour
{
    private Camera ownCamera;
    public Camera OwnCamera
    {
        get
        {
            return ownCamera;
        }
    }

    public Texture2D screenShot;

    private bool takeScreensShot;


    private void Awake()
    {
        ownCamera = GetComponent<Camera>();
        EndScreenShot();
    }

    private void OnDestroy()
    {
        // The captured texture is destroyed along with this component.
        Destroy(screenShot);
    }

    /// <summary>
    /// Capture is deferred to LateUpdate. The result is placed in screenShot.
    /// </summary>
    public void TakeScreenShot()
    {
        ownCamera.enabled = true;
        takeScreensShot = true;
    }

    private void LateUpdate()
    {
        if(takeScreensShot)
        {
            // The output is always a 1280x1280 square whatever the screen size, rendered with a
            // 24-bit depth buffer.
            int width = 1280;
            int height = 1280;

            //Create a RenderTexture with required width and height, and set it as target texture for the camera
            RenderTexture rederTexture = new RenderTexture(width, height, 24);
            ownCamera.targetTexture = rederTexture;

            //Create a new texture, in place of the previous capture
            Destroy(screenShot);
            screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

            //Render the image
            ownCamera.Render();

            //Read the pixels of the render texture into the new one
            RenderTexture.active = rederTexture;
            // ReadPixels copies from RenderTexture.active, so the render texture must be made
            // active first. Apply uploads the pixels.
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenShot.Apply();

            //Release and destroy temporary RenderTexture object
            ownCamera.targetTexture = null;
            RenderTexture.active = null;
            rederTexture.Release();
            rederTexture.DiscardContents();
            Destroy(rederTexture);

            EndScreenShot();
        }
    }

    void EndScreenShot()
    {
        ownCamera.enabled = false;
        takeScreensShot = false;
    }
}
