using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubFindPanelView")]
public class ClubFindPanelView : SocialPanelView<ClubFindPanelViewModel>, IMvxModalUnityView
{
}
