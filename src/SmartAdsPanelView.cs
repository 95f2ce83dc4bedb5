/*
 * Shows a rewarded-video ad offer: once loaded, it binds the close and show-video buttons to
 * view-model commands, then chooses between the gem and the coin reward groups.
 */
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ExtensionMethods;
using Cirrious.MvvmCross.Binding.ExtensionMethods;
using Cirrious.MvvmCross.Plugins.WebBrowser;
using EvdaFen.MvvmCross.ViewModels;
using Cirrious.CrossCore.WeakSubscription;

[MvxUnityView("Views/UI/SmartAdsPanelView")]
public class SmartAdsPanelView : BaseCollectionViewController<SmartAdsPanelViewModel>
{

	public GameObject GroupGemsReward;
	public GameObject GroupCoinsReward;
	public UILabel RewardText;
	public UILabel RewardTextLarge;

	public UIButton CloseButton;
	public UIButton ShowVedioAdsButton;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		var bindingSet = this.CreateBindingSet<SmartAdsPanelView, SmartAdsPanelViewModel>();

		bindingSet.Bind(CloseButton)
			.To(vm => vm.CloseCommand);
		
		bindingSet.Bind(ShowVedioAdsButton)
			.To(vm => vm.ShowVedioAdsCommand);
		
		bindingSet.Apply();


		// Read only once at load, so later changes to the reward type or amount do not reach these
		// objects; both labels show the same amount.
		if (ViewModel.IsGemsRewards)
		{
			GroupGemsReward.SetActive(true);
			GroupCoinsReward.SetActive(false);
			RewardText.text = ViewModel.RewardGemAmount.ToString();
			RewardTextLarge.text = ViewModel.RewardGemAmount.ToString();
		}
		else
		{
			GroupGemsReward.SetActive(false);
			GroupCoinsReward.SetActive(true);
			RewardText.text = ViewModel.RewardCoinsAmount.ToString();
			RewardTextLarge.text = ViewModel.RewardCoinsAmount.ToString();
		}
	}
}
