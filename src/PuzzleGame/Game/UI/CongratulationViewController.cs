/*
 * Builds the win dialog and records the finished puzzle the moment the controller is constructed.
 * It fills the rotation and piece-count labels, marks the picture COMPLETED for the current mode
 * and sends a completion analytics event. Button handlers are attached before the dialog is shown
 * and detached before it hides. Home and back go to the menu scene, retry opens the restart popup,
 * and next moves on to the following available picture in the same set and reloads the game scene.
 * Each time the view is constructed a stored counter advances, and it decides when to offer the
 * rate-us popup.
 */
using Acme.Downloadable;
using System.Collections.Generic;
using Acme.Downloadable.Models;
using static Acme.Downloadable.Models.ContentEnums;
using Torvavik.Analytics;
using SmartLocalization;
using UnityEngine;
using Shared.Engine.UI;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class CongratulationViewController : ViewControllerBase
    {
        private CongratulationView congratulationView;

        private const string keyOn = "winDialogOn";
        private const string keyOff = "winDialogOff";

        public CongratulationViewController() : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager
                .LoadPrefab(PrefabsManager.PREFABS_FEATURES.WIN_DIALOG));
            congratulationView = viewObject.GetComponent<CongratulationView>();
            // The picture is looked up with the key made from the set alias and the index joined
            // by a colon, the same key OnNextClick uses.
            Picture p = PictureSave.GetPicture(GameState.PictureSetAlias + ":" + GameState.GetIndex());

            if (GameState.GetRotation())
                congratulationView.labelRotation.text = LanguageManager.Instance.GetTextValue(keyOn);
            else
                congratulationView.labelRotation.text = LanguageManager.Instance.GetTextValue(keyOff);
            congratulationView.labelPieceCount.text = GameState.GetPiecesCount().ToString();
            // Completion is stored as soon as the controller exists, whichever button the player
            // presses afterwards.
            p.SetStatus(GameState.Mode, PictureStatusState.COMPLETED);
            AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleComplete,
                "name", GameState.GetIndex().ToString(),
                "fragments", GameState.GetPiecesCount().ToString(),
                "rotation", GameState.GetRotation().ToString());
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();

            GameManager.TriggerMenu();

            SceneManager.LoadScene("toMenu");
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(congratulationView.btnHome).onClick = OnHomeClick;
            UIEventListener.Get(congratulationView.btnNext).onClick = OnNextClick;
            UIEventListener.Get(congratulationView.btnRetry).onClick = OnRetryClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(congratulationView.btnHome).onClick = null;
            UIEventListener.Get(congratulationView.btnNext).onClick = null;
            UIEventListener.Get(congratulationView.btnRetry).onClick = null;
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();

            // The counter defaults to 1 and is stored as count + 1 every time. The popup appears
            // when the value read is 4, 8 or 12. At 16 the counter resets to 0 and 1 is stored, so
            // the cycle starts again every 16 wins.
            var count = PlayerPrefs.GetInt(PlayerPrefsConstants.rateUsGame, 1);

            if (count % 4 == 0 && count != 0)
            {
                if (count/4 < 4)
                {
                    NavigationController.PushViewControllerPopUp(new RateUsViewController());
                }
                else
                {
                    count = 0;
                }
            }
            PlayerPrefs.SetInt(PlayerPrefsConstants.rateUsGame, count + 1);
        }

        private void OnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }
        private void OnHomeClick(GameObject sender)
        {
            HandleBackAction();
        }

        private void OnRetryClick(GameObject sender)
        {
            NavigationController.PushViewControllerPopUp(new RestartViewController());
        }

        private void OnNextClick(GameObject sender)
        {
            Picture p = PictureSave.GetPicture(GameState.PictureSetAlias + ":" + GameState.GetIndex());
            PictureSet ps = StoreContent.Instance.GetPictureSet(p.PictureSetAlias);
            // If the current index is not in the available list, newIndex stays at 0.
            int newIndex = 0;
            List<int> avPic = ps.GetAvaliablePictures();
            // The picture after the current one in the available list is chosen, wrapping to the
            // first. With [2, 5, 7], 5 leads to 7 and 7 leads to 2.
            for (int i = 0; i < avPic.Count; i++)
            {
               if (avPic[i] == p.IndexInPictureSet)
                {
                    if (i < avPic.Count - 1)
                        newIndex = avPic[i + 1];
                    else
                        newIndex = avPic[0];
                }
            }
            GameState.SetIndex(newIndex);
            SettingsManager.SetInt(SettingsManager.lastUsedMode, GameState.Mode);
            GameState.isStartedNewGame = true;
            GameManager.TriggerNewGame();
            NavigationController.PopToRootController();
            // The finished round's Puzzle is disposed with its screen, so the game scene is loaded
            // again; its UI manager opens a fresh game screen, as after a restart.
            SceneManager.LoadScene("toGame");
        }
    }
}
