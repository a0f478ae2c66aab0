using System.IO;
using System.Linq;
using PuzzleGame.Game.Piece;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Board steps shared by T2's tests: start a round through the menu and the pre-game screen, drag
/// and turn pieces with injected touches, read the board and the save file.
/// </summary>
public static class BoardHelpers
{
    public static Puzzle Board
    {
        get { return Puzzle.sharedInstance; }
    }

    public static PuzzlePiece Piece(int id)
    {
        return Board.getPieces()[id];
    }

    /// <summary>
    /// From the main menu: taps picture tile n, the mode and rotation toggles and start, then waits
    /// until the pieces are cut and placed (a new game then waits for the tap to continue).
    /// </summary>
    public static void Start(int picture = 0, int mode = 0, bool rotation = false)
    {
        PageItem tile = GameHarness.Top.viewObject.GetComponentsInChildren<PageItem>().OrderBy(p => p.transform.localPosition.x).ElementAt(picture);
        GameHarness.Tap(tile.gameObject);
        StartedGameSettingsView view = GameHarness.View<StartedGameSettingsView>();
        GameHarness.Tap(view.difficult[mode].gameObject);
        GameHarness.Tap(view.rotation[rotation ? 1 : 0].gameObject);
        GameHarness.Tap(view.btnStartGame);
        GameHarness.Until(() => Board != null && Board.IsGamePlaying, 30f, "the pieces to be placed");
    }

    /// <summary>
    /// A new game on a fresh boot, past the tap to continue: every piece in the tray, play started.
    /// </summary>
    public static void Play(int mode = 0, bool rotation = false)
    {
        GameHarness.Boot();
        Start(0, mode, rotation);
        GameHarness.Tap(GameHarness.View<GameView>().tapToContinue);
        GameHarness.Until(() => Board.isStartGame, 10f, "the pieces to fly into the tray");
    }

    public static Vector2 ToScreen(Vector3 world)
    {
        Vector3 s = ServiceLocator.sharedInstance.GameCamera.WorldToScreenPoint(world);
        return new Vector2(s.x, s.y);
    }

    public static Vector2 CellScreen(int cell)
    {
        return ToScreen(PuzzleGrid.coordinatesToPosition(PuzzleGrid.indexToCoordinates(cell)));
    }

    /// <summary>
    /// Presses the piece at its centre, drags it to the screen point, releases it there and lets
    /// the snap finish; held runs while the piece is still held.
    /// </summary>
    public static void DragTo(PuzzlePiece piece, Vector2 to, System.Action held = null)
    {
        GameObject go = piece.getGo();
        Vector2 from = ToScreen(go.transform.position);
        Assert.True(UICamera.InjectPress(go, from), "no press on " + go);
        EngineLoop.Step();
        // The piece is picked up where the drag starts, a few pixels on.
        UICamera.InjectMove(from + new Vector2(5f, 0f));
        for (int i = 1; i <= 4; i++)
        {
            EngineLoop.Step();
            UICamera.InjectMove(Vector2.Lerp(from, to, i / 4f));
        }
        EngineLoop.Step();
        if (held != null)
        {
            held();
        }
        UICamera.InjectRelease();
        GameHarness.Run(0.5f);
    }

    public static void DragToCell(PuzzlePiece piece, int cell)
    {
        DragTo(piece, CellScreen(cell));
    }

    /// <summary>
    /// Drags each piece to its own cell.
    /// </summary>
    public static void Solve(params int[] ids)
    {
        foreach (int id in ids)
        {
            DragToCell(Piece(id), id);
        }
    }

    /// <summary>
    /// Taps a piece on the board until it shows the given turn (a tap turns it 90 degrees).
    /// </summary>
    public static void Turn(PuzzlePiece piece, RotationDirection to, bool atLeastOnce = false)
    {
        for (int i = 0; i < 5 && (piece.pieceRotation.CurrentRotation != to || (atLeastOnce && i == 0)); i++)
        {
            GameHarness.Tap(piece.getGo());
            GameHarness.Run(0.2f);
        }
        Assert.Equal(to, piece.pieceRotation.CurrentRotation);
    }

    public static void AssertAt(float x, float y, PuzzlePiece piece)
    {
        Vector2 at = piece.getCoordinates();
        Assert.True((at - new Vector2(x, y)).magnitude < 1e-3f, "piece " + piece.getID() + " is at " + at + ", not at " + new Vector2(x, y));
    }

    public static float ZAngle(PuzzlePiece piece)
    {
        return Mathf.Round(piece.getGo().transform.eulerAngles.z) % 360f;
    }

    public static int Depth(PuzzlePiece piece)
    {
        return piece.getGo().GetComponent<UIWidget>().depth;
    }

    /// <summary>
    /// The save files of the persistent folder, by name without extension.
    /// </summary>
    public static string[] SaveFiles()
    {
        return Directory.GetFiles(Path.Combine(EngineLoop.PersistentDataPath, "Saves")).Select(Path.GetFileNameWithoutExtension).ToArray();
    }

    public static PuzzleState SavedState()
    {
        return PuzzleState.Load(SaveGameManager.GetFullPath(Assert.Single(SaveFiles())));
    }

    public static int Logged(string fragment)
    {
        return EngineLoop.Log.Count(line => line.Contains(fragment));
    }
}
