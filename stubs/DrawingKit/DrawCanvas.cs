// Stand-in for the drawing kit's DrawCanvas (no namespace): a texture of real pixels that strokes are drawn into, with its undo/redo steps;
// a camera rendering the canvas gets its shown images under its strokes; strokes go through its draw area.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class DrawCanvas : MonoBehaviour
{
    private Texture2D texture;
    private Color32[] pixels;
    private readonly List<Color32[]> undoSteps = new List<Color32[]>();
    private readonly List<Color32[]> redoSteps = new List<Color32[]>();

    // Stand-in API: the drawn pixels, screen-sized (canvas space is screen pixels, origin bottom left).
    public Texture2D Texture
    {
        get
        {
            EnsureTexture();
            return texture;
        }
    }

    void OnEnable()
    {
        Camera.onPostRender += RenderFor;
    }

    void OnDisable()
    {
        Camera.onPostRender -= RenderFor;
    }

    // The canvas fills the view of a camera looking at it (canvas space is that view's screen):
    // its shown images (a painting restored there) and over them its strokes are laid on the
    // camera's target, fitted to the target's size.
    private void RenderFor(Camera _camera)
    {
        RenderTexture target = _camera.targetTexture;
        if (target == null)
        {
            return;
        }
        Vector3 view = _camera.WorldToViewportPoint(transform.position);
        if (view.z <= 0f || view.x < 0f || view.x > 1f || view.y < 0f || view.y > 1f)
        {
            return;
        }
        foreach (RawImage image in GetComponentsInChildren<RawImage>())
        {
            if (image.texture != null)
            {
                LayOver(target, image.texture.Pixels, image.texture.width, image.texture.height);
            }
        }
        if (texture != null)
        {
            LayOver(target, pixels, texture.width, texture.height);
        }
    }

    private static void LayOver(RenderTexture _target, Color32[] _pixels, int _width, int _height)
    {
        Color32[] targetPixels = _target.Pixels;
        for (int y = 0; y < _target.height; y++)
        {
            int row = y * _height / _target.height * _width;
            for (int x = 0; x < _target.width; x++)
            {
                Color32 pixel = _pixels[row + x * _width / _target.width];
                if (pixel.a > 0)
                {
                    int index = y * _target.width + x;
                    targetPixels[index] = Over(targetPixels[index], pixel);
                }
            }
        }
    }

    #region Stand-in API: drawing without a pointer

    // Draws one stroke through the points with the manager's current tool, while drawing is on.
    // The stroke is one step of the canvas and one action of the manager.
    public bool DrawStroke(params Vector2[] _points)
    {
        DrawManager manager = DrawManager.instance;
        if (manager == null || !manager.DrawActive || _points == null || _points.Length == 0)
        {
            Debug.LogWarning("DrawCanvas: stroke ignored, drawing is off");
            return false;
        }
        // A finger reaches the canvas through its draw area, while that takes touches.
        Image area = GetComponentInChildren<Image>();
        if (area == null || !area.raycastTarget)
        {
            Debug.LogWarning("DrawCanvas: stroke ignored, the draw area takes no touch");
            return false;
        }
        EnsureTexture();
        undoSteps.Add((Color32[])pixels.Clone());
        redoSteps.Clear();

        Color color = manager.CurrentToolContent.value;
        float radius = Mathf.Max(0.5f, manager.brushSize * 0.5f);
        float spacing = Mathf.Max(1f, radius * 0.5f);
        StampDisc(_points[0], radius, color);
        for (int i = 1; i < _points.Length; i++)
        {
            float distance = Vector2.Distance(_points[i - 1], _points[i]);
            int stamps = Mathf.Max(1, Mathf.CeilToInt(distance / spacing));
            for (int s = 1; s <= stamps; s++)
            {
                StampDisc(Vector2.Lerp(_points[i - 1], _points[i], (float)s / stamps), radius, color);
            }
        }
        Upload();

        manager.StepDone(this);
        manager.ActionCallback();
        return true;
    }

    // The start's pointer: one stroke through "x y x y ..." canvas points (press DrawCanvas.Stroke 100 100 600 400).
    public bool Stroke(string _points)
    {
        string[] numbers = _points.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        Vector2[] points = new Vector2[numbers.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new Vector2(float.Parse(numbers[2 * i], CultureInfo.InvariantCulture), float.Parse(numbers[2 * i + 1], CultureInfo.InvariantCulture));
        }
        return DrawStroke(points);
    }

    #endregion

    #region Steps

    public void UndoStep()
    {
        if (undoSteps.Count == 0)
        {
            return;
        }
        redoSteps.Add(pixels);
        pixels = undoSteps[undoSteps.Count - 1];
        undoSteps.RemoveAt(undoSteps.Count - 1);
        Upload();
    }

    public void RedoStep()
    {
        if (redoSteps.Count == 0)
        {
            return;
        }
        undoSteps.Add(pixels);
        pixels = redoSteps[redoSteps.Count - 1];
        redoSteps.RemoveAt(redoSteps.Count - 1);
        Upload();
    }

    // Transparent pixels at the screen's size, no steps.
    public void Clear()
    {
        undoSteps.Clear();
        redoSteps.Clear();
        if (texture != null && (texture.width != Screen.width || texture.height != Screen.height))
        {
            texture = null;
        }
        if (texture == null)
        {
            EnsureTexture();
            return;
        }
        pixels = new Color32[texture.width * texture.height];
        Upload();
    }

    internal void ClearRedo()
    {
        redoSteps.Clear();
    }

    #endregion

    #region Pixels

    private void EnsureTexture()
    {
        if (texture != null)
        {
            return;
        }
        texture = new Texture2D(Mathf.Max(1, Screen.width), Mathf.Max(1, Screen.height), TextureFormat.RGBA32, false);
        texture.name = "DrawCanvas";
        pixels = new Color32[texture.width * texture.height];
        Upload();
    }

    private void Upload()
    {
        texture.SetPixels32(pixels);
        texture.Apply();
    }

    private void StampDisc(Vector2 _center, float _radius, Color _color)
    {
        int minX = Mathf.FloorToInt(_center.x - _radius);
        int maxX = Mathf.CeilToInt(_center.x + _radius);
        int minY = Mathf.FloorToInt(_center.y - _radius);
        int maxY = Mathf.CeilToInt(_center.y + _radius);
        float radius2 = _radius * _radius;
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                float dx = x + 0.5f - _center.x;
                float dy = y + 0.5f - _center.y;
                if (dx * dx + dy * dy <= radius2)
                {
                    Blend(x, y, _color);
                }
            }
        }
    }

    // Source over: the colour's alpha lays it over what is there.
    private void Blend(int _x, int _y, Color _color)
    {
        int width = texture.width;
        if (_x < 0 || _y < 0 || _x >= width || _y >= texture.height)
        {
            return;
        }
        int index = _y * width + _x;
        pixels[index] = Over(pixels[index], _color);
    }

    private static Color Over(Color _under, Color _color)
    {
        float alpha = _color.a + _under.a * (1f - _color.a);
        return alpha <= 0f ? new Color(0f, 0f, 0f, 0f) : new Color(
            (_color.r * _color.a + _under.r * _under.a * (1f - _color.a)) / alpha,
            (_color.g * _color.a + _under.g * _under.a * (1f - _color.a)) / alpha,
            (_color.b * _color.a + _under.b * _under.a * (1f - _color.a)) / alpha,
            alpha);
    }

    #endregion
}
