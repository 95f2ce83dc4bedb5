using Cirrious.MvvmCross.Unity.Views;
using SellaZo.Services;

[MvxUnityView("Views/UI/ClubCreatePanelView")]
public class ClubCreatePanelView : SocialPanelView<ClubCreatePanelViewModel>, IMvxModalUnityView
{
}
