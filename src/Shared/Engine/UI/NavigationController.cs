/*
 * Static navigation stack for NGUI view controllers. A root controller, set once by Init, sits
 * outside the stack and is visible whenever the stack is empty. Pushed controllers go on the
 * stack, and the top one is the active view. Pop and push commands are ignored, with an error log,
 * until Init has run. Full pushes hide the view below, while popups only detach its input so it
 * stays visible underneath. Each open sends a WindowOpen event with the new view's name and the
 * previous one.
 */
using System;
using System.Collections.Generic;
using Torvavik.Analytics;
using PuzzleGame.Game.UI;
using SmartLocalization;
using UnityEngine;
using Shared.Engine.UI;

namespace Shared.Engine.UI {
    public class NavigationController {
        private static NavigationController sharedInstance;

        /// <summary>
        /// Holds only pushed controllers; Init keeps the root outside this stack.
        /// </summary>
        private static Stack<ViewControllerBase> viewControllersStack;
        private static ViewControllerBase rootViewController;
        private static ViewControllerBase topViewController;
        private static bool isViewPushing;

        /// <summary>
        /// Name of the last opened view. It is empty until the first open, so that first open sends
        /// no event.
        /// </summary>
        private static string prevView = string.Empty;

        public static ViewControllerBase TopViewController {
            get {
                return topViewController;
            }
        }

        private static bool isInitialized = false;

        /// <summary>
        /// False before Init or while isViewPushing is set, and any command guarded by it then
        /// returns without effect.
        /// </summary>
        private static bool isCanHandleCommand {
            get {
                if (!isInitialized || isViewPushing) {
					Debug.LogError("Try PopViewController Error isInitialized " + isInitialized + " isViewPushing " + isViewPushing);
                    return false;
                }

                return true;
            }
        }
        private static bool isStackEmpty {
            get {
                return viewControllersStack.Count == 0;
            }
        }

        /// <summary>
        /// Runs only on the first call, until Dispose resets isInitialized. The root goes through
        /// creation, show preparation, showing and construction, in that order.
        /// </summary>
        public void Init(NavigationController Instance, ViewControllerBase RootViewController) {
            if (!isInitialized) {
                sharedInstance = Instance;

                isViewPushing = false;

                viewControllersStack = new Stack<ViewControllerBase>();

                rootViewController = RootViewController;

                rootViewController.OnViewCreation();

                setViewControllerVisibility(rootViewController, true);

                rootViewController.OnViewConstructed();

                isInitialized = true;
            }
        }

        /// <summary>
        /// Back goes to the root only when nothing is pushed; otherwise it goes to the top
        /// controller, which decides whether to pop.
        /// </summary>
        public static void ProcessBackButton() {
            if (isInitialized) {
                if (isStackEmpty) {
                    rootViewController.HandleBackAction();
                }
                else {
                    topViewController.HandleBackAction();
                }
            }
        }

        public static void PopViewController() {
            if (isCanHandleCommand)
                sharedInstance.popViewController();
        }

        /// <summary>
        /// Hides the top, pops it, reveals the next controller or the root, and disposes the popped
        /// controller last, after the new view is shown.
        /// </summary>
        private void popViewController() {
            setViewControllerVisibility(topViewController, false);

            ViewControllerBase viewController = popViewControllerPrivate();

            // Once the stack is empty the root is shown again and not left hidden.
            if (isStackEmpty) {
                // Returning to the root sends no WindowOpen event and leaves prevView unchanged.
                topViewController = null;
                setViewControllerVisibility(rootViewController, true);
            }
            else {
                topViewController = viewControllersStack.Peek();
                setViewControllerVisibility(topViewController, true);

                // Object.ToString yields "name (UnityEngine.GameObject)", so stripping the suffix
                // leaves the game object's name.
                string path = topViewController.viewObject.ToString().Replace(" (UnityEngine.GameObject)", string.Empty);
                if (!string.IsNullOrEmpty(prevView)) {
                    AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.WindowOpen, "name", path, "path", prevView);
                }
                prevView = path;

            }
            viewController.DisposeView();
        }

        public static void PopToRootController() {

            if (isCanHandleCommand)
                sharedInstance.popToRootController();
        }

        /// <summary>
        /// Each popped controller is hidden and disposed in top-to-bottom order before the root is
        /// shown.
        /// </summary>
        private void popToRootController() {
            while (!isStackEmpty) {
                ViewControllerBase tmp = popViewControllerPrivate();
                setViewControllerVisibility(tmp, false);
                tmp.DisposeView();
            }
            topViewController = null;
            setViewControllerVisibility(rootViewController, true);
        }

        public static void PushViewControllerToRoot(ViewControllerBase viewController) {
            if (isCanHandleCommand)
                sharedInstance.pushViewControllerToRoot(viewController);
        }

        /// <summary>
        /// The new controller is created before the stack is cleared. The clear shows the root,
        /// which is then hidden again, and the new controller becomes the only stack entry.
        /// </summary>
        private void pushViewControllerToRoot(ViewControllerBase viewController) {
            viewController.OnViewCreation();

            //Dissmiss stack
            if (!isStackEmpty)
                popToRootController();

            setViewControllerVisibility(rootViewController, false);
            setViewControllerVisibility(viewController, true);
            addViewToStack(viewController);
        }

        /// <summary>
        /// With isNeedCheckInternet set and no network reachability, an info popup is pushed
        /// instead and the requested controller is never shown.
        /// </summary>
        public static void PushViewController(ViewControllerBase viewController, bool isNeedCheckInternet = false) {
            if (isNeedCheckInternet) {
                if (Application.internetReachability != NetworkReachability.NotReachable) {
                    if (isCanHandleCommand) {
                        sharedInstance.pushViewController(viewController);
                    }
                }
                else {
                    PushViewControllerPopUp(new InfoViewController(LanguageManager.Instance.GetTextValue("infoDialogMsgNoInternet")));
                }
            }
            else if (isCanHandleCommand) {
                sharedInstance.pushViewController(viewController);
            }
        }

        private void pushViewController(ViewControllerBase viewController) {
            viewController.OnViewCreation();

            string path = viewController.viewObject.ToString().Replace(" (UnityEngine.GameObject)", string.Empty);
            if (!string.IsNullOrEmpty(prevView)) {
                AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.WindowOpen, "name", path, "path", prevView);
            }
            prevView = path;

            if (isStackEmpty)
                setViewControllerVisibility(rootViewController, false);
            else {
                // Find duplicated view controller
                Stack<ViewControllerBase> testStack = new Stack<ViewControllerBase>();
                while (viewControllersStack.Count > 0) {
                    if (viewControllersStack.Peek().GetType() == viewController.GetType()) {
                        viewController.DisposeView();
                        viewController = viewControllersStack.Pop();
                        break;
                    }
                    else {
                        testStack.Push(viewControllersStack.Pop());
                    }
                }
                while (testStack.Count > 0) {
                    viewControllersStack.Push(testStack.Pop());
                }

                // If the reused controller was the top itself, it is hidden here and shown again
                // below.
                setViewControllerVisibility(topViewController, false);
            }

            setViewControllerVisibility(viewController, true);
            addViewToStack(viewController);
        }

        public static void PushViewControllerPopUp(ViewControllerBase viewController) {
            if (isCanHandleCommand)
                sharedInstance.pushViewControllerPopUp(viewController);
        }

        private void pushViewControllerPopUp(ViewControllerBase viewController) {
            viewController.OnViewCreation();

            string path = viewController.viewObject.ToString().Replace(" (UnityEngine.GameObject)", string.Empty);
            if (!string.IsNullOrEmpty(prevView)) {
                AppMetrica.SendEvent(AppMetrica.AppMetricaEvents.WindowOpen, "name", path, "path", prevView);
            }
            prevView = path;

            // The view below gets only PrepareViewBeforeHide, not HideView, so it stays drawn
            // under the popup with its handlers removed. Popping the popup calls its
            // PrepareViewBeforeShow again.
            if (isStackEmpty)
                rootViewController.PrepareViewBeforeHide();
            else
                topViewController.PrepareViewBeforeHide();

            setViewControllerVisibility(viewController, true);
            addViewToStack(viewController);
        }

        /// <summary>
        /// Clears the stack and flags so that a later Init call runs again.
        /// </summary>
        public static void Dispose() {
            sharedInstance = null;
            viewControllersStack.Clear();
            viewControllersStack = null;
            isViewPushing = false;
            isInitialized = false;
        }

        /// <summary>
        /// On an empty stack, returns the root instead of popping.
        /// </summary>
        private ViewControllerBase popViewControllerPrivate() {
            if (isStackEmpty)
                return rootViewController;

            return viewControllersStack.Pop();
        }

        private void setViewControllerVisibility(ViewControllerBase viewController, bool isVisible) {
            if (isVisible) {
                viewController.PrepareViewBeforeShow();
                viewController.ShowView();
            }
            else {
                viewController.PrepareViewBeforeHide();
                viewController.HideView();
            }
        }

        private void addViewToStack(ViewControllerBase viewController) {
            viewControllersStack.Push(viewController);
            topViewController = viewController;

            isViewPushing = false;

            // OnViewConstructed runs after the controller is on the stack and visible, so it is
            // already TopViewController at that point.
            viewController.OnViewConstructed();
        }
    }
}
