/*
 * Binds the info panel of one club to ClubInfoPanelViewModel: name, description and member count
 * labels, plus join and edit buttons. It then decides which of the two buttons to show by
 * comparing the player's club with the panel's clubId.
 */
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubInfoPanelView")]
public class ClubInfoPanelView : SocialPanelView<ClubInfoPanelViewModel>, IMvxModalUnityView
{
    public UILabel ClubNameLabel;
    public UILabel ClubDescriptionLabel;
    public UILabel MemberCountLabel;
    public UIButton JoinButton;
    public UIButton EditButton;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();
        var set = this.CreateBindingSet<ClubInfoPanelView, ClubInfoPanelViewModel>();
        // Binds through Club's fields. Club starts as an empty ClubInfo, or the player's own club,
        // and is replaced when GetClubById answers.
        set.Bind(ClubNameLabel).To(vm => vm.Club.ClubDisplayName);
        set.Bind(ClubDescriptionLabel).To(vm => vm.Club.ClubDescription);
        set.Bind(MemberCountLabel).To(vm => vm.MemberCount);
        set.Bind(JoinButton).To(vm => vm.JoinCommand);
        set.Bind(EditButton).To(vm => vm.EditCommand);
        set.Apply();
        // The player's own club is edited by its leader; another club can be asked to join.
        bool mine = DynamoDBService.MyUserProfile.club_id == ViewModel.Parameter.clubId;
        // Visibility is set only here at load, so if club_id or IsLeader changes while the panel
        // is open, neither button is shown or hidden again.
        JoinButton.gameObject.SetActive(!mine);
        EditButton.gameObject.SetActive(mine && DynamoDBService.MyUserProfile.IsLeader);
    }
}
