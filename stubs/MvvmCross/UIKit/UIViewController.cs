// Stand-in for the MvvmCross Unity port's UIKit view controllers (namespace UIKit, an iOS-style API
// over Unity objects): UIView (a view's object; Hidden deactivates it), UIViewController with the
// load/appear/disappear calls, UINavigationController around one root controller, and
// UITabBarController that shows the selected one of its controllers.
using System;
using System.Collections.Generic;
using Cirrious.MvvmCross.Unity.Views;
using UnityEngine;

namespace UIKit
{
    public class UIView
    {
        public UIView(GameObject gameObject) { this.gameObject = gameObject; }

        public GameObject gameObject { get; private set; }

        public bool Hidden
        {
            get { return !gameObject.activeSelf; }
            set { gameObject.SetActive(!value); }
        }
    }

    public class UIViewController : MvxUnityViewBase
    {
        UIView view;

        public UIView View { get { return view ?? (view = new UIView(gameObject)); } }

        public bool Visible
        {
            get { return !View.Hidden; }
            set { View.Hidden = !value; }
        }

        public object TransitioningDelegate { get; set; }

        public virtual void Start() { }

        /// <summary>Called once the view has its view model.</summary>
        protected internal virtual void ViewDidLoad() { }

        public virtual void ViewWillAppear(bool animated) { }

        public virtual void ViewDidAppear(bool animated) { }

        public virtual void ViewWillDisappear(bool animated) { }

        public virtual void ViewDidDisappear(bool animated) { }
    }

    public class UINavigationController : UIViewController
    {
        public static UINavigationController Create()
        {
            return new GameObject("UINavigationController").AddComponent<UINavigationController>();
        }

        public UIViewController RootViewController { get; private set; }

        public UINavigationController InitWithRootViewController(UIViewController rootViewController)
        {
            RootViewController = rootViewController;
            rootViewController.transform.SetParent(transform, false);
            return this;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            if (RootViewController == null) return;
            RootViewController.gameObject.SetActive(true);
            RootViewController.ViewWillAppear(animated);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            if (RootViewController != null) RootViewController.ViewDidAppear(animated);
        }

        public override void ViewWillDisappear(bool animated)
        {
            if (RootViewController != null) RootViewController.ViewWillDisappear(animated);
            base.ViewWillDisappear(animated);
        }

        public override void ViewDidDisappear(bool animated)
        {
            if (RootViewController != null)
            {
                RootViewController.ViewDidDisappear(animated);
                RootViewController.gameObject.SetActive(false);
            }
            base.ViewDidDisappear(animated);
        }
    }

    public class UITabBarSelectionEventArgs : EventArgs
    {
        public UITabBarSelectionEventArgs(UIViewController viewController) { ViewController = viewController; }
        public UIViewController ViewController { get; private set; }
    }

    public class UITabBarController : UIViewController
    {
        List<UIViewController> viewControllers = new List<UIViewController>();
        int selectedIndex = -1;
        UIViewController shown;

        public event EventHandler<UITabBarSelectionEventArgs> ViewControllerSelected;

        /// <summary>The tabs, placed under the tab bar's object and hidden until selected.</summary>
        public List<UIViewController> ViewControllers
        {
            get { return viewControllers; }
            set
            {
                viewControllers = value ?? new List<UIViewController>();
                foreach (var vc in viewControllers)
                    if (vc != null && vc.transform.parent != transform) vc.transform.SetParent(transform, false);
                shown = null;
                Select();
            }
        }

        /// <summary>-1 (or any index without a tab) selects none.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value) return;
                selectedIndex = value;
                Select();
                RaisePropertyChanged("SelectedIndex");
            }
        }

        UIViewController SelectedViewController
        {
            get { return selectedIndex >= 0 && selectedIndex < viewControllers.Count ? viewControllers[selectedIndex] : null; }
        }

        void Select()
        {
            var next = SelectedViewController;
            if (next == shown) return;
            if (shown != null)
            {
                shown.ViewWillDisappear(false);
                shown.View.Hidden = true;
                shown.ViewDidDisappear(false);
            }
            shown = next;
            if (next != null)
            {
                next.View.Hidden = false;
                next.ViewWillAppear(false);
                next.ViewDidAppear(false);
            }
            ViewControllerSelected?.Invoke(this, new UITabBarSelectionEventArgs(next));
        }
    }
}
