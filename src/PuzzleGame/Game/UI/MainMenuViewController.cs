/*
 * Main menu controller: it builds the picture pages, binds the shop, settings and video buttons,
 * and on construction starts downloading the cross-promo catalog. The catalog and the count of
 * enabled entries are static, so a successful download is kept for later menu instances. The shop
 * button shows only when at least one other app's entry is enabled. When the "OpenVideo"
 * preference is 1, the lock marker is shown and no video click handler is bound. Back opens the
 * quit dialog.
 */
using System.Collections;
using System.Collections.Generic;
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Torvavik.Analytics;
using Torvavik.Utils;
using SmartLocalization;
using UnityEngine;
using Shared.Engine.UI;
using WaitForEndOfFrame = UnityEngine.WaitForEndOfFrame;
using WaitForSeconds = UnityEngine.WaitForSeconds;
using Torvavik.Advertise;

namespace PuzzleGame.Game.UI
{
	public class MainMenuViewController : ViewControllerBase {
		/// <summary>
		/// Counts the enabled catalog entries other than this app. It stays 0 until a catalog is
		/// parsed, which keeps the shop button hidden.
		/// </summary>
		private static int m_activeCount = 0;
		
        public MainMenuView viewBase;

        private static CrossPromoShop m_crossPromo = null;

		public MainMenuViewController() {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.MAIN_MENU_VIEW));
            this.viewBase = this.viewObject.GetComponent<MainMenuView>();
			viewBase.pageBuilder.Init();
			if(PlayerPrefs.GetInt("OpenVideo") == 1)
            {
                viewBase.lockVideo.SetActive(true);
            }
		}

		public override void OnViewConstructed()
		{
			viewBase.StartCoroutine(LoadCrossPromoContent());
		}
		
		private IEnumerator WaitInterstital()
		{
			while(AdvertiseManager.Instance.IsLoadingInterstitial())
			{
				yield return new WaitForSeconds(1f);
			}
			AdvertiseManager.Instance.ShowInterstitial();
			yield return null;
		}

		public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PushViewControllerPopUp(new QuitViewController());
        }

        public override void PrepareViewBeforeShow() {
			base.PrepareViewBeforeShow();

            if(PlayerPrefs.GetInt("OpenVideo") == 1)
            {
                viewBase.lockVideo.SetActive(true);
            }
			UIEventListener.Get(viewBase.btnShop).onClick = OnShopClick;
            UIEventListener.Get(viewBase.btnSettings).onClick = OnSetingsClick;
			if(PlayerPrefs.GetInt("OpenVideo") == 0)
			{
            	UIEventListener.Get(viewBase.btnVideo).onClick = OnOpenVideoClick;
			}
			// Reapplied on every show because the count may have changed while the menu was hidden
			// or since a previous instance.
			viewBase.btnShop.SetActive(m_activeCount > 0);
		}

		public override void PrepareViewBeforeHide() {
			base.PrepareViewBeforeHide();
			UIEventListener.Get(viewBase.btnShop).onClick = null;
            UIEventListener.Get(viewBase.btnSettings).onClick = null;
            UIEventListener.Get(viewBase.btnVideo).onClick = null;
        }
		
		public override void DisposeView ()
		{
			base.DisposeView ();
		}

        private void OnShopClick(GameObject sender)
        {
            // A null catalog means no download has succeeded yet, so an info dialog about missing
            // internet is shown instead.
            if (m_crossPromo != null) {
                NavigationController.PushViewController(new StoreViewController(m_crossPromo), true);
            } else {
                NavigationController.PushViewControllerPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("infoDialogMsgNoInternet")));
            }
        }

        private void OnOpenVideoClick(GameObject sender)
        {
            NavigationController.PushViewControllerPopUp(new UnlockViewController());
        }

        /// <summary>
        /// Polls the request once a second for at most 30 seconds. On timeout, an error or an empty
        /// body, nothing is parsed and m_crossPromo stays null, so the next menu instance tries
        /// again. Each item counted yields until the end of the frame.
        /// </summary>
        private IEnumerator LoadCrossPromoContent() {
			
			if (m_crossPromo == null)
			{
				WWW www = new WWW(FileUtils.CombinePath( ContentLoader.Server, ContentLoader.Json ));

				int secondTimer = 30;
				bool done = false;
				while(!www.isDone && secondTimer > 0)
				{
					yield return new WaitForSeconds(1f);
					secondTimer--;
				}
				
				if (!www.isDone)
				{
					done = false;
				}
				else
				{
					done = true;
				}

                if (done && !string.IsNullOrEmpty(www.text) && string.IsNullOrEmpty(www.error)) {
					m_crossPromo = CrossPromoShop.Parse(www.text);
					m_activeCount = 0;
					foreach (CrossPromoItem item in m_crossPromo.CrossPromoItem) {
                        if (item.Enabled && !item.Package.Equals(Utils.GetApplicationIdentifer()))
                        {
							m_activeCount++;
						}
						yield return new WaitForEndOfFrame();
					}
					viewBase.btnShop.SetActive(m_activeCount > 0);
				}
				www.Dispose();
			}
		}

        private void OnSetingsClick(GameObject sender)
        {
            NavigationController.PushViewControllerPopUp(new SettingsViewController());
        }
	}
}
