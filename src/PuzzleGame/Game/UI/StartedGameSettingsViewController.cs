/*
 * Runs the pre-game screen for one picture: it shows the picture, lets the player pick a
 * difficulty mode and rotation, and then starts, continues or replays the puzzle. The constructor
 * loads the prefab and requests the picture texture. OnViewConstructed then sets the toggles from
 * the picture's saved status and pushes them into GameState. The toggle handlers write
 * GameState.Mode and the rotation flag, then call SetState, which labels the start button Continue
 * only when the chosen mode was started with the same rotation. OnStartGameClick reads the same
 * state to pick the game path.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using static Acme.Downloadable.Models.ContentEnums;
using Torvavik.Analytics;
using Torvavik.Advertise;
using Shared.Engine.UI;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PuzzleGame.Game.UI
{
    public class StartedGameSettingsViewController : ViewControllerBase, IHaveTexture
    {
        /// <summary>
        /// Localization keys for the start button's two labels, chosen in SetState.
        /// </summary>
        private const string keyStart = "startViewButtonStart";
        private const string keyContinue = "startViewButtonContinue";
        private StartedGameSettingsView viewBase;
        /// <summary>
        /// Kept in fields so Events(false) removes the same delegate instances that Events(true)
        /// added.
        /// </summary>
        private EventDelegate toggleChangeDelegate;
        private EventDelegate rotationChangeDelegate;
        private Picture picture;

        public StartedGameSettingsViewController(Picture picture) : base()
        {
            this.picture = picture;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.START_GAME_VIEW));
            viewBase = viewObject.GetComponent<StartedGameSettingsView>();

            LocalTextureLoader.RequestTexture(this, picture.TexturePath, viewBase.pictureTexture);

            // Runs before the toggles are set from saved data, so this first label uses whatever
            // GameState.Mode already holds.
            SetState();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            LoadSavedPuzzleInfo();
            // Called directly because toggle listeners are attached only in PrepareViewBeforeShow;
            // these calls copy the toggles set by LoadSavedPuzzleInfo into GameState.
            OnRotationChange();
            OnToggleChange();
        }

        private void LoadSavedPuzzleInfo()
        {
            int lastUsedMode = SettingsManager.GetInt(SettingsManager.lastUsedMode);
            bool isStarted = false;
            bool isCompleted = false;

            // Scans modes from the highest index down and stops at the first STARTED or COMPLETED
            // one. For example, with three modes where mode 2 is untouched, mode 1 is COMPLETED
            // and mode 0 is STARTED, the scan stops at mode 1 as completed.
            for (int i = GameState.TotalModes-1; i >= 0; i--)
			{
                if (picture.GetStatus(i) == PictureStatusState.STARTED)
                {
                    lastUsedMode = i;
                    isStarted = true;
                    break;
                }else if (picture.GetStatus(i) == PictureStatusState.COMPLETED)
                {
                    lastUsedMode = i;
                    isCompleted = true;
                    break;
                }
            }
            
            // Only a started mode restores its own difficulty and stored rotation (true selects
            // rotation[1]); completed and untouched pictures both fall back to the first mode with
            // rotation off.
            if (isStarted)
            {
                viewBase.difficult[lastUsedMode].value = true;
                viewBase.rotation[picture.GetRotationState(lastUsedMode)? 1:0].value = true;
            }
            else if(isCompleted)
            {
                viewBase.difficult[0].value = true;
                viewBase.rotation[0].value = true;
                GameState.SetRotation(false);
            }else{
                viewBase.difficult[0].value = true;
                viewBase.rotation[0].value = true;
                GameState.SetRotation(false);
            }
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            UIEventListener.Get(viewBase.btnClose).onClick = OnBackClick;
            UIEventListener.Get(viewBase.btnSettings).onClick = OnSettingsBtnClick;
            UIEventListener.Get(viewBase.picClickAnimation).onClick = OnPictureClick;
            UIEventListener.Get(viewBase.OverlayAnimation).onClick = OnPictureClick;
            UIEventListener.Get(viewBase.btnStartGame).onClick = OnStartGameClick;

            // Toggle listeners are attached after the click handlers and detached again in
            // PrepareViewBeforeHide.
            Events(true);
        }

        void Events(bool listen)
        {
            if (listen)
            {
                rotationChangeDelegate = new EventDelegate(OnRotationChange);
                toggleChangeDelegate = new EventDelegate(OnToggleChange);

                foreach (var toggle in viewBase.difficult)
                {
                    // One shared delegate serves every difficulty toggle; OnToggleChange scans all
                    // of them instead of using the sender.
                    toggle.onChange.Add(toggleChangeDelegate);
                }

                foreach (var toggle in viewBase.rotation)
                {
                    toggle.onChange.Add(rotationChangeDelegate);
                }
            }
            else
            {
                foreach (var toggle in viewBase.difficult)
                {
                    toggle.onChange.Remove(toggleChangeDelegate);
                }

                foreach (var toggle in viewBase.rotation)
                {
                    toggle.onChange.Remove(rotationChangeDelegate);
                }

                rotationChangeDelegate = null;
                toggleChangeDelegate = null;
            }
        }

        private void OnPictureClick(GameObject go)
        {           
            // The picture switches between normal and zoomed. At unit scale it zooms forward and
            // shows the overlay; at any other scale, including mid-tween, it plays both tweens
            // back and hides the overlay.
            if (viewBase.picClickAnimation.transform.localScale == Vector3.one)
            {
                // Setting from at play time makes the zoom start wherever the picture currently
                // sits.
                viewBase.tweenPos.from = viewBase.picClickAnimation.transform.localPosition;
                viewBase.tweenPos.PlayForward();
                viewBase.tweenScale.PlayForward();
                viewBase.OverlayAnimation.SetActive(true);
            }
            else
            {
                viewBase.tweenPos.PlayReverse();
                viewBase.tweenScale.PlayReverse();
                viewBase.OverlayAnimation.SetActive(false);
            }             
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(viewBase.btnClose).onClick = null;
            UIEventListener.Get(viewBase.btnSettings).onClick = null;
            UIEventListener.Get(viewBase.picClickAnimation).onClick = null;
            UIEventListener.Get(viewBase.OverlayAnimation).onClick = null;
            UIEventListener.Get(viewBase.btnStartGame).onClick = null;

            Events(false);
        }

        public override void DisposeView()
        {
            // Releases the picture texture before base disposal: a texture with an empty name is
            // destroyed, any other is only detached, and then the field is cleared.
            if (viewBase.pictureTexture != null)
            {
                if (viewBase.pictureTexture.mainTexture != null)
                {
                    if (viewBase.pictureTexture.mainTexture.name == string.Empty)
                    {
                        NGUITools.Destroy(viewBase.pictureTexture.mainTexture);
                    }
                    viewBase.pictureTexture.mainTexture = null;
                }
                viewBase.pictureTexture = null;
            }

            base.DisposeView();
        }

        void OnBackClick(GameObject sender)
        {
            HandleBackAction();
        }

        void OnSettingsBtnClick(GameObject sender)
        {
            // Settings opens as a pop-up on top of this screen.
            NavigationController.PushViewControllerPopUp(new SettingsViewController());
        }

        void OnStartGameClick(GameObject sender)
        {
            // The chosen picture's index and set alias go into GameState before any branch loads
            // the game scene.
            GameState.SetIndex(picture.IndexInPictureSet);
            GameState.PictureSetAlias = picture.PictureSetAlias;

            // rotation[1] is the rotation-on toggle, so this compares the mode's stored rotation
            // with the current choice.
            bool sameRotation = picture.GetRotationState(GameState.Mode) == viewBase.rotation[1].value;
            SettingsManager.SetInt(SettingsManager.lastUsedMode, GameState.Mode);
            // Stores the current rotation choice for this mode on the picture.
            picture.SetRotationState(GameState.Mode, GameState.GetRotation());

            // Continuing needs the mode to be STARTED with its stored rotation (read before it is
            // overwritten above) the same as the toggle.
            // COMPLETED with the same rotation replays it, and anything else starts a new game.
            if (picture.GetStatus(GameState.Mode) == PictureStatusState.STARTED && sameRotation)
            {
                GameState.isStartedNewGame = false;
                AppMetrica.SendEvent(
                    AppMetrica.AppMetricaEvents.GamePuzzleContinue,
                    "name", GameState.GetIndex().ToString(),
                    "fragments", GameState.GetPiecesCount(GameState.Mode).ToString(),
                    "rotation", GameState.GetRotation().ToString());

                GameManager.TriggerContinueGame();
                SceneManager.LoadScene("toGame");
            }
            //completed and same rotation
            else if (picture.GetStatus(GameState.Mode) == PictureStatusState.COMPLETED && sameRotation)
            {
                // Replaying a completed picture fires the restart trigger without clearing the
                // saved game or sending a start event.
                GameManager.TriggerRestartGame();
                SceneManager.LoadScene("toGame");
            }
            else
            {
                // A new game clears the saved game and marks GameState as a fresh start before the
                // new-game trigger fires.
                SaveGameManager.savedgame = null;
                GameState.isStartedNewGame = true;
                AppMetrica.SendEvent(
                    AppMetrica.AppMetricaEvents.GamePuzzleStart,
                    "name", GameState.GetIndex().ToString(),
                    "fragments", GameState.GetPiecesCount(GameState.Mode).ToString(),
                    "rotation", GameState.GetRotation().ToString());

                GameManager.TriggerNewGame();
                SceneManager.LoadScene("toGame");
                // The interstitial is requested right after the scene load call, and only on this
                // new-game path.
                AdvertiseManager.Instance.ShowInterstitial();
            }      
        }

        public IEnumerator WaitInterstitial()
        {
            // Polls the ad manager once a second until an interstitial is ready, then shows it.
            while (!AdvertiseManager.Instance.IsReadyInterstitial())
            {
                yield return new WaitForSeconds(1);
            }
            AdvertiseManager.Instance.ShowInterstitial();
            yield return null;
        }

        public void LocalTextureLoaded(List<UITexture> victims)
        {
            
        }

        private void OnToggleChange()
        {
            // The last toggle found on sets the mode; if none is on, GameState.Mode keeps its
            // value.
            for (int i = 0; i < viewBase.difficult.Length; i++)
            {
                if (viewBase.difficult[i].value)
                {
                    GameState.Mode = i;
                }
            }

            SetState();
        }

        private void OnRotationChange()
        {
            // rotation[0] is the rotation-off toggle, so rotation is enabled exactly when that
            // toggle is not checked.
            GameState.SetRotation(!viewBase.rotation[0].value);
            SetState();
        }

        void SetState()
        {
            if (picture.GetStatus(GameState.Mode) == PictureStatusState.STARTED && picture.GetRotationState(GameState.Mode) == viewBase.rotation[1].value)
            {
                // Both the localization component's key and the label's visible text are set.
                viewBase.btnStartGame.GetComponentInChildren<SL_NGUILabel>().localizedKey = keyContinue;
                viewBase.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyContinue);
            }
            else
            {
                viewBase.btnStartGame.GetComponentInChildren<SL_NGUILabel>().localizedKey = keyStart;
                viewBase.btnStartGame.GetComponentInChildren<UILabel>().text = LanguageManager.Instance.GetTextValue(keyStart);
            }
        }
    }
}
