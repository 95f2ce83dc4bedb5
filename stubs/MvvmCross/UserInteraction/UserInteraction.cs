// Stand-in for the MvvmCross user-interaction plug-in and its Unity view
// (Cirrious.MvvmCross.Plugins.UserInteraction[.Unity]): an alert (title, message, confirm and
// optional cancel text) is shown as an alert view under the UI root; the player answers by tapping
// its ConfirmButton, CancelButton or CloseButton, which closes the view and calls back with the
// alert, its Confirmed flag telling the answer.
using System;
using Cirrious.MvvmCross.Plugins.UserInteraction.Unity;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;
using UIKit;

namespace Cirrious.MvvmCross.Plugins.UserInteraction
{
    public class Alert
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string ConfirmText { get; set; }
        /// <summary>Null for an alert with the confirm button only.</summary>
        public string CancelText { get; set; }
        /// <summary>Set when answered: true for the confirm button.</summary>
        public bool Confirmed { get; set; }
    }

    public interface IMvxUserInteraction
    {
        void ShowAlert<TView>(Alert alert, Action<Alert> answered = null) where TView : MvxAlertController;
    }

    public class MvxUnityUserInteraction : IMvxUserInteraction
    {
        public void ShowAlert<TView>(Alert alert, Action<Alert> answered = null) where TView : MvxAlertController
        {
            var presenter = MvxViewPresenter.Current as MvxUnityViewPresenter ?? new MvxUnityViewPresenter();
            var view = (MvxAlertController)MvxUnityViewFactory.CreateView(typeof(TView), presenter.Root.transform, null);
            view.Alert = alert;
            view.Answered = answered;
            view.ViewDidLoad();
            view.ViewWillAppear(false);
            view.ViewDidAppear(false);
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.UserInteraction.Unity
{
    public class MvxAlertController : UIViewController
    {
        public UILabel TitleLabel;
        public UILabel MessageLabel;
        public UIButton ConfirmButton;
        public UILabel ConfirmLabel;
        public UIButton CancelButton;
        public UILabel CancelLabel;
        public UIButton CloseButton;

        public Alert Alert { get; internal set; }
        internal Action<Alert> Answered;
        bool answered;

        protected internal override void ViewDidLoad()
        {
            base.ViewDidLoad();
            if (Alert == null) return;
            TitleLabel.text = Alert.Title ?? string.Empty;
            MessageLabel.text = Alert.Message ?? string.Empty;
            ConfirmLabel.text = Alert.ConfirmText ?? string.Empty;
            CancelLabel.text = Alert.CancelText ?? string.Empty;
            CancelButton.gameObject.SetActive(Alert.CancelText != null);
            EventDelegate.Add(ConfirmButton.onClick, () => Answer(true));
            EventDelegate.Add(CancelButton.onClick, () => Answer(false));
            EventDelegate.Add(CloseButton.onClick, () => Answer(false));
        }

        void Answer(bool confirmed)
        {
            if (answered) return;
            answered = true;
            if (Alert != null) Alert.Confirmed = confirmed;
            Close();
            Answered?.Invoke(Alert);
        }

        /// <summary>Removes the alert view.</summary>
        protected virtual void Close()
        {
            MvxUnityViewPresenter.CloseView(this);
        }
    }
}
