/*
 * Shows the rate-us dialog as a view controller. The constructor instantiates the dialog prefab
 * under the UI root, show wires the yes, no and overlay clicks, and hide clears them. Yes records
 * the prefs flag and opens the store page, and every path closes the dialog by popping the
 * controller.
 */
using Acme.Downloadable;
using Torvavik.Utils;
using Shared.Engine.UI;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class RateUsViewController : ViewControllerBase
    {
        private RateUsView rateUsView;

        public RateUsViewController() : base()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.RATEUS_DIALOG));
            rateUsView = viewObject.GetComponent<RateUsView>();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();

            // Handlers are assigned with = rather than +=, so showing the dialog again replaces
            // them instead of stacking duplicates.
            UIEventListener.Get(rateUsView.btnYes).onClick = onBtnYesClick;
            UIEventListener.Get(rateUsView.btnNo).onClick = onBtnNoClick;
            UIEventListener.Get(rateUsView.overlay).onClick = onBtnNoClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();

            UIEventListener.Get(rateUsView.btnYes).onClick = null;
            UIEventListener.Get(rateUsView.btnNo).onClick = null;
            UIEventListener.Get(rateUsView.overlay).onClick = null;
        }

        void onBtnYesClick(GameObject sender)
        {
            // Stores 0 under the rate-us prefs key before the app hands off to the store page.
            PlayerPrefs.SetInt(PlayerPrefsConstants.rateUsGame, 0);
            Application.OpenURL("market://details?id=" + Utils.GetApplicationIdentifer());

            HandleBackAction();
        }

        void onBtnNoClick(GameObject sender)
        {
            HandleBackAction();
        }
    }
}
