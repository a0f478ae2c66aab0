/*
 * Crop copies the centred region of a requested aspect ratio into a new RGBA32 texture.
 * FloodFillArea recolours a connected region of one colour, using an explicit stack in place of
 * recursion, and writes the result back into the same texture.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextureExtensions
{
    /// <summary>
    /// A new texture holding the centred part of the picture whose aspect is x:y.
    /// </summary>
    public static Texture2D Crop(this Texture2D tex, int x, int y)
    {
        int w = tex.width;
        int h = tex.height;
        // Cross-multiplied aspect test: for a 1000x500 picture and 4:3, 3000 > 2000, so the width
        // drops to 667 and the crop starts at x 166.
        if (w * y > h * x)
        {
            w = Mathf.RoundToInt((float)h * x / y);
        }
        else
        {
            h = Mathf.RoundToInt((float)w * y / x);
        }
        Texture2D result = new Texture2D(w, h, TextureFormat.RGBA32, false);
        result.SetPixels(tex.GetPixels((tex.width - w) / 2, (tex.height - h) / 2, w, h));
        result.Apply();
        return result;
    }

    /// <summary>
    /// Paints the given colour over the area of like colour (4-connected) around pixel (x, y).
    /// </summary>
    public static void FloodFillArea(this Texture2D tex, int x, int y, Color color)
    {
        int w = tex.width;
        int h = tex.height;
        Color32[] pixels = tex.GetPixels32();
        Color32 from = pixels[x + y * w];
        Color32 to = color;
        // Without this check, filled pixels would still match the source colour and the loop would
        // never end.
        if (Same(from, to))
        {
            return;
        }
        Stack<int> open = new Stack<int>();
        open.Push(x + y * w);
        while (open.Count > 0)
        {
            int i = open.Pop();
            // A pixel can be pushed more than once, so repeats and pixels of other colours are
            // skipped here.
            if (!Same(pixels[i], from))
            {
                continue;
            }
            pixels[i] = to;
            int px = i % w;
            if (px > 0) open.Push(i - 1);
            if (px < w - 1) open.Push(i + 1);
            if (i >= w) open.Push(i - w);
            if (i + w < w * h) open.Push(i + w);
        }
        tex.SetPixels32(pixels);
    }

    private static bool Same(Color32 a, Color32 b)
    {
        return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
    }
}
