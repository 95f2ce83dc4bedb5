/*
 * Shows a modal contest tip whose title, image and close button are bound to the view model. A
 * counter label is kept in step with the view model's Counter through a weak property
 * subscription.
 */
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Views;
using EvdaFen.MvvmCross.ViewModels;
using UnityEngine;

[MvxUnityView("Views/UI/ContestTipView")]
public class ContestTipView : BaseCollectionViewController<ContestTipViewModel>, IMvxModalUnityView
{
	public UILabel Title;
	public UITexture TipImage;
	public UIButton CloseButton;
	public UILabel CounterLabel;

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();

		var bindingSet = this.CreateBindingSet<ContestTipView, ContestTipViewModel>();

		bindingSet.Bind(Title)
			.To(vm => vm.Title);

		bindingSet.Bind(TipImage)
			.To(vm => vm.TipImagePath);

		bindingSet.Bind(CloseButton)
			.To(vm => vm.CloseViewModelCommand);

		bindingSet.Apply();

		// The subscription is registered with AddDisposable so it is released with the view. The
		// direct call after it fills the label for the starting value, because the handler runs
		// only on later changes.
		AddDisposable(this.ViewModel.WeakSubscribe(() => ViewModel.Counter, (s, e) => OnCounterChanged()));

        OnCounterChanged();
	}

	private void OnCounterChanged()
	{
		CounterLabel.text = ((int)ViewModel.Counter).ToString();
		// The label is hidden when Counter, truncated to int, is zero or negative.
		CounterLabel.gameObject.SetActive((int)ViewModel.Counter > 0);
	}

	public override void ViewDidAppear(bool animated)
	{
		base.ViewDidAppear(animated);
	}
}
