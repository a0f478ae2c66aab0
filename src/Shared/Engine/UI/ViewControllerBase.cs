/*
 * Base for UI controllers, each owning one view GameObject, with a single static UIRoot shared by
 * all of them. The lifecycle hooks are empty virtuals for subclasses. ShowView and HideView toggle
 * the view's active state, and DisposeView destroys it.
 */
using UnityEngine;

/// <summary>
/// The base class for view controllers who control objects in UI and is mainly responsible for displaying objects and their hideout.
/// </summary>
namespace Shared.Engine.UI
{
    public class ViewControllerBase
    {
        /// <summary>
        /// Static and shared, so every controller uses whichever root SetUIRoot stored last.
        /// </summary>
        private static UIRoot _uiRoot;
        private GameObject _viewObject;

        public ViewControllerBase()
        {
        }

        public static UIRoot m_uiRoot
        { 
            get
            {
                return _uiRoot;
            }
        }

        public GameObject viewObject
        {
            get
            {
                return _viewObject;
            }
            set
            {
                _viewObject = value;
            }
        }

        public static void SetUIRoot(UIRoot root)
        {
            _uiRoot = root;
        }

        public virtual void OnViewCreation()
        {

        }

        public virtual void HandleBackAction()
        {

        }

        public virtual void PrepareViewBeforeShow()
        {

        }

        public virtual void ShowView()
        {
            // A null view makes showing a no-op.
            if (viewObject != null)
            {
                viewObject.SetActive(true);
            }
        }

        public virtual void PrepareViewBeforeHide()
        {

        }

        public virtual void HideView()
        {
            if (viewObject != null)
            {
                viewObject.SetActive(false);
            }
        }

        public virtual void OnViewConstructed()
        {

        }

        public virtual void DisposeView()
        {
            // Destroys the view through NGUITools; the viewObject field itself is left unchanged.
            NGUITools.Destroy(viewObject);
        }
    }

}
