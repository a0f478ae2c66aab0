using PuzzleGame.Game.UI;
using Shared.Engine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 15 (back and quit) and the navigation stack under every screen change.
/// </summary>
public class NavigationTests
{
    [Fact]
    public void BackOpensQuitDialogWhoseYesLeavesTheGameForTheMenuAndQuitsFromTheMenu()
    {
        GameHarness.Boot();
        GameHarness.Back();
        Assert.IsType<QuitViewController>(GameHarness.Top);
        Assert.Contains("Are you sure you want to leave?", GameHarness.Labels(GameHarness.Top.viewObject));
        GameHarness.Tap(GameHarness.View<QuitView>().btnNo);
        Assert.IsType<MainMenuViewController>(GameHarness.Top);

        GameHarness.Tap(PreGameTests.Open(0).btnStartGame);
        GameHarness.Until(() => GameHarness.Top is GameViewController, 10f, "the game screen");
        GameHarness.Back();
        Assert.IsType<QuitViewController>(GameHarness.Top);
        EngineLoop.Log.Clear();
        GameHarness.Tap(GameHarness.View<QuitView>().btnYes);
        GameHarness.Until(() => GameHarness.Top is MainMenuViewController, 5f, "the menu");
        Assert.Equal("toMenu", SceneManager.GetActiveScene().name);
        Assert.False(EngineLoop.QuitRequested);
        Assert.True(GameHarness.Logged("SendEvent(game.puzzle.quit, [name, 0, fragments, 12, rotation, False,"));
        // Leaving pops the game screen off the stack, which hides the banner as it goes.
        Assert.True(GameHarness.Logged("SetVerticalBannerVisible(False)"));

        GameHarness.Back();
        GameHarness.Tap(GameHarness.View<QuitView>().btnYes);
        Assert.True(EngineLoop.QuitRequested);

        // Popping the last screen on the stack shows the root, the loading view, again.
        GameHarness.Tap(GameHarness.View<QuitView>().btnNo);
        NavigationController.PopViewController();
        Assert.Null(GameHarness.Top);
        Assert.True(Object.FindObjectOfType<LoadingView>().gameObject.activeSelf);
    }

    /// <summary>
    /// A screen pushed over the menu hides it, a pop-up leaves it shown; either way the menu takes
    /// no taps until back pops the top screen (and only it), which is then destroyed and the menu
    /// answers again.
    /// </summary>
    [Theory]
    [InlineData("pre-game", false)]
    [InlineData("settings", true)]
    [InlineData("unlock", true)]
    [InlineData("quit", true)]
    public void BackPopsOnlyTheTopScreenAndTheMenuBelowAnswersAgain(string screen, bool menuShown)
    {
        GameHarness.Boot();
        ViewControllerBase menu = GameHarness.Top;
        GameObject video = GameHarness.View<MainMenuView>().btnVideo;
        switch (screen)
        {
            case "pre-game": PreGameTests.Open(0); break;
            case "settings": GameHarness.Tap(GameHarness.View<MainMenuView>().btnSettings); break;
            case "unlock": GameHarness.Tap(StartUpAndMenuTests.Tiles()[6].gameObject); break;
            case "quit": GameHarness.Back(); break;
        }
        ViewControllerBase top = GameHarness.Top;
        Assert.NotSame(menu, top);
        Assert.Equal(menuShown, menu.viewObject.activeSelf);
        UICamera.InjectClick(video);
        GameHarness.Run(0.2f);
        Assert.Same(top, GameHarness.Top);

        GameHarness.Back();
        Assert.Same(menu, GameHarness.Top);
        Assert.True(top.viewObject == null);
        Assert.True(menu.viewObject.activeSelf);
        GameHarness.Tap(video);
        Assert.IsType<UnlockViewController>(GameHarness.Top);
    }
}
