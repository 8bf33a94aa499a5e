/*
 * Positions and fades a painted element drawn inside the current PaintSquare. Init sizes it from
 * the square's draw collider as seen by its graf camera. StartApparition then raises the alpha of
 * every listed Image and TextMeshProUGUI from 0 to full over a given duration. The alpha field
 * persists between calls, so an element that has already fully appeared does not fade again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using TMPro;

public class PaintElement : MonoBehaviour
{
    public const float APPEARED_ALPHA = 1.0f;

    public enum GrafType
    {
        Stencil,
        Poster,
        Graffiti,
        AskPseudo
    }

    [SerializeField]
    GrafType category;

    public GrafType Category
    {
        get
        {
            return category;
        }
    }

    private float alpha = 0;

    public Texture usedMask;

    public RectTransform mainImageRectTransform;
    public Image[] img_used;
	public TextMeshProUGUI[] txt_used;

    /// <summary>
    /// When set, Init moves the element to the start of its siblings, so it is drawn behind them in
    /// the UI.
    /// </summary>
    public bool setAsFirstSibling;

    public bool applyRectTransformAutoResize;
    public bool applyTextMeshAutoResize;

    public void StartApparition(float _duration)
    {
        StartCoroutine(Apparition(_duration));
    }

    /// <summary>
    /// Mathf.Lerp clamps percent to 1, so alpha reaches exactly APPEARED_ALPHA after the duration.
    /// With a duration of 2, alpha is 0.25 after 0.5 seconds.
    /// </summary>
    private IEnumerator Apparition(float _duration)
    {
        // Time when the animation started
        float startTime = Time.time;
        // While the element is not fully visible
        while (alpha < APPEARED_ALPHA)
        {
            // Calculate the percentage of the time elapsed
            float percent = (Time.time - startTime) / _duration;
            alpha = Mathf.Lerp(0, APPEARED_ALPHA, percent);

            SetAlpha(alpha);

            yield return 0;
        }
    }

    public void SetAlpha(float _alpha)
    {
        foreach (Image img in img_used)
        {
            // Color is a struct, so each color is copied, changed and assigned back for the change
            // to take effect.
            Color col = img.color;
            col.a = _alpha;
            img.color = col;
        }
		foreach (TextMeshProUGUI txt in txt_used)
		{
			Color col = txt.color;
			col.a = _alpha;
			txt.color = col;
		}
    }

    // Settle paint dimension
    public void Init()
    {
        if (setAsFirstSibling)
        {
            transform.SetAsFirstSibling();
        }

        // Reads the static current square, so Init only works while a PaintSquare is being
        // painted.
        MeshRenderer drawColliderMr = PaintSquare.CurrentPaintedSquare.drawCollider.GetComponent<MeshRenderer>();

        // Viewport points run from 0 to 1, so width and height are the fractions of the camera
        // view covered by the collider's bounds.
        Vector3 squareMinPos = PaintSquare.CurrentPaintedSquare.grafViewCamera.WorldToViewportPoint(drawColliderMr.bounds.min);
        Vector3 squareMaxPos = PaintSquare.CurrentPaintedSquare.grafViewCamera.WorldToViewportPoint(drawColliderMr.bounds.max);
        
        float width = Mathf.Abs(squareMaxPos.x - squareMinPos.x);
        float height = Mathf.Abs(squareMaxPos.y - squareMinPos.y);

        if (mainImageRectTransform != null)
        {
            if (applyRectTransformAutoResize)
            {
                Vector2 localScale = mainImageRectTransform.localScale;

                // Float casts avoid integer division. On 1920x1080 the aspect is about 1.78, so a
                // y scale of 1 gives an x scale of about 0.56.
                localScale.x = localScale.y / ((float)Screen.width / (float)Screen.height);
                mainImageRectTransform.localScale = localScale;
            }
        }

        float maxScreenSize = Mathf.Max(Screen.width, Screen.height);
        float minScreenSize = Mathf.Min(Screen.width, Screen.height);

        if (applyTextMeshAutoResize)
        {
			foreach (TextMeshProUGUI txt in txt_used)
			{
                Vector3 sizeDelta = txt.rectTransform.sizeDelta;
                // Turns viewport fractions into pixels. With a width of 0.5 on 1920x1080,
                // sizeDelta.x of 2 becomes 2 * 0.5 * 1920 = 1920. Each call multiplies again, so
                // repeated calls compound.
                sizeDelta.x = sizeDelta.x * width * maxScreenSize;
                sizeDelta.y = sizeDelta.y * height * minScreenSize;
                txt.rectTransform.sizeDelta = sizeDelta;
			}
        }
    }

    public void SetImagesEnable(bool _enable)
    {
        foreach (Image img in img_used)
        {
            img.enabled = _enable;
        }
    }

}
