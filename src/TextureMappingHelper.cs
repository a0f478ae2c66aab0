using UnityEngine;

/// <summary>
/// Lays the pieces out for cutting: each piece gets a square cell of its own, pieceSize +
/// 2 * extraSize wide, cells side by side in grid order (row 0 at the bottom, as in textures), so
/// one point of the picture stands in two neighbouring cells 2 * extraSize apart. The layout is
/// split into TextureWizard.mappedTexturesCount textures along cell borders.
/// </summary>
public class TextureMappingHelper
{
    public int pieceSize;
    public int extraSize;
    public int width;
    public int height;

    private int _x;
    private int _y;
    private int _cell;
    private int _cellsPerSegmentX;
    private int _cellsPerSegmentY;
    private int _segmentsX;
    private int _segmentsY;

    public TextureMappingHelper(int x, int y, float overlap)
    {
        _x = x;
        _y = y;
        pieceSize = PuzzleGrid.getGridPixelWidth() / x;
        extraSize = (int)(overlap * pieceSize);
        _cell = pieceSize + 2 * extraSize;
        width = x * _cell;
        height = y * _cell;
        _cellsPerSegmentX = (x + TextureWizard.mappedTexturesCount.x - 1) / TextureWizard.mappedTexturesCount.x;
        _cellsPerSegmentY = (y + TextureWizard.mappedTexturesCount.y - 1) / TextureWizard.mappedTexturesCount.y;
        _segmentsX = (x + _cellsPerSegmentX - 1) / _cellsPerSegmentX;
        _segmentsY = (y + _cellsPerSegmentY - 1) / _cellsPerSegmentY;
    }

    /// <summary>
    /// Bottom-left pixel of piece (x, y)'s core in the layout.
    /// </summary>
    public Vector2 getPieceStart(int x, int y)
    {
        return new Vector2(x * _cell + extraSize, y * _cell + extraSize);
    }

    /// <summary>
    /// Border 0 is the edge shared with the piece above, border 1 the one with the piece to the right.
    /// </summary>
    public bool doNeedBorder(int x, int y, int border)
    {
        return border == 0 ? y < _y - 1 : x < _x - 1;
    }

    /// <summary>
    /// The top-left corner of the core: border 0's curve runs from it along +x, border 1's curve
    /// (turned by -90 degrees) runs from the top-right corner down.
    /// </summary>
    public Vector2 getBorderStart(int x, int y, int border)
    {
        return getPieceStart(x, y) + new Vector2(border == 0 ? 0 : pieceSize, pieceSize);
    }

    /// <summary>
    /// Copies into each cell the picture under the core and its margins, transparent where the
    /// margin lies outside the picture.
    /// </summary>
    public Color32[] ExtractPixels(Texture2D picture)
    {
        Color32[] src = picture.GetPixels32();
        int w = picture.width;
        int h = picture.height;
        Color32[] result = new Color32[width * height];
        for (int y = 0; y < _y; y++)
        {
            for (int x = 0; x < _x; x++)
            {
                int fromX = x * pieceSize - extraSize;
                int fromY = y * pieceSize - extraSize;
                int x0 = Mathf.Max(fromX, 0);
                int y0 = Mathf.Max(fromY, 0);
                int x1 = Mathf.Min(fromX + _cell, w);
                int y1 = Mathf.Min(fromY + _cell, h);
                TextureManipulation.copyPixelsRegion(src, x0, y0, x1 - x0, y1 - y0, w,
                    result, x * _cell + x0 - fromX, y * _cell + y0 - fromY, width);
            }
        }
        return result;
    }

    /// <summary>
    /// Cuts the layout into the mapped textures.
    /// </summary>
    public Texture2D[] InjectPixels(Color32[] pixels)
    {
        Texture2D[] result = new Texture2D[_segmentsX * _segmentsY];
        for (int sy = 0; sy < _segmentsY; sy++)
        {
            for (int sx = 0; sx < _segmentsX; sx++)
            {
                int w = SegmentCells(sx, _cellsPerSegmentX, _x) * _cell;
                int h = SegmentCells(sy, _cellsPerSegmentY, _y) * _cell;
                Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
                tex.SetPixels32(TextureManipulation.getPixelsRegion(pixels,
                    sx * _cellsPerSegmentX * _cell, sy * _cellsPerSegmentY * _cell, w, h, width));
                tex.Apply();
                result[sx + sy * _segmentsX] = tex;
            }
        }
        return result;
    }

    private static int SegmentCells(int segment, int perSegment, int count)
    {
        return Mathf.Min(perSegment, count - segment * perSegment);
    }

    public int GetSegmentIndex(int id)
    {
        return PuzzleGrid.indexToX(id) / _cellsPerSegmentX + PuzzleGrid.indexToY(id) / _cellsPerSegmentY * _segmentsX;
    }

    /// <summary>
    /// The piece's core plus extraSize on its inner edges, in its mapped texture, in NGUI's sprite
    /// coordinates (pixels from the texture's top-left corner).
    /// </summary>
    public Rect GetSpriteRect(int id)
    {
        int x = PuzzleGrid.indexToX(id);
        int y = PuzzleGrid.indexToY(id);
        int left = x > 0 ? extraSize : 0;
        int right = x < _x - 1 ? extraSize : 0;
        int bottom = y > 0 ? extraSize : 0;
        int top = y < _y - 1 ? extraSize : 0;
        int segmentHeight = SegmentCells(y / _cellsPerSegmentY, _cellsPerSegmentY, _y) * _cell;
        Vector2 start = getPieceStart(x % _cellsPerSegmentX, y % _cellsPerSegmentY);
        return new Rect(start.x - left, segmentHeight - (start.y + pieceSize + top),
            left + pieceSize + right, bottom + pieceSize + top);
    }
}
