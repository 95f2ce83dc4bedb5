/*
 * Drives the VIP panel: it binds ViewModel data to sliders, labels, textures and two collection
 * views, and it routes button taps to store and close commands. After binding, a weak subscription
 * reruns OnSelectVIPLevelConfig on each change of the selected level. It is also called once
 * directly, so the labels match the first selection. A default background is loaded from Resources
 * on load and unloaded on destroy.
 */
using EvdaFen.MvvmCross.Views;
using UnityEngine;
using Cirrious.MvvmCross.Unity.Views;
using EvdaFen.MvvmCross.ViewModels;
using UIKit;
using System.ComponentModel;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;

[MvxUnityView ("Views/UI/NewVIPPanelView")]
public class VIPPanelView : BaseCollectionViewController<VIPPanelViewModel>, IMvxModalUnityView {

	public UISlider VIPLevelProgress;

	public UIButton BuyPackageButton;
	public UIButton BuyPackageButton2;
	public UIButton CloseButton;
	public UILabel CurrentVipLevelLabel;
	public UILabel CurrentVipPoint;
	public UILabel RequireVIPPoint;
	public UILabel vipLogoLabel;
	public UILabel YourBonusLabel;
	public UILabel requiredPointsToLevelLabel;
	public AnimatedVIPPointsContainer VIPContainer;
	public GameObject vipLayout;
	public GameObject vip0Layout;
	public GameObject requiredPointsContainer;
	public UITexture DefaultBGTexture;
	public UITexture BGTexture;
	public UILabel DefaultDescription;
	public ToggleManager LevelToggleManager;
	public UIKit.UICollectionView VIPLevelList;
	public UIKit.UICollectionView VIPBonusList;

	public UIScrollView VIPLevelScrollView;
	public UICenterOnChild VIPLevelScrollViewCenterController;
	public GameObject Empty;
	public UIScrollView VipLevelScrollView;

	private static VIPPanelView _Instance;
	public static VIPPanelView Instance{ get {return _Instance;}}

	protected override void ViewDidLoad()
	{
		base.ViewDidLoad();
		// The static accessor holds the most recently loaded panel instance.
		_Instance = this;
		var set = this.CreateBindingSet<VIPPanelView, VIPPanelViewModel>();

		// VipLevelList
		MvxCollectionViewSource VIPLevelListSource = new MvxCollectionViewSource(VIPLevelList);
		VIPLevelList.Source = VIPLevelListSource;
		// The collection source turns each item of the ViewModel list into a cell of the list it
		// wraps.
		set.Bind(VIPLevelListSource).To (vm => vm.VIPLevelList);

		// VipBonusList
		MvxCollectionViewSource VIPBonusListSource = new MvxCollectionViewSource(VIPBonusList);
		VIPBonusList.Source = VIPBonusListSource;
		set.Bind (VIPBonusListSource).To (vm => vm.VIPBonusList);

		set.Bind(BuyPackageButton).To (vm => vm.GoToStoreCommand);
		set.Bind (BuyPackageButton2).To (vm => vm.GoToStoreCommand);
		set.Bind (CloseButton).To(vm => vm.CloseCommand);
		set.Bind (CurrentVipLevelLabel).To (vm => vm.CurrentVIPLevelConfig.VipLevel).WithConversion (Converters.StringFormat, "VIP {0}");
		set.Bind (CurrentVipLevelLabel.gameObject).For("active").To (vm => vm.CurrentVIPLevelConfig.VipLevel).WithConversion (Converters.GreaterThan, 0);//为1展示

		set.Bind(CurrentVipPoint).To(vm => vm.UserDataService.UserData.UserVIP_Pt);
		set.Bind(RequireVIPPoint).To(vm => vm.RequiredPoint);

		set.Bind(vipLogoLabel).To(vm => vm.VipLogoLevel);
		// The required-points container shows only while the level is locked.
		set.Bind(requiredPointsContainer.gameObject).For("active").To(vm => vm.Islocked);

		// The bonus label shows only while the level is unlocked.
		set.Bind(YourBonusLabel.gameObject).For("active").To(vm => vm.Islocked).WithConversion(Converters.Not, null);
		set.Bind(BGTexture).To (vm => vm.VIPLevelTexturePath);

		set.Apply();

		// The subscription is registered as a disposable, so it is released together with the
		// view.
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SelectedVIPLevelConfig, OnSelectVIPLevelConfig));

		// This is a one-time assignment, not a binding, so later changes to VipPtBarProgress don't
		// move the slider.
		VIPLevelProgress.value = ViewModel.VipPtBarProgress;
		OnSelectVIPLevelConfig ();

		DefaultBGTexture.mainTexture = Resources.Load<Texture2D>("VIP0");
	}

	private void OnSelectVIPLevelConfig(object sender = null, PropertyChangedEventArgs e = null)
	{
		// Unity's overloaded equality reports destroyed objects as null, so callbacks arriving
		// after destruction stop here.
		if (this == null || gameObject == null)
		{
			return;
		}
		// Maps the selected level to a config index: level 3 gives index 2, and level 0 or below
		// gives index 0.
		int level = ViewModel.SelectedVIPLevelConfig.VipLevel <= 0 ? 0 : ViewModel.SelectedVIPLevelConfig.VipLevel - 1;
		requiredPointsToLevelLabel.text = GameController.Instance.UserDataService.GetVIPLevelConfig(level).RequirePoints.ToString();
		vipLogoLabel.text = ViewModel.SelectedVIPLevelConfig.DisplayName;
		// Flags both grids to re-lay out their cells after the selection changes.
		VIPLevelList.Grid.repositionNow = true;
		VIPBonusList.Grid.repositionNow = true;

		// CanJump is one-shot: only the first selection after it is set scrolls the list to that
		// level.
		if (ViewModel.CanJump)
		{
			ViewModel.jumpToLevel (level);
			ViewModel.CanJump = false;
		}
	}

	protected override void OnDestroy()
	{
		// Releases the texture loaded in ViewDidLoad before the base teardown runs.
		Resources.UnloadAsset (DefaultBGTexture.mainTexture);
		base.OnDestroy();
	}
}
