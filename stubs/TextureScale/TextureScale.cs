// Stand-in for the TextureScale helper script (a texture resizing utility): a real bilinear resize
// of a readable texture's pixels, in place.
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D _texture, int _newWidth, int _newHeight)
    {
        int width = _texture.width;
        int height = _texture.height;
        Color[] source = _texture.GetPixels();
        Color[] result = new Color[_newWidth * _newHeight];

        float ratioX = _newWidth > 1 ? (width - 1) / (float)(_newWidth - 1) : 0f;
        float ratioY = _newHeight > 1 ? (height - 1) / (float)(_newHeight - 1) : 0f;

        for (int y = 0; y < _newHeight; y++)
        {
            float sourceY = y * ratioY;
            int y0 = Mathf.FloorToInt(sourceY);
            int y1 = Mathf.Min(y0 + 1, height - 1);
            float ty = sourceY - y0;

            for (int x = 0; x < _newWidth; x++)
            {
                float sourceX = x * ratioX;
                int x0 = Mathf.FloorToInt(sourceX);
                int x1 = Mathf.Min(x0 + 1, width - 1);
                float tx = sourceX - x0;

                Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                result[y * _newWidth + x] = Color.Lerp(bottom, top, ty);
            }
        }

        _texture.Reinitialize(_newWidth, _newHeight);
        _texture.SetPixels(result);
        _texture.Apply();
    }
}
