/*
 * Runs the cross-promotion store screen. The constructor adds a loader prefab to the UI root and
 * instantiates the store view. OnViewConstructed then hands the shop to the view's StoreBuilder,
 * which builds the grid. Show and hide attach and detach the back, settings and scroll buttons.
 */
using Acme.Downloadable;
using Acme.Downloadable.Models;
using Shared.Engine.UI;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    public class StoreViewController : ViewControllerBase
    {
        private StoreView viewBase;
        CrossPromoShop m_shop;

        public StoreViewController(CrossPromoShop shop)
            : base()
        {
            // The loader is added under the root from NGUIUIManager.GetUIRoot, and no reference to
            // it is kept here.
            NGUITools.AddChild(NGUIUIManager.GetUIRoot().gameObject, Resources.Load("Prefabs/UI/Loader") as GameObject);
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_VIEW));
            viewBase = viewObject.GetComponent<StoreView>();
            
            // m_shop is set after the view is created and is read later in CreateStore, which runs
            // from OnViewConstructed.
            m_shop = shop;
        }

        public override void OnViewConstructed()
        {
            base.OnViewConstructed();
            CreateStore();
        }

        void CreateStore()
        {
            viewBase.storeBuilder.Init(m_shop);
        }

        public override void ShowView()
        {
            base.ShowView();
        }

        public override void HandleBackAction()
        {
            base.HandleBackAction();
            NavigationController.PopViewController();
        }

        public override void DisposeView()
        {   
            base.DisposeView();   
        }

        public override void PrepareViewBeforeShow()
        {
            base.PrepareViewBeforeShow();
            UIEventListener.Get(viewBase.btnBack).onClick = OnBackBtnClick;
            UIEventListener.Get(viewBase.btnSettings).onClick = OnSettingsBtnClick;
            UIEventListener.Get(viewBase.btnScroll).onClick = OnScrollClick;
        }

        public override void PrepareViewBeforeHide()
        {
            base.PrepareViewBeforeHide();
            UIEventListener.Get(viewBase.btnBack).onClick = null;
            UIEventListener.Get(viewBase.btnSettings).onClick = null;
            UIEventListener.Get(viewBase.btnScroll).onClick = null;
        }

        void OnScrollClick(GameObject sender)
        {
            // Each tap scrolls the view by a fixed -0.1 step.
            viewBase.scroll.Scroll(-.1f);
        }

        void OnSettingsBtnClick(GameObject sender)
        {
            // Settings opens as a pop-up above the store.
            NavigationController.PushViewControllerPopUp(new SettingsViewController());
        }

        void OnBackBtnClick(GameObject sender)
        {
            HandleBackAction();
        }
    }
}
