/*
 * Drives a Unity panel with two tabs, daily specials and items on sale. It binds buttons, the item
 * list and the reward details to the view model, plays a slide-in reward popup, and updates a
 * countdown label on every game tick. ViewDidLoad sets up the bindings, the weak subscriptions and
 * the toggle listener, then chooses the starting tab and registers OnGameTicks under TIME_KEY.
 * ViewDidDisappear unregisters it. A tab change re-lays out the item grid. A change of target
 * object plays a tween sequence that ends by executing RewardEffectFinishCommand.
 */
using System;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;
using DG.Tweening;
using Cirrious.MvvmCross.Binding.Unity.Views;

using EvdaFen.MvvmCross.ViewModels;

using UnityEngine;

[MvxUnityView("Views/UI/DailySpecialPanelView")]
public class DailySpecialPanelView : BaseCollectionViewController<DailySpecialPanelViewModel> {
	public UIButton CloseButton;
	public UIButton TryButton;
	public UILabel TitleLabel;
	public UILabel TimerLabel;
	public ToggleManager ToggleManager;
	public UITexture BGTexture;
	public GameObject ToggleButtons;
	public GameObject BottomContainer;
	public UILabel Message;
	public UIScrollView ItemScrollView;
	public GameObject ResetLabelContainer;
	public UIGrid ItemGrid;
	public UIDragScrollView DragView;
	/// <summary>
	/// Local Y at which the reward popup sits off-screen. The animation starts here and slides back
	/// here at the end.
	/// </summary>
	public float PopupStartingPoint = -800.0f;
	[Header("Extra Panel")]
	public GameObject AssetRewardContainer;
	[Header("Extra Panel")]
	public GameObject AssetRewardPositioner;
	public UILabel AssetRewardCollectionLabel;
	public UILabel AssetRewardNameLabel;
	public UITexture AssetRewardThumbnail;
	public GameObject Blocker;
	/// <summary>
	/// Key used both to register and to remove the tick action, so the two calls must use the same
	/// value.
	/// </summary>
	public static readonly string TIME_KEY = "DailySpecialPanelTimer";

	protected override void ViewDidLoad() {
		base.ViewDidLoad();

		var bindingSet = this.CreateBindingSet<DailySpecialPanelView, DailySpecialPanelViewModel>();

		bindingSet.Bind(CloseButton).To(vm => vm.CloseCommand);

		var source = new MvxCollectionViewSource(CollectionView);
		CollectionView.Source = source;
		// Both subscriptions are passed to AddDisposable, so their lifetime is tied to the view's
		// disposables.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.DailySpecialTab, (s, e) => OnMDailySpecialPanelTabChanged(ViewModel.DailySpecialTab)));
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.TargetDressupObject, (s, e) => OnTargetDressupObjectChanged()));
		bindingSet.Bind(source).To(vm => vm.ItemList);
		bindingSet.Bind (TryButton).To (vm => vm.TryCommand);
		bindingSet.Bind(AssetRewardThumbnail).To(vm => vm.TargetDressupObjectThumbnail);
		bindingSet.Bind(AssetRewardNameLabel).To(vm => vm.TargetDressupObjectName);
		bindingSet.Bind(BGTexture).To(vm => vm.BackgroundTextureName);
		bindingSet.Apply();

		//set toggle manager event listener
		ToggleManager.OnToggleButtonClick += delegate(UIButton btn) {
			DailySpecialPanelTab tab;

			// Compares the toggle item's name with the enum name. Any button whose name is not
			// DAILY_SPECIAL maps to ON_SALE.
			if (ToggleManager.GetToggleItem(btn).Name.Equals(DailySpecialPanelTab.DAILY_SPECIAL.ToString())) {
				tab = DailySpecialPanelTab.DAILY_SPECIAL;
			} else {
				tab = DailySpecialPanelTab.ON_SALE;
			}
			ViewModel.PanelTabCommand.Execute(tab);
		};

		// Picks the first tab. When EnableDailySpecialTab is false, the panel opens on ON_SALE.
		if(ViewModel.EnableDailySpecialTab){
			ViewModel.PanelTabCommand.Execute(DailySpecialPanelTab.DAILY_SPECIAL);
		}
		else{
			ViewModel.PanelTabCommand.Execute(DailySpecialPanelTab.ON_SALE);
		}

		GameController.Instance.AddGameTickAction (TIME_KEY, OnGameTicks);
		// The popup and the blocker stay hidden until OnTargetDressupObjectChanged shows them.
		AssetRewardContainer.SetActive(false);
		Blocker.gameObject.SetActive(false);
	}

	void OnTargetDressupObjectChanged(){
		AssetRewardCollectionLabel.text = ViewModel.DailySpecialTab == DailySpecialPanelTab.DAILY_SPECIAL ? "Can be worn" : "Can be ordered and worn";
		// The blocker stays active for the whole sequence and is turned off only in the final
		// callback.
		Blocker.gameObject.SetActive(true);
		AssetRewardPositioner.transform.localPosition = new Vector3(AssetRewardPositioner.transform.localPosition.x, PopupStartingPoint, AssetRewardPositioner.transform.localPosition.z);
		AssetRewardContainer.SetActive(true);
		var sequence = DOTween.Sequence();
		sequence.SetAutoKill(true);
		// A duration of zero snaps the popup from PopupStartingPoint to Y 0 at once.
		sequence.Append(AssetRewardPositioner.transform.DOLocalMoveY(0, 0));
		sequence.AppendCallback(() => {
			GameController.Instance.SoundService.PlaySoundEffect("OpenBoxItem", false);
		});
		// The popup holds for 3.5 s and then slides out over 0.5 s, so it is visible for about 4 s
		// in total.
		sequence.AppendInterval(3.5f);
		sequence.Append(AssetRewardPositioner.transform.DOLocalMoveY(PopupStartingPoint, 0.5f));
		sequence.AppendCallback(() => {
			AssetRewardContainer.SetActive(false);
			Blocker.gameObject.SetActive(false);
			// Runs only after the popup has slid out, so the view model learns the effect is
			// finished after it is hidden.
			ViewModel.RewardEffectFinishCommand.Execute(null);
		});
		sequence.Play();
	}

	public override void ViewDidDisappear (bool animated){
		base.ViewDidDisappear (animated);
		GameController.Instance.RemoveGameTickAction (TIME_KEY);
		// Drops the background texture reference when the panel disappears.
		BGTexture.mainTexture = null;
	}

	void OnMDailySpecialPanelTabChanged (DailySpecialPanelTab tab){
		GameController.Instance.LogWarning ("Change Tab: " + tab);
		// NONE falls back to the view model's current tab.
		DailySpecialPanelTab t = tab == DailySpecialPanelTab.NONE ? ViewModel.DailySpecialTab : tab;
		ToggleManager.SetOn (t.ToString());
		Message.text = string.Empty;
		// With 4 items the cell width is 190 and dragging is disabled. With 5 items the width is
		// 178 and dragging is enabled.
		ItemGrid.cellWidth = ViewModel.ItemList.Count <= 4 ? 190 : 178;
		ItemGrid.Reposition();
		DragView.gameObject.SetActive(ViewModel.ItemList.Count > 4);
		switch (t) {

		case DailySpecialPanelTab.DAILY_SPECIAL:
			if (ViewModel.ItemList.Count == 0) {
				Message.text = "More special items coming soon!";
				BGTexture.gameObject.SetActive(false);
				BottomContainer.SetActive(false);
			} else {
				BGTexture.gameObject.SetActive(true);
				BottomContainer.SetActive(true);
			}
			break;

		case DailySpecialPanelTab.ON_SALE:
			if (ViewModel.ItemList.Count == 0) {
				Message.text = "More items for sale coming soon";
				BGTexture.gameObject.SetActive(false);
				BottomContainer.SetActive(false);
			} else {
				BGTexture.gameObject.SetActive(true);
				BottomContainer.SetActive(true);
			}
			break;

		}
		ItemScrollView.ResetPosition();
	}


	public void OnGameTicks(float gameTime){
		try{

			// Guards against ticks that arrive after the Unity object has been destroyed.
			if ( this == null || base.gameObject == null )
				return;
			TimeSpan timeRemain = ViewModel.UserDataService.DailySpecialTimeRemaining;
			// A negative remaining time hides the reset container and sets the label to
			// "Expiring".
			ResetLabelContainer.SetActive (timeRemain.TotalSeconds >= 0);
			if (timeRemain.TotalSeconds >= 0) {
				TimerLabel.text = ViewModel.GetTimeString (timeRemain);
			} else {
				TimerLabel.text = "Expiring";
			}
		}
		catch(Exception e){
			GameController.Instance.LogWarning(e.ToString());
		}
	}
}
