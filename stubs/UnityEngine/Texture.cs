// Stand-in for the engine's Texture and Texture2D (UnityEngine): real RGBA pixels with row 0 at the bottom; JPEG/PNG through StbImageSharp and StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, RGB565 = 7 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        int m_W, m_H;
        public TextureFormat format { get; private set; }
        public override int width { get => m_W; set { } }
        public override int height { get => m_H; set { } }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_W = Math.Max(0, width); m_H = Math.Max(0, height); this.format = format;
            m_Pixels = new Color32[m_W * m_H];
            if (!HasAlpha) for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i].a = 255;
        }

        bool HasAlpha => format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
        Color32 Fix(Color32 c) { if (!HasAlpha) c.a = 255; return c; }
        bool In(int x, int y) => x >= 0 && y >= 0 && x < m_W && y < m_H;

        // Outside the picture the edge pixel is read (clamp); writes outside are dropped.
        public Color GetPixel(int x, int y) => m_Pixels.Length == 0 ? Color.white : (Color)m_Pixels[Mathf.Clamp(y, 0, m_H - 1) * m_W + Mathf.Clamp(x, 0, m_W - 1)];
        public void SetPixel(int x, int y, Color c) { if (In(x, y)) m_Pixels[y * m_W + x] = Fix(c); }
        public Color[] GetPixels() => GetPixels(0, 0, m_W, m_H);
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (In(x + i, y + j)) r[j * blockWidth + i] = m_Pixels[(y + j) * m_W + x + i];
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_W, m_H, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (In(x + i, y + j)) m_Pixels[(y + j) * m_W + x + i] = Fix(colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, m_W, m_H, colors); }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (In(x + i, y + j)) m_Pixels[(y + j) * m_W + x + i] = Fix(colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Apply has an empty body here, so the pixels live only in the array; Unity uploads the
        /// changed pixels to the graphics card.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) => Resize(width, height, format, false);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_W = width; m_H = height; this.format = format;
            m_Pixels = new Color32[width * height];
            return true;
        }
        // There is no screen to read: the copied area comes out black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                    if (In(destX + i, destY + j)) m_Pixels[(destY + j) * m_W + destX + i] = new Color32(0, 0, 0, 255);
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            m_W = img.Width; m_H = img.Height;
            format = data[0] == 0x89 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            m_Pixels = new Color32[m_W * m_H];
            for (int y = 0; y < m_H; y++)
                for (int x = 0, s = (m_H - 1 - y) * m_W * 4; x < m_W; x++, s += 4)
                    m_Pixels[y * m_W + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
            return true;
        }

        byte[] TopDownRgba()
        {
            var b = new byte[m_W * m_H * 4];
            for (int y = 0; y < m_H; y++)
                for (int x = 0, d = (m_H - 1 - y) * m_W * 4; x < m_W; x++, d += 4)
                {
                    var c = m_Pixels[y * m_W + x];
                    b[d] = c.r; b[d + 1] = c.g; b[d + 2] = c.b; b[d + 3] = c.a;
                }
            return b;
        }
        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDownRgba(), m_W, m_H, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        internal override Object CloneAsset()
        {
            var t = (Texture2D)base.CloneAsset();
            t.m_Pixels = (Color32[])m_Pixels.Clone();
            return t;
        }
    }
}
