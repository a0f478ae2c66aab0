using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BoardHelpers;

public class CuttingTests
{
    /// <summary>
    /// The cut pieces of a 6x4 game tile the picture: each pixel is opaque in exactly one piece
    /// (a seam of a couple of pixels is let pass where two pieces meet), every inner edge has a tab,
    /// the tabs point both ways, and along the picture's border each piece keeps its own cell up to
    /// the corners.
    /// </summary>
    [Fact]
    public void ThePiecesTileThePictureWithTabbedInnerEdgesAndStraightOuterEdges()
    {
        GameHarness.Boot();
        Start(0, 1);
        TextureMappingHelper cut = TextureWizard.helper;
        Color32[] layout = Assert.Single(TextureWizard.mappedTextures).GetPixels32();
        int ps = cut.pieceSize, ex = cut.extraSize, cols = PuzzleGrid.X, rows = PuzzleGrid.Y, w = cols * ps, h = rows * ps;

        // Owner of each picture pixel: the piece opaque there, -1 for none, -2 for several.
        int[] owner = new int[w * h];
        for (int py = 0; py < h; py++)
        {
            for (int px = 0; px < w; px++)
            {
                int found = -1;
                for (int y = Mathf.Max(0, (py - ex) / ps); y <= Mathf.Min(rows - 1, (py + ex) / ps); y++)
                {
                    for (int x = Mathf.Max(0, (px - ex) / ps); x <= Mathf.Min(cols - 1, (px + ex) / ps); x++)
                    {
                        Vector2 core = cut.getPieceStart(x, y);
                        int lx = (int)core.x + px - x * ps, ly = (int)core.y + py - y * ps;
                        bool inCell = px - x * ps >= -ex && px - x * ps < ps + ex && py - y * ps >= -ex && py - y * ps < ps + ex;
                        if (inCell && layout[ly * cut.width + lx].a > 127)
                        {
                            found = found == -1 ? x + y * cols : -2;
                        }
                    }
                }
                owner[py * w + px] = found;
            }
        }

        List<string> faults = new List<string>();
        for (int py = 0; py < h; py++)
        {
            for (int px = 0; px < w; px++)
            {
                if (owner[py * w + px] < 0 && Near(owner, w, h, px, py).Count() < 2)
                {
                    faults.Add((owner[py * w + px] == -1 ? "nobody's" : "shared") + " pixel " + px + "," + py);
                }
                bool rim = px == 0 || py == 0 || px == w - 1 || py == h - 1;
                // Along the rim a cell's piece may give way only within 3 pixels of its corners.
                bool nearCorner = (py == 0 || py == h - 1) && Mathf.Min(px % ps, ps - 1 - px % ps) < 3 || (px == 0 || px == w - 1) && Mathf.Min(py % ps, ps - 1 - py % ps) < 3;
                if (rim && !nearCorner && owner[py * w + px] != px / ps + py / ps * cols)
                {
                    faults.Add("rim pixel " + px + "," + py + " is not its cell's");
                }
            }
        }
        Assert.True(faults.Count == 0, faults.Count + " faults, e.g. " + string.Join("; ", faults.Take(5)));

        // Each inner edge's direction, and whether its tab lies in the second piece's cell.
        List<(bool, bool)> ways = new List<(bool, bool)>();
        for (int id = 0; id < cols * rows; id++)
        {
            foreach (int next in new[] { (id + 1) % cols != 0 ? id + 1 : -1, id + cols < cols * rows ? id + cols : -1 })
            {
                if (next < 0)
                {
                    continue;
                }
                int into = Tab(owner, w, ps, next, id, cols), back = Tab(owner, w, ps, id, next, cols);
                Assert.True(Mathf.Max(into, back) > ps * ps / 100, "no tab between pieces " + id + " and " + next);
                ways.Add((next == id + 1, into > back));
            }
        }
        Assert.True(ways.Distinct().Count() == 4, "the tabs of one direction all point the same way: " + string.Join(" ", ways));
    }

    /// <summary>
    /// The pieces owning pixels within two pixels of (px, py).
    /// </summary>
    private static IEnumerable<int> Near(int[] owner, int w, int h, int px, int py)
    {
        HashSet<int> ids = new HashSet<int>();
        for (int y = Mathf.Max(0, py - 2); y <= Mathf.Min(h - 1, py + 2); y++)
        {
            for (int x = Mathf.Max(0, px - 2); x <= Mathf.Min(w - 1, px + 2); x++)
            {
                if (owner[y * w + x] >= 0)
                {
                    ids.Add(owner[y * w + x]);
                }
            }
        }
        return ids;
    }

    /// <summary>
    /// Pixels of piece a's cell owned by its neighbour b in the middle fifth along their edge, where
    /// the tab stands and the edge's shallower swing the other way does not.
    /// </summary>
    private static int Tab(int[] owner, int w, int ps, int a, int b, int cols)
    {
        int count = 0, x0 = a % cols * ps, y0 = a / cols * ps;
        for (int y = y0; y < y0 + ps; y++)
        {
            for (int x = x0; x < x0 + ps; x++)
            {
                int along = Mathf.Abs(a - b) == 1 ? y - y0 : x - x0;
                count += along * 5 >= ps * 2 && along * 5 < ps * 3 && owner[y * w + x] == b ? 1 : 0;
            }
        }
        return count;
    }
}
