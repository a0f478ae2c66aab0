using System.Collections.Generic;
using System.Linq;
using Advertising;
using Advertising.AppoD;
using Advertising.Controllers;
using Advertising.Enums;
using Advertising.Interfaces;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;

/// <summary>Job 18: the game's ad and analytics calls, as the Java bridge stand-in logs them.</summary>
public class AdsAndAnalyticsTests
{
    /// <summary>
    /// Prefix of every logged static call on the ad bridge; the expected entries below append the
    /// method call text to it.
    /// </summary>
    private const string Ads = "AndroidJavaClass com.torvavik.advertise.AdvertiseProxy.callStatic ";

    /// <summary>
    /// Builds the logged form of an AppMetrica SendEvent call: null parameters print as the word
    /// null, others are wrapped in brackets, so Event("game.puzzle.hint", null) ends in
    /// "SendEvent(game.puzzle.hint, null)".
    /// </summary>
    private static string Event(string name, string parameters)
    {
        return "AndroidJavaClass com.torvavik.analytics.AppMetrica.callStatic SendEvent(" + name + ", " + (parameters == null ? "null" : "[" + parameters + "]") + ")";
    }

    /// <summary>
    /// Settings, a game restarted, every help button, the picture solved: each ad call and event
    /// reaches the bridge in this order, with its parameters. (The continue, quit and shop events
    /// are checked by the pre-game, navigation and shop tests; cross.install is never sent.)
    /// </summary>
    [Fact]
    public void GameSendsAdsAndEventsWithTheirParameters()
    {
        GameHarness.Boot();
        GameHarness.Tap(GameHarness.View<MainMenuView>().btnSettings);
        GameHarness.Tap(GameHarness.View<SettingsView>().btnStickingNext);
        GameHarness.Back();
        // Taps the first picture on the view now on top, which leads to the start-game settings
        // dialog.
        GameHarness.Tap(GameHarness.Top.viewObject.GetComponentsInChildren<PageItem>()[0].gameObject);
        GameHarness.Tap(GameHarness.View<StartedGameSettingsView>().btnStartGame);
        // Waits until the game view is on top and its tap panel is showing; the text names what
        // was awaited in the failure message.
        GameHarness.Until(() => GameHarness.Top is GameViewController && Puzzle.sharedInstance.tapPanel.activeSelf, 20f, "the new game");
        GameHarness.Tap(GameHarness.View<GameView>().btnRestart);
        GameHarness.Tap(GameHarness.View<RestartView>().btnYes);
        GameHarness.Until(() => GameHarness.Top is GameViewController && Puzzle.sharedInstance.tapPanel.activeSelf, 20f, "the game again");
        GameView game = GameHarness.View<GameView>();
        // The pieces are dealt only after this tap, so the help buttons are tapped only once
        // isStartGame is true.
        GameHarness.Tap(game.tapToContinue);
        GameHarness.Until(() => Puzzle.sharedInstance.isStartGame, 20f, "the pieces in the tray");
        // The tap order fixes the order of the hint and switch events expected below; btnFilter
        // and btnViewHelp are tapped twice, and the expected list has border and min_picture
        // switched on and then off again.
        foreach (GameObject button in new[] { game.btnOpenHelp, game.btnHint.gameObject, game.btnFilter.gameObject, game.btnViewHelp, game.btnFilter.gameObject, game.btnViewHelp, game.helpPanelOverlay })
        {
            GameHarness.Tap(button);
        }
        // Passes the indices 0 to 11, one for each of the 12 fragments that the event parameters
        // report.
        BoardHelpers.Solve(Enumerable.Range(0, 12).ToArray());
        GameHarness.Until(() => GameHarness.Top is GoNextViewController, 20f, "the next view");
        GameHarness.Tap(GameHarness.View<GoNextView>().btnGo);

        // Shared parameter texts; package adds package_name, and each event appends its own pairs,
        // such as ", border, True".
        const string picture = "name, 0, fragments, 12, rotation, False";
        const string package = "name, 0, package_name, Default, fragments, 12, rotation, False";
        string[] expected =
        {
            Ads + "PreloadInterstitialAdvertising()",
            Event("window.open", "name, SettingsDialog(Clone), path, MainMenuView(Clone)"),
            Event("game.puzzle.sticking", "sticking, False"),
            Event("game.puzzle.start", picture),
            Ads + "ShowInterstitialAdvertising()",
            Ads + "GetBannerHeight()",
            Ads + "SetVerticalBannerVisible(True)",
            Event("game.puzzle.restart", package + ", used_fragments, 12"),
            Ads + "SetVerticalBannerVisible(False)",
            Ads + "SetVerticalBannerVisible(True)",
            Event("game.puzzle.hint", null),
            Event("game.puzzle.backlight.switch", package + ", backlight, True"),
            Event("game.puzzle.border.switch", picture + ", border, True"),
            Event("game.puzzle.min_picture.switch", package + ", min_picture, True"),
            Event("game.puzzle.border.switch", picture + ", border, False"),
            Event("game.puzzle.min_picture.switch", package + ", min_picture, False"),
            Event("game.puzzle.first_use", picture),
            Event("game.puzzle.first_join", picture),
            Event("game.puzzle.border.complete", picture),
            Ads + "SetVerticalBannerVisible(False)",
            Ads + "PreloadVideoAdvertising()",
            Ads + "ShowInterstitialAdvertising()",
            Event("game.puzzle.complete", picture),
            Event("window.open", "name, WinDialog(Clone), path, GoNextView(Clone)"),
        };
        // The prefix matches both bridges, com.torvavik.advertise and com.torvavik.analytics, so
        // ad calls and events end up in one ordered list.
        List<string> bridge = EngineLoop.Log.Where(l => l.StartsWith("AndroidJavaClass com.torvavik.a")).ToList();
        // Each search starts where the last match was found, so the expected lines must appear in
        // this order, while other bridge lines may fall between them.
        int at = 0;
        foreach (string line in expected)
        {
            at = bridge.IndexOf(line, at);
            // On failure the whole filtered bridge log is printed, so the missing or misplaced
            // line can be read in context.
            Assert.True(at >= 0, "missing in order: " + line + "\n" + string.Join("\n", bridge));
        }
    }

    /// <summary>
    /// The unlock dialog shows the video only when the Java side's videoState is 2 (Ready); 0 is
    /// Idle, 1 Loading. Set before the tap.
    /// </summary>
    [Theory]
    [InlineData(0, false)]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void UnlockVideoShowsOnlyWhenTheJavaSideIsReady(int videoState, bool shows)
    {
        // Each case boots afresh, so the videoState set below is the only one the unlock dialog
        // sees.
        GameHarness.Boot();
        GameHarness.Tap(GameHarness.View<MainMenuView>().btnVideo);
        Assert.True(GameHarness.Logged(Ads + "PreloadVideoAdvertising()"));
        new AndroidJavaClass("com.torvavik.advertise.AdvertiseProxy").SetStatic("videoState", videoState);
        GameHarness.Tap(GameHarness.View<UnlockView>().btnOpenVideo);
        // Gives the dialog 1.5 s of game time to act before the log is checked.
        GameHarness.Run(1.5f);
        Assert.Equal(shows, GameHarness.Logged(Ads + "ShowVideoAdvertising()"));
    }
}

/// <summary>
/// The README's advertising example, as /work/notes/ads-example-final.md gives it.
/// </summary>
public class AdsExample : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so OnLevelFinished must not run before the first frame has stepped this
    /// component.
    /// </summary>
    private IAdvertiseController _ads;

    void Start()
    {
        // 0: no autopreload; AutoPreload.Interstitial | AutoPreload.Video reload by themselves.
        _ads = new AdvertiseManager(0).Controller;
        _ads.Banner().Show(BannerPosition.HorizontalBottomCenter);
        Debug.Log("banner height: " + _ads.Banner().GetBannerHeight());
        // With autopreload 0 a fresh interstitial is still loading, so ReadmeExampleRuns expects
        // this callback to get GlobalError.
        _ads.Interstitial().Preload(r => Debug.Log("interstitial preload: " + r));
    }

    public void OnLevelFinished()
    {
        // Shows nothing until the proxy has reported READY; ReadmeExampleRuns checks that the
        // first call makes no showAd.
        if (_ads.Interstitial().IsReady())
            _ads.Interstitial().Show(r => Debug.Log("interstitial shown: " + r));
    }
}

/// <summary>Job 19: the advertising library over the native bridge and the Appodeal stand-ins.</summary>
public class AdvertisingLibraryTests
{
    /// <summary>
    /// Prefix of every call made on the current activity's proxy object, which is followed by the
    /// object name and the method.
    /// </summary>
    private const string Proxy = "AndroidJavaObject com.unity3d.player.UnityPlayer.currentActivity.proxy.";

    /// <summary>What the Java proxy does: UnitySendMessage("ADSDK", kind, state).</summary>
    private static void Send(string kind, string state)
    {
        // Plays the Java proxy: the manager's listener object is found by its name and gets the
        // state as the argument of a method named after the ad kind.
        GameObject.Find("ADSDK").SendMessage(kind, state);
    }

    private static int Calls(string kind, string method)
    {
        // Any kind other than "VIDEO" counts calls on initInterstitial, so Calls("VIDEO",
        // "preloadAd") counts lines ending in "initVideo.call preloadAd()".
        string line = Proxy + (kind == "VIDEO" ? "initVideo" : "initInterstitial") + ".call " + method + "()";
        return EngineLoop.Log.Count(l => l == line);
    }

    private static IAdvertiseProvider Provider(int autopreload, string kind)
    {
        // Fresh comes first so that ADSDK objects and log lines left from earlier cases cannot
        // change the counts.
        ComponentTests.Fresh();
        IAdvertiseController ads = new AdvertiseManager(autopreload).Controller;
        return kind == "VIDEO" ? ads.Video() : ads.Interstitial();
    }

    [Fact]
    public void ReadmeExampleRuns()
    {
        ComponentTests.Fresh();
        AdsExample example = new GameObject("AdsExample").AddComponent<AdsExample>();
        // One step runs AdsExample.Start, which shows the banner, logs its height and asks for a
        // preload.
        EngineLoop.Step();
        // BannerPosition.HorizontalBottomCenter reaches the proxy as show(1, 0).
        Assert.Contains(Proxy + "initBanner.call show(1, 0)", EngineLoop.Log);
        Assert.Contains("banner height: 0", EngineLoop.Log);
        Assert.Contains("interstitial preload: GlobalError", EngineLoop.Log);

        example.OnLevelFinished();
        Assert.Equal(0, Calls("INTERSTITIAL", "showAd"));
        // After READY the next OnLevelFinished finds the ad ready and calls showAd exactly once.
        GameObject.Find("ADSDK").SendMessage("INTERSTITIAL", "READY");
        example.OnLevelFinished();
        Assert.Equal(1, Calls("INTERSTITIAL", "showAd"));
        GameObject.Find("ADSDK").SendMessage("INTERSTITIAL", "SHOWED");
        // The loop runs 2.1 s after SHOWED before the log is checked for the Success line.
        EngineLoop.Run(2.1f);
        Assert.Contains("interstitial shown: Success", EngineLoop.Log);

        // Native calls go straight to the nativeAd proxy and pass their arguments through, as the
        // two logged lines show.
        new AdvertiseManager(0).Controller.Native().SendImpression(3);
        Assert.Contains(Proxy + "nativeAd.call sendImpression(3)", EngineLoop.Log);
        new AdvertiseManager(0).Controller.Native().IsPackageExists("com.example.game");
        Assert.Contains(Proxy + "nativeAd.call isPackageExists(com.example.game)", EngineLoop.Log);
    }

    /// <summary>
    /// Show answers NoAdvertise unless READY came; after READY it calls showAd once and answers
    /// once: Success after SHOWED or REWARD (even one that comes after 4 s), else Fail after 5 s.
    /// Then the ad is used up.
    /// </summary>
    [Theory]
    [InlineData("INTERSTITIAL", null, null, Result.NoAdvertise)]
    [InlineData("VIDEO", "FAIL", null, Result.NoAdvertise)]
    [InlineData("INTERSTITIAL", "READY", "SHOWED", Result.Success)]
    [InlineData("VIDEO", "READY", "REWARD", Result.Success)]
    [InlineData("VIDEO", "READY", null, Result.Fail)]
    [InlineData("INTERSTITIAL", "READY", "SHOWED", Result.Success, 4f)]
    public void ShowFollowsTheState(string kind, string state, string answer, Result expected, float after = 0f)
    {
        // Example: VIDEO, READY, no answer: Show calls showAd once; after 6 s with no answer the
        // callback gets Fail; the second Show gets NoAdvertise and showAd is still counted once.
        IAdvertiseProvider ad = Provider(0, kind);
        if (state != null) Send(kind, state);
        List<Result> got = new List<Result>();
        ad.Show(got.Add);
        Assert.Equal(state == "READY" ? 1 : 0, Calls(kind, "showAd"));
        // Delays the answer; with 4 s the SHOWED still comes inside the 5 s limit, so the result
        // stays Success.
        EngineLoop.Run(after);
        if (answer != null) Send(kind, answer);
        // Runs past the 5 s limit, so the first Show has answered by now whether or not an answer
        // was sent.
        EngineLoop.Run(6f);
        // A second Show proves that the ad is used up: it answers NoAdvertise and makes no further
        // showAd call.
        ad.Show(got.Add);
        Assert.Equal(new[] { expected, Result.NoAdvertise }, got);
        Assert.Equal(state == "READY" ? 1 : 0, Calls(kind, "showAd"));
    }

    /// <summary>
    /// Preload asks preloadAd only after FAIL and answers with the next state; while loading (the
    /// start), when ready, or with autopreload on, it answers GlobalError.
    /// </summary>
    [Theory]
    [InlineData(false, null, Result.GlobalError)]
    [InlineData(false, "READY", Result.GlobalError)]
    [InlineData(false, "FAIL", Result.Success)]
    [InlineData(true, "FAIL", Result.GlobalError)]
    public void PreloadFollowsTheState(bool autopreload, string state, Result expected)
    {
        // AutoPreload.Interstitial turns on autopreload for this kind; with it, Preload always
        // answers GlobalError.
        IAdvertiseProvider ad = Provider(autopreload ? AutoPreload.Interstitial : 0, "INTERSTITIAL");
        if (state != null) Send("INTERSTITIAL", state);
        List<Result> got = new List<Result>();
        ad.Preload(got.Add);
        // Only the FAIL case without autopreload asks preloadAd, and it waits for the next state
        // before it answers.
        bool asks = expected == Result.Success;
        Assert.Equal(asks ? 1 : 0, Calls("INTERSTITIAL", "preloadAd"));
        // The READY sent here answers the pending preload, which gives Success; the other cases
        // have already answered GlobalError at once.
        if (asks) Send("INTERSTITIAL", "READY");
        Assert.Equal(new[] { expected }, got);
    }

    /// <summary>With autopreload a FAIL is retried after 20 s, unless another state came meanwhile.</summary>
    [Theory]
    [InlineData(null, 1)]
    [InlineData("READY", 0)]
    public void AutopreloadRetriesAFailAfter20s(string meanwhile, int retries)
    {
        // The provider itself is unused; creating the manager is enough to set up the listener and
        // the autopreload timer.
        Provider(AutoPreload.Video, "VIDEO");
        Send("VIDEO", "FAIL");
        // At 19 s no retry has been made yet.
        EngineLoop.Run(19f);
        Assert.Equal(0, Calls("VIDEO", "preloadAd"));
        if (meanwhile != null) Send("VIDEO", meanwhile);
        // Brings the time to 20.5 s, past the 20 s retry point; a READY sent meanwhile cancels the
        // retry.
        EngineLoop.Run(1.5f);
        Assert.Equal(retries, Calls("VIDEO", "preloadAd"));
    }

    [Fact]
    public void UnknownListenerMessageThrowsAndIsReported()
    {
        Provider(0, "VIDEO");
        // LOADED is not one of the states the listener knows, so it throws while handling the
        // message.
        Send("VIDEO", "LOADED");
        Assert.Contains("Exception: InvalidOperationException: Check Listener", EngineLoop.Log);
        // The crash line starts with the name of the object whose message handler threw.
        Assert.Contains(EngineLoop.Log, l => l.StartsWith("ADSDK\nCrash: InvalidOperationException: Check Listener"));
    }

    /// <summary>
    /// The Appodeal controller: the same show and preload rules over the SDK stand-in, whose
    /// callbacks the test makes as the SDK would.
    /// </summary>
    [Fact]
    public void AppodealControllerFollowsTheSameRules()
    {
        ComponentTests.Fresh();
        AppodealController ads = new AppodealController("app-key", 0);
        Assert.Contains("Appodeal.initialize(app-key, 133)", EngineLoop.Log);
        AppodealListener sdk = GameObject.Find("Appodeal").GetComponent<AppodealListener>();
        IAdvertiseProvider ad = ads.Interstitial();
        List<Result> got = new List<Result>();
        ad.Show(got.Add);
        // The second Preload comes while the first is loading, so it answers GlobalError at once,
        // before the first answers Success on onInterstitialLoaded.
        ad.Preload(got.Add);
        ad.Preload(got.Add);
        sdk.onInterstitialLoaded(false);
        ad.Show(got.Add);
        sdk.onInterstitialClosed();
        ads.Video().Preload(got.Add);
        // The video preload gets NoAdvertise from this failure; the later onRewardedVideoLoaded
        // still makes the video ready for Show.
        sdk.onRewardedVideoFailedToLoad();
        sdk.onRewardedVideoLoaded(false);
        ads.Video().Show(got.Add);
        sdk.onRewardedVideoClosed(true);
        sdk.onRewardedVideoFinished(1, "coins");
        ads.Banner().Show(BannerPosition.HorizontalBottomCenter);
        Assert.Equal(new[] { Result.NoAdvertise, Result.GlobalError, Result.Success, Result.Success, Result.NoAdvertise, Result.Success }, got);
        // A single cache(1) for two interstitial Preload calls shows that the second one never
        // reached the SDK.
        Assert.Equal(new[] { "Appodeal.cache(1)", "Appodeal.show(1)", "Appodeal.cache(128)", "Appodeal.show(128)", "Appodeal.show(8)" },
            EngineLoop.Log.Where(l => l.StartsWith("Appodeal.cache") || l.StartsWith("Appodeal.show")));
        // This controller offers no native ads, so Native returns null.
        Assert.Null(ads.Native());
    }
}
