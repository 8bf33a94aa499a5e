// Stand-in for Unity's Texture, Texture2D and RenderTexture (UnityEngine): real RGBA pixels, PNG/JPG through the stb packages.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds every texture only as CPU-side Color32 pixels, unlike Unity, which also keeps a GPU
    /// copy; Texture2D edits and encodes these pixels, and a RenderTexture allocates blank ones on
    /// first read because nothing ever renders into it.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        BGRA32 = 14,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        DefaultHDR = 9,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3,
    }

    public class Texture : Object
    {
        // Rows from the bottom up, as Unity's pixel arrays.
        internal Color32[] m_Pixels;
        internal int m_Width;
        internal int m_Height;

        // A blank texture is 4x4 transparent.
        protected Texture()
        {
            Allocate(4, 4);
        }

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;

        internal void Allocate(int _width, int _height)
        {
            m_Width = Math.Max(1, _width);
            m_Height = Math.Max(1, _height);
            m_Pixels = new Color32[m_Width * m_Height];
        }

        internal virtual Color32[] Pixels { get { return m_Pixels; } }

        internal Color32 Read(int _x, int _y)
        {
            return Pixels[Wrap(_y, m_Height) * m_Width + Wrap(_x, m_Width)];
        }

        int Wrap(int _v, int _size)
        {
            if (wrapMode == TextureWrapMode.Repeat)
                return ((_v % _size) + _size) % _size;
            return Math.Clamp(_v, 0, _size - 1);
        }
    }

    public class Texture2D : Texture
    {
        TextureFormat m_Format = TextureFormat.RGBA32;

        protected Texture2D()
        {
        }

        public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain)
        {
            // _mipChain is ignored; unlike Unity, which builds a mip chain when it is true, this
            // stub keeps a single level.
            m_Format = _format;
            Allocate(_width, _height);
            if (!HasAlpha)
                Fill(new Color32(0, 0, 0, 255));
        }

        public TextureFormat format { get { return m_Format; } }

        bool HasAlpha { get { return m_Format != TextureFormat.RGB24 && m_Format != TextureFormat.RGB565; } }

        Color32 Store(Color32 _c)
        {
            // Only alpha follows the format. Unlike Unity, which stores RGB565 and ARGB4444 at
            // reduced bit depth and Alpha8 as alpha alone, this stub keeps all four 8-bit
            // channels.
            if (!HasAlpha)
                _c.a = 255;
            return _c;
        }

        void Fill(Color32 _c)
        {
            for (int i = 0; i < m_Pixels.Length; i++)
                m_Pixels[i] = _c;
        }

        #region Pixels
        public Color GetPixel(int _x, int _y) { return Read(_x, _y); }

        public void SetPixel(int _x, int _y, Color _color)
        {
            if (_x < 0 || _y < 0 || _x >= m_Width || _y >= m_Height)
                return;
            m_Pixels[_y * m_Width + _x] = Store(_color);
        }

        public Color[] GetPixels() { return GetPixels(0, 0, m_Width, m_Height); }

        public Color[] GetPixels(int _x, int _y, int _blockWidth, int _blockHeight)
        {
            CheckBlock(_x, _y, _blockWidth, _blockHeight);
            Color[] result = new Color[_blockWidth * _blockHeight];
            for (int y = 0; y < _blockHeight; y++)
            {
                for (int x = 0; x < _blockWidth; x++)
                    result[y * _blockWidth + x] = m_Pixels[(_y + y) * m_Width + _x + x];
            }
            return result;
        }

        public void SetPixels(Color[] _colors) { SetPixels(0, 0, m_Width, m_Height, _colors); }

        public void SetPixels(int _x, int _y, int _blockWidth, int _blockHeight, Color[] _colors)
        {
            CheckBlock(_x, _y, _blockWidth, _blockHeight);
            if (_colors == null || _colors.Length < _blockWidth * _blockHeight)
                throw new ArgumentException("SetPixels: the array is smaller than the block " + _blockWidth + "x" + _blockHeight);
            for (int y = 0; y < _blockHeight; y++)
            {
                for (int x = 0; x < _blockWidth; x++)
                    m_Pixels[(_y + y) * m_Width + _x + x] = Store(_colors[y * _blockWidth + x]);
            }
        }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }

        public void SetPixels32(Color32[] _colors)
        {
            if (_colors == null || _colors.Length < m_Pixels.Length)
                throw new ArgumentException("SetPixels32: the array is smaller than the texture " + m_Width + "x" + m_Height);
            for (int i = 0; i < m_Pixels.Length; i++)
                m_Pixels[i] = Store(_colors[i]);
        }

        void CheckBlock(int _x, int _y, int _w, int _h)
        {
            if (_x < 0 || _y < 0 || _w < 0 || _h < 0 || _x + _w > m_Width || _y + _h > m_Height)
                throw new ArgumentException("Texture2D block (" + _x + ", " + _y + ", " + _w + ", " + _h + ") is outside " + m_Width + "x" + m_Height);
        }

        // Pixels are held on the CPU side only: nothing to upload.
        public void Apply()
        {
        }

        /// <summary>
        /// Both arguments are ignored. Unlike Unity, where _makeNoLongerReadable set to true frees
        /// the CPU copy so later pixel reads fail, the pixels here stay readable.
        /// </summary>
        public void Apply(bool _updateMipmaps, bool _makeNoLongerReadable = false)
        {
        }

        // No GPU formats here: the pixels stay as they are.
        public void Compress(bool _highQuality)
        {
        }

        // The new size starts blank, as the old content is undefined in Unity.
        public bool Reinitialize(int _width, int _height)
        {
            Allocate(_width, _height);
            if (!HasAlpha)
                Fill(new Color32(0, 0, 0, 255));
            return true;
        }

        public bool Reinitialize(int _width, int _height, TextureFormat _format, bool _hasMipMap)
        {
            m_Format = _format;
            return Reinitialize(_width, _height);
        }

        public bool Resize(int _width, int _height) { return Reinitialize(_width, _height); }

        public bool Resize(int _width, int _height, TextureFormat _format, bool _hasMipMap) { return Reinitialize(_width, _height, _format, _hasMipMap); }

        // Copies from RenderTexture.active (nothing is rendered: its pixels stay blank); the screen gives black.
        public void ReadPixels(Rect _source, int _destX, int _destY, bool _recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            int sx0 = (int)_source.x;
            int sy0 = (int)_source.y;
            for (int y = 0; y < (int)_source.height; y++)
            {
                for (int x = 0; x < (int)_source.width; x++)
                {
                    int sx = sx0 + x;
                    int sy = sy0 + y;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (rt != null)
                    {
                        if (sx < 0 || sy < 0 || sx >= rt.width || sy >= rt.height)
                            continue;
                        c = rt.Pixels[sy * rt.width + sx];
                    }
                    SetPixel(_destX + x, _destY + y, c);
                }
            }
        }
        #endregion

        #region Image files
        public byte[] EncodeToPNG()
        {
            bool alpha = HasAlpha;
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(alpha), m_Width, m_Height,
                    alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int _quality)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(false), m_Width, m_Height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Math.Clamp(_quality, 1, 100));
                return ms.ToArray();
            }
        }

        // Takes the image's size; false, texture unchanged, when the bytes are no PNG/JPG image.
        public bool LoadImage(byte[] _data, bool _markNonReadable = false)
        {
            // _markNonReadable is ignored in the same way, so the loaded pixels stay readable.
            if (_data == null || _data.Length == 0)
                return false;
            StbImageSharp.ImageResult img;
            try
            {
                img = StbImageSharp.ImageResult.FromMemory(_data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (img == null || img.Data == null)
                return false;
            bool alpha = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || img.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
            m_Format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            Allocate(img.Width, img.Height);
            for (int y = 0; y < m_Height; y++)
            {
                int src = (m_Height - 1 - y) * m_Width * 4;
                for (int x = 0; x < m_Width; x++, src += 4)
                    m_Pixels[y * m_Width + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            return true;
        }

        byte[] TopDownBytes(bool _alpha)
        {
            int comps = _alpha ? 4 : 3;
            byte[] data = new byte[m_Width * m_Height * comps];
            int i = 0;
            for (int y = m_Height - 1; y >= 0; y--)
            {
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    data[i++] = c.r;
                    data[i++] = c.g;
                    data[i++] = c.b;
                    if (_alpha)
                        data[i++] = c.a;
                }
            }
            return data;
        }
        #endregion
    }

    public class RenderTexture : Texture
    {
        int m_Depth;
        RenderTextureFormat m_Format;

        protected RenderTexture() : this(4, 4, 0)
        {
        }

        public RenderTexture(int _width, int _height, int _depth) : this(_width, _height, _depth, RenderTextureFormat.Default)
        {
        }

        // Pixels are made when first read, so a screen-sized target costs nothing until then.
        public RenderTexture(int _width, int _height, int _depth, RenderTextureFormat _format)
        {
            m_Width = Math.Max(1, _width);
            m_Height = Math.Max(1, _height);
            m_Pixels = null;
            m_Depth = _depth;
            m_Format = _format;
        }

        public static RenderTexture active { get; set; }

        // For Host.Reset.
        internal static void Clear() { active = null; }

        public int depth { get { return m_Depth; } }
        public RenderTextureFormat format { get { return m_Format; } }

        internal override Color32[] Pixels
        {
            get
            {
                if (m_Pixels == null)
                    m_Pixels = new Color32[m_Width * m_Height];
                return m_Pixels;
            }
        }

        // Nothing renders into it: dropping the pixels leaves it blank.
        public void Release() { m_Pixels = null; }
        public void DiscardContents() { m_Pixels = null; }
    }
}
