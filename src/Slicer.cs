/*
 * Stretches a bordered texture to width×height in the manner of nine-slicing. The corners are
 * copied at their original size, a single column or row of each edge is repeated along the sides,
 * and the middle gets one colour taken from the source. The result is a new non-mipmapped texture
 * in the source's format.
 */
using UnityEngine;

public static class Slicer {

    public static Texture2D Slice(Texture2D victim, int left, int right, int top, int bottom, int width, int height) {
        Texture2D mask = new Texture2D(width, height, victim.format, false);

        // FloodFillArea is called at the centre with the source pixel at (left+1, bottom+1), which
        // lies one pixel inside the bottom-left corner block.
        mask.FloodFillArea(width / 2, height / 2, victim.GetPixel(left + 1, bottom + 1));
        //angles
        Color[] pix = victim.GetPixels(0, 0, left, bottom);
        // Corners are placed at full size, so width needs to be at least left + right and height
        // at least bottom + top for them not to overlap.
        mask.SetPixels(0, 0, left, bottom, pix);
        pix = victim.GetPixels(victim.width - right, 0, right, bottom);
        mask.SetPixels(width - right, 0, right, bottom, pix);
        pix = victim.GetPixels(0, victim.height - top, left, top);
        mask.SetPixels(0, height - top, left, top, pix);
        pix = victim.GetPixels(victim.width - right, victim.height - top, right, top);
        mask.SetPixels(width - right, height - top, right, top, pix);

        //horisontal
        pix = victim.GetPixels(left, 0, 1, bottom);
        // The column at x = left is repeated for each x from left up to width − right. With a
        // 200-wide mask and borders of 16, that is 168 columns.
        for(int i = left; i < width - right; i++) {
            mask.SetPixels(i, 0, 1, bottom, pix);
        }
        pix = victim.GetPixels(left, victim.height - top, 1, top);
        for(int i = left; i < width - right; i++) {
            mask.SetPixels(i, height - top, 1, top, pix);
        }
        //for vertical lines
        pix = victim.GetPixels(0, bottom, left, 1);
        for(int i = bottom; i < height - top; i++) {
            mask.SetPixels(0, i, left, 1, pix);
        }
        pix = victim.GetPixels(victim.width - right, bottom, right, 1);
        for(int i = bottom; i < height - top; i++) {
            mask.SetPixels(width - right, i, right, 1, pix);
        }

        // Apply sends the pixel changes made above to the GPU.
        mask.Apply();
        return mask;
    }
}
