/*
 * Plays 4x3 rounds through injected drags, taps and touches, then checks cells, groups, depths,
 * tray contents, camera state and the saved state after each move. Pieces are placed by id and the
 * checks rest on the picture's layout, where id i belongs at column i mod 4, row i div 4. Joining
 * depends only on matching the picture's relative offset and turn, not on the absolute cell, and a
 * group of ten with a corner locks once snapping is on. The zoom test steps the engine frame by
 * frame so each injected touch is seen.
 */
using System.Linq;
using PuzzleGame.Game.Piece;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;
using static BoardHelpers;

/// <summary>
/// Playing a round (4x3 pieces): dragging, joining, turning, the help panel's tools, zoom and pan.
/// </summary>
public class PlayTests
{
    [Fact]
    public void DraggedPiecesSnapJoinMoveAsOneAndLockAsALargeCornerGroup()
    {
        Play();
        SettingsManager.SetBoolean("is_sticking_enabled", true);
        PuzzlePiece p0 = Piece(0), p1 = Piece(1), p6 = Piece(6);
        // The merge sound count is taken first, so the check after the drop expects exactly one
        // more, whatever the setup logged.
        int sounds = Logged("PlayOneShot PieceMerge");

        // Dropped 50 pixels right of and 40 below the centre of cell 11, the piece still snaps to
        // column 3, row 2, and this lone drop logs one merge sound.
        DragTo(p6, CellScreen(11) + new Vector2(50f, -40f));
        AssertAt(3, 2, p6);
        // Unity's == on Vector3 allows a tiny tolerance, so this checks the piece sits on the cell
        // centre, not just in the cell.
        Assert.True((Vector3)PuzzleGrid.coordinatesToPosition(new Vector2(3, 2)) == p6.getGo().transform.position);
        Assert.Same(Board.containerField, p6.getGo().transform.parent);
        Assert.Equal(sounds + 1, Logged("PlayOneShot PieceMerge"));

        // Cells 5 and 6 hold pieces 0 and 1 one column apart, as in the picture, so they join
        // although neither is in its own cell.
        DragToCell(p0, 5);
        DragToCell(p1, 6);
        Assert.Same(p0.getGroup(), p1.getGroup());
        Assert.NotSame(p0.getGroup(), p6.getGroup());
        // Smaller groups lie above larger ones; a lifted group above everything.
        Assert.True(Depth(p6) > Depth(p0) && Depth(p6) > Depth(p1));
        DragTo(p1, CellScreen(1), () => Assert.True(Depth(p0) > Depth(p6) && Depth(p1) > Depth(p6)));
        // Dropping p1 on cell 1 moves the whole pair, which brings p0 to cell 0 without touching
        // it.
        AssertAt(0, 0, p0);
        AssertAt(1, 0, p1);

        // With 0 and 1 already joined, these seven make nine pieces in one solved group, still one
        // short of the ten a lock needs.
        Solve(2, 3, 4, 5, 7, 8, 9);
        Assert.Equal(9, p0.getGroup().getGroupSize());
        Assert.False(p0.locked);
        // Piece 6 in its own cell makes ten with corner 0 in the group, so every member locks and
        // stops taking drags.
        DragToCell(p6, 6);
        Assert.Equal(10, p0.getGroup().getGroupSize());
        Assert.All(p0.getGroup().getMemberPieces(), p => Assert.True(p.locked && p.draggable.isDisabled));
        // The locked p0 ignores the drag and stays at cell 0.
        DragToCell(p0, 11);
        AssertAt(0, 0, p0);

        // A single piece dropped on the tray goes back into it, from the board too.
        PuzzlePiece p10 = Piece(10);
        // Cell 11 keeps piece 10 out of its own cell 10, where it would join the solved group
        // beside 6 and 9, so it is still a single piece when it reaches the tray.
        DragToCell(p10, 11);
        Assert.True(p10.onField);
        DragTo(p10, ToScreen(Board.scrollMask.transform.position) + new Vector2(0f, 40f));
        Assert.False(p10.onField);
        Assert.Same(Board.containerScrollerTransform, p10.getGo().transform.parent);
    }

    [Fact]
    public void ATapTurnsAPieceWithItsGroupAndOnlyEquallyTurnedPiecesJoin()
    {
        Play(0, true);
        PuzzlePiece p5 = Piece(5), p6 = Piece(6);
        DragToCell(p5, 5);
        // A 90-degree clockwise turn shows as a z angle of 270.
        Turn(p5, RotationDirection.RIGHT90);
        Assert.Equal(270f, ZAngle(p5));
        DragToCell(p6, 11);
        // Piece 6 is turned straight while it lies away from p5, so this turn cannot join or move
        // anything.
        Turn(p6, RotationDirection.NORMAL);

        // Cell 6 is right of p5, as in the picture, but p5 is turned and p6 is not, so they stay
        // apart.
        DragToCell(p6, 6);
        Assert.NotSame(p5.getGroup(), p6.getGroup());
        // Turning p5 back to straight gives both the same turn, and the turn itself runs the join
        // check, with no drop needed.
        Turn(p5, RotationDirection.NORMAL);
        Assert.Same(p5.getGroup(), p6.getGroup());

        // The group turns clockwise about the tapped piece: its right neighbour goes below it.
        Turn(p5, RotationDirection.RIGHT90);
        Assert.Equal(RotationDirection.RIGHT90, p6.pieceRotation.CurrentRotation);
        // p6 lies at offset (1, 0) from p5; turned by -90 that becomes (0, -1), so p6 moves from
        // (2, 1) to (1, 0) while p5 stays.
        AssertAt(1, 1, p5);
        AssertAt(1, 0, p6);
        Assert.Equal(270f, ZAngle(p5));
        Assert.Equal(270f, ZAngle(p6));

        // An equally turned piece dropped where the turned layout puts it joins at once.
        PuzzlePiece p4 = Piece(4);
        // Piece 4 is turned at cell 11, away from the group, so the turn cannot pull the group
        // along.
        DragToCell(p4, 11);
        Turn(p4, RotationDirection.RIGHT90);
        // Piece 4 belongs at offset (-1, 0) from p5; turned clockwise that is (0, 1), which puts
        // it at (1, 2), cell 9.
        DragToCell(p4, 9);
        Assert.Same(p5.getGroup(), p4.getGroup());
    }

    [Fact]
    public void TheBorderFilterKeepsOnlyBorderPiecesInTheTrayAndIsSaved()
    {
        Play();
        GameView view = GameHarness.View<GameView>();
        GameHarness.Tap(view.btnOpenHelp);
        GameHarness.Tap(view.btnFilter.gameObject);
        // On a 4x3 grid only cells (1, 1) and (2, 1) are inner, so the filter leaves 10 border
        // pieces in the tray.
        Draggable[] tray = Board.containerScrollerTransform.GetComponentsInChildren<Draggable>();
        Assert.Equal(10, tray.Length);
        Assert.All(tray, d => Assert.True(d.puzzlePiece.isBorderPiece()));
        // The two inner pieces are parked in the filter container rather than removed, which lets
        // the tray get all 12 back.
        Assert.Equal(new[] { 5, 6 }, Board.containerFilter.GetComponentsInChildren<Draggable>().Select(d => d.puzzlePiece.getID()).OrderBy(i => i));
        Assert.True(Board.BorderFilterToggle.value);
        Assert.True(SavedState().filterEnabled);

        GameHarness.Tap(view.btnFilter.gameObject);
        Assert.Equal(12, Board.containerScrollerTransform.childCount);
        Assert.False(SavedState().filterEnabled);
    }

    [Fact]
    public void TheBacklightAndTheMiniPictureWindowShowThePicture()
    {
        Play();
        GameView view = GameHarness.View<GameView>();
        UITexture backlight = Board.hint.GetComponent<UITexture>();
        // The backlight stays transparent until the hint button is tapped; opening the help panel
        // alone does not show it.
        Assert.Equal(0f, backlight.color.a);
        GameHarness.Tap(view.btnOpenHelp);
        Assert.Equal(0f, backlight.color.a);
        GameHarness.Tap(view.btnHint.gameObject);
        Assert.Same(TextureWizard.originalTexture, backlight.mainTexture);
        Assert.InRange(backlight.color.a, 0.01f, 0.5f);
        Assert.True(SavedState().hintVisible);
        GameHarness.Tap(view.btnHint.gameObject);
        Assert.Equal(0f, backlight.color.a);

        DragPreview preview = Board.dragPreview;
        GameHarness.Tap(view.btnViewHelp);
        Assert.True(preview.gameObject.activeInHierarchy);
        Assert.Same(TextureWizard.originalTexture, preview.textureM.mainTexture);
        // Dragged far to the right, the window stops at its panel's edge.
        GameObject picture = preview.textureM.gameObject;
        Vector2 at = UICamera.ScreenPoint(picture);
        UICamera.InjectPress(picture, at);
        UICamera.InjectMove(at + new Vector2(100f, 0f));
        // Short of the panel's edge, the window follows the pointer pixel for pixel.
        Assert.Equal(100f, UICamera.ScreenPoint(picture).x - at.x, 2);
        UICamera.InjectMove(at + new Vector2(3000f, 0f));
        UICamera.InjectRelease();
        Vector3[] corners = preview.GetComponent<UIWidget>().worldCorners;
        // After a 3000-pixel drag the top-right corner stops exactly at the screen's right edge.
        Assert.Equal(Screen.width, ServiceLocator.sharedInstance.MainCamera.WorldToScreenPoint(corners[2]).x, 2);
        GameHarness.Tap(preview.btnClose);
        Assert.False(preview.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TwoTouchesZoomTheBoardAndADragPansIt()
    {
        Play();
        Camera game = ServiceLocator.sharedInstance.GameCamera, overlay = ServiceLocator.sharedInstance.OverlayCamera;
        // The fingers move 40 pixels apart: the view zooms in by 0.4 of its size.
        Pinch(40f);
        Assert.Equal(0.6f, game.orthographicSize, 3);
        Assert.Equal(0.6f, overlay.orthographicSize, 3);

        GameObject surface = GameObject.Find("DragSurface");
        float x = game.transform.localPosition.x;
        UICamera.InjectPress(surface, new Vector2(640f, 360f));
        UICamera.InjectMove(new Vector2(540f, 360f));
        // The board follows a 100-pixel pan scaled by the camera size, 60 units at size 0.6.
        Assert.Equal(x + 100f * 0.6f, game.transform.localPosition.x, 2);
        // Panned far, the view stops at the board's edge: 1280 wide UI units, 0.6 of it shown.
        UICamera.InjectMove(new Vector2(-2000f, 360f));
        UICamera.InjectRelease();
        // Half of the hidden width bounds the pan: (1280 - 768) / 2 = 256.
        Assert.Equal((1280f - 1280f * 0.6f) / 2f, game.transform.localPosition.x, 2);
        Assert.Equal(game.transform.localPosition, overlay.transform.localPosition);

        // Spreading the fingers by a negative amount zooms out, and the size stops at 1, where no
        // pan is left, so the camera is centred again.
        Pinch(-100f);
        Assert.Equal((1f, 1f), (game.orthographicSize, overlay.orthographicSize));
        Assert.Equal(Vector3.zero, game.transform.localPosition);
    }

    /// <summary>
    /// The fingers were 200 pixels apart one frame earlier, at 540 and 740, and are then moved
    /// spread/2 outwards each. A second frame with no touches ends the gesture, so the next pinch
    /// starts from new positions.
    /// </summary>
    private static void Pinch(float spread)
    {
        Input.InjectTouches(
            new Touch { fingerId = 0, position = new Vector2(540f, 360f) - new Vector2(spread / 2f, 0f), deltaPosition = new Vector2(-spread / 2f, 0f), phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = new Vector2(740f, 360f) + new Vector2(spread / 2f, 0f), deltaPosition = new Vector2(spread / 2f, 0f), phase = TouchPhase.Moved });
        EngineLoop.Step();
        Input.InjectTouches();
        EngineLoop.Step();
    }
}
