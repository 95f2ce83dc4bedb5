using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubInfoPanelView")]
public class ClubInfoPanelView : SocialPanelView<ClubInfoPanelViewModel>, IMvxModalUnityView
{
}
