/*
 * Maps a rectangular play area onto an X by Y grid of square cells and converts between piece
 * indices, grid coordinates and world positions. init must run first: it takes the area's corners,
 * picks the largest square cell size that fits, centres the grid and precomputes every cell's
 * position. All state is static, so each call reflects the most recent init.
 */
using UnityEngine;

public static class PuzzleGrid
{

    private static int _xCount;
    private static int _yCount;
    private static int minPixelsX;
    private static int maxPixelsX;
    private static int minPixelsY;
    private static int maxPixelsY;

    private static float minX;
    private static float maxX;
    private static float minY;
    private static float maxY;

    private static float pieceWidth;
    private static float pieceHeight;
    private static Vector2[] points;

    private static bool _center;

    public static int X
    {
        get { return _xCount; }
    }

    public static int Y
    {
        get { return _yCount; }
    }

    private static Vector3[] _corners = new Vector3[4];


    /// <summary>
    /// Order matters: calculatePieceSize fills the pixel bounds converted here, and setPoints needs
    /// the converted bounds.
    /// </summary>
    public static void init(Vector3[] corners, int x, int y, bool center)
    {
        _xCount = x;
        _yCount = y;
        _center = center;
        _corners = corners;
        calculatePieceSize();

        minX = CameraHelper.pixelsToUnits(minPixelsX);
        maxX = CameraHelper.pixelsToUnits(maxPixelsX);
        minY = CameraHelper.pixelsToUnits(minPixelsY);
        maxY = CameraHelper.pixelsToUnits(maxPixelsY);

        setPoints();

    }

    /// <summary>
    /// The cell size is the smaller of width/X and height/Y in whole pixels; a 1000 by 600 area
    /// with 8 by 4 cells gives min(125, 150) = 125. Leftover space is split evenly on both sides.
    /// Here that is 0 horizontally and 100 vertically, so the grid top sits 50 pixels below the
    /// area top.
    /// </summary>
    private static void calculatePieceSize()
    {
        int pieceSizeInPixels = 0;
        int gridWidthPixels = CameraHelper.unitsToPixels(_corners[2].x - _corners[0].x);
        int gridHeightPixels = CameraHelper.unitsToPixels(_corners[2].y - _corners[0].y);
        pieceSizeInPixels = Mathf.Min(gridWidthPixels / _xCount, gridHeightPixels / _yCount);
        pieceWidth = CameraHelper.pixelsToUnits(pieceSizeInPixels);
        pieceHeight = CameraHelper.pixelsToUnits(pieceSizeInPixels);
        int gridWidthInPixels = _xCount * pieceSizeInPixels;
        minPixelsX = CameraHelper.unitsToPixels(_corners[0].x) + (gridWidthPixels - gridWidthInPixels) / 2;
        maxPixelsX = minPixelsX + gridWidthInPixels;
        int gridHeightInPixels = _yCount * pieceSizeInPixels;
        maxPixelsY = CameraHelper.unitsToPixels(_corners[2].y) - (gridHeightPixels - gridHeightInPixels) / 2;
        minPixelsY = maxPixelsY - gridHeightInPixels;
    }

    public static float getGridWidth()
    {
        return maxX - minX;
    }

    public static int getGridPixelWidth()
    {
        return getPiecePixelSize() * _xCount;
    }

    public static float getGridHeight()
    {
        return maxY - minY;
    }

    public static int getGridPixelHeight()
    {
        return getPiecePixelSize() * _yCount;
    }

    public static float getPieceSize()
    {
        return pieceWidth;
    }

    public static int getPiecePixelSize()
    {
        return CameraHelper.unitsToPixels(pieceWidth);
    }

    /// <summary>
    /// Linear search over the precomputed cell positions, in which ties keep the lower index; it
    /// needs init to have filled points.
    /// </summary>
    public static int closestPointIndex(Vector3 victim)
    {
        int closestIndex = 0;
        float distance = PuzzleGrid.distance(victim, points[closestIndex]);
        float closestDistance = distance;

        for (int id = 1; id < points.Length; id++)
        {
            distance = PuzzleGrid.distance(victim, points[id]);

            if (distance < closestDistance)
            {
                closestIndex = id;
                closestDistance = distance;
            }
        }
        return closestIndex;
    }

    /// <summary>
    /// With centring on, the result is the centre of a cell rather than its lower-left corner.
    /// </summary>
    static float _getXbyX(int x)
    {
        return minX + pieceWidth * x + (_center ? pieceWidth / 2 : 0);
    }

    static float _getYbyY(int y)
    {
        return minY + pieceHeight * y + (_center ? pieceHeight / 2 : 0);
    }

    public static int indexToX(int index)
    {
        return index % _xCount;
    }

    public static int indexToY(int index)
    {
        return index / _xCount;
    }

    /// <summary>
    /// Returns -1 for coordinates outside the grid.
    /// </summary>
    public static int toIndex(int x, int y)
    {
        if (x < 0 || x >= _xCount || y < 0 || y >= _yCount)
            return -1;
        return x + y * _xCount;
    }

    /// <summary>
    /// Returns index offsets to each existing orthogonal neighbour, in the order left, right,
    /// previous row, next row. With X=4 and Y=3, id 4 gives {1, -4, 4}.
    /// </summary>
    public static int[] getNeighborsMap(int id)
    {
        int[] neighbors = new int[0];
        if (id % _xCount != 0)
            neighbors = ArrayWizard.Add(neighbors, -1);
        if ((id + 1) % _xCount != 0)
            neighbors = ArrayWizard.Add(neighbors, 1);
        if (id >= _xCount)
            neighbors = ArrayWizard.Add(neighbors, -_xCount);
        if (id < _xCount * _yCount - _xCount)
            neighbors = ArrayWizard.Add(neighbors, _xCount);
        return neighbors;
    }

    public static int coordinatesToIndex(Vector2 coordinates)
    {
        // Has no bounds check, and the float sum is truncated to an int.
        return (int)(coordinates.x + coordinates.y * _xCount);
    }

    public static Vector2 indexToCoordinates(int id)
    {
        return new Vector2(indexToX(id), indexToY(id));
    }

    public static Vector2 coordinatesToPosition(Vector2 v)
    {
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    /// <summary>
    /// The extra parameters do not affect the result, which equals that of the two-argument
    /// overload.
    /// </summary>
    public static Vector2 coordinatesToPosition(Vector2 v, int id, int offset, int parent)
    {
        return new Vector2(_getXbyX(Mathf.RoundToInt(v.x)), _getYbyY(Mathf.RoundToInt(v.y)));
    }

    static void setPoints()
    {
        var count = _xCount * _yCount;
        points = new Vector2[count];
        for (var index = 0; index < count; index++)
        {
            points[index] = new Vector2(_getXbyX(indexToX(index)), _getYbyY(indexToY(index)));
        }
    }

    /// <summary>
    /// Rotates by angle degrees about the Z axis; 0 returns the vector unchanged.
    /// </summary>
    public static Vector2 RotateCoordinates(int angle, Vector2 vector)
    {
        if (angle == 0)
            return vector;
        return Quaternion.Euler(0, 0, angle) * vector;
    }

    static float distance(Vector2 victim, Vector2 target)
    {
        return (victim - target).magnitude;
    }

    public static Vector2[] getMinMaxRect()
    {
        Vector2[] minMax = new Vector2[2];
        minMax[0] = new Vector2(minX, minY);
        minMax[1] = new Vector2(maxX, maxY);
        return minMax;
    }

}
