/*
 * Controller for a popup that slides a panel in and offers two actions: go on to the
 * congratulation popup, or capture the screen and share it. The constructor preloads a video,
 * instantiates the prefab under the shared UI root and requests an interstitial. After
 * NavigationController shows it, a coroutine started on the view animates the panel. Button
 * listeners are bound in PrepareViewBeforeShow and removed in PrepareViewBeforeHide, so a hidden
 * popup ignores clicks.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Torvavik.Advertise;
using Torvavik.Analytics;
using Torvavik.Utils;
using SmartLocalization;
using Shared.Engine.UI;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
	public class GoNextViewController : ViewControllerBase
	{
		private GoNextView viewBase;
		/// <summary>
		/// Horizontal offset passed in at construction and applied both to the panel's left anchor
		/// and to the slide target.
		/// </summary>
		private float direction = 0;

		public GoNextViewController(float direction)
		{
			AdvertiseManager.Instance.PreloadVideo();
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.GO_NEXT_VIEW));
			viewBase = viewObject.GetComponent<GoNextView>();
			this.direction = direction;

			if(PlayerPrefs.GetInt(Acme.Downloadable.PlayerPrefsConstants.sessionFinishedPuzzles, 0) % 1 == 0)
			{
				AdvertiseManager.Instance.ShowInterstitial();
			}
		}
		
		public override void ShowView()
		{
			base.ShowView();
			viewBase.StartCoroutine(InitAnim(direction));
		}

		/// <summary>
		/// Yields one frame, moves the left anchor left by direction, then aims the tween one full
		/// widget width further left minus direction. For example, width 400 and direction 50 give
		/// to = from + (-450, 0, 0). A second frame passes before PlayForward.
		/// </summary>
		private IEnumerator InitAnim(float direction)
		{
			yield return null;
			UISprite widget = viewBase.anim.gameObject.GetComponent<UISprite>();
			widget.leftAnchor.Set(widget.leftAnchor.relative, widget.leftAnchor.absolute - direction);
			viewBase.anim.from = widget.transform.localPosition;
			viewBase.anim.to = widget.transform.localPosition + new Vector3(-1 * widget.width - direction, 0, 0);
			yield return null;
			viewBase.anim.PlayForward();
		}

		public override void PrepareViewBeforeShow ()
		{
			base.PrepareViewBeforeShow();
			UIEventListener.Get(viewBase.btnGo).onClick = onBtnYesClick;
			UIEventListener.Get(viewBase.btnShare).onClick = onBtnNoClick;
		}

		public override void PrepareViewBeforeHide ()
		{
			base.PrepareViewBeforeHide();
			UIEventListener.Get(viewBase.btnGo).onClick = null;
			UIEventListener.Get(viewBase.btnShare).onClick = null;
		}

		private void onBtnYesClick(GameObject sender)
		{
			NavigationController.PushViewControllerPopUp(new CongratulationViewController());
		}
		
		private void onBtnNoClick(GameObject sender)
		{
			
			viewBase.StartCoroutine(GetScreen());
			
		}
		/// <summary>
		/// ReadPixels must wait for WaitForEndOfFrame so the finished frame is available. The JPG
		/// bytes are written to persistent storage, and that file path is handed to the share call
		/// together with the localized text.
		/// </summary>
		private IEnumerator GetScreen(){
			yield return new WaitForEndOfFrame();
			
			// Create a texture the size of the screen, RGB24 format
		    int width = Screen.width;
		    int height = Screen.height;
		    Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
            // Read screen contents into the texture
		    tex.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0);
		    tex.Apply();
		    // Encode texture into JPG and write the file in Application.persistentDataPath
		    byte[] bytes = tex.EncodeToJPG();
		    // The texture is only needed for encoding, so it is destroyed once the bytes exist.
		    NGUITools.Destroy(tex);
			string path = Application.persistentDataPath + "/Screenshot.jpg";
		    File.WriteAllBytes(path, bytes);

			//share
			string text = LanguageManager.Instance.GetTextValue("shareText");
            string link = "\nhttps://play.google.com/store/apps/details?id=" + Utils.GetApplicationIdentifer();
            Utils.Share("Jigsaw Puzzles World", text + link, path);

			yield return null;
		}
	}
}
