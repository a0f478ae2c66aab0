/*
 * Controls the in-game screen. It creates the game view, subscribes to Puzzle's static loaded and
 * tutorial events, sets up the slide-out tween and then asks Puzzle to prepare the puzzle.
 * Handlers and dragging on the game field are switched on before the view is shown and off before
 * it hides. Most buttons hide the drag preview and push a popup (quit, settings or restart).
 * DisposeView unsubscribes, disables buttons, hides the banner ad and disposes Puzzle.
 * ClosePanelsOnFinish closes the open panels and resets both cameras' position and zoom.
 */
using System;
using System.Collections.Generic;
using Acme.Downloadable;
using Torvavik.Analytics;
using Torvavik.Advertise;
using UnityEngine;
using Shared.Engine.UI;
using UnityEngine.SceneManagement;
using Acme.Downloadable.Models;
using ResourceBundleKey = System.String;

namespace PuzzleGame.Game.UI
{
    public class GameViewController : ViewControllerBase
    {
        private GameView gameView;

        private Transform gameFieldHolder;

        private bool opened, settingsOpened, unlockOpened;
        Vector3 startPos, endPos;
        public GameViewController()
            : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject,
            PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.GAME_VIEW));
            gameView = viewObject.GetComponent<GameView>();
            gameFieldHolder = Puzzle.sharedInstance.containerFilter.parent;
            // The events are static, so they keep this controller referenced until it
            // unsubscribes. Each handler removes itself the first time it runs.
            Puzzle.OnPuzzleLoaded += OnPuzzleLoaded;
            Puzzle.OnTutorialClosed += OnTutorialClosed;
        }

        private void OnPuzzleLoaded()
        {
            // Runs once: after the puzzle has loaded, the handler unsubscribes and initialises the
            // filter button.
            Puzzle.OnPuzzleLoaded -= OnPuzzleLoaded;
            gameView.btnFilter.Init();
        }

        private void OnTutorialClosed()
        {
            Puzzle.OnTutorialClosed -= OnTutorialClosed;
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            Puzzle.sharedInstance.dragPreview.gameObject.SetActive(false);
            NavigationController.PushViewControllerPopUp(new QuitViewController());
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            // The messages go by name with DontRequireReceiver. If the receiving method is
            // renamed, nothing is called and no error appears.
            gameFieldHolder.BroadcastMessage("enableDragge", settingsOpened, SendMessageOptions.DontRequireReceiver);

            UIEventListener.Get(gameView.btnHome).onClick = OnHomeClick;
            UIEventListener.Get(gameView.btnSettings).onClick = OnSettingsClick;
            UIEventListener.Get(gameView.btnRestart).onClick = OnRestartClick;
            // onPress fires on both press and release; OpenWin acts only on the press.
            UIEventListener.Get(gameView.btnOpenWin).onPress = OpenWin;
            UIEventListener.Get(gameView.btnOpenHelp).onClick = OnOpenHelpClick;
            UIEventListener.Get(gameView.btnViewHelp).onClick = OnViewHelpClick;
            UIEventListener.Get(gameView.tapToContinue).onClick = OnContinueClick;
            UIEventListener.Get(gameView.helpPanelOverlay).onPress = OnPressHellOanelOverlay;
            gameView.isViewActive = true;
        }
        private void OnContinueClick(GameObject go)
        {
            gameView.tapToContinue.transform.parent.gameObject.SetActive(false);
            Puzzle.sharedInstance.PlayPiecesAnimation();
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            gameFieldHolder.BroadcastMessage("disableDrag", SendMessageOptions.DontRequireReceiver);
            UIEventListener.Get(gameView.btnHome).onClick = null;
            UIEventListener.Get(gameView.btnSettings).onClick = null;
            UIEventListener.Get(gameView.btnRestart).onClick = null;
            UIEventListener.Get(gameView.btnOpenWin).onPress = null;
            UIEventListener.Get(gameView.btnOpenHelp).onClick = null;
            UIEventListener.Get(gameView.btnViewHelp).onClick = null;
            UIEventListener.Get(gameView.helpPanelOverlay).onPress = null;
            UIEventListener.Get(gameView.tapToContinue).onClick = null;
            gameView.isViewActive = false;
        }

        /// <summary>
        /// Hides the help panel on both press and release, whatever the value of flag.
        /// </summary>
        private void OnPressHellOanelOverlay(GameObject sender, bool flag)
        {
            gameView.helpPanel.SetActive(false);
        }

        private void OnViewHelpClick(GameObject sender)
        {
            // Both lines read activeSelf before anything changes, so Puzzle receives the same new
            // visibility that the second line applies.
            Puzzle.sharedInstance.SendHelpViewWindow(!Puzzle.sharedInstance.dragPreview.gameObject.activeSelf);
            Puzzle.sharedInstance.dragPreview.gameObject.SetActive(!Puzzle.sharedInstance.dragPreview.gameObject.activeSelf);
        }

        private void OnOpenHelpClick(GameObject sener)
        {
            // The event is sent on every click, including the clicks that close the panel.
            AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleHint);
            if (!gameView.helpPanel.activeSelf)
            {
                gameView.btnFilter.Enable();
                gameView.btnHint.Enable();
                gameView.helpPanel.SetActive(true);
            }
            else
            {
                gameView.helpPanel.SetActive(false);
            }
        }

        /// <summary>
        /// Closes the slide-out and help panels and returns both cameras to the origin with an
        /// orthographic size of 1.
        /// </summary>
        public void ClosePanelsOnFinish()
        {
            if (opened)
            {
                gameView.openWin.PlayReverse();
                opened = false;
            }
            if (gameView.helpPanel.activeSelf)
            {
                gameView.helpPanel.SetActive(false);
            }
            ServiceLocator.sharedInstance.GameCamera.transform.localPosition = Vector3.zero;
            ServiceLocator.sharedInstance.OverlayCamera.transform.localPosition = Vector3.zero;
            ServiceLocator.sharedInstance.GameCamera.orthographicSize = 1f;
            ServiceLocator.sharedInstance.OverlayCamera.orthographicSize = 1f;
        }

        public void OpenWin(GameObject sender, bool state)
        {
            // The else belongs to the inner if. A press opens the panel when it is closed and
            // closes it when it is open; a release does nothing.
            if (state)
            if (!opened)
            {
                gameView.openWin.PlayForward();
                    opened = true;
            }
            else
            {
                gameView.openWin.PlayReverse();
                opened = false;
            }
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            // The tween slides 200 units to the right of the panel's position at construction and
            // takes 0.25 seconds. from and to are set here, before any press can play it.
            startPos = gameView.openWin.transform.localPosition;
            endPos = new Vector3(startPos.x + 200, startPos.y, startPos.z);
            gameView.openWin.from = startPos;
            gameView.openWin.to = endPos;
            gameView.openWin.duration = 0.25f;
            Puzzle.sharedInstance.StartPreparePuzzle(this);
        }

        public override void DisposeView()
        {
            base.DisposeView();
            gameView.btnFilter.Disable();
            gameView.btnHint.Disable();
            AdvertiseManager.Instance.HideBanner();
            // Removing handlers that already removed themselves has no effect in C#, so these
            // lines are harmless after the events have fired.
            Puzzle.OnPuzzleLoaded -= OnPuzzleLoaded;
            Puzzle.OnTutorialClosed -= OnTutorialClosed;
            Puzzle.sharedInstance.Dispose();
        }

        private void OnHomeClick(GameObject sender)
        {
            HandleBackAction();
        }


        private void OnSettingsClick(GameObject sender)
        {
            Puzzle.sharedInstance.dragPreview.gameObject.SetActive(false);
                settingsOpened = true;
                NavigationController.PushViewControllerPopUp(new SettingsViewController());
            
        }

        private void OnUnlockClick(GameObject sender)
        {
            Puzzle.sharedInstance.dragPreview.gameObject.SetActive(false);
            unlockOpened = true;
            NavigationController.PushViewControllerPopUp(new SettingsViewController());

        }

        private void OnRestartClick(GameObject sender)
        {
            Puzzle.sharedInstance.dragPreview.gameObject.SetActive(false);
            NavigationController.PushViewControllerPopUp(new RestartViewController());
        }

        public void UpdateButtonFilterState()
        {
            gameView.btnFilter.UpdateButtonFilterState();
        }
    }
}
