/*
 * Confirmation dialog for leaving. During a game, Yes reports the abandoned puzzle to AppMetrica,
 * shows an interstitial and loads the menu scene; otherwise it quits the application. No, a tap on
 * the overlay and the back button all pop the dialog. An interstitial is preloaded at construction
 * so one can be ready when Yes is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using Shared.Engine.UI;
using UnityEngine;
using Torvavik.Advertise;
using Torvavik.Analytics;

namespace PuzzleGame.Game.UI
{
	public class QuitViewController : ViewControllerBase
	{
		//ref
		private QuitView quitView;

		public QuitViewController()
		{
			viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.QUIT_DIALOG));
			quitView = viewObject.GetComponent<QuitView>();
			AdvertiseManager.Instance.PreloadInterstitial();
		}

		public override void HandleBackAction()
		{
			base.HandleBackAction();
			NavigationController.PopViewController();
		}

		public override void PrepareViewBeforeShow ()
		{
			base.PrepareViewBeforeShow();
			UIEventListener.Get(quitView.btnYes).onClick = onBtnYesClick;
			UIEventListener.Get(quitView.btnNo).onClick = onBtnNoClick;
			// Tapping outside the dialog counts as No.
			UIEventListener.Get(quitView.overlay).onClick = onBtnNoClick;
		}

		public override void PrepareViewBeforeHide ()
		{
			base.PrepareViewBeforeHide();
			UIEventListener.Get(quitView.btnYes).onClick = null;
			UIEventListener.Get(quitView.btnNo).onClick = null;
			UIEventListener.Get(quitView.overlay).onClick = null;
		}

		private void onBtnYesClick(GameObject sender)
		{
			if (GameManager.CurrentState == GameManager.GameManagerState.GAME)
			{
				// The event fields are the image name, the puzzle size, the rotation setting and
				// the child count of the puzzle's field container, all sent as strings.
				AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.GamePuzzleQuit,   
                    "name", Puzzle.sharedInstance.saves.image.ToString(),
                    "fragments", Puzzle.sharedInstance.getSize().ToString(),
                    "rotation", GameState.GetRotation().ToString(),
                    "used_fragments", Puzzle.sharedInstance.containerField.childCount.ToString());   

                AdvertiseManager.Instance.ShowInterstitial();
                // GameManager is switched by its menu trigger before the scene loads, since
                // NGUIUIManager.Start chooses its first view from GameManager.CurrentState.
                GameManager.TriggerMenu();
				UnityEngine.SceneManagement.SceneManager.LoadScene("toMenu");
			}
			else
			{
				Application.Quit();
			}
		}
		
		private void onBtnNoClick(GameObject sender)
		{
			HandleBackAction();
		}
		
		private IEnumerator WaitInter()
		{
			while(AdvertiseManager.Instance.IsReadyInterstitial())
			{
				yield return new WaitForSeconds(1f);
			}
			AdvertiseManager.Instance.ShowInterstitial();
			yield return null;
		}
	}
}
