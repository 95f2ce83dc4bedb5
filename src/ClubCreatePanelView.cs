/*
 * Binds the club creation panel to ClubCreatePanelViewModel once the view has loaded: the name
 * input goes to ClubName and the create button runs CreateCommand.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using SellaZo.Services;

[MvxUnityView("Views/UI/ClubCreatePanelView")]
public class ClubCreatePanelView : SocialPanelView<ClubCreatePanelViewModel>, IMvxModalUnityView
{
    public UIInput Input;
    public UIButton CreateButton;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // Typing stops at ClubService.CLUB_NAME_LIMIT characters, the same limit the find panel
        // puts on its search input.
        Input.characterLimit = ClubService.CLUB_NAME_LIMIT;
        var set = this.CreateBindingSet<ClubCreatePanelView, ClubCreatePanelViewModel>();
        set.Bind(Input).To(vm => vm.ClubName);
        set.Bind(CreateButton).To(vm => vm.CreateCommand);
        set.Apply();
    }
}
