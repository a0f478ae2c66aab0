using System.Linq;
using PuzzleGame.Game.Piece;
using UnityEngine;
using Xunit;
using static BoardHelpers;

/// <summary>
/// The rules under play: the grid's cells, neighbours and turns, when pieces join, when a group
/// locks.
/// </summary>
public class GridAndGroupTests
{
    /// <summary>
    /// A 4x3 grid of 0.5-unit cells from (-1, -0.75); positions in cells from its bottom-left.
    /// </summary>
    private static void Grid()
    {
        if (ServiceLocator.sharedInstance == null)
        {
            GameHarness.Boot();
        }
        PuzzleGrid.init(new[] { new Vector3(-1f, -0.75f), new Vector3(-1f, 0.75f), new Vector3(1f, 0.75f), new Vector3(1f, -0.75f) }, 4, 3, true);
        Assert.Equal(0.5f, PuzzleGrid.getPieceSize(), 3);
    }

    [Theory]
    [InlineData(0.5f, 0.5f, 0)]
    [InlineData(3.5f, 2.5f, 11)]
    [InlineData(2.9f, 1.1f, 6)]
    [InlineData(1.1f, 1.9f, 5)]
    [InlineData(-2f, 1.5f, 4)]
    [InlineData(1.5f, 9f, 9)]
    public void APositionGoesToTheNearestCell(float x, float y, int cell)
    {
        Grid();
        Assert.Equal(cell, PuzzleGrid.closestPointIndex(new Vector3(-1f + x * 0.5f, -0.75f + y * 0.5f)));
        Assert.Equal(new Vector2(-1f + (cell % 4 + 0.5f) * 0.5f, -0.75f + (cell / 4 + 0.5f) * 0.5f), PuzzleGrid.coordinatesToPosition(PuzzleGrid.indexToCoordinates(cell)));
    }

    [Theory]
    [InlineData(0, new[] { 1, 4 })]
    [InlineData(3, new[] { 2, 7 })]
    [InlineData(4, new[] { 0, 5, 8 })]
    [InlineData(7, new[] { 3, 6, 11 })]
    [InlineData(9, new[] { 5, 8, 10 })]
    [InlineData(6, new[] { 2, 5, 7, 10 })]
    public void NeighboursStopAtTheGridsEdges(int id, int[] neighbours)
    {
        Grid();
        Assert.Equal(neighbours, PuzzleGrid.getNeighborsMap(id).Select(offset => id + offset).OrderBy(n => n));
    }

    /// <summary>
    /// The game turns offsets by minus the clockwise angle.
    /// </summary>
    [Theory]
    [InlineData(-90, 1, 0, 0, -1)]
    [InlineData(-180, 1, 2, -1, -2)]
    [InlineData(-270, 1, -1, 1, 1)]
    public void TurnedOffsetsTurnClockwise(int angle, float x, float y, float tx, float ty)
    {
        Vector2 turned = PuzzleGrid.RotateCoordinates(angle, new Vector2(x, y));
        Assert.True((turned - new Vector2(tx, ty)).magnitude < 1e-4f, turned.ToString());
    }

    /// <summary>
    /// Placements are (piece, cell, clockwise turn) triples on a 4x3 board; the first piece's group
    /// then catches its neighbours, as when it is dropped or turned. Pieces 5 and 6 sit side by side
    /// in the picture, 2 below 6.
    /// </summary>
    [Theory]
    [InlineData(true, new[] { 5, 4, 0, 6, 5, 0 })]
    [InlineData(false, new[] { 5, 5, 0, 6, 7, 0 })]
    [InlineData(true, new[] { 5, 5, 90, 6, 1, 90 })]
    [InlineData(false, new[] { 5, 5, 90, 6, 1, 0 })]
    [InlineData(false, new[] { 5, 5, 90, 6, 6, 90 })]
    [InlineData(true, new[] { 5, 6, 180, 6, 5, 180 })]
    [InlineData(true, new[] { 5, 10, 90, 6, 6, 90, 2, 5, 90 })]
    public void PiecesJoinOnlyAtTheOffsetAndTurnOfThePicture(bool join, int[] placements)
    {
        Play(0, true);
        for (int i = 0; i < placements.Length; i += 3)
        {
            PuzzlePiece piece = Piece(placements[i]);
            piece.putToContainer(0, true);
            piece.setCoordinates(placements[i + 1]);
            piece.pieceRotation.RotateBySaveGame((RotationDirection)placements[i + 2]);
        }
        PuzzlePiece first = Piece(placements[0]);
        for (int i = 0; i < placements.Length / 3; i++)
        {
            first.getGroup().catchNeighbors(first.getCoordinates() - PuzzleGrid.indexToCoordinates(first.getID()));
        }
        Assert.Equal(join ? placements.Length / 3 : 1, first.getGroup().getGroupSize());
    }

    /// <summary>
    /// A solved group of ten locks only with snapping on and a corner in it (the job test shows
    /// one that locks).
    /// </summary>
    [Theory]
    [InlineData(1, true, new[] { 1, 2, 3, 4, 7, 8, 9, 10, 13, 14 })]
    [InlineData(0, false, new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 })]
    public void OnlyLargeCornerGroupsLockWithSnappingOn(int mode, bool snapping, int[] ids)
    {
        Play(mode);
        SettingsManager.SetBoolean("is_sticking_enabled", snapping);
        Solve(ids);
        Assert.Equal(10, Piece(ids[0]).getGroup().getGroupSize());
        Assert.All(ids, id => Assert.False(Piece(id).locked));
    }
}
