/*
 * Popup view controller that binds its OK and Close buttons to view-model commands once on load,
 * then fills its four labels from SimplePopupViewModel.Params each time it appears.
 */
using UIKit;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;

[MvxUnityView("Views/UI/SimplePopupView")]
public class SimplePopupView : BaseViewController<SimplePopupViewModel>
{
    public UIButton BtnClose;
    public UIButton BtnOK;
    public UILabel Title;
    public UILabel SubTitle;
    public UILabel Message;
    public UILabel Done;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        var set = this.CreateBindingSet<SimplePopupView, SimplePopupViewModel>();
        set.Bind(BtnOK).To(vm => vm.OKClickedCommand);
        set.Bind(BtnClose).To(vm => vm.CloseCommand);
        set.Apply();
    }
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);
        // Params is read through the type rather than bound, so the labels change only on
        // appearance, not while the popup stays visible.
        Title.text = SimplePopupViewModel.Params.Title;
        SubTitle.text = SimplePopupViewModel.Params.SubTitle;
        Message.text = SimplePopupViewModel.Params.Message;
        Done.text = SimplePopupViewModel.Params.Done;
    }
}
