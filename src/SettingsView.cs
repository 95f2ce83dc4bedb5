/*
 * Drives the settings screen by wiring its buttons, toggles, labels, panels and style-group
 * collection to a SettingsViewModel through one MvvmCross binding set built in ViewDidLoad. Three
 * panels show or hide as the view model's ShowMain, ShowAdvanced and ShowGroups flags change. Two
 * stock-notification toggles are made mutually exclusive by handlers that write to the view
 * model's notification controller and to both widgets. Every frame, Update places the advanced
 * panel at one of three heights, based on which of the restore and reset buttons are active.
 */
using Cirrious.MvvmCross.Unity.Views;
using UIKit;
using UnityEngine;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Binding.BindingContext;

/// <summary>
/// ViewDidLoad dereferences these public fields without null checks, so each must be assigned
/// before it runs.
/// </summary>
[MvxUnityView("Views/UI/NewSettingsView")]
public class SettingsView : BaseNetworkViewController<SettingsViewModel>, IMvxModalUnityView
{
	public SettingsView () {}

	public UIButton StyleGroupsButton, FacebookLoginButton, FAQButton, BackupHintsButton, EmailUsButton, CloseButton,
					AdvancedButton, RestoreButton, ExitButton,FacebookInfoButton, ResetButton, BoutiqueSnapshotButton, GooglePlayButton, FixTravelButton;
		
	public UIToggle MusicToggle, SoundToggle;
	public UILabel VersionNumberLabel, RestoreLabel, LastBackUpTimeLabel, FacebookConnectLabel;
	public UIButton SettingsTitleButton;
	public UIPanel MainPanel, AdvancedPanel, StyleGroupsPanel;
	public UIButton AdvancedBackButton, StyleGroupsBackButton;

	public UIToggle ConfirmGemToggle, ConfirmCoinToggle, EnableVideoAd, ConfirmGemSlotPurchaseToggle,
					ConfirmQuickSellToggle, ConfirmGemLookPurchaseToggle, ConfirmOrderUnlockToggle,
					ConfirmExpandToggle, NoFurnitureToSellNotificationToggle, RemoveFurnitureWithStockToggle;

	public AnimatedToggle MysteryBoxNoticationToggle, FirstStockNoticationToggle,
		AllStockNoticationToggle, ChallengeResultNoticationToggle,ChallengeStartNoticationToggle;

	public UITable AdvTable;
	public GameObject VideoAdToggleButton;
	public UICollectionView StyleGroupCollectionView;
	public UIGrid SettingGrid;

	protected override void ViewDidLoad ()
	{
		base.ViewDidLoad ();
		// Bind calls only collect bindings on this set; none takes effect until Apply runs after
		// the last of them.
		var bindingSet = this.CreateBindingSet<SettingsView, SettingsViewModel> ();


		//Main Panel
		bindingSet.Bind (FacebookLoginButton).To (vm => vm.FacebookLoginCommand);
		bindingSet.Bind (FAQButton).To (vm => vm.FAQCommand);
		bindingSet.Bind (EmailUsButton).To (vm => vm.EmailCommand);
	    bindingSet.Bind(CloseButton).To(vm => vm.CloseCommand);
		
		// Advanced Panel
	    bindingSet.Bind(SettingsTitleButton).To(vm => vm.SettingsTitleButtonCommand);
	    bindingSet.Bind(FacebookInfoButton).To(vm => vm.FacebookLoginInfoCommand);
	    bindingSet.Bind(GooglePlayButton).To (vm => vm.ShowGoogleCommand);
        bindingSet.Bind(BackupHintsButton).To(vm => vm.BackupHintsCommand);

	    bindingSet.Bind(AdvancedButton).To(vm => vm.AdvancedButtonCommand);
        bindingSet.Bind(StyleGroupsButton).To(vm => vm.StyleGroupsButtonCommand);

		//Style Groups Panel
		bindingSet.Bind(BoutiqueSnapshotButton).To(vm => vm.OpenTakeBoutiqueSnapshotPanelCommand);

        bindingSet.Bind(ExitButton).To(vm => vm.ExitCommand);
	    bindingSet.Bind(MusicToggle).To(vm => vm.MusicOn);
	    bindingSet.Bind(SoundToggle).To(vm => vm.SoundOn);

       
	    bindingSet.Bind (VersionNumberLabel).To (vm => vm.VersionNumber);
		bindingSet.Bind (LastBackUpTimeLabel).To (vm => vm.LastBackUpTime);
        bindingSet.Bind(FacebookConnectLabel).To(vm => vm.FacebookConnect);

	    //Panel
		bindingSet.Bind (MainPanel.gameObject).For("active").To (vm => vm.ShowMain);
		bindingSet.Bind (AdvancedPanel.gameObject).For("active").To (vm => vm.ShowAdvanced);
		bindingSet.Bind (StyleGroupsPanel.gameObject).For("active").To (vm => vm.ShowGroups);
		// Both back buttons share one command, so either returns to the main panel.
		bindingSet.Bind(AdvancedBackButton).To(vm => vm.BackButtonToMainPanelCommand);
		bindingSet.Bind(StyleGroupsBackButton).To(vm => vm.BackButtonToMainPanelCommand);

		//Confirm Purchases Toggles
		bindingSet.Bind (ConfirmGemToggle).To (vm => vm.ConfirmGemPurchase);
		bindingSet.Bind (ConfirmCoinToggle).To (vm => vm.ConfirmCoinPurchase);
		bindingSet.Bind (EnableVideoAd).To (vm => vm.EnableVideoAd);
		bindingSet.Bind (ConfirmGemSlotPurchaseToggle).To (vm => vm.ConfirmGemSlotPurchase);
		bindingSet.Bind (ConfirmQuickSellToggle).To (vm => vm.ConfirmQuickSell);
		bindingSet.Bind (ConfirmGemLookPurchaseToggle).To (vm => vm.ConfirmGemLookPurchases);
		bindingSet.Bind (ConfirmOrderUnlockToggle).To (vm => vm.ConfirmOrderUnlock);
		bindingSet.Bind (ConfirmExpandToggle).To (vm => vm.ConfirmExpandToggle);

		// Stock Notifications
		bindingSet.Bind (NoFurnitureToSellNotificationToggle).To (vm => vm.NoFurnitureToSellNotification);
		bindingSet.Bind (RemoveFurnitureWithStockToggle).To (vm => vm.RemoveFurnitureWithStock);

		//BackGround Notification Toggle
		bindingSet.Bind(MysteryBoxNoticationToggle.Toggle).To(vm => vm.NotificationController.IsScheduleMysteryBoxNotication);
		bindingSet.Bind(FirstStockNoticationToggle.Toggle).To(vm => vm.NotificationController.IsScheduleFirstStockNotification);
		bindingSet.Bind(AllStockNoticationToggle.Toggle).To(vm => vm.NotificationController.IsScheduleAllStockNotification);
		bindingSet.Bind(ChallengeResultNoticationToggle.Toggle).To(vm => vm.NotificationController.IsScheduleChallengeResultNotification);
		bindingSet.Bind(ChallengeStartNoticationToggle.Toggle).To(vm => vm.NotificationController.IsScheduleChallengeStartNotification);

		// Turning first-stock on clears all-stock in three places: the controller property, the
		// inner toggle's value and the wrapper's Value, so model, widget and wrapper agree.
		// Turning it off leaves all-stock unchanged.
		FirstStockNoticationToggle.OnChange = ()=>
		{
			if (FirstStockNoticationToggle.Value) 
			{
				ViewModel.NotificationController.IsScheduleAllStockNotification = false;
				AllStockNoticationToggle.Toggle.value = false;
				AllStockNoticationToggle.Value = false;
			}
		};


		// Mirror of the handler above: turning all-stock on clears first-stock everywhere, so at
		// most one of the two can be on after either handler runs.
		AllStockNoticationToggle.OnChange = ()=>
		{
			if (AllStockNoticationToggle.Value)
			{
				ViewModel.NotificationController.IsScheduleFirstStockNotification = false;
				FirstStockNoticationToggle.Toggle.value = false;
				FirstStockNoticationToggle.Value = false;
			}
		};

		//Restore Button
		bindingSet.Bind(RestoreButton).To(vm => vm.RestoreButtonCommand);
		// This bound visibility is what Update later reads through activeSelf to choose the
		// advanced panel's height.
		bindingSet.Bind(RestoreButton.gameObject).For ("active").To (vm => vm.ShowRestoreButton);
		bindingSet.Bind(FixTravelButton).To(vm => vm.ReDownloadButtonCommand);
		bindingSet.Bind (RestoreLabel).To (vm => vm.RestoreText);
		//Reset Button
		bindingSet.Bind(ResetButton).To(vm => vm.ResetButtonCommand);
		bindingSet.Bind (ResetButton.gameObject).For ("active").To (vm => vm.ShowResetButton);

	    bindingSet.Bind(VideoAdToggleButton).For("active").To(vm => vm.ShowVideoAdButton);
        
		//CollectionView
		var source = new MvxCollectionViewSource(StyleGroupCollectionView);
		StyleGroupCollectionView.Source = source;
		bindingSet.Bind(source).To(vm => vm.StyleGroupList);
		bindingSet.Apply ();
        
		// Runs after Apply and has no binding, so this button is shown whatever the view model
		// holds.
		GooglePlayButton.gameObject.SetActive (true);

		// Asks the grid to lay out its children again once the bound widgets have been set.
		SettingGrid.repositionNow = true;
	}

	/// <summary>
	/// Starts at 0, meaning no layout has been applied yet; afterwards it holds 1, 2 or 3 for the
	/// last height set, so the panel is moved only when that changes.
	/// </summary>
	private int index;
	void Update()
	{

		if (RestoreButton.gameObject != null && ResetButton.gameObject != null)
		{
			// Worked case: with restore active, reset hidden and index 0, this branch fails on
			// reset, the next sets y to 152 and index to 2, and later frames skip all three
			// branches. Reset active with restore hidden matches no branch and leaves the panel
			// where it was.
			if (index != 1 && RestoreButton.gameObject.activeSelf && ResetButton.gameObject.activeSelf)
			{
				AdvancedPanel.transform.localPosition = new Vector3(0f, 123f, 0f);
				index = 1;
			}
			else if (index != 2 && RestoreButton.gameObject.activeSelf && !ResetButton.gameObject.activeSelf)
			{
				AdvancedPanel.transform.localPosition = new Vector3(0f, 152f, 0f);
				index = 2;
			}
			else if (index != 3 && !RestoreButton.gameObject.activeSelf && !ResetButton.gameObject.activeSelf )
			{
				AdvancedPanel.transform.localPosition = new Vector3(0f, 67f, 0f);
				index = 3;
			}
		}
	}


}
