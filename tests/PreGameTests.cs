using System.IO;
using System.Linq;
using Acme.Downloadable;
using Acme.Downloadable.Models;
using PuzzleGame.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using S = Acme.Downloadable.Models.ContentEnums.PictureStatusState;

/// <summary>
/// Job 6 and the rules under it: which mode and rotation the pre-game screen brings back from the
/// picture's status per mode, and whether its button starts, continues or replays.
/// </summary>
public class PreGameTests
{
    internal static StartedGameSettingsView Open(int tile)
    {
        GameHarness.Tap(StartUpAndMenuTests.Tiles()[tile].gameObject);
        Assert.IsType<StartedGameSettingsViewController>(GameHarness.Top);
        return GameHarness.View<StartedGameSettingsView>();
    }

    private static string Caption(StartedGameSettingsView view)
    {
        return view.btnStartGame.GetComponentInChildren<UILabel>().text;
    }

    private static int On(UIToggle[] toggles)
    {
        return Assert.Single(Enumerable.Range(0, toggles.Length), i => toggles[i].value);
    }

    [Fact]
    public void PreGameTogglesZoomsThePreviewAndStartsANewGame()
    {
        string dir = GameHarness.Boot();
        StartedGameSettingsView view = Open(1);
        GameHarness.Until(() => view.pictureTexture.mainTexture != null, 2f, "the preview");
        Assert.True(StartUpAndMenuTests.Shows(view.pictureTexture, Path.Combine(dir, "Default", "Default_2.jpg")));
        Assert.Equal(0, On(view.difficult));
        Assert.Equal(0, On(view.rotation));
        Assert.Equal("Start", Caption(view));

        GameHarness.Tap(view.difficult[2].gameObject);
        GameHarness.Tap(view.rotation[1].gameObject);
        Assert.Equal(2, On(view.difficult));
        Assert.Equal(2, GameState.Mode);
        Assert.True(GameState.GetRotation());

        GameObject preview = view.picClickAnimation;
        GameHarness.Tap(preview);
        GameHarness.Run(0.3f);
        Assert.Equal(new Vector3(1.6f, 1.6f, 1f), preview.transform.localScale);
        Assert.Equal(Vector3.zero, preview.transform.localPosition);
        Assert.True(view.OverlayAnimation.activeSelf);
        GameHarness.Tap(view.OverlayAnimation);
        GameHarness.Run(0.3f);
        Assert.Equal(Vector3.one, preview.transform.localScale);
        Assert.Equal(new Vector3(-280f, 20f, 0f), preview.transform.localPosition);
        Assert.False(view.OverlayAnimation.activeSelf);

        GameHarness.Tap(view.btnStartGame);
        Assert.Equal("toGame", SceneManager.GetActiveScene().name);
        GameHarness.Until(() => GameHarness.Top is GameViewController, 10f, "the game screen");
        Assert.True(GameState.isStartedNewGame);
        Assert.Equal(1, GameState.GetIndex());
        Assert.Equal(2, SettingsManager.GetInt(SettingsManager.lastUsedMode));
        Assert.True(PictureSave.GetPicture("Default:1").GetRotationState(2));
        Assert.True(GameHarness.Logged("SendEvent(game.puzzle.start, [name, 1, fragments, 48, rotation, True])"));
    }

    /// <summary>
    /// From the hardest mode down, the first started mode brings back its difficulty and rotation;
    /// a completed one met first, or none, gives mode 0 without rotation. Other pictures don't count.
    /// </summary>
    [Theory]
    [InlineData(1, "1:STARTED:True", 1, 1, "Continue")]
    [InlineData(1, "2:STARTED:False", 2, 0, "Continue")]
    [InlineData(1, "1:COMPLETED:False 3:STARTED:True", 3, 1, "Continue")]
    [InlineData(1, "1:STARTED:True 3:COMPLETED:True", 0, 0, "Start")]
    [InlineData(2, "1:STARTED:True", 0, 0, "Start")]
    public void PreGameBringsBackTheModeFromThePicturesStatusPerMode(int tile, string stored, int mode, int rotation, string caption)
    {
        GameHarness.Boot();
        Store(stored);

        StartedGameSettingsView view = Open(tile);
        Assert.Equal(mode, On(view.difficult));
        Assert.Equal(rotation, On(view.rotation));
        Assert.Equal(caption, Caption(view));
    }

    /// <summary>Sets the status and rotation of picture 1 per mode: "mode:STATUS:rotation ...".</summary>
    private static void Store(string stored)
    {
        Picture picture = PictureSave.GetPicture("Default:1");
        foreach (string[] entry in stored.Split(' ').Select(e => e.Split(':')))
        {
            picture.SetStatus(int.Parse(entry[0]), (S)System.Enum.Parse(typeof(S), entry[1]));
            picture.SetRotationState(int.Parse(entry[0]), bool.Parse(entry[2]));
        }
    }

    /// <summary>
    /// Mode 2 of picture 1 stored with rotation on: started with the same rotation continues,
    /// completed with the same rotation replays (no start event), anything else
    /// starts anew; the caption says continue only when it continues.
    /// </summary>
    [Theory]
    [InlineData(S.STARTED, true, "Continue", "game.puzzle.continue")]
    [InlineData(S.STARTED, false, "Start", "game.puzzle.start")]
    [InlineData(S.COMPLETED, true, "Start", null)]
    [InlineData(S.COMPLETED, false, "Start", "game.puzzle.start")]
    public void StartButtonContinuesReplaysOrStartsByStatusAndRotation(S status, bool rotation, string caption, string startEvent)
    {
        GameHarness.Boot();
        Store("2:" + status + ":True");

        StartedGameSettingsView view = Open(1);
        GameHarness.Tap(view.difficult[2].gameObject);
        GameHarness.Tap(view.rotation[rotation ? 1 : 0].gameObject);
        Assert.Equal(caption, Caption(view));
        EngineLoop.Log.Clear();
        GameHarness.Tap(view.btnStartGame);

        GameHarness.Until(() => GameHarness.Top is GameViewController, 10f, "the game screen");
        Assert.Equal(startEvent != "game.puzzle.continue", GameState.isStartedNewGame);
        Assert.Equal(startEvent, new[] { "game.puzzle.continue", "game.puzzle.start" }.SingleOrDefault(e => GameHarness.Logged("SendEvent(" + e + ",")));
    }
}
