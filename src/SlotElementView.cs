/*
 * Collection cell for one slot that binds its AnimatedSlot's texture, cost, timer, button and
 * state plus the coin or gem icon to the cell's view model. When FakeRemainingTime changes, a
 * separate speed-up label counts down briefly to show time being skipped.
 */
using System;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Converters;
using DG.Tweening;
using UnityEngine;

public class SlotElementView : BaseCollectionViewCell<SlotElementViewModel>
{
	public AnimatedSlot AnimatedSlot;
	public UISprite CoinSprite;
	public UISprite GemSprite;

	public UILabel TapToOrderLabel;
	public UILabel SpeedupLabel;


	protected override void Awake()
	{
		base.Awake();
		// Bindings wait until a view model is attached, since they read ViewModel directly.
		this.DelayBind(() =>
			{
				AnimatedSlot.UserDataService = ViewModel.UserDataService;
				var set = this.CreateBindingSet<SlotElementView, SlotElementViewModel>();

				set.Bind(AnimatedSlot.ItemTexture).To(vm => vm.ProductThumbnail);
				set.Bind(AnimatedSlot.UnlockCostLabel).To(vm => vm.UnlockCost);
				set.Bind(AnimatedSlot.TimeLabel).To(vm => vm.RemainingTime).WithConversion("TimerText", Converters.Second);
				set.Bind(AnimatedSlot.Button).To(vm => vm.TapCommand);
				set.Bind(CoinSprite.gameObject).For("active").To(vm => vm.IsGemItem).WithConversion("Not");
				set.Bind(GemSprite.gameObject).For("active").To(vm => vm.IsGemItem);


				set.Bind(TapToOrderLabel).To(vm => vm.Text);
				set.Bind(AnimatedSlot).For(s => s.SlotState).To(vm => vm.UserSlot.SlotState);

				AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.FakeRemainingTime, (s, e) =>
					{
						PlayAnimation(s, e);
					}));

				set.Apply();
				// The speed-up label starts hidden and shows only while PlayAnimation runs.
				SpeedupLabel.gameObject.SetActive(false);
			});
	}

	private void ToTimer(float sec)
	{
		// Rounds up, then splits into units: 3725.2 becomes 3726, giving 62 minutes 6 seconds,
		// then 1 hour 2 minutes, shown as "1h2m".
		int sec_int = (int)System.Math.Ceiling(sec);
		var min_int = sec_int / 60; sec_int %= 60;
		var hour_int = min_int / 60; min_int %= 60;
		if (hour_int > 0)
			SpeedupLabel.text = string.Format("{0}h{1}m", hour_int, min_int);
		else if (min_int > 0)
			SpeedupLabel.text = string.Format("{0}m{1}s", min_int, sec_int);
		else
			SpeedupLabel.text = string.Format("{0}s", sec_int);


	}

	public void PlayAnimation(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		// The countdown lasts four seconds and is skipped when less than that remains.
		var tick = 4f;
		if (ViewModel.RemainingTime - tick < 0) return;
		SpeedupLabel.gameObject.SetActive(true);
		// Tweens the displayed value from FakeRemainingTime down to four seconds below
		// RemainingTime, formatting each step through ToTimer, then hides the label.
		DG.Tweening.DOTween.To(ToTimer, ViewModel.FakeRemainingTime,
			ViewModel.RemainingTime - tick, tick).OnComplete(() => SpeedupLabel.gameObject.SetActive(false));
	}
}
