// Stand-in for MvvmCross's view-model base (Cirrious.MvvmCross.ViewModels): navigation to another
// view model (ShowViewModel, with a callback run when it closes) and Close, both through the presenter.
using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        MvxRequestedBy RequestedBy { get; set; }
        void Start();
    }

    /// <summary>Who asked for a view model; CallBack is the onClose given to ShowViewModel.</summary>
    public class MvxRequestedBy
    {
        public MvxRequestedBy() { }
        public MvxRequestedBy(Action<object> callBack) { CallBack = callBack; }
        public Action<object> CallBack { get; set; }
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public MvxRequestedBy RequestedBy { get; set; }

        public virtual void Start() { }

        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, object presentationBundle = null, Action<object> onClose = null)
            where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValuesObject, presentationBundle, onClose);
        }

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null, object presentationBundle = null, Action<object> onClose = null)
        {
            return MvxViewPresenter.Current.Show(viewModelType, parameterValuesObject, new MvxRequestedBy(onClose));
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return MvxViewPresenter.Current.Close(viewModel);
        }
    }
}

namespace Cirrious.MvvmCross.Views
{
    using Cirrious.MvvmCross.ViewModels;

    /// <summary>Shows and closes the view of a view model.</summary>
    public interface IMvxViewPresenter
    {
        bool Show(Type viewModelType, object parameter, MvxRequestedBy requestedBy);
        bool Close(IMvxViewModel viewModel);
    }

    public static class MvxViewPresenter
    {
        /// <summary>The registered presenter, else the Unity one (registered on first use).</summary>
        public static IMvxViewPresenter Current
        {
            get
            {
                if (Mvx.TryResolve<IMvxViewPresenter>(out var presenter)) return presenter;
                presenter = new Cirrious.MvvmCross.Unity.Views.MvxUnityViewPresenter();
                Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);
                return presenter;
            }
        }
    }
}
