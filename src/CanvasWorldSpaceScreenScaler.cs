using UnityEngine;
using System.Collections;

public class CanvasWorldSpaceScreenScaler : MonoBehaviour
{
    public Camera cameraReference;

    // Use this for initialization
    void Awake()
    {
        WaitAndUpdateWorldSpaceScreenScale();
    }

    public void WaitAndUpdateWorldSpaceScreenScale()
    {
        StartCoroutine(WorldSpaceScreenScale());
    }

    /// <summary>
    /// Briefly uses camera space so the canvas fills the screen at the parent's distance, then
    /// returns to world space keeping that size.
    /// </summary>
    IEnumerator WorldSpaceScreenScale()
    {
        //one frame early we are going to scale it, to find the screen bounds
        Canvas myCanvas = GetComponent<Canvas>();
        myCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        myCanvas.worldCamera = cameraReference;
        // Requires a parent transform.
        myCanvas.planeDistance = Vector3.Distance(transform.parent.position, cameraReference.transform.position);
        yield return new WaitForEndOfFrame();
        
        myCanvas.renderMode = RenderMode.WorldSpace;
        myCanvas.worldCamera = null;
    }
}
