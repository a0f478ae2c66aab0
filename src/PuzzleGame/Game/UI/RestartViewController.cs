/*
 * Runs the restart confirmation dialog. The constructor loads its prefab under the UI root and
 * looks up the RestartView, and show and hide attach and detach the click handlers. Confirming
 * restarts the current puzzle, while tapping no or the overlay only pops the dialog.
 */
using Acme.Downloadable.Models;
using Torvavik.Analytics;
using Shared.Engine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class RestartViewController : ViewControllerBase
    {
        private RestartView restartView;

        public RestartViewController() : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.RESTART_DIALOG));
            restartView = viewObject.GetComponent<RestartView>();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(restartView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(restartView.btnNo).onClick = onBtnNoClick;
            UIEventListener.Get(restartView.overlay).onClick = onBtnNoClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(restartView.btnYes).onClick = null;
            UIEventListener.Get(restartView.btnNo).onClick = null;
            UIEventListener.Get(restartView.overlay).onClick = null;
        }

        void onBtnYesClick(GameObject sender)
        {
            // Reports the restart with the current image, package code, piece count, rotation flag
            // and the number of children under the puzzle field, all read before the scene is
            // reloaded.
            AppMetrica.SendEvent(
                AppMetrica.AppMetricaEvents.GamePuzzleRestart,
                "name", Puzzle.sharedInstance.saves.image.ToString(),
                "package_name", Puzzle.sharedInstance.saves.packageCode,
                "fragments", Puzzle.sharedInstance.getSize().ToString(),
                "rotation", GameState.GetRotation().ToString(),
                "used_fragments", Puzzle.sharedInstance.containerField.childCount.ToString());

            // The dialog is popped first, then the game scene is loaded and the restart trigger
            // fired.
            HandleBackAction();
            SceneManager.LoadScene("toGame");
            GameManager.TriggerRestartGame();
        }

        void onBtnNoClick(GameObject sender)
        {
            HandleBackAction();
        }
    }
}
