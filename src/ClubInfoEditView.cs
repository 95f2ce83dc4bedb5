/*
 * Binds the club edit panel to ClubInfoEditViewModel once the view has loaded: a description
 * input, a save button and a leave button.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubInfoEditView")]
public class ClubInfoEditView : SocialPanelView<ClubInfoEditViewModel>, IMvxModalUnityView
{
    public UIInput DescriptionInput;
    public UIButton SaveButton;
    public UIButton LeaveButton;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // The input is capped at ClubService.CLUB_DESCRIPTION_LIMIT. Until the player edits it,
        // the bound Description falls back to the club's current description.
        DescriptionInput.characterLimit = ClubService.CLUB_DESCRIPTION_LIMIT;
        var set = this.CreateBindingSet<ClubInfoEditView, ClubInfoEditViewModel>();
        set.Bind(DescriptionInput).To(vm => vm.Description);
        set.Bind(SaveButton).To(vm => vm.SaveCommand);
        set.Bind(LeaveButton).To(vm => vm.LeaveCommand);
        set.Apply();
    }
}
