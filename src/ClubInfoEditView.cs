using Cirrious.MvvmCross.Unity.Views;

[MvxUnityView("Views/UI/ClubInfoEditView")]
public class ClubInfoEditView : SocialPanelView<ClubInfoEditViewModel>, IMvxModalUnityView
{
}
