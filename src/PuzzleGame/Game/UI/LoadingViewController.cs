/*
 * Wraps the loading view prefab as a view controller. NGUIUIManager.Init uses an instance as the
 * navigation root, which is shown whenever the navigation stack is empty. Its show and hide
 * preparation only defer to the base class.
 */
using SmartLocalization;
using Shared.Engine.UI;
using PuzzleGame.Game;
using Torvavik.Utils;

namespace PuzzleGame.Game.UI
{
    public class LoadingViewController : ViewControllerBase
	{
        private LoadingView viewBase;
        public LoadingViewController()
        {
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.LOADING_VIEW));
            viewBase = viewObject.GetComponent<LoadingView>();
        }

		public override void PrepareViewBeforeShow ()
		{
			base.PrepareViewBeforeShow();
		}

		public override void PrepareViewBeforeHide ()
		{
			base.PrepareViewBeforeHide();
		}
	}
}
