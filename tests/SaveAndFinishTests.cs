/*
 * Checks how a round lasts and ends. Moves and pause write the save file, a reboot on the same
 * data folder brings back cells, groups and turns, finishing writes a completed save and walks
 * through the win dialogs, restart clears the progress, and share writes a screenshot. The last
 * three tests drive SavedGameFile, PuzzleState and the win count directly, without playing a
 * round. The rules checked here tie together: the save file's name carries picture, mode,
 * completion and rotation, and the rating count decides whether a win shows the rating dialog
 * first.
 */
using System.IO;
using System.Linq;
using Acme.Downloadable;
using Acme.Downloadable.Models;
using PuzzleGame.Game.Piece;
using PuzzleGame.Game.UI;
using Shared.Engine.UI;
using UnityEngine;
using Xunit;
using static BoardHelpers;

/// <summary>
/// Saving, resuming, finishing, restarting and sharing a round, and the rules of the save file and
/// the win count behind them.
/// </summary>
public class SaveAndFinishTests
{
    [Fact]
    public void ProgressIsSavedOnMovesAndPauseAndContinueRestoresIt()
    {
        Play(0, true);
        PuzzlePiece p5 = Piece(5), p6 = Piece(6), p0 = Piece(0);
        DragToCell(p5, 5);
        Turn(p5, RotationDirection.NORMAL);
        DragToCell(p6, 6);
        Turn(p6, RotationDirection.NORMAL);
        DragToCell(p0, 11);
        Turn(p0, RotationDirection.RIGHT90);
        // Container 0 is the board, cell 11 is (3, 2), and the saved rotation is in clockwise
        // degrees.
        PuzzlePieceState saved = SavedState().pieces[0];
        Assert.Equal(0, saved.container);
        Assert.Equal(new Vector2(3, 2), saved.position);
        Assert.Equal(90, saved.rotation);
        int[] turns = Board.getPieces().Select(p => p.pieceRotation.CurrentRotationInDegrees).ToArray();

        string file = SaveGameManager.GetFullPath(Assert.Single(SaveFiles()));
        // The file is deleted first, so only the pause can have written it again.
        File.Delete(file);
        EngineLoop.Pause(true);
        Assert.True(File.Exists(file));

        // Rebooting on the same folder starts every static afresh but keeps the files on disk.
        GameHarness.Boot(EngineLoop.PersistentDataPath);
        Start(0, 0, true);
        // A resumed round is under way at once; no tap is needed to fly the pieces.
        Assert.True(Board.isStartGame);
        p5 = Piece(5); p6 = Piece(6); p0 = Piece(0);
        AssertAt(1, 1, p5);
        AssertAt(2, 1, p6);
        AssertAt(3, 2, p0);
        Assert.Same(p5.getGroup(), p6.getGroup());
        Assert.Equal(1, p0.getGroup().getGroupSize());
        // The restored 90-degree turn shows as z 270, as it did before the reboot.
        Assert.Equal(270f, ZAngle(p0));
        Assert.Equal(turns, Board.getPieces().Select(p => p.pieceRotation.CurrentRotationInDegrees));
        // Three pieces stayed on the board, so nine of the twelve are back in the tray.
        Assert.Equal(9, Board.containerScrollerTransform.childCount);
        Assert.All(new[] { p0, p5, p6 }, p => Assert.Same(Board.containerField, p.getGo().transform.parent));
    }

    /// <summary>
    /// The picture is laid out turned by 180 degrees; the last piece that joins finishes it.
    /// </summary>
    [Fact]
    public void FinishingSetsThePiecesStraightStoresItAndOpensTheNextViewAndTheWinDialog()
    {
        Play(0, true);
        // Starting the count at 4 makes this win the one that asks for a rating.
        PlayerPrefs.SetInt("rateUsGame", 4);
        for (int id = 0; id < 12; id++)
        {
            // Turned by 180 degrees, the picture puts piece (x, y) at (3 - x, 2 - y), which is
            // cell 11 - id; piece 1 at (1, 0) goes to cell 10, (2, 2).
            DragToCell(Piece(id), 11 - id);
            // A tap joins it: dropped turned, it would not join, as its coordinates change only
            // when the snap ends, after the neighbours are checked.
            Turn(Piece(id), RotationDirection.RIGHT180, true);
        }
        GameHarness.Until(() => GameHarness.Top is GoNextViewController, 5f, "the next view");
        Assert.All(Board.getPieces(), p =>
        {
            // Finishing moves every piece back to its own cell and turns it straight, whatever
            // layout solved it.
            Assert.Equal(PuzzleGrid.indexToCoordinates(p.getID()), p.getCoordinates());
            Assert.Equal(RotationDirection.NORMAL, p.pieceRotation.CurrentRotation);
            Assert.Equal(0f, ZAngle(p));
            Assert.True(p.draggable.isDisabled);
        });
        // The single remaining file is named picture set, image 0, mode 0, completed, rotation,
        // and no uncompleted save is left beside it.
        Assert.Equal("Default_0_0_completed_rotation", Assert.Single(SaveFiles()));
        Assert.True(SavedState().completed);
        Assert.True(SaveGameManager.GetState().completed);
        // One finished puzzle this session, counted from the fresh boot.
        Assert.Equal(1, PlayerPrefs.GetInt("sessionFinishedPuzzles"));

        // The fourth win asks for a rating first.
        GameHarness.Tap(GameHarness.View<GoNextView>().btnGo);
        Assert.IsType<RateUsViewController>(GameHarness.Top);
        GameHarness.Tap(GameHarness.View<RateUsView>().btnNo);
        Assert.IsType<CongratulationViewController>(GameHarness.Top);
        CongratulationView win = GameHarness.View<CongratulationView>();
        Assert.Equal("12", win.labelPieceCount.text);
        Assert.Equal("ON", win.labelRotation.text);
        Assert.Contains("COMPLETED", File.ReadAllText(Path.Combine(EngineLoop.PersistentDataPath, "PictureSave.xml")));

        // Declining the restart keeps the win dialog, so its next button can still be tapped.
        GameHarness.Tap(win.btnRetry);
        Assert.IsType<RestartViewController>(GameHarness.Top);
        GameHarness.Tap(GameHarness.View<RestartView>().btnNo);
        GameHarness.Tap(win.btnNext);
        GameHarness.Until(() => Board != null && Board.IsGamePlaying, 30f, "the next picture");
        // The next picture is image 1, and the tap panel shows it is a new round, not a resume.
        Assert.Equal(1, Board.saves.image);
        Assert.True(Board.tapPanel.activeInHierarchy);
    }

    [Fact]
    public void RestartClearsTheProgressAndStartsThePictureAgain()
    {
        Play();
        // The seed is read before any move so it can be compared with the restarted round's seed.
        int seed = SaveGameManager.state.seed;
        DragToCell(Piece(0), 5);
        GameView view = GameHarness.View<GameView>();
        GameHarness.Tap(view.btnOpenHelp);
        // The filter is turned on so the restart can be seen turning it off.
        GameHarness.Tap(view.btnFilter.gameObject);
        GameHarness.Tap(view.btnRestart);
        GameHarness.Tap(GameHarness.View<RestartView>().btnYes);
        GameHarness.Until(() => Board != null && Board.IsGamePlaying, 30f, "the restarted round");
        GameHarness.Tap(GameHarness.View<GameView>().tapToContinue);
        GameHarness.Until(() => Board.isStartGame, 10f, "the pieces to fly into the tray");
        // Every piece is back in the tray, the filter off, the picture cut anew.
        Assert.Equal(12, Board.containerScrollerTransform.childCount);
        Assert.NotEqual(seed, SaveGameManager.state.seed);
        Assert.False(SavedState().filterEnabled);
        // Every piece records container 1, the tray, as against 0 for the board.
        Assert.All(SavedState().pieces, p => Assert.Equal(1, p.container));
    }

    [Fact]
    public void ShareWritesAScreenshotAndHandsItToTheShareBridge()
    {
        Play();
        Solve(Enumerable.Range(0, 12).ToArray());
        GameHarness.Until(() => GameHarness.Top is GoNextViewController, 5f, "the next view");
        string shot = Path.Combine(EngineLoop.PersistentDataPath, "Screenshot.jpg");
        GameHarness.Tap(GameHarness.View<GoNextView>().btnShare);
        // A JPEG file starts with the bytes FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(shot).Take(2));
        // Exactly one share call, so a second tap or a repeat from the handler would fail here.
        Assert.Equal(1, Logged("Share(Jigsaw Puzzles World, I have just finished this puzzle!"));
        // The share call carries the screenshot's path as well as its text.
        Assert.Contains(EngineLoop.Log, l => l.Contains("Share(") && l.Contains(shot));
    }

    [Theory]
    [InlineData(false, false, "Default_3_2")]
    [InlineData(true, false, "Default_3_2_completed")]
    [InlineData(false, true, "Default_3_2_rotation")]
    [InlineData(true, true, "Default_3_2_completed_rotation")]
    public void SaveFileNamesTellPictureModeCompletionAndRotation(bool completed, bool rotation, string name)
    {
        // Constructor order is picture set, image, difficulty, rotation; completed is set
        // afterwards, and the name lists them in that order.
        SavedGameFile file = new SavedGameFile("Default", 3, 2, rotation) { completed = completed };
        Assert.Equal(name, file.GetFilename());
        // Parsing the full path gives back every field, so the name alone carries them.
        SavedGameFile read = new SavedGameFile(SaveGameManager.GetFullPath(name));
        Assert.Equal(("Default", 3, 2, completed, rotation), (read.packageCode, read.image, read.difficulty, read.completed, read.rotation));
    }

    [Fact]
    public void TheSaveFileKeepsEveryPieceAndSetting()
    {
        // Values such as a negative seed and a nonzero time check that each field is written and
        // read back, not left at its default.
        PuzzleState state = new PuzzleState { seed = -123456789, completed = true, rotation = true, filterEnabled = true, hintVisible = true, spentInGameTime = 42 };
        state.pieces = new[]
        {
            new PuzzlePieceState { id = 0, container = 0, position = new Vector2(3, -1), rotation = 270 },
            new PuzzlePieceState { id = 1, container = 1, position = new Vector2(-10000, -10000), rotation = 90 },
            new PuzzlePieceState { id = 2, container = 2, position = new Vector2(0.5f, 2), rotation = 0 },
        };
        // A unique name in the temp folder keeps runs from reading each other's files.
        string path = Path.Combine(Path.GetTempPath(), "puzzle-tests", System.Guid.NewGuid().ToString("N") + ".save_v2");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        state.Save(path);
        PuzzleState read = PuzzleState.Load(path);
        File.Delete(path);
        Assert.Equal((state.seed, true, true, true, true, 42), (read.seed, read.completed, read.rotation, read.filterEnabled, read.hintVisible, read.spentInGameTime));
        // Negative, fractional and far-off positions all come back unchanged, as do ids,
        // containers and rotations.
        Assert.Equal(state.pieces.Select(p => (p.id, p.container, p.position.x, p.position.y, p.rotation)),
            read.pieces.Select(p => (p.id, p.container, p.position.x, p.position.y, p.rotation)));
    }

    /// <summary>
    /// The win dialog counts wins from 1 and asks for a rating at counts 4, 8 and 12; at 16 the
    /// count starts over (stores 1).
    /// </summary>
    [Theory]
    [InlineData(1, false, 2)]
    [InlineData(8, true, 9)]
    [InlineData(16, false, 1)]
    public void TheWinDialogAsksForARatingEveryFourthWin(int count, bool asks, int next)
    {
        GameHarness.Boot();
        GameState.PictureSetAlias = "Default";
        PlayerPrefs.SetInt("rateUsGame", count);
        // The win dialog is pushed directly, so the count is the only input and no round needs
        // finishing.
        NavigationController.PushViewControllerPopUp(new CongratulationViewController());
        GameHarness.Run(0.3f);
        Assert.Equal(asks, GameHarness.Top is RateUsViewController);
        // The stored count goes up by one after each win, 1 to 2 and 8 to 9, and starts over at 1
        // after 16.
        Assert.Equal(next, PlayerPrefs.GetInt("rateUsGame"));
    }
}
