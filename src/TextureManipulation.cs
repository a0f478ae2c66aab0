/*
 * Copies rectangular regions between row-major Color32 arrays, with pixel (x, y) at x + y * width,
 * and clears a connected area by scanline flood fill: from a seed each row is walked right then
 * left, visited pixels become transparent black and are marked in a byte table, and unfilled
 * neighbours on adjacent rows are queued.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TextureManipulation
{
	/// <summary>
	/// Writes into dest in place and also returns it; a source index at or past the array end
	/// yields transparent black. Example: startX 2, startY 1, srcWidth 10 reads index 12 for the
	/// region's first pixel.
	/// </summary>
	public static Color32[] copyPixelsRegion(Color32[] src, int startX, int startY, int regionWidth, int regionHeight, int srcWidth, Color32[] dest, int destX, int destY, int destWidth)
	{
		// destX and destY are the paste point

		for (int i = 0; i < regionWidth; i++)
			for (int j = 0; j < regionHeight; j++)
			{
				int index = i + startX + (j + startY) * srcWidth;
				if (index >= src.Length)
				{
					dest[destX + i + (destY + j) * destWidth] = new Color32(0, 0, 0, 0);
				}
				else
				{
					dest[destX + i + (destY + j) * destWidth] = src[i + startX + (j + startY) * srcWidth];
				}
			}

		return dest;
	}

	/// <summary>
	/// Copies the region to the origin of a new array, with regionWidth as stride.
	/// </summary>
	public static Color32[] getPixelsRegion(Color32[] src, int startX, int startY, int regionWidth, int regionHeight, int srcWidth)
	{
		Color32[] result = new Color32[regionWidth * regionHeight];
		result = copyPixelsRegion(src, startX, startY, regionWidth, regionHeight, srcWidth, result, 0, 0, regionWidth);

		return result;
	}

	public struct Point
	{
		public short x;
		public short y;

		public Point(short aX, short aY)
		{
			x = aX;
			y = aY;
		}

		public Point(int aX, int aY) : this((short)aX, (short)aY)
		{
		}
	}

	public static Color32[] PuzzleFloodFillTexture(Color32[] colors, int w, int h, int aX, int aY, float treshold)
	{
		// Set to 1 once a pixel is filled, so later walks stop there.
		byte[] checkTable = new byte[colors.Length];
		
		Color32 target = (Color32)Color.clear;
		// Only its alpha matters: with threshold 0.5, a pixel of alpha 0.2 stops the fill, while
		// alpha 0.8 is cleared.
		Color32 victim = (Color32)new Color(0, 0, 0, treshold);
		
		Queue<Point> stack = new Queue<Point>();
		stack.Enqueue(new Point(aX, aY));

		while (stack.Count > 0)
		{
			Point head = stack.Dequeue();

			for (int i = head.x; i < w; i++)
			{
				if (checkTable[i + head.y * w] > 0 || IsMoreTransparent(colors[i + head.y * w], victim)) break;
				colors[i + head.y * w] = target;
				checkTable[i + head.y * w] = 1;

				// Queues the next row's pixel when it is inside the image, unfilled and not below
				// the threshold; the check after does the same for the previous row.
				if (head.y + 1 < h && checkTable[i + head.y * w + w] == 0 && !IsMoreTransparent(colors[i + head.y * w + w], victim))
					stack.Enqueue(new Point((short)i, (short)(head.y + 1)));
				if (head.y - 1 >= 0 && checkTable[i + head.y * w - w] == 0 && !IsMoreTransparent(colors[i + head.y * w - w], victim))
					stack.Enqueue(new Point((short)i, (short)(head.y - 1)));
			}

			// Walks left starting one before the seed, since the seed itself was handled by the
			// right walk; only when the seed was filled, so the walk stays connected to it.
			for (int i = head.x - 1; i >= 0 && checkTable[head.x + head.y * w] > 0; i--)
			{
				if (checkTable[i + head.y * w] > 0 || IsMoreTransparent(colors[i + head.y * w], victim)) break;
				colors[i + head.y * w] = target;
				checkTable[i + head.y * w] = 1;

				if (head.y + 1 < h && checkTable[i + head.y * w + w] == 0 && !IsMoreTransparent(colors[i + head.y * w + w], victim))
					stack.Enqueue(new Point((short)i, (short)(head.y + 1)));
				if (head.y - 1 >= 0 && checkTable[i + head.y * w - w] == 0 && !IsMoreTransparent(colors[i + head.y * w - w], victim))
					stack.Enqueue(new Point((short)i, (short)(head.y - 1)));
			}
		}

		checkTable = null;
		return colors;
	}

	/// <summary>
	/// Strictly less, so a pixel whose alpha equals the threshold is still filled.
	/// </summary>
	private static bool IsMoreTransparent(Color victim, Color target)
	{
		return victim.a < target.a;
	}
}
