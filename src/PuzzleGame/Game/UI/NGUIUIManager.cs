/*
 * Scene-level entry point for the NGUI interface. Init wires the UI root into ViewControllerBase
 * and creates the navigation controller with a loading view as its root. Start pushes the main
 * menu or the game view according to GameManager's state. Update forwards back-key presses to the
 * navigation stack, and the static members expose the UI root and the stored language.
 */
using UnityEngine;
using Shared.Engine.UI;
using PuzzleGame.Game;
using PuzzleGame.Game.UI;
using SmartLocalization;

namespace PuzzleGame.Game.UI
{
    public class NGUIUIManager : MonoBehaviour
    {
        public static NGUIUIManager sharedInstance = null;
        /// <summary>
        /// The first read picks the device culture if LanguageManager supports it, otherwise "en",
        /// and saves the choice, so later reads return the stored value.
        /// </summary>
        public static string CurrentLanguage {
            get {
                if (!SettingsManager.HasKey("current_language")) {
                    SmartCultureInfo systemLanguage = LanguageManager.Instance.GetDeviceCultureIfSupported();
                    if (systemLanguage == null || !LanguageManager.Instance.IsCultureSupported(systemLanguage)) {
                        SettingsManager.SetString("current_language", "en");
                    }
                    else {
                        SettingsManager.SetString("current_language", systemLanguage.languageCode);	
                    }
                }
                
                return SettingsManager.GetString("current_language");
            }

            set {
                SettingsManager.SetString("current_language", value);
            }
        }
        
        public UICamera nguiGamera;
        public UICamera gameCamera;
        private UIRoot uiRoot;
        private NavigationController navigationController;
        
        // Use this for initialization
        void Start()
        {
            // Any state other than MENU or GAME pushes nothing. Pushes are also ignored, with an
            // error log, if navigation has not been initialised.
            if (GameManager.CurrentState == GameManager.GameManagerState.MENU)
            {
                GameManager.TriggerMenu();
                NavigationController.PushViewController(new MainMenuViewController(), false);
            }
            else if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
            {
                GameManager.TriggerNewGame();
                NavigationController.PushViewController(new GameViewController(), false);
            }
        }
        
        public static NGUIUIManager inst;
		private bool isInit = false;

		public void Init() 
		{ 
			nguiGamera = GameObject.Find ("UICamera").GetComponent<UICamera> ();
			if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
			{
				gameCamera = GameObject.Find("GameCamera").GetComponent<UICamera>();
			}

			// Setup runs once per instance. SetUIRoot must come before any controller is
			// constructed, because every constructor shown parents its prefab under that root.
			if (!isInit)
			{
                uiRoot = FindObjectOfType<UIRoot>();
				ViewControllerBase.SetUIRoot(this.uiRoot);

				navigationController = new NavigationController();
				LoadingViewController viewController = new LoadingViewController();
                navigationController.Init(navigationController, viewController);
                
				LanguageManager.Instance.ChangeLanguage(CurrentLanguage);

                sharedInstance = this;

				isInit = true;
			}
		}

        //Process android back button
        void Update()
        {
            // Escape is what Android reports for the back button, and Q triggers the same
            // handling.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
            {
				NavigationController.ProcessBackButton();
            }
        }
        
        /// <summary>
        /// Valid only after Init has set sharedInstance.
        /// </summary>
        public static UIRoot GetUIRoot()
        {
            return sharedInstance.uiRoot;
        }

        public static string GetUIRootName()
        {
            return sharedInstance.uiRoot.gameObject.name;
        }
    }
}
