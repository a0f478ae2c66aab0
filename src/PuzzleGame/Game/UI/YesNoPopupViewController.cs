/*
 * YesNoPopupView holds the button, overlay and label references set on the prefab. The controller
 * instantiates the yes/no prefab under the shared UI root, sets the message, wires clicks when
 * shown and clears them when hidden. Clicking the overlay counts as No. Callers assign OnYesClick
 * and OnNoClick; when one is null, its click does nothing.
 */
namespace PuzzleGame.Game.UI
{
    using System;
    using UnityEngine;
    using Shared.Engine.UI;
    using PuzzleGame.Game.UI;

	public class YesNoPopupView : MonoBehaviour
	{
		public GameObject btnYes;
		public GameObject btnNo;
		public GameObject overlay;


		public UILabel labelText;

		public YesNoPopupView ()
		{
		}
	}


	public class YesNoPopupViewController : ViewControllerBase
	{
        public Action OnYesClick;
        public Action OnNoClick;

		private YesNoPopupView yesNoView;

		public YesNoPopupViewController (string text, UIRoot uiRoot)
		{
			// Parents the dialog under the static m_uiRoot, so SetUIRoot must have run before this
			// constructor.
			viewObject = NGUITools.AddChild(ViewControllerBase.m_uiRoot.gameObject,PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.YES_NO_DIALOG));
			yesNoView = viewObject.GetComponent<YesNoPopupView>();

			yesNoView.labelText.text = text;
		}

		public override void PrepareViewBeforeShow()
		{
			base.PrepareViewBeforeShow();

			UIEventListener.Get(yesNoView.btnYes).onClick = onBtnYesClick;
			UIEventListener.Get(yesNoView.btnNo).onClick = onBtnNoClick;
			// Assigning onClick replaces any handler already on these objects.
			UIEventListener.Get(yesNoView.overlay).onClick = onBtnNoClick;
		}
		public override void PrepareViewBeforeHide ()
		{
			base.PrepareViewBeforeHide();
			// The handlers are cleared on hide so that clicks on a hidden dialog no longer reach
			// the callbacks.
			UIEventListener.Get(yesNoView.btnYes).onClick = null;
			UIEventListener.Get(yesNoView.btnNo).onClick = null;
			UIEventListener.Get(yesNoView.overlay).onClick = null;
		}

		private void onBtnYesClick(GameObject sender)
		{
            // The callbacks only notify; nothing here hides or disposes the dialog.
            if (OnYesClick != null)
                OnYesClick();
		}

		private void onBtnNoClick(GameObject sender)
		{
            if (OnNoClick != null)
                OnNoClick();
		}
	}
}
