/*
 * A message dialog. InfoView holds the label, OK button and overlay of the prefab.
 * InfoViewController fills the label at construction and closes itself through
 * NavigationController when OK or the back button is pressed.
 */
using UnityEngine;
using SmartLocalization;
using Shared.Engine.UI;
using PuzzleGame.Game;
using Torvavik.Utils;

namespace PuzzleGame.Game.UI
{
	public class InfoView : MonoBehaviour
	{
		public UILabel labelMessage;
		public GameObject btnOk;
		public GameObject overlay;
	}

	public class InfoViewController : ViewControllerBase
	{
		//ref
		private InfoView infoView;

		public InfoViewController(string message)
		{
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.INFO_DIALOG));
			infoView = viewObject.GetComponent<InfoView>();
			infoView.labelMessage.text = message;
		}

		public override void PrepareViewBeforeShow ()
		{
			base.PrepareViewBeforeShow();
			UIEventListener.Get(infoView.btnOk).onClick = onBtnOkClick;
		}

		public override void PrepareViewBeforeHide ()
		{
			base.PrepareViewBeforeHide();
			UIEventListener.Get(infoView.btnOk).onClick = null;
		}
		
		/// <summary>
		/// The OK button routes here too, so both paths close the dialog the same way.
		/// </summary>
		public override void HandleBackAction()
		{
			base.HandleBackAction();
			NavigationController.PopViewController();
		}
        
        private void onBtnOkClick(GameObject sender)
        {
			HandleBackAction ();
        }
	}
}
