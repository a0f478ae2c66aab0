/*
 * Resamples a texture's whole pixel array to a new size with bilinear filtering, then resizes the
 * texture and writes the new pixels back.
 */
using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Resizes the texture in place to newWidth by newHeight, sampling bilinearly between pixel
    /// centres.
    /// </summary>
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width;
        int h = tex.height;
        Color[] src = tex.GetPixels();
        Color[] dst = new Color[newWidth * newHeight];
        float ratioX = (float)w / newWidth;
        float ratioY = (float)h / newHeight;
        for (int y = 0; y < newHeight; y++)
        {
            // Maps the destination pixel centre into source coordinates and clamps at the edges;
            // halving 4 pixels to 2 gives fx 0.5 for x 0, an even blend of source pixels 0 and 1.
            float fy = Mathf.Clamp((y + 0.5f) * ratioY - 0.5f, 0, h - 1);
            int y0 = (int)fy;
            int y1 = Mathf.Min(y0 + 1, h - 1);
            float ty = fy - y0;
            for (int x = 0; x < newWidth; x++)
            {
                float fx = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0, w - 1);
                int x0 = (int)fx;
                int x1 = Mathf.Min(x0 + 1, w - 1);
                float tx = fx - x0;
                Color bottom = Color.Lerp(src[y0 * w + x0], src[y0 * w + x1], tx);
                Color top = Color.Lerp(src[y1 * w + x0], src[y1 * w + x1], tx);
                dst[y * newWidth + x] = Color.Lerp(bottom, top, ty);
            }
        }
        // The source pixels were read before this resize, and dst already matches the new size.
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(dst);
        tex.Apply();
    }
}
