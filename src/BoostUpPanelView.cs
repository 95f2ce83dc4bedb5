
/*
 * Binds a boost panel's labels and buttons to its view model. Two pairs of widgets use the same
 * flag and its negation, so exactly one widget of each pair is active. A weak subscription to
 * FakeRemainingTime starts a four-second countdown tween on a separate label. The tween ends at
 * the real remaining booster time minus those four seconds.
 */
using UIKit;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;

using UnityEngine;

using System;

using DG.Tweening;

[MvxUnityView("Views/UI/BoostUpPanelView")]
public class BoostUpPanelView : BaseCollectionViewController<BoostUpPanelViewModel> {
	public UILabel TitleLabel;
	public UILabel BoostDescriptionLabel;
	public UILabel BoostGemActionLabel;
	public UILabel BoostGemAmountLabel;
	public UILabel SoldOutBoostTimerLabel;
	public UILabel TipsBoostTimerLabel;
	public UILabel TipsBoostAnimationLabel;

	public GameObject TimerRunningGroup;
	public GameObject TimerIdleGroup;
	public UIButton ShowVedioAdsButton;
	public UIButton BoostGemButton;

	protected override void ViewDidLoad() {
		base.ViewDidLoad();
		var bindingSet = this.CreateBindingSet<BoostUpPanelView, BoostUpPanelViewModel>();

		bindingSet.Bind(ShowVedioAdsButton).To((vm) => vm.ShowVideoAdsCommand);
		bindingSet.Bind(BoostGemButton).To((vm) => vm.BoostByGemCommand);

		bindingSet.Bind(TitleLabel).To(vm => vm.Title);
		bindingSet.Bind(BoostDescriptionLabel).To(vm => vm.BoostDescription);
		bindingSet.Bind(BoostGemActionLabel).To(vm => vm.BoostGemActionText);
		bindingSet.Bind(BoostGemAmountLabel).To(vm => vm.BoostGemAmountText);

		bindingSet.Bind(TipsBoostTimerLabel).To(vm => vm.UserDataService.TipsBoosterRemainTime)
						.WithConversion(new BoosterTimerTextConverter(), 4);
		bindingSet.Bind(SoldOutBoostTimerLabel).To(vm => vm.UserDataService.SoldOutBoosterRemainTime)
						.WithConversion(new BoosterTimerTextConverter(), 4);

		// Only the timer for the current boost mode is shown; the Not conversion on the next
		// binding hides the other.
		bindingSet.Bind(TipsBoostTimerLabel.gameObject).For("active").To(vm => vm.IsBoostTipsMode);
		bindingSet.Bind(SoldOutBoostTimerLabel.gameObject).For("active").To(vm => vm.IsBoostTipsMode)
						.WithConversion(new Not());
		bindingSet.Bind(TimerRunningGroup).For("active").To(vm => vm.IsExtentMode);
		bindingSet.Bind(TimerIdleGroup).For("active").To(vm => vm.IsExtentMode)
						.WithConversion(new Not());

		bindingSet.Bind(ShowVedioAdsButton.gameObject).For("active").To(vm => vm.UserDataService.RewardedVideoAvailble);

		// Disposed with the view, this calls PlayAnimation whenever FakeRemainingTime changes.
		AddDisposable(ViewModel
			.WeakSubscribe(() => ViewModel.FakeRemainingTime, PlayAnimation));

		bindingSet.Apply();

		// The animation label stays hidden until PlayAnimation starts a tween.
		TipsBoostAnimationLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rounds up and formats as hours, minutes and seconds, dropping leading zero units. 3725.2
	/// rounds to 3726, giving 1 hour, 2 minutes, 6 seconds, "1h2m6s"; 59.1 rounds to 60 and gives
	/// "1m0s".
	/// </summary>
	private void ToTimer(float sec) {
		int sec_int = (int) Math.Ceiling(sec);
		int min = sec_int / 60;
		sec_int %= 60;
		int hour = min / 60;
		min %= 60;
		if (hour > 0)
			TipsBoostAnimationLabel.text = string.Format("{0}h{1}m{2}s", hour, min, sec_int);
		else if (min > 0)
			TipsBoostAnimationLabel.text = string.Format("{0}m{1}s", min, sec_int);
		else
			TipsBoostAnimationLabel.text = string.Format("{0}s", sec_int);
	}

	public void PlayAnimation(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null) {
		// A value of -1 hides the label and starts no tween.
		if (ViewModel.FakeRemainingTime == -1f) {
			TipsBoostAnimationLabel.gameObject.SetActive(false);
			return;
		}

		float time = 4;
		int remain = 0;
		if (ViewModel.IsBoostTipsMode) {
			remain = ViewModel.UserDataService.TipsBoosterRemainTime;
		}
		else {
			remain = ViewModel.UserDataService.SoldOutBoosterRemainTime;
		}

		// With less than four seconds left on the active booster, no animation is played.
		if (remain - time < 0) {
			return;
		}

		// Stopping any tween targeted at the label keeps a restarted animation from overlapping
		// the previous one.
		DOTween.Kill(TipsBoostAnimationLabel);
		TipsBoostAnimationLabel.gameObject.SetActive(true);

		// Counts from FakeRemainingTime down to remain - 4 over 4 seconds, passing each value to
		// ToTimer. With 600 and remain 300, the label runs from 600 s to 296 s.
		DOTween.To(ToTimer, ViewModel.FakeRemainingTime, remain - time, time)
			.SetTarget(TipsBoostAnimationLabel)
			.OnComplete(() => {
				TipsBoostAnimationLabel.gameObject.SetActive(false);
			});
	}
}
