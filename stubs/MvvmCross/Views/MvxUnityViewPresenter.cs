// Stand-in for the MvvmCross Unity port's presenter and view-model loader: Show builds the view
// model (the parameter itself when it is one, made for this show, else by constructor injection), calls
// Init (with the parameter when it built the view model) and Start, then builds its view controller (else its plain view, a popover) under the UI
// root, calls ViewDidLoad and the appear calls. Close makes the disappear calls, destroys the view and disposes the view model
// (whose Dispose runs the onClose callback; a view model that is not disposable gets the
// callback called with null); closing a tab's view model deselects its tab, as a tab bar controller does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using UIKit;
using UnityEngine;

namespace Cirrious.MvvmCross.Unity.Views
{
    public class MvxUnityViewPresenter : IMvxViewPresenter
    {
        class Shown { public MvxUnityViewBase View; }

        readonly Dictionary<IMvxViewModel, Shown> shown = new Dictionary<IMvxViewModel, Shown>();
        readonly Dictionary<IMvxViewModel, UIViewController> tabs = new Dictionary<IMvxViewModel, UIViewController>();
        GameObject root;

        /// <summary>Parent of the views: the host's UI root, else an object named "UI Root" (made
        /// when missing).</summary>
        public GameObject Root
        {
            get
            {
                if (root == null) root = GameObject.Find("UI Root") ?? new GameObject("UI Root");
                return root;
            }
            set { root = value; }
        }

        public bool Show(Type viewModelType, object parameter, MvxRequestedBy requestedBy)
        {
            bool built = !viewModelType.IsInstanceOfType(parameter);
            var viewModel = built ? (IMvxViewModel)Mvx.IocConstruct(viewModelType) : (IMvxViewModel)parameter;
            viewModel.RequestedBy = requestedBy;
            CallInit(viewModel, built ? parameter : null);
            viewModel.Start();
            // A view controller, else a plain view (a popover over the world).
            var viewType = MvxUnityViewFactory.FindViewType(viewModelType, typeof(UIViewController))
                ?? MvxUnityViewFactory.FindViewType(viewModelType, typeof(MvxUnityViewBase));
            if (viewType == null)
            {
                Debug.LogError("No view found for " + viewModelType.Name);
                return false;
            }
            var view = MvxUnityViewFactory.CreateView(viewType, Root.transform, viewModel);
            shown[viewModel] = new Shown { View = view };
            if (view is UIViewController controller)
            {
                controller.ViewDidLoad();
                controller.ViewWillAppear(false);
                controller.ViewDidAppear(false);
            }
            return true;
        }

        /// <summary>Builds the view controller of a view model under parent (for tabs), loaded but not shown.</summary>
        public UIViewController CreateViewControllerFor(IMvxViewModel viewModel, Transform parent)
        {
            var viewType = MvxUnityViewFactory.FindViewType(viewModel.GetType(), typeof(UIViewController));
            if (viewType == null) throw new InvalidOperationException("No view found for " + viewModel.GetType().Name);
            var view = (UIViewController)MvxUnityViewFactory.CreateView(viewType, parent, viewModel);
            tabs[viewModel] = view;
            view.ViewDidLoad();
            return view;
        }

        public bool Close(IMvxViewModel viewModel)
        {
            if (viewModel != null && tabs.TryGetValue(viewModel, out var tab)) return Deselect(tab);
            if (viewModel == null || !shown.TryGetValue(viewModel, out var entry)) return false;
            shown.Remove(viewModel);
            if (entry.View is UIViewController controller) CloseView(controller);
            else if (entry.View != null) UnityEngine.Object.Destroy(entry.View.gameObject);
            if (viewModel is IDisposable disposable) disposable.Dispose();
            else viewModel.RequestedBy?.CallBack?.Invoke(null);
            return true;
        }

        /// <summary>Deselects the tab that holds view (in its navigation controller), when selected.</summary>
        static bool Deselect(UIViewController view)
        {
            var tabBar = view == null ? null : view.gameObject.GetComponentsInParent<UITabBarController>(true).FirstOrDefault(t => t != view);
            if (tabBar == null) return false;
            var index = tabBar.ViewControllers.FindIndex(vc => vc != null && view.transform.IsChildOf(vc.transform));
            if (index >= 0 && index == tabBar.SelectedIndex) tabBar.SelectedIndex = -1;
            return index >= 0;
        }

        /// <summary>Makes the disappear calls and destroys the view's object.</summary>
        public static void CloseView(UIViewController view)
        {
            if (view == null) return;
            view.ViewWillDisappear(false);
            view.ViewDidDisappear(false);
            UnityEngine.Object.Destroy(view.gameObject);
        }

        /// <summary>Calls the view model's Init: with the parameter when its type fits, else with
        /// one built from the parameter's properties of the same names, else with no arguments.</summary>
        static void CallInit(IMvxViewModel viewModel, object parameter)
        {
            var inits = viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init" && !m.IsGenericMethod).ToList();
            if (inits.Count == 0) return;
            var single = inits.FirstOrDefault(m => m.GetParameters().Length == 1 && parameter != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(parameter));
            if (single != null) { Invoke(single, viewModel, new[] { parameter }); return; }
            var init = inits.OrderByDescending(m => m.GetParameters().Length).First();
            var args = init.GetParameters().Select(p => init.GetParameters().Length == 1 && IsComplex(p.ParameterType)
                ? Build(p.ParameterType, parameter)
                : MvxValueCoercion.Coerce(Property(parameter, p.Name), p.ParameterType)).ToArray();
            Invoke(init, viewModel, args);
        }

        static bool IsComplex(Type t) { return t.IsClass && t != typeof(string); }

        static object Build(Type type, object from)
        {
            var made = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            if (made == null || from == null) return made;
            foreach (var p in type.GetProperties().Where(x => x.CanWrite && x.GetIndexParameters().Length == 0))
            {
                var v = Property(from, p.Name);
                if (v != null) p.SetValue(made, MvxValueCoercion.Coerce(v, p.PropertyType));
            }
            return made;
        }

        static object Property(object from, string name)
        {
            return from?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(from);
        }

        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    public static class MvxUnityViewControllerExtensions
    {
        /// <summary>Builds the view controller of a view model under this one (tabs), loaded and hidden
        /// until shown.</summary>
        public static IMvxView CreateViewControllerFor(this UIViewController parent, IMvxViewModel viewModel)
        {
            var presenter = MvxViewPresenter.Current as MvxUnityViewPresenter ?? new MvxUnityViewPresenter();
            return presenter.CreateViewControllerFor(viewModel, parent.transform);
        }
    }
}
