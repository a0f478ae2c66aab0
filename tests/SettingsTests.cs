/*
 * Drives the settings dialog through GameHarness: it opens the dialog from the main menu, moves
 * the sound slider with injected presses, taps the snapping and language buttons, and checks the
 * music AudioSource, the labels and the stored snapping flag. It then boots again on the data
 * directory returned by the first Boot, to check that mute, snapping and Russian survive a
 * restart. The process culture is switched for the test and put back in the finally block, so
 * other tests never run under it.
 */
using System.Globalization;
using PuzzleGame.Game.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 5: the settings dialog applies each change at once and keeps it across a restart.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// Asserts the settings controller is on top before returning, so a tap that failed to open the
    /// dialog stops the test here.
    /// </summary>
    private static SettingsView Open()
    {
        GameHarness.Tap(GameHarness.View<MainMenuView>().btnSettings);
        Assert.IsType<SettingsViewController>(GameHarness.Top);
        return GameHarness.View<SettingsView>();
    }

    /// <summary>A press at the slider's left (-1) or right (+1) end, as a finger would.</summary>
    private static void Slide(UISlider slider, int end)
    {
        // The 1000 px offset puts the press far past the slider's end, so the value lands on that
        // end (volume 1 for +1, 0 for -1). Run(0.1f) lets the release be handled.
        UICamera.InjectPress(slider.gameObject, UICamera.ScreenPoint(slider.gameObject) + new Vector2(end * 1000f, 0f));
        UICamera.InjectRelease();
        GameHarness.Run(0.1f);
    }

    private static AudioSource Sound
    {
        get { return MusicPlayer.Instance.GetComponent<AudioSource>(); }
    }

    [Fact]
    public void SettingsMuteAtZeroSwitchLanguageAndSnappingKeepThemAndLinkToRating()
    {
        // A device language the game lacks, so the first start picks English.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            string dir = GameHarness.Boot();
            SettingsView view = Open();

            Slide(view.soundSlider, 1);
            Assert.False(Sound.mute);
            Assert.Equal(1f, Sound.volume);
            // Zero does more than lower the volume: it also sets mute.
            Slide(view.soundSlider, -1);
            Assert.True(Sound.mute);
            Assert.Equal(0f, Sound.volume);

            Assert.Equal("ON", view.lableSticking.text);
            GameHarness.Tap(view.btnStickingNext);
            Assert.Equal("OFF", view.lableSticking.text);
            Assert.False(SettingsManager.GetBoolean("is_sticking_enabled"));

            Assert.Equal("ENGLISH", view.lableLang.text);
            // The change applies to the open dialog at once: the snapping label already showing
            // OFF is redrawn in Russian, and so is the title.
            GameHarness.Tap(view.btnLanguageNext);
            Assert.Equal("РУССКИЙ", view.lableLang.text);
            Assert.Equal("ВЫКЛ", view.lableSticking.text);
            Assert.Contains("Настройки", GameHarness.Labels(view.gameObject));

            GameHarness.Tap(view.btnRateUs);
            Assert.True(GameHarness.Logged("Application.OpenURL market://details?id=com.example.jigsaw"));
            GameHarness.Tap(view.btnClose);
            Assert.IsType<MainMenuViewController>(GameHarness.Top);

            // Restart on the same directory; the Russian menu title and the mute show that both
            // settings were stored.
            GameHarness.Boot(dir);
            Assert.Contains("Пазлы", GameHarness.Labels(GameHarness.Top.viewObject));
            Assert.True(Sound.mute);
            view = Open();
            Assert.Equal(0f, view.soundSlider.value);
            Assert.Equal("ВЫКЛ", view.lableSticking.text);
            Slide(view.soundSlider, 1);
            Assert.False(Sound.mute);

            GameHarness.Tap(view.btnLanguagePrev);
            Assert.Equal("ENGLISH", view.lableLang.text);
            // The main menu is not on top here, so it is found by type; its title shows the switch
            // back to English reaches views behind the dialog.
            Assert.Contains("Puzzles", GameHarness.Labels(Object.FindObjectOfType<MainMenuView>().gameObject));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
