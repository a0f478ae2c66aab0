using Acme.Downloadable;
using Assets.Scripts.Puzzle;
using Torvavik.Advertise;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// The scenes that the game loads by name, built in code in place of the engine's scene files,
    /// and registered with the engine stand-in together with the prefabs.
    /// </summary>
    public static class SceneRegistry
    {
        /// <summary>
        /// The scene the engine loads first: ContentLoadManager, which then loads "start".
        /// </summary>
        public const string First = "loader";
        public const string Start = "start";
        public const string Menu = "toMenu";
        public const string Game = "toGame";

        public static void RegisterAll()
        {
            EngineLoop.RegisterScene(First, () => new GameObject("ContentLoadManager").AddComponent<ContentLoadManager>());
            EngineLoop.RegisterScene(Start, () => BuildMenu());
            EngineLoop.RegisterScene(Menu, () => BuildMenu());
            EngineLoop.RegisterScene(Game, () => BuildBoard(BuildMenu()));
            PrefabRegistry.RegisterAll();
        }

        /// <summary>
        /// The menu scene; returns the UIRoot's GameObject. Components are added in an order in
        /// which every Awake reads only what is added before it (ServiceLocator its Camera,
        /// GameScaler the ServiceLocator, Puzzle all of the board and the AdvertiseManager).
        /// </summary>
        private static GameObject BuildMenu()
        {
            // Both keep the first copy across scene loads; a later copy removes itself in Awake.
            new GameObject("AdvertiseManager").AddComponent<AdvertiseManager>();
            Build.Add<MusicPlayer>(new GameObject("MusicPlayer"), m =>
                Build.Set(m, "pieceMergeSounds", new[] { AudioClip.Create("PieceMerge", 1, 1, 44100, false) }));
            new GameObject("AppmetricaPushInit").AddComponent<AppmetricaPushInit>();

            GameObject root = Build.Add<UIRoot>(new GameObject("UI Root"), r => r.manualHeight = 720).gameObject;
            Camera main = Build.Camera(root, "Camera");
            main.gameObject.tag = "MainCamera";
            Camera game = Build.Camera(main.gameObject, "GameCamera");
            game.gameObject.AddComponent<UICamera>();
            Camera overlay = Build.Camera(main.gameObject, "OverlayCamera");
            ServiceLocator locator = main.gameObject.AddComponent<ServiceLocator>();
            locator.GameCamera = game;
            locator.OverlayCamera = overlay;
            Build.Camera(root, "UICamera").gameObject.AddComponent<UICamera>();
            root.AddComponent<ScaleFactorBehaviour>();

            // Its Start finds "UICamera", "GameCamera" and the UIRoot and opens the first screen.
            new GameObject("GameManager").AddComponent<GameManager>();
            return root;
        }

        /// <summary>
        /// The board under the UIRoot: field on the left, tray on the right, with Puzzle added last.
        /// </summary>
        private static GameObject BuildBoard(GameObject root)
        {
            GameObject board = Build.Child(root, "Board");

            UIWidget fieldHolder = Build.Widget<UIWidget>(board, "FieldHolder", 1080, 720, -100f);
            UIPanel fieldPanel = Build.Child(fieldHolder.gameObject, "FieldPanel").AddComponent<UIPanel>();
            GameObject fieldGo = fieldPanel.gameObject;
            UITexture hintTexture = Build.Widget<UITexture>(fieldGo, "Hint", 1000, 660);
            // The backlight is hidden until switched on, then shows the picture faintly.
            hintTexture.alpha = 0f;
            BackgroundHint hint = Build.Add<BackgroundHint>(hintTexture.gameObject, h => h.opacity = 0.3f);
            UIWidget border = Build.Widget<UIWidget>(fieldGo, "FieldBorder", 1000, 660);
            border.gameObject.AddComponent<ResizeableFieldBehaviour>();
            // The drag surface pans the board (GameScaler); pieces lie above it.
            GameObject surface = Build.Button(fieldGo, "DragSurface", 1080, 720);
            Build.Add<GameScaler>(surface, s => s.draggable = surface);
            GameObject containers = Build.Child(fieldGo, "Pieces");
            GameObject field = Build.Child(containers, "Field");
            GameObject pieceOverlay = Build.Child(containers, "Overlay");
            GameObject filter = Build.Child(containers, "Filter");
            filter.AddComponent<PiecesFilter>();

            UIWidget toolBarHolder = Build.Widget<UIWidget>(board, "ToolBarHolder", 200, 720, 540f);
            GameObject tool = toolBarHolder.gameObject;
            UIWidget scrollMask = Build.Widget<UIWidget>(tool, "ScrollMask", 180, 600, 0f, -40f);
            GameObject tray = Build.Child(tool, "Tray", 0f, -40f);
            tray.AddComponent<UIPanel>();
            UIScrollView trayScroll = tray.AddComponent<UIScrollView>();
            trayScroll.movement = UIScrollView.Movement.Vertical;
            UIGrid trayGrid = Build.Child(tray, "Grid").AddComponent<UIGrid>();
            trayGrid.arrangement = UIGrid.Arrangement.Vertical;
            // A piece dropped over the tray is put back into its grid, from the board too.
            tray.AddComponent<BoxCollider>().size = new Vector3(180f, 600f, 0f);
            tray.AddComponent<UIDragDropContainer>().reparentTarget = trayGrid.transform;
            UIToggle borderToggle = Build.Widget<UISprite>(tool, "BorderFilterToggle", 60, 60, 0f, 320f).gameObject.AddComponent<UIToggle>();

            // The mini picture window: closed until the game screen's button opens it.
            GameObject previewPanel = Build.Child(board, "PreviewPanel");
            previewPanel.AddComponent<UIPanel>();
            GameObject window = Build.Widget<UIWidget>(previewPanel, "DragPreview", 320, 240, -300f, 160f).gameObject;
            window.SetActive(false);
            DragPreview preview = window.AddComponent<DragPreview>();
            preview.textureM = Build.Widget<UITexture>(window, "Texture", 320, 240);
            preview.textureM.gameObject.AddComponent<BoxCollider>().size = new Vector3(320f, 240f, 0f);
            preview.btnClose = Build.Button(window, "BtnClose", 48, 48, 150f, 110f);

            Build.Add<Puzzle>(Build.Child(board, "Puzzle"), p =>
            {
                p.fieldScrollView = fieldPanel;
                p.fieldBorder = border.transform;
                p.containerField = field.transform;
                p.containerOverlay = pieceOverlay.transform;
                p.containerFilter = filter.transform;
                p.scrollerScrollView = trayScroll;
                p.containerScroller = trayGrid;
                p.scrollMask = scrollMask;
                p.FieldHolder = fieldHolder;
                p.ToolBarHolder = toolBarHolder;
                p.BorderFilterToggle = borderToggle;
                p.hint = hint;
                p.dragPreview = preview;
                // The tap panel is the game screen's "tap to continue" layer; GameView's
                // TapPanelLink hands it over when the screen opens (see PrefabRegistry).
            });
            return board;
        }
    }
}
