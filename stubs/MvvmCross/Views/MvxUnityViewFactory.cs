// Stand-in for the MvvmCross Unity port's view building: there are no prefabs, so a view is made
// from its class: a GameObject named after the class, its fields filled as a prefab would hold them
// (GameObject.FillFields: a blank child per public field of a UnityEngine.Object type), then
// activated (Awake) and given its data context. Also finds the view class for a view model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;

namespace Cirrious.MvvmCross.Unity.Views
{
    public static class MvxUnityViewFactory
    {
        static readonly Dictionary<(Type, Type), Type> viewTypes = new Dictionary<(Type, Type), Type>();

        /// <summary>Builds the view under parent and sets its data context (which runs delayed binds).</summary>
        public static MvxUnityViewBase CreateView(Type viewType, Transform parent, object dataContext)
        {
            var go = new GameObject(viewType.Name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var view = (MvxUnityViewBase)go.AddComponent(viewType);
            GameObject.FillFields(view, 0);
            go.SetActive(true);
            view.DataContext = dataContext;
            return view;
        }

        /// <summary>The view model type a view class shows: the type of its most derived ViewModel
        /// property, or the view-model type argument of a generic base.</summary>
        public static Type ViewModelTypeOf(Type viewType)
        {
            for (var t = viewType; t != null && t != typeof(MvxUnityViewBase); t = t.BaseType)
            {
                var p = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == "ViewModel");
                if (p != null && p.PropertyType != typeof(IMvxViewModel) && p.PropertyType != typeof(object) && !p.PropertyType.IsGenericParameter) return p.PropertyType;
                if (t.IsGenericType)
                {
                    var arg = t.GetGenericArguments().FirstOrDefault(a => !a.IsGenericParameter && typeof(IMvxViewModel).IsAssignableFrom(a));
                    if (arg != null) return arg;
                }
            }
            return null;
        }

        /// <summary>The view class deriving from baseType that shows the view model type: the one made
        /// for the closest view-model type; on a tie, the one named after it without "Model".</summary>
        public static Type FindViewType(Type viewModelType, Type baseType)
        {
            lock (viewTypes)
            {
                if (viewTypes.TryGetValue((viewModelType, baseType), out var found)) return found;
                var candidates = MvxTypeCache.AllTypes()
                    .Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                    .Select(t => (view: t, vm: ViewModelTypeOf(t)))
                    .Where(c => c.vm != null && c.vm.IsAssignableFrom(viewModelType))
                    .ToList();
                var preferredName = viewModelType.Name.EndsWith("Model") ? viewModelType.Name.Substring(0, viewModelType.Name.Length - 5) : viewModelType.Name;
                found = candidates
                    .OrderByDescending(c => Depth(c.vm))
                    .ThenByDescending(c => c.view.Name == preferredName)
                    .ThenBy(c => c.view.Name, StringComparer.Ordinal)
                    .Select(c => c.view).FirstOrDefault();
                viewTypes[(viewModelType, baseType)] = found;
                return found;
            }
        }

        static int Depth(Type t)
        {
            int n = 0;
            for (; t != null; t = t.BaseType) n++;
            return n;
        }
    }
}
