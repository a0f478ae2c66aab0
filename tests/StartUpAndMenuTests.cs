/*
 * Boots the game through GameHarness and checks start-up, the main menu, the video unlock, the
 * cross-promotion shop and its loader overlay. Native and platform calls are checked as text lines
 * that GameHarness.Logged finds in the log, with no device involved. Tests that restart pass the
 * directory from the first Boot back to Boot, so anything persisted must come back. Tests that
 * repoint PUZZLE_CONTENT_SERVER clear it in finally, so later tests reach the normal content
 * server again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Acme.Downloadable;
using Acme.Downloadable.Models;
using PuzzleGame.Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Jobs 1-4 and 20: start-up, the main menu's tiles, the video unlock, the cross-promotion shop and
/// the loader overlay over it.
/// </summary>
public class StartUpAndMenuTests
{
    private static string Bundled
    {
        // Start-up copies each file in this folder byte for byte into the Default folder of the
        // data directory.
        get { return Path.Combine(Application.streamingAssetsPath, "Default"); }
    }

    internal static PageItem[] Tiles()
    {
        // Tiles come back in hierarchy order, and the tests take that as picture order: tile i
        // shows Default_(i+1).jpg.
        return GameHarness.View<MainMenuView>().pageBuilder.GetComponentsInChildren<PageItem>();
    }

    /// <summary>The centre pixel of the picture file and of the texture agree.</summary>
    internal static bool Shows(UITexture widget, string file)
    {
        // LoadImage replaces the 2x2 size with the file's own size. Only the size and the centre
        // pixel are compared, and the result is false if the widget holds no Texture2D.
        Texture2D expected = new Texture2D(2, 2);
        expected.LoadImage(File.ReadAllBytes(file));
        Texture2D shown = widget.mainTexture as Texture2D;
        return shown != null && shown.width == expected.width && shown.height == expected.height
            && shown.GetPixel(shown.width / 2, shown.height / 2) == expected.GetPixel(expected.width / 2, expected.height / 2);
    }

    [Fact]
    public void StartUpRegistersCopiesAndSchedulesThenKeepsTheSaveOnRestart()
    {
        string dir = GameHarness.Boot();

        Assert.Equal("start", SceneManager.GetActiveScene().name);
        // Names are sorted so both the count of eight and the copy check do not depend on
        // directory order.
        string[] files = Directory.GetFiles(Bundled).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        Assert.Equal(8, files.Length);
        Assert.All(files, f => Assert.Equal(File.ReadAllBytes(Path.Combine(Bundled, f)), File.ReadAllBytes(Path.Combine(dir, "Default", f))));
        XDocument save = XDocument.Load(Path.Combine(dir, "PictureSave.xml"));
        // The save must hold exactly the keys Default:0 to Default:7; sorting removes any
        // dependence on list order.
        Assert.Equal(Enumerable.Range(0, 8).Select(i => "Default:" + i), save.Root.Element("pictureList").Elements("item").Select(i => i.Element("key").Value).OrderBy(k => k));
        Assert.Equal(new[] { "Default" }, StoreContent.Instance.PictureSets.Select(s => s.ID));
        Assert.True(GameHarness.Logged("com.torvavik.push.LocalNotification.callStatic SendRepeatingNotification(251, 86400000, 86400000, Jigsaw Puzzles, New puzzles are waiting for you!)"));

        // A restart loads the stored save instead of starting afresh.
        PictureSave.GetPicture("Default:2").SetStatus(1, ContentEnums.PictureStatusState.COMPLETED);
        // The completed status must come back from storage, and the list must stay at eight
        // entries rather than gain a second batch.
        GameHarness.Boot(dir);
        Assert.Equal(ContentEnums.PictureStatusState.COMPLETED, PictureSave.GetPicture("Default:2").GetStatus(1));
        Assert.Equal(8, PictureSave.Instance.pictureList.Count);
    }

    [Fact]
    public void MenuShowsEachPictureOnItsTileAndLocksTilesAfterTheFifth()
    {
        string dir = GameHarness.Boot();
        PageItem[] tiles = Tiles();

        Assert.Equal(8, tiles.Length);
        // Covers load after the menu appears, so the test waits up to 5 s for all of them before
        // comparing pixels.
        GameHarness.Until(() => tiles.All(t => t.GetComponentInChildren<UITexture>().mainTexture != null), 5f, "the covers");
        for (int i = 0; i < tiles.Length; i++)
        {
            Assert.True(Shows(tiles[i].GetComponentInChildren<UITexture>(), Path.Combine(dir, "Default", "Default_" + (i + 1) + ".jpg")), "tile " + i);
        }
        // Tiles 0-4 are open and tiles 5-7 show the lock, so the game starts with five unlocked
        // pictures.
        Assert.Equal(new[] { false, false, false, false, false, true, true, true }, tiles.Select(t => t.lockImg.activeSelf));
        Assert.Equal(new[] { true, true, true, true, true, false, false, false }, tiles.Select(t => t.unlock));
    }

    [Fact]
    public void UnlockDialogFromVideoButtonOrLockedTileUnlocksEveryTileForGood()
    {
        string dir = GameHarness.Boot();
        GameObject video = GameHarness.View<MainMenuView>().btnVideo;

        // The video button opens the unlock dialog and asks for a video ad to be preloaded.
        GameHarness.Tap(video);
        Assert.IsType<UnlockViewController>(GameHarness.Top);
        Assert.True(GameHarness.Logged("com.torvavik.advertise.AdvertiseProxy.callStatic PreloadVideoAdvertising()"));
        GameHarness.Tap(GameHarness.View<UnlockView>().btnClose);
        Assert.IsType<MainMenuViewController>(GameHarness.Top);

        // Tile 6 is locked, so tapping it opens the same dialog. The log is cleared so later
        // checks only see calls made after the video button.
        GameHarness.Tap(Tiles()[6].gameObject);
        Assert.IsType<UnlockViewController>(GameHarness.Top);
        EngineLoop.Log.Clear();
        GameHarness.Tap(GameHarness.View<UnlockView>().btnOpenVideo);

        // Accepting the video closes the dialog, stores OpenVideo=1, unlocks every tile and shows
        // the lock on the video button.
        Assert.IsType<MainMenuViewController>(GameHarness.Top);
        Assert.Equal(1, PlayerPrefs.GetInt("OpenVideo"));
        Assert.All(Tiles(), t => Assert.True(t.unlock && !t.lockImg.activeSelf));
        Assert.True(GameHarness.View<MainMenuView>().lockVideo.activeSelf);
        Assert.True(GameHarness.Logged("com.torvavik.advertise.AdvertiseProxy.getStatic videoState()"));
        // While the polled videoState field is unset, no show call is made even after 2 s; once it
        // is set to 2, the call must appear within 1.1 s.
        GameHarness.Run(2f);
        Assert.False(GameHarness.Logged("ShowVideoAdvertising()"));
        new AndroidJavaClass("com.torvavik.advertise.AdvertiseProxy").SetStatic("videoState", 2);
        GameHarness.Run(1.1f);
        Assert.True(GameHarness.Logged("com.torvavik.advertise.AdvertiseProxy.callStatic ShowVideoAdvertising()"));
        // With the video button locked, a tap leaves the main menu on top.
        GameHarness.Tap(video);
        Assert.IsType<MainMenuViewController>(GameHarness.Top);

        GameHarness.Boot(dir);
        // After a restart the unlock still holds, so a tile that was locked goes straight to the
        // game settings.
        Assert.All(Tiles(), t => Assert.True(t.unlock && !t.lockImg.activeSelf));
        GameHarness.Tap(Tiles()[6].gameObject);
        Assert.IsType<StartedGameSettingsViewController>(GameHarness.Top);
    }

    private static void WaitForShopButton()
    {
        // The button only appears after the app list has come from the content server, so a
        // timeout names the server it tried.
        GameHarness.Until(() => GameHarness.View<MainMenuView>().btnShop.activeSelf, 10f, "the shop button (is the content server up on " + ContentLoader.Server + "?)");
    }

    [Fact]
    public void ShopListsOtherEnabledAppsWithCoversAndOpensTheirLinks()
    {
        string dir = GameHarness.Boot();
        WaitForShopButton();
        GameHarness.Tap(GameHarness.View<MainMenuView>().btnShop);

        Assert.IsType<StoreViewController>(GameHarness.Top);
        StoreBuilder store = GameHarness.View<StoreView>().storeBuilder;
        GameHarness.Until(() => store.GetComponentsInChildren<StorePackageItem>().Length > 0, 2f, "the store tiles");
        StorePackageItem[] apps = store.GetComponentsInChildren<StorePackageItem>();
        // Only the two enabled apps are listed, in this order, with each cover saved under the
        // covers folder of the data directory.
        Assert.Equal(new[] { "Color Mosaic", "Word Lanterns" }, apps.Select(a => a.GetComponentInChildren<UILabel>().text));
        GameHarness.Until(() => apps.All(a => a.GetComponentInChildren<UITexture>().mainTexture != null), 5f, "the store covers");
        Assert.True(Shows(apps[1].GetComponentInChildren<UITexture>(), Path.Combine(dir, "covers", "wordlanterns.png")));

        // A tap opens the app's market link and logs a cross-promotion click event with its name
        // and package.
        GameHarness.Tap(apps[1].gameObject);
        Assert.True(GameHarness.Logged("Application.OpenURL market://details?id=com.example.wordlanterns"));
        Assert.True(GameHarness.Logged("SendEvent(cross.click, [name, Word Lanterns, package, com.example.wordlanterns])"));

        // Without a network the shop shows the no-internet message instead; OK closes it.
        GameHarness.Back();
        // With no network, tapping the shop shows the message dialog instead of the store.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameHarness.Tap(GameHarness.View<MainMenuView>().btnShop);
        Assert.IsType<InfoViewController>(GameHarness.Top);
        Assert.Contains("No internet connection. Please check your connection and try again.", GameHarness.Labels(GameHarness.Top.viewObject));
        GameHarness.Tap(GameHarness.View<InfoView>().btnOk);
        Assert.IsType<MainMenuViewController>(GameHarness.Top);
    }

    [Fact]
    public void ShopButtonStaysHiddenWhileNoListCameFromTheServer()
    {
        // The server points at a port where no list can come; after 3 s the button is still hidden
        // and no exception was logged.
        Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", "http://127.0.0.1:9/");
        try
        {
            GameHarness.Boot();
            GameHarness.Run(3f);
            Assert.False(GameHarness.View<MainMenuView>().btnShop.activeSelf);
            Assert.False(GameHarness.Logged("Exception: "));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", null);
        }
    }

    /// <summary>
    /// The store brings the loader overlay: it goes once the covers are in and 1.5 s have passed;
    /// covers that cannot come (the server gone after the list came) hold it for 10 s at most.
    /// </summary>
    [Theory]
    [InlineData(true, 1.5f, 2.5f)]
    [InlineData(false, 9.5f, 10.5f)]
    public void LoaderOverlayGoesAfterCoversAndMinimumTimeOrAtTheLatest(bool coversReachable, float stillThere, float goneBy)
    {
        GameHarness.Boot();
        WaitForShopButton();
        if (!coversReachable)
        {
            // Set only after the shop button is up, so the list has already come and only the
            // cover downloads fail.
            Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", "http://127.0.0.1:9/");
        }
        try
        {
            // Both waits are measured from the tap: each Run subtracts the time already spent.
            // With the row (true, 1.5, 2.5), the overlay is still there at 1.5 s and gone by 2.5
            // s. With (false, 9.5, 10.5), failed covers hold it until the 10 s limit.
            float opened = Time.time;
            GameHarness.Tap(GameHarness.View<MainMenuView>().btnShop);
            Assert.NotNull(GameObject.Find("Loader(Clone)"));
            GameHarness.Run(stillThere - (Time.time - opened));
            Assert.NotNull(GameObject.Find("Loader(Clone)"));
            GameHarness.Run(goneBy - (Time.time - opened));
            Assert.Null(GameObject.Find("Loader(Clone)"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PUZZLE_CONTENT_SERVER", null);
        }
    }
}
