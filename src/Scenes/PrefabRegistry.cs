/*
 * Registers a builder with EngineLoop for each prefab path. Each builder adds its view component
 * to the root GameObject it is handed and creates the children. It wires them into the view's
 * public fields directly, or into private serialized fields through Build.Set. Tappable,
 * ScrollGrid, Pages and Toggle shape the repeated pieces, and the larger screens get their own
 * named builder methods. TapPanelLink joins the game screen prefab to the board's Puzzle when the
 * screen wakes.
 */
using System;
using PuzzleGame.Game.UI;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The prefabs that PrefabsManager and StoreViewController load, built in code: each root holds
    /// its view component and a child for each field of it. Static texts are SL_NGUILabel keys.
    /// </summary>
    public static class PrefabRegistry
    {
        /// <summary>
        /// Each call only hands a path and a builder to P; nothing is built here.
        /// </summary>
        public static void RegisterAll()
        {
            P("Prefabs/UI/Loading", r =>
            {
                // The navigation root: a backdrop, shown while no screen is stacked.
                r.AddComponent<LoadingView>().Overlay = Build.Widget<UISprite>(r, "Overlay", 1280, 720).gameObject;
            });
            P("Prefabs/UI/Loader", r =>
            {
                // Loader gets no field wiring; its overlay and text exist only as children.
                r.AddComponent<Loader>();
                Build.Widget<UISprite>(r, "Overlay", 1280, 720);
                Build.Label(r, "Text", "loadingText");
            });
            P("Prefabs/UI/Game/ProgressView", r =>
            {
                ProgressView v = r.AddComponent<ProgressView>();
                Build.Widget<UISprite>(r, "Overlay", 1280, 720);
                Build.Label(r, "Text", "loadingText", 0f, -120f);
                v.reporter = new UI2DSprite[8];
                for (int i = 0; i < v.reporter.Length; i++)
                {
                    // The eight dots sit 45 degrees apart on a circle of radius 60. Dot 0 lands at
                    // (60, 0), and dot 2, with a = π/2, lands at (0, 60). Each dot starts hidden.
                    float a = i * Mathf.PI / 4f;
                    v.reporter[i] = Build.Widget<UI2DSprite>(r, "Dot" + i, 24, 24, 60f * Mathf.Cos(a), 60f * Mathf.Sin(a));
                    v.reporter[i].gameObject.SetActive(false);
                }
            });
            P("Prefabs/UI/MainMenu/MainMenuView", r =>
            {
                MainMenuView v = r.AddComponent<MainMenuView>();
                Build.Label(r, "Title", "mainMenuTitle", 0f, 300f);
                // Pages builds the horizontal scroll grid that the menu pages go into.
                v.pageBuilder = Pages(r);
                v.btnShop = Build.Button(r, "BtnShop", 160, 120, -540f, -290f, "mainMenuButtonShop");
                v.btnSettings = Build.Button(r, "BtnSettings", 160, 120, 540f, 290f, "mainMenuButtonSettings");
                v.btnVideo = Build.Button(r, "BtnVideo", 160, 120, 540f, -290f, "mainMenuButtonVideo");
                // The lock badge is a child of the video button, offset towards its top-right
                // corner, so it moves with the button.
                v.lockVideo = Build.Widget<UISprite>(v.btnVideo, "LockVideo", 60, 60, 40f, 40f).gameObject;
                v.lockVideo.SetActive(false);
            });
            P("Prefabs/UI/MainMenu/PageItem", r =>
            {
                PageItem v = r.AddComponent<PageItem>();
                Tappable(r, 300, 220);
                // texture is a private field of PageItem, so it is set by reflection, and the name
                // must match the field exactly.
                Build.Set(v, "texture", Build.Widget<UITexture>(r, "Cover", 280, 200));
                v.lockImg = Build.Widget<UISprite>(r, "Lock", 280, 200).gameObject;
                v.lockImg.SetActive(false);
            });
            P("Prefabs/UI/MainMenu/StartGameView", StartGameView);
            P("Prefabs/UI/MainMenu/SettingsDialog", SettingsDialog);
            P("Prefabs/UI/MainMenu/VideoDialog", r =>
            {
                UnlockView v = r.AddComponent<UnlockView>();
                v.overlay = Build.Overlay(r);
                GameObject w = Build.Window(r, "unlockDialogTitle", "unlockDialogMsg");
                v.btnClose = Build.Button(w, "BtnClose", 64, 64, 330f, 190f);
                v.btnOpenVideo = Build.Button(w, "BtnOpenVideo", 280, 80, 0f, -120f, "unlockDialogButtonVideo");
            });
            P("Prefabs/UI/Store/StoreView", r =>
            {
                StoreView v = r.AddComponent<StoreView>();
                Build.Label(r, "Title", "storeViewTitle", 0f, 300f);
                v.btnBack = Build.Button(r, "BtnBack", 140, 100, -550f, 300f, "storeViewButtonBack");
                v.btnSettings = Build.Button(r, "BtnSettings", 140, 100, 550f, 300f, "mainMenuButtonSettings");
                v.btnScroll = Build.Button(r, "BtnScroll", 100, 60, 0f, -320f);
                // arrowSprite reuses the UISprite that Build.Button already put on the scroll
                // button, rather than adding a new widget.
                v.arrowSprite = v.btnScroll.GetComponent<UISprite>();
                UIWidget area = Build.Widget<UIWidget>(r, "Store", 1000, 560, 0f, -10f);
                v.storeBuilder = area.gameObject.AddComponent<StoreBuilder>();
                // -375 is one and a half cell widths left of centre, so a row of four 250-wide
                // cells at -375, -125, 125 and 375 is centred on the 1000-wide area.
                v.scroll = ScrollGrid(area.gameObject, v.storeBuilder, UIScrollView.Movement.Vertical, 250f, 250f, -375f, 155f);
            });
            P("Prefabs/UI/Store/StorePackageItem", r =>
            {
                StorePackageItem v = r.AddComponent<StorePackageItem>();
                Tappable(r, 230, 230);
                Build.Set(v, "texture", Build.Widget<UITexture>(r, "Cover", 200, 160, 0f, 20f));
                Build.Set(v, "lableName", Build.Label(r, "Name", null, 0f, -90f));
            });
            // These two builders add nothing to their roots.
            P("Prefabs/UI/Store/StoreSetSection", r => { });
            P("Prefabs/UI/Game/TutorialView", r => { });
            P("Prefabs/UI/Game/GameView", GameView);
            P("Prefabs/UI/Game/WinDialog", r =>
            {
                CongratulationView v = r.AddComponent<CongratulationView>();
                v.overlay = Build.Overlay(r);
                GameObject w = Build.Window(r, "winDialogTitle");
                Build.Label(w, "Pieces", "winDialogPieces", -120f, 60f);
                // Captions and values share a row: the keyed caption sits at x -120 and the
                // keyless label at x 180, and its text is whatever the view sets.
                v.labelPieceCount = Build.Label(w, "LabelPieceCount", null, 180f, 60f);
                Build.Label(w, "Rotation", "winDialogRotation", -120f, 0f);
                v.labelRotation = Build.Label(w, "LabelRotation", null, 180f, 0f);
                v.btnHome = Build.Button(w, "BtnHome", 180, 72, -220f, -130f, "winDialogButtonHome");
                v.btnRetry = Build.Button(w, "BtnRetry", 180, 72, 0f, -130f, "winDialogButtonRetry");
                v.btnNext = Build.Button(w, "BtnNext", 180, 72, 220f, -130f, "winDialogButtonNext");
            });
            P("Prefabs/UI/Game/GoNextView", r =>
            {
                // x 760 puts the 240-wide panel's left edge at 640, the right edge of the
                // 1280-wide screen, so the whole panel starts off screen.
                GoNextView v = r.AddComponent<GoNextView>();
                // Waits off the right edge; the controller slides it in by its width.
                GameObject panel = Build.Widget<UISprite>(r, "Panel", 240, 720, 760f).gameObject;
                v.anim = Build.Tween<TweenPosition>(panel, 0.3f);
                v.btnGo = Build.Button(panel, "BtnGo", 200, 90, 0f, 80f, "goNextButtonNext");
                v.btnShare = Build.Button(panel, "BtnShare", 200, 90, 0f, -80f, "goNextButtonShare");
            });
            P("Prefabs/UI/QuitViewDialog", r =>
            {
                QuitView v = r.AddComponent<QuitView>();
                // The out arguments write the overlay and buttons made by Build.YesNo straight
                // into the view's fields.
                Build.YesNo(r, "quitDialogTitle", "quitDialogMsg", out v.overlay, out v.btnYes, out v.btnNo);
            });
            P("Prefabs/UI/RestartDialog", r =>
            {
                RestartView v = r.AddComponent<RestartView>();
                Build.YesNo(r, "restartDialogTitle", "restartDialogMsg", out v.overlay, out v.btnYes, out v.btnNo);
            });
            P("Prefabs/UI/RateUsDialog", r =>
            {
                RateUsView v = r.AddComponent<RateUsView>();
                Build.YesNo(r, "rateUsDialogTitle", "rateUsDialogMsg", out v.overlay, out v.btnYes, out v.btnNo, "rateUsDialogButtonYes", "rateUsDialogButtonNo");
            });
            P("Prefabs/UI/YesNoDialog", r =>
            {
                YesNoPopupView v = r.AddComponent<YesNoPopupView>();
                // Null title and message keys give a window without those labels. labelText then
                // takes the message's place at the same height, 60.
                GameObject w = Build.YesNo(r, null, null, out v.overlay, out v.btnYes, out v.btnNo);
                v.labelText = Build.Label(w, "LabelText", null, 0f, 60f);
            });
            P("Prefabs/UI/InfoDialog", r =>
            {
                InfoView v = r.AddComponent<InfoView>();
                v.overlay = Build.Overlay(r);
                GameObject w = Build.Window(r, "infoDialogTitle");
                v.labelMessage = Build.Label(w, "LabelMessage", null, 0f, 60f);
                v.btnOk = Build.Button(w, "BtnOk", 200, 72, 0f, -130f, "dialogButtonOk");
            });
        }

        private static void P(string path, Action<GameObject> build)
        {
            // A short alias that keeps the registration list compact.
            EngineLoop.RegisterPrefab(path, build);
        }

        /// <summary>
        /// A widget of the given size on the root with a collider, so a tap on the item reaches it.
        /// </summary>
        private static void Tappable(GameObject root, int width, int height)
        {
            // The widget and collider go on the root itself, not on a child, so the item's own
            // object takes the taps.
            UIWidget widget = root.AddComponent<UIWidget>();
            widget.width = width;
            widget.height = height;
            // Zero depth matches the colliders of Build.Button: flat in the UI plane.
            root.AddComponent<BoxCollider>().size = new Vector3(width, height, 0f);
        }

        /// <summary>
        /// A scroll view with a grid in it under parent; the builder's m_scroll and m_grid point at
        /// them. The grid's first cell sits at (x, y).
        /// </summary>
        private static UIScrollView ScrollGrid(GameObject parent, MonoBehaviour builder, UIScrollView.Movement movement, float cellWidth, float cellHeight, float x, float y)
        {
            GameObject scrollGo = Build.Child(parent, "Scroll");
            // UIScrollView works on a UIPanel on its own object, so the panel is added first.
            scrollGo.AddComponent<UIPanel>();
            UIScrollView scroll = scrollGo.AddComponent<UIScrollView>();
            scroll.movement = movement;
            UIGrid grid = Build.Child(scrollGo, "Grid", x, y).AddComponent<UIGrid>();
            grid.cellWidth = cellWidth;
            grid.cellHeight = cellHeight;
            // The builder must declare private fields with exactly these names; otherwise GetField
            // returns null and Set throws.
            Build.Set(builder, "m_scroll", scroll);
            Build.Set(builder, "m_grid", grid);
            return scroll;
        }

        private static PagesBuilder Pages(GameObject root)
        {
            PagesBuilder pages = Build.Child(root, "Pages").AddComponent<PagesBuilder>();
            // Page cells are 320 by 240, and the first one sits 480 left of centre (one and a half
            // cells), so four pages at -480, -160, 160 and 480 are centred.
            ScrollGrid(pages.gameObject, pages, UIScrollView.Movement.Horizontal, 320f, 240f, -480f, 0f);
            return pages;
        }

        private static void StartGameView(GameObject r)
        {
            StartedGameSettingsView v = r.AddComponent<StartedGameSettingsView>();
            v.btnClose = Build.Button(r, "BtnClose", 140, 100, -550f, 300f, "storeViewButtonBack");
            v.btnSettings = Build.Button(r, "BtnSettings", 140, 100, 550f, 300f, "mainMenuButtonSettings");
            Build.Label(r, "Title", "startViewTitle", 0f, 300f);
            Build.Label(r, "Difficulty", "startViewDifficulty", 250f, 240f);
            Build.Label(r, "Rotation", "startViewRotation", 250f, -50f);
            // A tap on the picture zooms it to the centre; a tap on it or the overlay zooms back.
            v.OverlayAnimation = Build.Overlay(r);
            v.OverlayAnimation.SetActive(false);
            v.pictureTexture = Build.Widget<UITexture>(r, "Picture", 560, 420, -280f, 20f);
            v.picClickAnimation = v.pictureTexture.gameObject;
            v.picClickAnimation.AddComponent<BoxCollider>().size = new Vector3(560f, 420f, 0f);
            v.tweenPos = Build.Tween<TweenPosition>(v.picClickAnimation, 0.3f);
            // The zoom moves the picture from (-280, 20) to the centre and scales it by 1.6. The
            // 560 by 420 picture then covers 896 by 672, inside the 1280 by 720 screen.
            v.tweenPos.to = Vector3.zero;
            v.tweenScale = Build.Tween<TweenScale>(v.picClickAnimation, 0.3f);
            v.tweenScale.from = Vector3.one;
            v.tweenScale.to = new Vector3(1.6f, 1.6f, 1f);

            // One toggle per mode, captioned with its piece count; rotation off and on.
            v.difficult = new UIToggle[GameState.TotalModes];
            for (int i = 0; i < v.difficult.Length; i++)
            {
                // Toggles sit three to a row, 130 apart from x 120, and rows sit 100 apart from y
                // 180. Mode 4 has i % 3 = 1 and i / 3 = 1, so it lands at (250, 80).
                v.difficult[i] = Toggle(r, "Difficulty" + i, 1, 120f + 130f * (i % 3), 180f - 100f * (i / 3));
                // The caption is the mode's piece count, such as 48 for mode 2 (8 by 6). It is set
                // once at build time and is not localized.
                Build.Label(v.difficult[i].gameObject, "Label", null).text = GameState.GetPiecesCount(i).ToString();
            }
            v.rotation = new UIToggle[2];
            // Group 2 keeps the two rotation toggles exclusive of each other and separate from the
            // difficulty toggles in group 1.
            v.rotation[0] = Toggle(r, "RotationOff", 2, 140f, -120f);
            Build.Label(v.rotation[0].gameObject, "Label", "startViewRotationOff");
            v.rotation[1] = Toggle(r, "RotationOn", 2, 400f, -120f);
            Build.Label(v.rotation[1].gameObject, "Label", "startViewRotationOn");
            v.btnStartGame = Build.Button(r, "BtnStartGame", 300, 90, 250f, -270f, "startViewButtonStart");
        }

        private static UIToggle Toggle(GameObject parent, string name, int group, float x, float y)
        {
            // Each toggle is built on a button, so it has a sprite and a collider of its size for
            // taps.
            UIToggle toggle = Build.Button(parent, name, 120, 80, x, y).AddComponent<UIToggle>();
            toggle.group = group;
            return toggle;
        }

        private static void SettingsDialog(GameObject r)
        {
            SettingsView v = r.AddComponent<SettingsView>();
            v.overlay = Build.Overlay(r);
            GameObject w = Build.Window(r, "settingsDialogTitle");
            v.btnClose = Build.Button(w, "BtnClose", 64, 64, 330f, 190f);
            Build.Label(w, "Sound", "settingsDialogSound", -180f, 90f);
            // The slider is built on a button, so it gets a sprite and a 300 by 40 collider.
            v.soundSlider = Build.Button(w, "SoundSlider", 300, 40, 130f, 90f).AddComponent<UISlider>();
            Build.Label(w, "Language", "settingsDialogLanguage", -180f, 10f);
            v.btnLanguagePrev = Build.Button(w, "BtnLanguagePrev", 60, 60, 10f, 10f);
            v.lableLang = Build.Label(w, "LabelLang", null, 130f, 10f);
            v.btnLanguageNext = Build.Button(w, "BtnLanguageNext", 60, 60, 250f, 10f);
            Build.Label(w, "Sticking", "settingsDialogSticking", -180f, -70f);
            v.btnStickingPrev = Build.Button(w, "BtnStickingPrev", 60, 60, 10f, -70f);
            v.lableSticking = Build.Label(w, "LabelSticking", null, 130f, -70f);
            v.btnStickingNext = Build.Button(w, "BtnStickingNext", 60, 60, 250f, -70f);
            v.btnRateUs = Build.Button(w, "BtnRateUs", 280, 72, 0f, -160f, "settingsDialogRateUs");
        }

        private static void GameView(GameObject r)
        {
            GameView v = r.AddComponent<GameView>();
            // The toolbar on the right edge; the handle slides it out of sight and back.
            GameObject bar = Build.Widget<UISprite>(r, "ToolBar", 120, 720, 580f).gameObject;
            v.openWin = Build.Tween<TweenPosition>(bar, 0.25f);
            // The 60-wide handle spans -120 to -60, fully outside the bar and against its left
            // edge.
            v.btnOpenWin = Build.Button(bar, "BtnOpenWin", 60, 120, -90f, 0f);
            v.btnHome = Build.Button(bar, "BtnHome", 100, 100, 0f, 280f);
            v.btnSettings = Build.Button(bar, "BtnSettings", 100, 100, 0f, 160f);
            v.btnRestart = Build.Button(bar, "BtnRestart", 100, 100, 0f, 40f);
            v.btnOpenHelp = Build.Button(bar, "BtnOpenHelp", 100, 100, 0f, -80f);

            // The help panel: backlight, border filter and mini picture buttons.
            v.helpPanel = Build.Child(r, "HelpPanel", 0f, 0f, false);
            v.helpPanelOverlay = Build.Overlay(v.helpPanel);
            Build.Label(v.helpPanel, "Title", "gameViewHelpTitle", 0f, 200f);
            Build.Label(v.helpPanel, "Text", "gameViewHelpText", 0f, 140f);
            v.btnHint = Build.Button(v.helpPanel, "BtnHint", 100, 100, 420f, 120f).AddComponent<ButtonHintBehaviour>();
            // The hint toggle is a separate small badge on the button's corner, and
            // ButtonHintBehaviour sets it from the saved state.
            v.btnHint.toggle = Build.Widget<UISprite>(v.btnHint.gameObject, "Toggle", 40, 40, 30f, 30f).gameObject.AddComponent<UIToggle>();
            v.btnFilter = Build.Button(v.helpPanel, "BtnFilter", 100, 100, 420f, 0f).AddComponent<ButtonFilterBehaviour>();
            v.btnViewHelp = Build.Button(v.helpPanel, "BtnViewHelp", 100, 100, 420f, -120f);

            // Shown by Puzzle (its tapPanel) once a new game's pieces are placed; a tap hides it.
            GameObject tapLayer = Build.Child(r, "TapPanel", 0f, 0f, false);
            // The button is full-screen, so a tap anywhere counts while the layer shows.
            v.tapToContinue = Build.Button(tapLayer, "TapToContinue", 1280, 720, 0f, 0f, "gameViewTapToContinue");
            // The link sits on the screen root and hands the still inactive layer to Puzzle in its
            // Awake.
            r.AddComponent<TapPanelLink>().panel = tapLayer;
        }
    }

    /// <summary>
    /// Hands the game screen's tap layer to the board's Puzzle as its tapPanel: Puzzle shows it after
    /// a new game's pieces are placed, and GameViewController hides it (the parent of
    /// tapToContinue) on the tap. The board is a scene and the screen a prefab, so the link is made
    /// when the screen is instantiated.
    /// </summary>
    public class TapPanelLink : MonoBehaviour
    {
        /// <summary>
        /// The GameView builder sets this to the tap layer.
        /// </summary>
        public GameObject panel;

        private void Awake()
        {
            // With no Puzzle in the scene, the link does nothing and the screen still builds.
            if (Puzzle.sharedInstance != null)
            {
                Puzzle.sharedInstance.tapPanel = panel;
            }
        }
    }
}
