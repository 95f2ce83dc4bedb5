/*
 * Displays one boutique cell of a collection and binds its labels, sprites and group visibility to
 * a MultiBoutiquesElementViewModel. All binding work waits in a DelayBind callback, so ViewModel
 * is read only inside that callback and later from SetAnimated and OnGameTicks. SetAnimated
 * switches the Animator from IsAnimated, once at bind time and again whenever that property
 * changes. For a boutique that is time-limited and ready, OnGameTicks is registered as a game tick
 * action and writes the remaining time into LabelFinishTask on each tick.
 */
using UnityEngine;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;

public class MultiBoutiquesElementView : BaseCollectionViewCell<MultiBoutiquesElementViewModel>
{
	public UIButton BtnSelectBoutique;
	public UILabel LabelBoutiqueName;
	public UILabel LabelLockLevel;
	public UILabel LabelLockCoins;
	public UILabel LabelNotificationCount;
	public UISprite GemSprite;
	public UISprite CoinSprite;

	public GameObject GroupGo;
	public GameObject GroupLocked;
	public GameObject GroupLevelLocked;
	public GameObject GroupBuyLocked;
	public GameObject GroupCurrentShop;
	public GameObject GroupNotification;
	public Animator Animator;
	public UISprite ImageBoutiqueIcon;

	#region Time Limit Boutique
	public UITexture BoutiqueSmallThumbnail;
	public UILabel LabelFinishTask;
	public GameObject TimerContainer;
	public UITable TimerTable;
	#endregion

	protected override void Awake()
	{
		base.Awake();

		// The bindings need a ViewModel, which may not be set yet during Awake, so all of them run
		// later through DelayBind.
		this.DelayBind(() =>
		{
			var bindingSet = this.CreateBindingSet<MultiBoutiquesElementView, MultiBoutiquesElementViewModel>();

			bindingSet.Bind(BtnSelectBoutique).To(vm => vm.SelectBoutiqueCommand);
			bindingSet.Bind(LabelBoutiqueName).To(vm => vm.BoutiqueName);
			bindingSet.Bind(LabelLockLevel).To(vm => vm.BoutiqueLockLevel).WithConversion(Converters.StringFormat, "Lv.{0}");
			bindingSet.Bind(LabelLockCoins).To(vm => vm.BoutiqueLockCost);
			bindingSet.Bind(LabelNotificationCount).To(vm => vm.NotificationCount).WithConversion(Converters.StringFormat, "{0}");
			// GroupGo and GroupLocked bind to the same IsLocked flag, one of them negated, so
			// exactly one of the two is active.
			bindingSet.Bind(GroupGo).For("active").To(vm => vm.IsLocked).WithConversion(Converters.Not, null);
			bindingSet.Bind(GroupLocked).For("active").To(vm => vm.IsLocked);
			bindingSet.Bind(GroupLevelLocked).For("active").To(vm => vm.IsLevelLocked);
			bindingSet.Bind(GroupBuyLocked).For("active").To(vm => vm.IsBuyLocked);
			// The notification badge is active only for counts above zero, and the fallback
			// supplies 0 when the count can't be read.
			bindingSet.Bind(GroupNotification).For("active").To(vm => vm.NotificationCount).WithConversion(Converters.GreaterThan, 0).WithFallback(0);
			bindingSet.Bind(GroupCurrentShop).For("active").To(vm => vm.IsCurrentBoutique);

			// Tap boutique button
			bindingSet.Bind(BtnSelectBoutique).For("isEnabled").To(vm => vm.IsCurrentBoutique).WithConversion(Converters.Not, null);

			// Coin/Gem
			bindingSet.Bind(GemSprite.gameObject).For("active").To(vm => vm.IsGemBoutique);
			// The coin sprite uses the negation of IsGemBoutique, so the gem and coin sprites
			// never show together.
			bindingSet.Bind(CoinSprite.gameObject).For("active").To(vm => vm.IsGemBoutique).WithConversion(Converters.Not, null);

			// Boutique bg image
			bindingSet.Bind(ImageBoutiqueIcon.gameObject).For("active").To(vm => vm.BoutiqueThumbnail).WithConversion(Converters.EqualTo, string.Empty);
			// The icon sprite is active only when BoutiqueThumbnail is empty, and the small
			// thumbnail below only when it isn't, so exactly one of the two shows.
			bindingSet.Bind(ImageBoutiqueIcon).To(vm => vm.BoutiqueIconName);

			// Time-limit boutique specific
			bindingSet.Bind(BoutiqueSmallThumbnail.gameObject).For("active").To(vm => vm.BoutiqueThumbnail).WithConversion(Converters.NotEqualTo, string.Empty);
			bindingSet.Bind(BoutiqueSmallThumbnail).To(vm => vm.BoutiqueThumbnail);

			bindingSet.Apply();
			// Reapplies SetAnimated whenever IsAnimated changes, and the subscription is disposed
			// together with the view.
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsAnimated, (s, e) => SetAnimated()));

			// The subscription fires only on later changes, so the current state is applied once
			// here.
			SetAnimated();
			var hasTimer = ViewModel.Boutique.IsTimeLimitBoutique && ViewModel.Boutique.IsTimeLimitBoutiqueReady;
			TimerContainer.SetActive(hasTimer);
			if (hasTimer)
			{
				// The tick action key joins name and id: a name "Spring" with id 7 gives the key
				// "Spring7".
				var timerKey = string.Concat(ViewModel.Boutique.BoutiqueName, ViewModel.Boutique.BoutiqueId);
				GameController.Instance.AddGameTickAction(timerKey, OnGameTicks);
			}

			TimerTable.repositionNow = true;
		});
	}

	public void SetAnimated()
	{
		if (ViewModel.IsAnimated)
		{
			Animator.enabled = true;
		}
		else
		{
			Animator.enabled = false;
			// Resets the label scale so it doesn't stay at whatever scale the animator last set.
			LabelBoutiqueName.transform.localScale = Vector3.one;
		}
	}

	public void OnGameTicks(float gameTime)
	{
		try
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// ticks that arrive after destruction are ignored.
			if (this == null || this.gameObject == null) return;

			// Remaining time is EndTime minus the current time, which is StartGameTimeInUTC plus
			// gameTime seconds plus EvdaFen.GameTime.TotalPausedGameTimeWithinSession seconds.
			var diff = ViewModel.Boutique.EndTime.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(gameTime).AddSeconds(EvdaFen.GameTime.TotalPausedGameTimeWithinSession));
			if (diff.TotalSeconds > 0)
			{
				// Zero parts are left out, and seconds appear only when less than a day remains:
				// 1d 2h 0m 30s gives "1d2h", while 0d 0h 5m 7s gives "5m7s".
				LabelFinishTask.text = ConvertBlue(
					(diff.Days > 0 ? string.Format("{0}d", diff.Days) : string.Empty)
					+ (diff.Hours > 0 ? string.Format("{0}h", diff.Hours) : string.Empty)
					+ (diff.Minutes > 0 ? string.Format("{0}m", diff.Minutes) : string.Empty)
					+ ((diff.Days == 0 && diff.Seconds > 0) ? string.Format("{0}s", diff.Seconds) : string.Empty)
				);
			}
			else
			{
				LabelFinishTask.text = ConvertBlue("Expiring soon!");
			}
		}
		catch (System.Exception e)
		{
			// Any exception during the update is logged as a warning and swallowed, so a failing
			// tick doesn't reach the caller.
			GameController.Instance.LogWarning(e.ToString());
		}
	}

	private string ConvertBlue(string text)
	{
		// Wraps the text in an NGUI color tag, and "[-]" closes it so any following text goes back
		// to the previous color.
		return string.Format("[198cdb]{0}[-]", text);
	}
}
