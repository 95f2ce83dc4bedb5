/*
 * Binds the club search panel to ClubFindPanelViewModel once the view has loaded: one input for
 * the name, buttons for search and create, and a label for the result.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubFindPanelView")]
public class ClubFindPanelView : SocialPanelView<ClubFindPanelViewModel>, IMvxModalUnityView
{
    public UIInput Input;
    public UIButton SearchButton;
    public UIButton CreateButton;
    public UILabel SearchResultLabel;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        Input.characterLimit = ClubService.CLUB_NAME_LIMIT;
        var set = this.CreateBindingSet<ClubFindPanelView, ClubFindPanelViewModel>();
        set.Bind(Input).To(vm => vm.ClubName);
        set.Bind(SearchButton).To(vm => vm.SearchCommand);
        set.Bind(CreateButton).To(vm => vm.CreateCommand);
        // The label shows SearchResult. It is empty at first and changes only when ClubService
        // answers a search, with either the names found or the "No club found" text.
        set.Bind(SearchResultLabel).To(vm => vm.SearchResult);
        set.Apply();
    }
}
