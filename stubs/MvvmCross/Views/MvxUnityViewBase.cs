// Stand-in for the MvvmCross Unity port's view root (Cirrious.MvvmCross.Unity.Views): a MonoBehaviour
// with a data context (its view model), fluent binding sets, bind actions delayed until the data
// context is set, disposables released with the view, and property change. Also the
// [MvxUnityView("prefab path")] attribute, the modal-view marker and IMvxView.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using UnityEngine;

namespace Cirrious.MvvmCross.Views
{
    public interface IMvxView : IMvxDataConsumer { }
}

namespace Cirrious.MvvmCross.Unity.Views
{
    /// <summary>The Resources path of the view's prefab.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxUnityViewAttribute : Attribute
    {
        public MvxUnityViewAttribute(string path) { Path = path; }
        public string Path { get; private set; }
    }

    /// <summary>Marks a view shown over the others.</summary>
    public interface IMvxModalUnityView { }

    public abstract class MvxUnityViewBase : MonoBehaviour, IMvxView, IMvxBindingContextOwner, INotifyPropertyChanged, IDisposable
    {
        readonly List<IDisposable> disposables = new List<IDisposable>();
        IMvxBindingContext bindingContext;
        bool disposed;

        public event PropertyChangedEventHandler PropertyChanged;

        public IMvxBindingContext BindingContext
        {
            get
            {
                if (bindingContext == null)
                {
                    bindingContext = new MvxBindingContext();
                    bindingContext.DataContextChanged += (s, e) => RaisePropertyChanged("DataContext");
                }
                return bindingContext;
            }
            set { bindingContext = value; }
        }

        public object DataContext
        {
            get { return BindingContext.DataContext; }
            set { BindingContext.DataContext = value; }
        }

        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }

        public MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>() where TOwner : class
        {
            return new MvxFluentBindingDescriptionSet<TOwner, TSource>((TOwner)(object)this, BindingContext);
        }

        public void DelayBind(Action bindingAction) { BindingContext.DelayBind(bindingAction); }

        public void AddDisposable(IDisposable disposable)
        {
            if (disposable != null) disposables.Add(disposable);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void Awake() { }

        protected virtual void OnDestroy() { Dispose(); }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Dispose(true);
        }

        /// <summary>Releases the bindings and the added disposables.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            BindingContext.ClearAllBindings();
            var all = disposables.ToArray();
            disposables.Clear();
            foreach (var d in all) d.Dispose();
        }
    }
}
