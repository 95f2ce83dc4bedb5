/*
 * Drives a slot list panel from its view model. Awake defers all binding until a view model
 * exists, then wires the list source, the slot option buttons and the hide button through one
 * binding set that is applied at the end. Four view-model properties are watched through weak
 * subscriptions, each calling a handler that moves the bar, resizes the clip area, scrolls to a
 * slot or resets the scroll. Selecting a slot makes OnSlotSelected move the shared options widget
 * onto that slot.
 */
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;

using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.CrossCore.Converters;

[MvxUnityView("Views/UI/SlotPanelView")]
public class SlotPanelView : BaseCollectionViewController<SlotPanelViewModel>
{

	#region Public Properties
	public SlotOptions SlotOptions;
	public UIButton HideSlotBarButton;

	public UISprite ImageArrow;

	public Transform SlotBar;
	#endregion

	#region Private Properties
	/// <summary>
	/// This panel is for clipping overflowing slot items.
	/// </summary>
	public UIPanel ClipPanel;
	/// <summary>
	/// Captured from the bar's local position on the first UpdateSlotBarPosition call; a zero value
	/// means it has not been captured yet.
	/// </summary>
	private Vector3 _showPosition;
	private Vector3 _hidePosition;
	#endregion

	#region MonoBehaviour Functions
	protected override void Awake ()
	{
		base.Awake();

		// Runs once a view model is available, since the subscriptions below read ViewModel
		// directly.
		this.DelayBind(() => {

			var bindingSet = this.CreateBindingSet<SlotPanelView, SlotPanelViewModel>();

			_bindSlotList(bindingSet);
			_bindSlotOptions(bindingSet);

			bindingSet.Bind(HideSlotBarButton)
				.To(vm => vm.ShowHideSlotBarCommand);

			bindingSet.Bind(HideSlotBarButton.gameObject)
				.For("active")
				.To(vm => vm.CanHide);
			
			bindingSet.Bind(ImageArrow.gameObject)
				.For("active")
				.To(vm => vm.CanHide);

			// Each subscription is added as a disposable so it is released with the view; the
			// handlers' default arguments let them also be called directly.
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsShow, UpdateSlotBarPosition));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShortenList, UpdateClipPanel));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ScrollToSlotNumber, ScrollToSlot));
			AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.TriggerContentChanged, _resetScroll));
			bindingSet.Apply();
		});
	}

	#endregion

	#region

	private void _bindSlotList (MvxFluentBindingDescriptionSet<SlotPanelView, SlotPanelViewModel> bindingSet)
	{
		// The source reports selections to OnSlotSelected and is bound to SlotList for its items
		// and to SelectedSlot for the selection.
		var source = new SlotListViewSource(CollectionView, OnSlotSelected);
		CollectionView.Source = source;

		bindingSet.Bind(source)
			.For(v => v.ItemsSource)
			.To(vm => vm.SlotList);

		bindingSet.Bind(source)
			.For(v => v.SelectedItem)
			.To(vm => vm.SelectedSlot);
	}
	private void _bindSlotOptions (MvxFluentBindingDescriptionSet<SlotPanelView, SlotPanelViewModel> bindingSet)
	{

		bindingSet.Bind(SlotOptions.RushCostLabel)
			.To(vm => vm.RushGemCost);

		bindingSet.Bind(SlotOptions.RushButton)
			.To(vm => vm.RushCommand);
		
		bindingSet.Bind(SlotOptions.SpeedButton)
			.To(vm => vm.SpeedUpCommand);
		
		bindingSet.Bind(SlotOptions.RemoveButton)
			.To(vm => vm.RemoveCommand);

		bindingSet.Bind(SlotOptions.CloseButton)
			.To(vm => vm.SlotOptionsCloseCommand);
		
		bindingSet.Bind(SlotOptions)
			.For(x=>x.IsShow)
			.To(vm=>vm.IsShowSlotOptions);
	}

	#endregion

	#region Slot List and Slot Bar Functions

	/// <summary>
	/// for old 135 spacing
	/// </summary>
	/// <param name="slotObject">Slot object.</param>
	private void OnSlotSelected(AnimatedSlot slotObject)
	{
		// Move over the slot progress bar
		slotObject.Attach(SlotOptions.MoveableOptions);
		// The speed-up button shows only when both the game flag and rewarded video availability
		// are true; in either case the button grid is told to re-lay out its visible buttons.
		if(GameController.Instance.EnableSpeedUpButton && ViewModel.UserDataService.RewardedVideoAvailble)
		{
			SlotOptions.SpeedButton.gameObject.SetActive(true);
			SlotOptions.ButtonGrid.repositionNow = true;
		}
		else
		{
			SlotOptions.SpeedButton.gameObject.SetActive(false);
			SlotOptions.ButtonGrid.repositionNow = true;
		}
	}

	public void UpdateSlotBarPosition(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		// Example: a bar at local x 40 gives a show x of 40 and a hide x of -120; only x is
		// cached, while y and z come from the bar's current values.
		if (_showPosition == Vector3.zero)
		{
			_showPosition = SlotBar.transform.localPosition;
			_hidePosition = _showPosition;
			_hidePosition.x -= 160.0f;
		}

		if (ViewModel.IsShow)
		{
			// Tweens over 0.5 seconds; setting the arrow's x scale to 1 or -1 mirrors it between
			// the two states.
			DOTween.To(() => SlotBar.transform.localPosition, x => SlotBar.transform.localPosition = x, new Vector3(_showPosition.x, SlotBar.transform.localPosition.y, SlotBar.transform.localPosition.z), 0.5f);
			ImageArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else
		{
			DOTween.To(() => SlotBar.transform.localPosition, x => SlotBar.transform.localPosition = x, new Vector3(_hidePosition.x, SlotBar.transform.localPosition.y, SlotBar.transform.localPosition.z), 0.5f);
			ImageArrow.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}
	}

	public void ScrollToSlot(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		var panelPos = ClipPanel.transform.localPosition;
		// Example: a panel y of 680 gives (680 - 410) / 135 = 2; slot 7 then needs 5 steps, which
		// is above 3, so the drag amount is 675, while 3 steps or fewer leave the scroll alone.
		var arrayItemForTopPanel = Mathf.FloorToInt((panelPos.y - 410) / 135);

		int newDragAmount = ViewModel.ScrollToSlotNumber - arrayItemForTopPanel;

		if (newDragAmount > 3) // Giv some space
		{
			ScrollView.SetDragAmount(0, 135 * newDragAmount, false);
		}
	}

	public void UpdateClipPanel(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		if (ViewModel.ShortenList)
		{
			// A shortened list raises the clip panel's bottom edge by 230 units; the slot text
			// refresh receives the opposite flag.
			ClipPanel.bottomAnchor.absolute = 230;
		}
		else
		{
			ClipPanel.bottomAnchor.absolute = 0;
		}
		ViewModel.RefreshSlotText(!ViewModel.ShortenList);
	}


	public UIScrollView ScrollView;
	public UIGrid Grid;

	private void _resetScroll (object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
	{
		// The second reset applies to the layout the grid has just rebuilt.
		ScrollView.ResetPosition();
		Grid.Reposition();
		ScrollView.ResetPosition();

	}
	#endregion
}
