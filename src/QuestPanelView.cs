/*
 * Drives the quest screen: ViewDidLoad binds three collection views, the buttons and the reward,
 * unlock and character widgets to the view model, then weakly subscribes to view-model properties
 * so page switches, content updates, city filtering and completed-list length changes reach
 * handlers here. StateChanged shows exactly one of the quest, task or completed panels and, for a
 * timed quest on the task page, registers OnGameTicks under the key "TaskPanelViewTimer".
 * ViewWillDisappear removes that tick action. GameController's IsQuestPanelViewShowing flag is set
 * on load and cleared in Dispose.
 */
using System;
using System.ComponentModel;
using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using EvdaFen;
using EvdaFen.MvvmCross.Services.Bridging;
using EvdaFen.MvvmCross.ViewModels;
using UnityEngine;


[MvxUnityView ("Views/UI/NewQuestPanelView")]
public class QuestPanelView : BaseViewController<QuestPanelViewModel>
{
	//panels, toggles & buttons
	public UIPanel QuestPanel;
	public UIPanel TaskPanel;
	public UIPanel QuestCompletedPanel;
	
	public UIButton BtnClose;
	public UIButton BtnTaskBack;
	public UIButton BtnQuestCompletedBack;
	public UIButton BtnShowCompleted, BtnReplay;
	public UIToggle CityToggle;
	public UILabel LabelQuestTitle;
	public UILabel LabelQuestDetail;
	public UILabel LabelQuestRewardGems;
	public UILabel LabelQuestRewardCoins;
	public UILabel LabelQuestRewardTickets;
	public UILabel LabelQuestRewardExp;
	public UIGrid Grid;
	public UILabel LabelQuestCompletedTitle;
	public GameObject ImageUnlockContainer;
	public UITexture TextureUnlock;
	public GameObject ImageUnlockContainer2;
	public UISprite ImageUnlock;
	public UISprite IconBg;
	public UILabel LabelQuestTag;
	public UITexture TextureCharacter;
	public UISprite ImageCharacter;
	


	public UIKit.UICollectionView QuestList;
	public UIKit.UICollectionView TaskList;
	public UIKit.UICollectionView QuestCompletedList;

	
	public UIWrapGridContent QuestCompletedWrapContent;
	public UIGrid QuestGrid;
	public UIScrollView QuestScrollView;
	
	//timer panel container
	public GameObject TimerContainer;
	public GameObject TimeImageContainer;
		
	//timer components
	public UILabel TimeCounterText;
	
	public GameObject BrandContainer;
	public UISprite BrandSprite;
	public UITexture BrandTexture;
	public UISprite UnknownSprite;
	public UILabel UnlockSpecialDealLabel;
	
	public QuestPanelView ()
	{
	}

	protected override void ViewDidLoad ()
	{
		base.ViewDidLoad ();

		// Stays true until Dispose resets it.
		GameController.Instance.IsQuestPanelViewShowing = true;

		//Binding
		var set = this.CreateBindingSet <QuestPanelView, QuestPanelViewModel> ();	

		// Each collection view gets its own MvxCollectionViewSource; binding that source to a
		// view-model list is what fills the view.
		var qrss = new MvxCollectionViewSource(QuestList);
		QuestList.Source = qrss;
		set.Bind(qrss)
			.To (vm => vm.QuestList);

		var qtss = new MvxCollectionViewSource(TaskList);
		TaskList.Source = qtss;
		set.Bind(qtss)
			.To (vm => vm.TaskList);

		var qcss = new MvxCollectionViewSource(QuestCompletedList);
		QuestCompletedList.Source = qcss;
		set.Bind(qcss)
			.To (vm => vm.QuestCompletedList);
		
		set.Bind (BtnClose)
			.To (vm => vm.CloseCommand);

		set.Bind (BtnReplay.gameObject)
			.For ("active").To (vm => vm.HaveStory);
		
		set.Bind (BtnReplay)
			.To (vm => vm.ReplayCommand);
		
		set.Bind (BtnTaskBack)
			.To (vm => vm.BackCommand);
		
		set.Bind (BtnQuestCompletedBack)
			.To (vm => vm.BackCommand);
		
		set.Bind (BtnShowCompleted)
			.To (vm => vm.ShowCompletedCommand);
		
		set.Bind (CityToggle)
			.To (vm => vm.ThisCityOnlyOn);

		set.Bind(TextureUnlock.gameObject)
			.For("active")
			.To(vm => vm.ShowRewardItem);
		
		// Bound to the same ShowRewardItem value as TextureUnlock and BrandContainer, but passed
		// through Converters.Not.
		set.Bind(UnknownSprite.gameObject)
			.For("active")
			.To(vm => vm.ShowRewardItem)
			.WithConversion(Converters.Not, true);
		
		set.Bind(BrandContainer.gameObject)
			.For("active")
			.To(vm => vm.ShowRewardItem);
		
		set.Bind(TextureUnlock)
			.To(vm => vm.UnlockTextureName);
		
		// Container visibility follows UnlockTextureName through Converters.NotNull, while
		// TextureUnlock itself binds to the same name.
		set.Bind(ImageUnlockContainer)
			.For("active")
			.To(vm => vm.UnlockTextureName)
			.WithConversion(Converters.NotNull, null);
		
		set.Bind(BrandTexture.gameObject)
			.For("active")
			.To(vm => vm.CollectionSpriteName)
			.WithConversion(Converters.NotNull, null);
		
		set.Bind(BrandTexture)
			.To(vm => vm.CollectionSpriteName);

		set.Bind(ImageUnlock.gameObject)
			.For("active")
			.To(vm => vm.ShowRewardItem);
		
		set.Bind(ImageUnlockContainer2)
			.For("active")
			.To(vm => vm.UnlockImageName)
			.WithConversion(Converters.NotNull, null);
		
		set.Bind (ImageUnlock)
			.To (vm => vm.UnlockImageName);
		
		set.Bind(IconBg.gameObject)
			.For("active")
			.To(vm => vm.IconBgEnabled);

		set.Bind(TextureCharacter)
			.To(vm => vm.CharacterTextureName);

		// The same CharacterTextureName drives TextureCharacter directly and this sprite's
		// visibility through Converters.IsNull.
		set.Bind(ImageCharacter.gameObject)
			.For("active")
			.To(vm => vm.CharacterTextureName)
			.WithConversion(Converters.IsNull, null);
		
		set.Bind(UnlockSpecialDealLabel)
			.To(vm => vm.UnlockSpecialDealName);
		
		// The subscriptions are registered with AddDisposable, so they are released together with
		// the view.
		AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.StateChanged, StateChanged));

		AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.UpdateContent, UpdateContent));
		AddDisposable (ViewModel.WeakSubscribe (() => ViewModel.ThisCityOnlyOn, UpdateQuestList));

		// Bindings declared on the set take effect only once Apply runs.
		set.Apply ();

		TextureUnlock.onChange += onChange;

		// Both handlers ignore their arguments, so they are called once here with nulls to draw
		// the current state before any property change arrives.
		StateChanged (null, null);
		UpdateContent (null, null);

		// Whenever the completed-quest count changes, the wrap content is resorted and its
		// maxIndex reset to that count.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.QuestCompletedLength, (s,e) => {
			SetQuestCompletedListLength();
		}));

		// The wrap content calls this for each recycled row, and the row contents come from the
		// view model.
		QuestCompletedWrapContent.onInitializeItem = onInitializeItem;
	}

	void onChange() {
		// Names containing "Occasions" get a 50x50 dark-tinted texture at (-1.1, 7); any other
		// non-null name gets a 91x91 white one at (-1.3, 10.87). A null name leaves the texture as
		// it was. The width and height set after MakePixelPerfect override its size.
		if (ViewModel.UnlockTextureName != null && ViewModel.UnlockTextureName.Contains("Occasions")) {
			TextureUnlock.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			TextureUnlock.MakePixelPerfect ();
			TextureUnlock.color = new Color(0.26f, 0.22f, 0.21f);
			TextureUnlock.gameObject.transform.localPosition = new Vector3(-1.1f, 7f, 0);
			TextureUnlock.width = 50;
			TextureUnlock.height = 50;
			TextureUnlock.MarkAsChanged();
		} else if (ViewModel.UnlockTextureName != null) {
			TextureUnlock.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			TextureUnlock.MakePixelPerfect ();
			TextureUnlock.color = Color.white;
			TextureUnlock.gameObject.transform.localPosition = new Vector3(-1.3f, 10.87f, 0);
			TextureUnlock.width = 91;
			TextureUnlock.height = 91;
			TextureUnlock.MarkAsChanged();
		}


	}

	//Updates the view when states changes to Quest, Task, Quest Completed
	public void StateChanged (object sender, PropertyChangedEventArgs e)
	{
		// Each panel is active exactly when its page predicate is true.
		QuestPanel.gameObject.SetActive (ViewModel.IsQuestPage ());
		TaskPanel.gameObject.SetActive (ViewModel.IsTaskPage ());
		QuestCompletedPanel.gameObject.SetActive (ViewModel.IsQuestCompletedPage());

		if (ViewModel.IsTaskPage ()) {

			// OnGameTicks is also called once right away so the countdown label is filled before
			// the first game tick.
			if(ViewModel._SelectedQuest != null && (ViewModel._SelectedQuest.QuestInfo.IsTimeLimitQuest || ViewModel._SelectedQuest.QuestInfo.IsDurationQuest || ViewModel._SelectedQuest.QuestInfo.IsQuestEvent)) {
				GameController.Instance.AddGameTickAction ("TaskPanelViewTimer", OnGameTicks);
				OnGameTicks (GameTime.Time);
			}

			//enable/disable the timer container
			TimerContainer.SetActive (ViewModel._SelectedQuest != null && (ViewModel._SelectedQuest.QuestInfo.IsTimeLimitQuest || ViewModel._SelectedQuest.QuestInfo.IsDurationQuest || ViewModel._SelectedQuest.QuestInfo.IsQuestEvent));

			LabelQuestTitle.text = ViewModel.QuestTitle;
			LabelQuestDetail.text = ViewModel.QuestDetail;	
			LabelQuestRewardCoins.text = ViewModel.RewardCoins;	
			LabelQuestRewardGems.text = ViewModel.RewardGems;	
			LabelQuestRewardTickets.text = ViewModel.RewardTickets;	
			LabelQuestRewardExp.text = ViewModel.RewardExp;	
			LabelQuestTag.text = ViewModel.QuestTag;
			
			// Int32.Parse throws if a reward string is null or not numeric. A value of 0 or less
			// hides the label's parent row, so "0" coins removes the coins row.
			if(Int32.Parse(ViewModel.RewardCoins) <= 0) {
				LabelQuestRewardCoins.transform.parent.gameObject.SetActive(false);
			} else {
				LabelQuestRewardCoins.transform.parent.gameObject.SetActive(true);
			}

			if(Int32.Parse(ViewModel.RewardExp) <= 0) {
				LabelQuestRewardExp.transform.parent.gameObject.SetActive(false);
			} else {
				LabelQuestRewardExp.transform.parent.gameObject.SetActive(true);
			}

			if(Int32.Parse(ViewModel.RewardGems) <= 0) {
				LabelQuestRewardGems.transform.parent.gameObject.SetActive(false);
			} else {
				LabelQuestRewardGems.transform.parent.gameObject.SetActive(true);
			}

			if(Int32.Parse(ViewModel.RewardTickets) <= 0) {
				LabelQuestRewardTickets.transform.parent.gameObject.SetActive(false);
			} else {
				LabelQuestRewardTickets.transform.parent.gameObject.SetActive(true);
			}

			// Asks the grid to lay itself out again after reward rows were shown or hidden.
			Grid.repositionNow = true;
		}
	}

	//Callback 
	private void onInitializeItem(GameObject go, int wrapIndex, int realIndex) {
		// Skips the call when no view model is attached.
		if(ViewModel != null) {
			ViewModel.OnInitQuestCompletedItem(wrapIndex, realIndex);
		}
	}

	private void SetQuestCompletedListLength() {
		// The wrap content is resorted before its maxIndex changes.
		QuestCompletedWrapContent.SortBasedOnScrollMovement();

		QuestCompletedWrapContent.maxIndex = ViewModel.QuestCompletedLength;
	}

	//gets called every game tick
	public void OnGameTicks (float gameTime)
	{
		// Remaining time = EndTime − (StartGameTimeInUTC + gameTime +
		// TotalPausedGameTimeWithinSession). For example, if the start plus the added seconds is
		// 10:00:00 and EndTime is 10:03:07, 3m7s remain.
		TimeSpan remainingEndTime = ViewModel._SelectedQuest.UserQuest.EndTime.Subtract(GameController.Instance.StartGameTimeInUTC.AddSeconds(gameTime).AddSeconds(GameTime.TotalPausedGameTimeWithinSession));
		
		if(remainingEndTime.TotalSeconds > 0) {
			if(!TimeImageContainer.activeSelf)
				TimeImageContainer.SetActive(true);

			// Zero units are skipped, and seconds show only when there are no whole days. 1d 2h 0m
			// 5s reads "1d2h", and 0d 0h 3m 7s reads "3m7s". A remainder under one second gives an
			// empty string.
			TimeCounterText.text = (remainingEndTime.Days > 0 ? string.Format("{0}d", remainingEndTime.Days) : string.Empty)
				+ (remainingEndTime.Hours > 0 ? string.Format("{0}h", remainingEndTime.Hours) : string.Empty)
					+ (remainingEndTime.Minutes > 0 ? string.Format("{0}m", remainingEndTime.Minutes) : string.Empty)
					+ (remainingEndTime.Days == 0 && remainingEndTime.Seconds > 0 ? string.Format("{0}s", remainingEndTime.Seconds) : string.Empty)
					;
		} else {
			if(TimeImageContainer.activeSelf)
				TimeImageContainer.SetActive(false);

			// At or past EndTime the icon is hidden and the text is fixed.
			TimeCounterText.text = "Expiring soon!";
		}


	}

	public override void ViewWillDisappear(bool animated)
	{
		// Stops the countdown using the same key it was registered under.
		GameController.Instance.RemoveGameTickAction ("TaskPanelViewTimer");
		
		base.ViewWillDisappear(animated);
	}

	protected override void Dispose (bool disposing)
	{
		GameController.Instance.IsQuestPanelViewShowing = false;
		base.Dispose (disposing);
	}


	public void UpdateContent(object sender, PropertyChangedEventArgs e) {
		// Only names containing "Occasions" recolour IconBg, with the colour taken from
		// GameController for that name. Other names keep the current colour.
		if (ViewModel.UnlockTextureName != null && ViewModel.UnlockTextureName.Contains("Occasions")) {
			IconBg.color = GameController.Instance.GetOccasionBgColor (ViewModel.UnlockTextureName);			
		}
	}

	public void UpdateQuestList(object sender, PropertyChangedEventArgs e) {
		
		// Each change of ThisCityOnlyOn runs ToggleCityQuestCommand and then resets the quest
		// scroll view to its start position.
		ViewModel.ToggleCityQuestCommand.Execute(null);
		QuestScrollView.ResetPosition ();
	}

	/// <summary>
	/// Does the same as the QuestCompletedLength subscription handler.
	/// </summary>
	void lbu (object s, PropertyChangedEventArgs e)
	{
		SetQuestCompletedListLength ();
	}
}
