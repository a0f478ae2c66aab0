/*
 * Runs the rewarded-video dialog. Constructing it creates the dialog and asks the ad manager to
 * preload a video. Close and the overlay pop the dialog. Opening the video starts a wait on the ad
 * manager, stores the OpenVideo flag, unlocks every ad-manager page and then closes the dialog.
 * The unlock happens straight away, before the video is ready or shown.
 */
using UnityEngine;
using System.Collections;

using Shared.Engine.UI;
using Torvavik.Advertise;

namespace PuzzleGame.Game.UI
{
    public class UnlockViewController : ViewControllerBase
    {
        private UnlockView viewBase;

        public MainMenuView mainMenu;

        public UnlockViewController()
            : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.VIDEO_DIALOG));
            viewBase = viewObject.GetComponent<UnlockView>();
            AdvertiseManager.Instance.PreloadVideo();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(viewBase.btnClose).onClick = OnCloseClick;
            UIEventListener.Get(viewBase.overlay).onClick = OnCloseClick;
            UIEventListener.Get(viewBase.btnOpenVideo).onClick = OnOpenVideo;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(viewBase.btnClose).onClick = null;
            UIEventListener.Get(viewBase.overlay).onClick = null;
            UIEventListener.Get(viewBase.btnOpenVideo).onClick = null;
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();

            NavigationController.PopViewController();
        }

        void OnOpenVideo(GameObject sender)
        {
            // Runs on the ad manager, which outlives the dialog and every scene load.
            AdvertiseManager.Instance.StartCoroutine(WaitVideo());

            // Sets the OpenVideo PlayerPrefs key to 1.
            PlayerPrefs.SetInt("OpenVideo", 1);

            // Every page in the ad manager's list gets its lock image hidden and its unlock flag
            // set.
            for (int i = 0; i < AdvertiseManager.Instance.pages.Count; i++)
            {
                AdvertiseManager.Instance.pages[i].lockImg.SetActive(false);
                AdvertiseManager.Instance.pages[i].unlock = true;
            }

            // Does the same as HandleBackAction: runs the base handling, then pops this dialog.
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        IEnumerator WaitVideo()
        {
            // Checks once a second until the video is ready, then shows it once.
            while (!AdvertiseManager.Instance.IsReadyVideo())
            {
                yield return new WaitForSeconds(1);
            }

            AdvertiseManager.Instance.ShowVideo();
            yield return null;
        }

        private void OnCloseClick(GameObject sender)
        {
            HandleBackAction();
        }
    }
}
