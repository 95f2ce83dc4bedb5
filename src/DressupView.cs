#if UNITY_EDITOR
using System.Diagnostics;
using Debug = UnityEngine.Debug;
#endif
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using UIKit;
using UnityEngine;
using SellaZo.Services;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.Unity.Views;
using EvdaFen.Threading;
using UnityExtensions;

[MvxUnityView("Views/UI/DressupView")]
public class DressupView : BaseViewController<DressupViewModel>
{
	public UILabel CharacterNameLabel;
	public UILabel ContestNameLabel;

	public UIWidget GridWidget;
	public UIGrid TabGrid; // 标签容器
	public TabButton FashionTab; // 服装标签
	public TabButton DailySpecialTab; // 每日精选标签
	public TabButton BeautyTab; // 妆容标签
	public TabButton BrandTab; // 品牌标签
	public TabButton WornTab; // 佩戴标签
	public TabButton ContestTab; // 比赛标签
	public TabButton VipShopTab;// 会员店铺标签
	public UISprite Imageline; // 分割线
	public UIKit.UICollectionView CategoryCollectionView; // 装扮类别列表
	public UIKit.UICollectionView BrandCollectionView; // 时尚类型列表
	public UIKit.UICollectionView ProductCollectionView; // 产品列表
	public UIWrapGridContent WrapContent;
	
	// 排序
	public SortButton[] SortButtons;
	public UIButton FilterButton;
	public UISprite FilteredDot;
	
	[Header("Daily Special")]
	public UIKit.UICollectionView TodaySpecialCollectionView; // 每日特餐 列表
	public UIKit.UICollectionView OnSaleCollectionView; // DailySpecial 列表
	public GameObject NormalDisplayContainer; // 常规模式下显示的内容
	public GameObject SpecialDisplayContainer; // DailySpecial 模式下显示的内容
	public GameObject TodaySpecialContainer; // 每日特餐
	public GameObject OnSaleContainer; // DailySpecial
	public UITable DailySpecialCollectionGrid; //每日精选容易
	public UITexture DailySpecialBGTexture;
	public UITexture OnSaleBGTexture;
	public UIScrollView DailyScrollView; // DailySpecial 标签的滑动容器

	public UIPanel ClaimPopupPanel;

	// 视频和 DailySpecial 物品解锁窗口
	public UIButton UnlockWithVideoButton; // 视频解锁
	public UIButton UnlockWithGemButton; // 钻石解锁
	public UIButton CloseVideoAdsItemPopupButton; // 关闭窗口
	public UILabel GemLabel;
	
	public UIButton BackButton;
	public UISprite backSprite;
    public UIButton BtnSavingPanel;
	public UISprite saveSprite;
	public UIToggle ToggleTransparentBackground;
	public UIWidgetContainer TransparentBackgroundContainer;
	public UIButton BtnShare;
    public UIButton BtnContestSnapShot;
    public UIButton BtnShareOutfit;
    public UIButton BtnZoom;
	public UILabel LabelContestSubmitCost;
    public UIButton BtnWorn;
	public UIButton BtnPreviousWorn;
	public UIGrid LeftTopGrid;
	public UIGrid ShareOutfitGrid;
    public UIPanel PreviewPanel;
    public UITexture TexturePreview;
    public UIButton BtnSave;
    public UIButton BtnContestSubmit;
    public UIButton BtnContestCancel;
	public UIWidget Collider;
	public AskForAdviceView AskForAdviceView;
	public ContestIndicatorView ContestIndicatorView;
	public UITexture ContestIconTexture;

    public UIPanel SubmitYesNoPanel;
    public UIButton BtnSubmitYes;
    public UIButton BtnSubmitNo;
    public UILabel LabelSubmitMessage;

    public DressupBgView DressupBgView;
    private DressupBgView _dressupBgViewInstance;
    public UIPanel SnapshotPanel;
    public UITexture TextureSnapshotBg;
    public UILabel LabelNoExtraAssetsWorn;

    public UIPanel SnapshotLoadingPanel;
    public UIButton BtnCheatFakeUserSubmit;
    public UIButton LightModeButton;
    public UILabel LightModeLabel;
    public UILabel LabelGem;
    public UILabel LabelCoin;
    public UISprite ImageLoadingIcon;
    public UISprite ImageCoinGemBg;
    public GameObject TopBar;

    // Camera rotate, zoom & pan
    const string DialogLayer="Dialog";
    const string Default="Default";
    private FurnitureView _displayedFurnitureView;
    private Transform _originalParent;
    private Vector3 _originalPosition;
    private Vector3 _originalRotation;
    private Vector3 _originalScale;

    protected bool _isDown = false;
    protected float _drag = 0f;
    private float _dialogCameraCorrectDepth = 2;

    // Items locked popup
    public UIPanel ItemLockedPopupPanel;
    public UILabel LockedItemName;
    public UILabel LockedItemPrice;
    public UISprite LockedItemPriceIcon;
    public UIButton LockedItemConfirmButton;
    public UIButton LockedItemCancelButton;
	public UITexture LockedItemThumbnail;

    public UIDragDetector DragDetector;
	public UIButton RemoveAllButton;
	public UIPanel SubCategoryScrollPanel;
    public UnityEngine.GameObject CountdownTimePanelGroup;
    public UISprite CountdownTimePanel;
    public UISprite LeftArrow;
    public UISprite RightArrow;
    public UILabel RemainingTimeLabel;
    public UIPanel SubcategoryPanel;
	
	[Header("Quest")]
	public UILabel ContestFullFillForQuestLabel;
	public UIButton CloseCountdownPanelButton;
	public UIButton RefreshDressupButton;
	public UIScrollView SubCategoryScrollView;
	public UIScrollView ScrollView;
	public UIGrid Grid;
	protected override void ViewDidLoad ()
	{
		base.ViewDidLoad ();
        if(ViewModel==null){
            return;
        }
        this.TransitioningDelegate = null;
        var worldOverlayCamera = GameObject.FindGameObjectWithTag("WorldOverlayCamera").GetComponent<Camera>();
        var bgPrefeb = Resources.Load("Views/WorldOverlay/DressupBgView") as GameObject;
        var bgView = Instantiate(bgPrefeb) as GameObject;
        bgView.transform.parent = worldOverlayCamera.transform;
        bgView.transform.localPosition = Vector3.one;
        bgView.transform.localRotation = Quaternion.identity;
        bgView.transform.localScale = Vector3.one;
        _dressupBgViewInstance = bgView.GetComponent<DressupBgView>();
		
        var appearFanceSet = this.CreateBindingSet<DressupView, DressupViewModel>();

		appearFanceSet.Bind(BtnShareOutfit).To(vm => vm.ShareOutfitCommand);
		appearFanceSet.Bind(FilterButton).To(vm => vm.FilterButtonCommand);
		appearFanceSet.Bind(FilterButton.gameObject).For("active").To(vm => vm.ShowFilter);
		appearFanceSet.Bind(FilteredDot.gameObject).For("active").To(vm => vm.FilterEnabled);
		appearFanceSet.Bind(RemoveAllButton).To(vm => vm.RemoveAllButtonCommand);
		appearFanceSet.Bind(RemoveAllButton.gameObject).For("active").To(vm => vm.ShowRemoveAll);
		appearFanceSet.Bind(CharacterNameLabel.gameObject).For("active").To(vm => vm.IsContest).WithConversion(Converters.Not);
		appearFanceSet.Bind(CharacterNameLabel).To(vm => vm.TitleBarText);
		
		appearFanceSet.Bind(BtnWorn).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Worn);
		appearFanceSet.Bind(BtnPreviousWorn).To (vm => vm.PreviousWornCommand);
		appearFanceSet.Bind(FashionTab.Button).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Fashion);
        appearFanceSet.Bind(DailySpecialTab.Button).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.DailySpecial);
        appearFanceSet.Bind(BrandTab.Button).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Brand);
        appearFanceSet.Bind(WornTab.Button).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Worn);
		appearFanceSet.Bind(ContestTab.Button).To (vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Contest);
		appearFanceSet.Bind(VipShopTab.Button).To (vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.VipShop);
		appearFanceSet.Bind(BeautyTab.Button).To(vm => vm.OnTabSelectedCommand).CommandParameter(DressupViewModel.DressupTabEnum.Look);
		appearFanceSet.Bind(Imageline.gameObject).For("active").To(vm => vm.ShowSeparateLine);

		appearFanceSet.Bind(CategoryCollectionView.gameObject).For("active").To(vm => vm.DressupTabType).WithConversion(
            Converters.EqualTo, DressupViewModel.DressupTabTypeEnum.Category);
		appearFanceSet.Bind(BrandCollectionView.gameObject).For("active").To(vm => vm.DressupTabType).WithConversion(
            Converters.EqualTo, DressupViewModel.DressupTabTypeEnum.Brand);

		appearFanceSet.Bind (BackButton).To(vm => vm.DoneCommand);
		
		//bind category
		var categoryGridProvider = new DynamicWidthCollectionViewSource(this.CategoryCollectionView, 90, 0);
		CategoryCollectionView.Source = categoryGridProvider;
		appearFanceSet.Bind(categoryGridProvider).To(vm => vm.CategoryList);
		
		var brandGridProvider = new DynamicWidthCollectionViewSource (this.BrandCollectionView, 70, 4);
		BrandCollectionView.Source = brandGridProvider;
		appearFanceSet.Bind(brandGridProvider).To (vm => vm.BrandList);
		
		//bind content
		var dressupObjectList = new MvxCollectionViewSource(this.ProductCollectionView);
		ProductCollectionView.Source = dressupObjectList;
		appearFanceSet.Bind(dressupObjectList).To(vm => vm.DressupObjectList);

		var todaySpecialDressupObjectList = new MvxCollectionViewSource(this.TodaySpecialCollectionView);
		TodaySpecialCollectionView.Source = todaySpecialDressupObjectList;
		appearFanceSet.Bind(todaySpecialDressupObjectList).To(vm => vm.TodaySpecialDressupObjectList);

		var onSaleDressupObjectList = new MvxCollectionViewSource(this.OnSaleCollectionView);
		OnSaleCollectionView.Source = onSaleDressupObjectList;
		appearFanceSet.Bind(onSaleDressupObjectList).To (vm => vm.OnSaleDressupObjectList);

		appearFanceSet.Bind (LabelNoExtraAssetsWorn.gameObject).For ("active").To (vm => vm.ShowNoExtraAssetWornLabel);
		appearFanceSet.Bind (LabelNoExtraAssetsWorn).To (vm => vm.NoItemsOnScreenText);

        appearFanceSet.Bind(_dressupBgViewInstance.DailyRoomBg.gameObject).For("active").To(vm => vm.ShowDailyDressupBg);
		appearFanceSet.Bind(_dressupBgViewInstance.DressingRoomBg).To(vm => vm.DressupBg);
		appearFanceSet.Bind(_dressupBgViewInstance.DressingRoomBg.gameObject).For("active").To(vm => vm.DressupBg).WithConversion(Converters.NotEqualTo, string.Empty);
        appearFanceSet.Bind(_dressupBgViewInstance.VipShopDressupBg.gameObject).For("active").To(vm => vm.ShowVipShopDressupBg);
        appearFanceSet.Bind(_dressupBgViewInstance.TextureContestBg).To(vm => vm.ContestBgTexture);
        appearFanceSet.Bind(_dressupBgViewInstance.TextureContestBg.gameObject).For("active").To(vm => vm.ContestBgTexture.Length).WithConversion(Converters.GreaterThan, 0);
        appearFanceSet.Bind(_dressupBgViewInstance.WhiteBg.gameObject).For("active").To(vm => vm.ShowWhiteDressupBg);

        //for snapshot bg
        appearFanceSet.Bind(SnapshotPanel.gameObject).For("active").To(vm => vm.SnapshotBgTexture).WithConversion(Converters.NotNull);
        appearFanceSet.Bind(TextureSnapshotBg).To(vm => vm.SnapshotBgTexture);

        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SnapshotBgTexture, OnSnapshotBgTextureChanged));

        appearFanceSet.Bind(BtnCheatFakeUserSubmit).To(vm => vm.ContestCheatSubmitCommand);

        appearFanceSet.Bind(LightModeButton.gameObject).To(vm => vm.UserDataService.UserData.IsCheating);
        appearFanceSet.Bind(LightModeButton).To(vm => vm.ChangeLightModeCommand);
        appearFanceSet.Bind(LightModeLabel).To(vm => vm.LightMode).WithConversion(Converters.StringFormat, "LightMode {0}");
        appearFanceSet.Bind(LabelCoin).To(vm => vm.UserDataService.UserData.UserCoin);
        appearFanceSet.Bind(LabelGem).To(vm => vm.UserDataService.UserData.UserGem);
        appearFanceSet.Bind(BtnContestSnapShot.gameObject).For("active").To(vm => vm.DressupMode).WithConversion(Converters.EqualTo, DressupViewModel.DressupModeEnum.Contest);
		appearFanceSet.Bind(LabelContestSubmitCost).To(vm => vm.ContestSubmissionCost);
        appearFanceSet.Bind(BtnContestSnapShot).To(vm => vm.ContestSnapshotCommand);
        appearFanceSet.Bind(ToggleTransparentBackground).To(vm => vm.DownloadAsTransparent);
        appearFanceSet.Bind(BtnSavingPanel).To(vm => vm.DownloadPanelCommand);
        appearFanceSet.Bind(BtnSavingPanel.gameObject).For("active").To(vm => vm.ShowDownloadPanel);

        appearFanceSet.Bind(BtnSave.gameObject).For("active").To(vm => vm.IsSnapshotDownload);
        appearFanceSet.Bind(BtnSave).To(vm => vm.SaveImageCommand);

        appearFanceSet.Bind(TransparentBackgroundContainer.gameObject).For("active").To(vm => vm.TransparentBackgroundVisible);
        appearFanceSet.Bind(BtnContestSubmit.gameObject).For("active").To(vm => vm.IsSnapshotDownload).WithConversion(Converters.Not);
        appearFanceSet.Bind(BtnContestSubmit).To(vm => vm.ContestSubmitCommand);
        appearFanceSet.Bind(BtnContestCancel).To (vm => vm.CancelSubmitPanelCommand);
        appearFanceSet.Bind(SubmitYesNoPanel.gameObject).For("active").To(vm => vm.ShowSubmitYesNoPanel);
        appearFanceSet.Bind(LabelSubmitMessage).To(vm => vm.ContestSubmitMessage);

        appearFanceSet.Bind(ImageCoinGemBg.gameObject).For("active").To(vm => vm.DressupMode).WithConversion(Converters.EqualTo, DressupViewModel.DressupModeEnum.Contest);

        // for Item Unlock popup.
        appearFanceSet.Bind(LockedItemThumbnail).To(vm => vm.LockedItemThumbnail);
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowItemLockedPopup, OnUnlockItemPopupChanged));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.LockedItemDressupObject,OnUnlockItemDressupObjectChanged));
		
		appearFanceSet.Bind(LockedItemCancelButton).To(vm => vm.CloseItemLockedPopupCommand);
        appearFanceSet.Bind(LockedItemConfirmButton).To(vm => vm.UnlockOrDesignCommand);

        EventDelegate.Add(BtnZoom.onClick, OnZoomButtonPressed);

		// Initiate Camera Setup.
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.PanLevel,OnPanChanged));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.CanContestSnapshot,OnCanContestSnapshotChanged));
        AddDisposable(ViewModel.UserDataService.WeakSubscribe(()=>ViewModel.UserDataService.DressupFilterParm, OnDressupFiliterParmChanged));
        DragDetector.OnDragLeft += OnDragLeftWithDeltaX;
        DragDetector.OnDragRight += OnDragRightWithDeltaX;
        DragDetector.OnDragUp += OnDragUp;
        DragDetector.OnDragDown += OnDragDown;
        DragDetector.OnDraging += OnDraging;
        DragDetector.OnPressDown += OnPressDown;

        appearFanceSet.Bind(BtnZoom.gameObject).For("active").To(vm => vm.ShowZoomButton);

        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.DressupMode, (s,e)=>this.OnDressupModeChanged()));

        appearFanceSet.Bind(BtnShare).To(vm => vm.ShareSnapshotCommand);
		
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ZoomLevel,OnZoomChanged));
		appearFanceSet.Bind(ContestIndicatorView).For(v => v.DataContext).To(vm => vm.ContestIndicatorViewModel);
		appearFanceSet.Bind(ContestIconTexture).To(vm => vm.ContestIcon);
		
		appearFanceSet.Bind(RemainingTimeLabel).To(vm => vm.RemainingTimeText);
        appearFanceSet.Bind(CountdownTimePanelGroup).For("active").To(vm => vm.ShowCountdownPanel);
        appearFanceSet.Bind(CloseCountdownPanelButton).To(vm => vm.CloseCountdownPanelCommand);
		appearFanceSet.Bind(RefreshDressupButton).To (vm => vm.RefreshDressupTimerCommand);
		appearFanceSet.Bind(DailySpecialBGTexture).To(vm => vm.DailySpecialBackgroundTextureName);
		appearFanceSet.Bind(OnSaleBGTexture).To(vm => vm.OnSaleBackgroundTextureName);
		
		appearFanceSet.Bind(ContestFullFillForQuestLabel).To(vm => vm.ContestFullfillForQuestLabel);
        appearFanceSet.Apply();

		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ShowCountdownPanel,OnCountdownTimePanelPositionChanged));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.DisplayMannequin,OnDisplayMannequin));
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.SelectedTab,OnTabChanged));
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.DressupMode,_updateScrollViewAnchor));
		AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SnapshotTex, SnapshotUpdated));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.MinSwipeValue,OnDeltaChanged));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ChangeIconsInVipShop,OnDressupTabChangedInNormalMode));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.UpdateSortButtons,UpdateSortButtons));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ContentLength,(s,e)=>SetContentListLength()));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.SetContentIndex,(s,e)=>SetContentListIndex()));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.TriggerContentChanged,_resetScroll));
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.TriggerAutoClose,AutoCloseDressup));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.CanChangeLook,(s,e)=>UpdateSocialUI()));
        
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.IsContest,TransparentBgToggleOnParmChanged));
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.IsSnapshotDownload,TransparentBgToggleOnParmChanged));
        
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ForShareClub,TransparentBgToggleOnParmChanged));
        AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.ShowLoading,ShowLoading));
		AddDisposable(ViewModel.WeakSubscribe(()=>ViewModel.DressupObjectList,OnDressupObjectListChanged));
		
        WrapContent.onInitializeItem=onInitializeItem;
		OnTabChanged ();
        if(ViewModel.SelectedElementViewModel!=null){
            ViewModel.SelectedElementViewModel.IsSelected=true;
        }
        // bind sortbuttons
        foreach(var sortButton in SortButtons)
        {
            sortButton.OnSelectCallback = Sort;
            if(sortButton.SortType==SortType.Level)
            {
                sortButton.SortOrder=SortOrder.Descending;
            }
        }
			
        _dressupBgViewInstance.gameObject.SetActive(false);
        SnapshotPanel.gameObject.SetActive(false);
        TexturePreview.gameObject.SetActive(false);
        SnapshotLoadingPanel.gameObject.SetActive(false);
        BtnCheatFakeUserSubmit.gameObject.SetActive(false);
        PreviewPanel.gameObject.SetActive(false);
        SubmitYesNoPanel.gameObject.SetActive(false);
		OnDressupObjectListChanged (null, null);
	}
	
	private void OnSnapshotBgTextureChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if(ViewModel.OptionalZoomLevel == 0)
        {
            _dressupBgViewInstance.OnZoom(ViewModel.ZoomLevel, TextureSnapshotBg.gameObject, 0f);
        }
        else
        {
            _dressupBgViewInstance.OnZoom(0, TextureSnapshotBg.gameObject, 0f);
        }
	}
	
	private void OnDressupObjectListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		this.Grid.Reposition();
		this.CategoryCollectionView.Grid.Reposition ();
		UIThreadDispatcher.Instance.EnqueueOnMainThread (() => {
			SubCategoryScrollView.ResetPosition ();
		});

		this.DailySpecialTab.gameObject.SetActive(ViewModel.DressupMode != DressupViewModel.DressupModeEnum.Mannequin && GameController.Instance.UserDataService.DailySpecialItems.Count > 0);
		
		//fixed Tab's width
		var width = GridWidget.width;    
		var gridChildList = TabGrid.GetChildList();
		var childCount = gridChildList.Count;
		foreach (var child in gridChildList) {
			var widget = child.GetComponent<UIWidget>();
			widget.width = width/childCount;
		}
		TabGrid.cellWidth = width/childCount;
		
		TabGrid.Reposition();
	}
    
    private void TransparentBgToggleOnParmChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        ViewModel.TransparentBackgroundVisible = ViewModel.IsSnapshotDownload 
            && !ViewModel.IsContest 
            && !ViewModel.ForShareClub;
    }
    
    private void OnDressupModeChanged()
    {
		ViewModel.ShowShareButton = true;
        OnShowShareButtonChanged();
        this.LeftTopGrid.repositionNow=true;
		var appearBtnSprite = BtnShareOutfit.GetComponentsInChildren<UISprite>();
		UISprite appearSprite = null;
		UISprite zoomSprite = null;
		UISprite takeOffSprite = null;
		UISprite backToCurrentSprite = null;
		if(appearBtnSprite.Length > 0)
		{
			appearSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnZoom.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			zoomSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnWorn.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			takeOffSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnPreviousWorn.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			backToCurrentSprite = appearBtnSprite[0];
		}
		switch (ViewModel.DressupMode)
        {
			case DressupViewModel.DressupModeEnum.Contest:
				if(this.backSprite!=null){
					this.backSprite.spriteName = "back_arrow_challenge";
				}
				this.BackButton.normalSprite = "back_arrow_challenge";
				if(appearSprite!=null){
					appearSprite.spriteName = "share_challenge";
				}
				if(zoomSprite!=null){
					zoomSprite.spriteName = "zoomin_challenge";
				}
				if(this.saveSprite!=null){
					saveSprite.spriteName = "save_as_challenge";
				}
				if(takeOffSprite!=null){
					takeOffSprite.spriteName = "takeoff_challenge";
				}
				if(backToCurrentSprite!=null){
					backToCurrentSprite.spriteName = "undo_challenge";
				}
				break;
			default:
                if(this.backSprite!=null){
					this.backSprite.spriteName = "back_arrow_dressup";
				}
				this.BackButton.normalSprite = "back_arrow_dressup";
				if(appearSprite!=null){
					appearSprite.spriteName = "share";
				}
				if(zoomSprite!=null){
					zoomSprite.spriteName = "icon_zoom";
				}
                if(this.saveSprite!=null){
					saveSprite.spriteName = "save_as_dressup";
				}
				if(takeOffSprite!=null){
					takeOffSprite.spriteName = "takeoff";
				}
				if(backToCurrentSprite!=null){
					backToCurrentSprite.spriteName = "undo";
				}
				break;
		}
        UpdateSocialUI();
        OnDressupObjectListChanged(null, null);
    }
	
	public void OnDressupTabChangedInNormalMode(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
	{
		ViewModel.ShowShareButton = true;
        OnShowShareButtonChanged();
        this.LeftTopGrid.repositionNow=true;
		var appearBtnSprite = BtnShareOutfit.GetComponentsInChildren<UISprite>();
		UISprite appearSprite = null;
		UISprite zoomSprite = null;
		UISprite takeOffSprite = null;
		UISprite backToCurrentSprite = null;
		if(appearBtnSprite.Length > 0)
		{
			appearSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnZoom.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			zoomSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnWorn.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			takeOffSprite = appearBtnSprite[0];
		}
		appearBtnSprite = BtnPreviousWorn.GetComponentsInChildren<UISprite>();
		if(appearBtnSprite.Length > 0)
		{
			backToCurrentSprite = appearBtnSprite[0];
		}
		
		switch (ViewModel.SelectedTab)
		{
			case DressupViewModel.DressupTabEnum.VipShop:
				if(this.backSprite!=null){
					this.backSprite.spriteName = "back_arrow_challenge";
				}
				this.BackButton.normalSprite = "back_arrow_challenge";
				if(appearSprite!=null){
					appearSprite.spriteName = "share_challenge";
				}
				if(zoomSprite!=null){
					zoomSprite.spriteName = "zoomin_challenge";
				}
				if(this.saveSprite!=null){
					saveSprite.spriteName = "save_as_challenge";
				}
				if(takeOffSprite!=null){
					takeOffSprite.spriteName = "takeoff_challenge";
				}
				if(backToCurrentSprite!=null){
					backToCurrentSprite.spriteName = "undo_challenge";
				}
				break;
			default:
				if(this.backSprite!=null){
					this.backSprite.spriteName = "back_arrow_dressup";
				}
				this.BackButton.normalSprite = "back_arrow_dressup";
				if(appearSprite!=null){
					appearSprite.spriteName = "share";
				}
				if(zoomSprite!=null){
					zoomSprite.spriteName = "icon_zoom";
				}
				if(this.saveSprite!=null){
					saveSprite.spriteName = "save_as_dressup";
				}
				if(takeOffSprite!=null){
					takeOffSprite.spriteName = "takeoff";
				}
				if(backToCurrentSprite!=null){
					backToCurrentSprite.spriteName = "undo";
				}
				break;
		}
	}
	
	// Update sort buttons
	public void UpdateSortButtons(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
	{
		SortButton buttonLevel = null;
		SortButton buttonCost = null;
		SortButton buttonRecent = null;
		foreach(var sortButton in SortButtons)
        {
            if(sortButton.SortType==SortType.Level)
			{
				buttonLevel = sortButton;
			}
			else if(sortButton.SortType==SortType.Cost)
			{
				buttonCost = sortButton;
			}
			else if(sortButton.SortType==SortType.Recent)
			{
				buttonRecent = sortButton;
			}
        }

		if(ViewModel.AssetSortOrder == AssetSortOrder.LevelAscending||ViewModel.AssetSortOrder == AssetSortOrder.VipLevelAscending)
        {
            var toggle = buttonLevel.GetComponent<UIToggle>();
            buttonLevel.SortOrder=SortOrder.Ascending;
            toggle.value = true;
        }
        else if(ViewModel.AssetSortOrder == AssetSortOrder.LevelDescending||ViewModel.AssetSortOrder == AssetSortOrder.VipLevelDescending)
        {
            var toggle = buttonLevel.GetComponent<UIToggle>();
            buttonLevel.SortOrder=SortOrder.Descending;
            toggle.value = true;
        }
        else if(ViewModel.AssetSortOrder == AssetSortOrder.CostAscending)
        {
            var toggle = buttonCost.GetComponent<UIToggle>();
            buttonCost.SortOrder=SortOrder.Ascending;
            toggle.value = true;
        }
        else if(ViewModel.AssetSortOrder == AssetSortOrder.CostDescending)
        {
            var toggle = buttonCost.GetComponent<UIToggle>();
            buttonCost.SortOrder=SortOrder.Descending;
            toggle.value = true;
        }
        else if(ViewModel.AssetSortOrder == AssetSortOrder.RecentDescending)
        {
            var toggle = buttonRecent.GetComponent<UIToggle>();
            buttonRecent.SortOrder=SortOrder.Descending;
            toggle.value = true;
        }
	}
    
    public void UpdateSocialUI()
    {
        this.LabelCoin.transform.parent.gameObject.SetActive(false);
        this.TopBar.transform.localPosition = new UnityEngine.Vector3(0f, 350f, 0f);
        var spriteBackButton = this.BackButton.gameObject.GetComponent<UISprite>();
        spriteBackButton.bottomAnchor.absolute = -75;
        spriteBackButton.topAnchor.absolute = -30;
        spriteBackButton.UpdateAnchors();
        this.BtnShareOutfit.gameObject.SetActive(CanShowShareBtn());
        this.ShareOutfitGrid.repositionNow=true;
        Collider.topAnchor.absolute = -50;
        Collider.UpdateAnchors();
        OnDressupObjectListChanged(null, null);
    }

    private void OnShowShareButtonChanged()
    {
        this.BtnShareOutfit.gameObject.SetActive(CanShowShareBtn() && ViewModel.ShowShareButton);
    }

    public bool CanShowShareBtn()
    {
        return ViewModel.CanJoinClub && ViewModel.CanChangeLook && DynamoDBService.MyUserProfile.HasClub && !(ViewModel.DressupMode == DressupViewModel.DressupModeEnum.Mannequin);
    }
	
	protected override void Dispose (bool disposing)
	{
		if(_dressupBgViewInstance!=null){
			Destroy(_dressupBgViewInstance.gameObject);
			_dressupBgViewInstance = null;
		}
		if(ViewModel!=null){
			DragDetector.OnDragLeft -= OnDragLeftWithDeltaX;
            DragDetector.OnDragRight -= OnDragRightWithDeltaX;
            DragDetector.OnDragUp -= OnDragUp;
            DragDetector.OnDragDown -= OnDragDown;
            DragDetector.OnDraging -= OnDraging;
            DragDetector.OnPressDown -= OnPressDown;
		}
		base.Dispose (disposing);
	}

	public override void ViewDidAppear (bool animated)
	{
        base.ViewDidAppear(false);
        _dialogCameraCorrectDepth = GameController.Instance.DialogCamera.depth;
        _dressupBgViewInstance.gameObject.SetActive(true);
		OnDressupObjectListChanged(null, null);
	}

    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(false);
    }

    public override void ViewDidDisappear(bool animated)
    {
        base.ViewDidDisappear(false);
        _dressupBgViewInstance.ResetScale();
        _dressupBgViewInstance.gameObject.SetActive(false);
        if(!ViewModel.IsCalledCloseCommand){
            GameController.Instance.Log("ForceToNormal");
            StateService.Instance.GoToNormalState(null);
        }
    }

	public void OnTabChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
	{
        FashionTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Fashion);
        DailySpecialTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.DailySpecial);
        BrandTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Brand);
		ContestTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Contest);
		VipShopTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.VipShop);
        BeautyTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Look);
        WornTab.SetSelected(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Worn);
		
        {
            if (ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.DailySpecial)
            {
                NormalDisplayContainer.SetActive(false);
                SpecialDisplayContainer.SetActive(true);
                TodaySpecialContainer.SetActive(ViewModel.TodaySpecialDressupObjectList.Count != 0);
                DailySpecialCollectionGrid.Reposition(); //每日精选容易
                foreach (DailySpecialElementViewModel dailySpecialElementViewModel in ViewModel.OnSaleDressupObjectList)
                {
                    dailySpecialElementViewModel.UpdateStatus();
                }
                foreach (DailySpecialElementViewModel dailySpecialElementViewModel in ViewModel.TodaySpecialDressupObjectList)
                {
                    dailySpecialElementViewModel.UpdateStatus();
                }
                DailyScrollView.ResetPosition();
            }
            else
            {
                NormalDisplayContainer.SetActive(true);
                SpecialDisplayContainer.SetActive(false);

                if(ScrollView!=null){
                   if(ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Worn||ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.Contest||ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
                   {
                        ScrollView.panel.topAnchor.absolute=100;
                        SubcategoryPanel.gameObject.SetActive(false);
                        ScrollView.panel.UpdateAnchors();
                   }else{
                        ScrollView.panel.topAnchor.absolute=-6;
                        SubcategoryPanel.gameObject.SetActive(true);
                        SpringPanel.Begin(CategoryCollectionView.transform.parent.gameObject,Vector3.zero,10f);
                        ScrollView.panel.UpdateAnchors();
                   }
                   _updateScrollViewAnchor();
                }

                OnDressupObjectListChanged(null, null);
            }
        }
        
        if(ViewModel.IsContest || ViewModel.SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
		{
			this.CharacterNameLabel.color = Color.white;
		}
		else
		{
			this.CharacterNameLabel.color = Color.gray;
		}
	}

    private void onInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if(ViewModel!=null){
            ViewModel.OnInitItem(wrapIndex, realIndex, (wrapIndex % this.WrapContent.maxIndex) *0.01f);
        }
    }

    private void SetContentListIndex()
    {
        UIThreadDispatcher.Instance.EnqueueOnMainThread(_delayScrollToIndex());
    }
	
	private void tryScroll()
	{
		try
		{
			this.WrapContent.ScrollToAbsoluteIndex(0);
            this.Grid.Reposition();
			this.WrapContent.ScrollToAbsoluteIndex(ViewModel.SetContentIndex);
		}
		catch (Exception) 
		{
		}
	}
	
	private IEnumerator _delayScrollToIndex()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(this.WrapContent != null && ViewModel != null)
		{
			this.tryScroll();
		}
	}
	
	private void SetContentListLength()
	{
        this.WrapContent.SortBasedOnScrollMovement();
        this.WrapContent.maxIndex = ViewModel.ContentLength;
	}

    private void OnDisplayMannequin(object sender=null,System.ComponentModel.PropertyChangedEventArgs e=null)
    {
        if(ViewModel.DisplayMannequin)
        {
            if (ViewModel.UserFurnitureId == 0) 
            {
                return;
            }
            _displayedFurnitureView = GameController.Instance.FurnitureService.GetFurnitureView(ViewModel.UserFurnitureId);
            if(_displayedFurnitureView != null)
            {
                _originalParent = _displayedFurnitureView.ArtModel.parent;
                _originalPosition = _displayedFurnitureView.ArtModel.localPosition;
                _originalRotation = _displayedFurnitureView.ArtModel.localEulerAngles;
                _originalScale = _displayedFurnitureView.ArtModel.localScale;
                UnityExtensions.GameObjectExtensions.SetLayerRecursively(_displayedFurnitureView.ArtModel.gameObject, LayerMask.NameToLayer(DialogLayer));
                _displayedFurnitureView.ArtModel.parent = GameController.Instance.DialogCamera.transform;
                _displayedFurnitureView.ArtModel.localPosition = new Vector3(-1f,-0.9f,3.5f);
                _displayedFurnitureView.ArtModel.localScale = new Vector3(0.95f,0.95f,0.95f);
                _displayedFurnitureView.ArtModel.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            if(_displayedFurnitureView == null)
            {
                return;
            }
            UnityExtensions.GameObjectExtensions.SetLayerRecursively(_displayedFurnitureView.ArtModel.gameObject, LayerMask.NameToLayer(Default));
            _displayedFurnitureView.ArtModel.parent = _originalParent;
            _displayedFurnitureView.ArtModel.localPosition = _originalPosition;
            _displayedFurnitureView.ArtModel.localEulerAngles = _originalRotation;
            _displayedFurnitureView.ArtModel.localScale = _originalScale;
        }
    }
    
    private void OnRefreshMannequin(object sender=null,System.ComponentModel.PropertyChangedEventArgs e=null)
    {
        if (ViewModel.UserFurnitureId == 0) 
        {
            return;
        }
        _displayedFurnitureView = GameController.Instance.FurnitureService.GetFurnitureView(ViewModel.UserFurnitureId);
        if(_displayedFurnitureView != null)
        {
            UnityExtensions.GameObjectExtensions.SetLayerRecursively(_displayedFurnitureView.ArtModel.gameObject, LayerMask.NameToLayer(DialogLayer));
        }
    }
    
    public void Sort(SortType sortType, SortOrder sortOrder)
    {
        var assetSortOrder = AssetSortOrder.LevelAscending;
        switch(sortType)
        {
            case SortType.Level:
                if(sortOrder == SortOrder.Ascending)
                {
                    assetSortOrder = AssetSortOrder.LevelAscending;
                }
                else
                {
                    assetSortOrder = AssetSortOrder.LevelDescending;    
                }
                break;

            case SortType.Recent:
                assetSortOrder = AssetSortOrder.RecentDescending;
                break;
                
            case SortType.Cost:
                if(sortOrder == SortOrder.Ascending)
                {
                    assetSortOrder = AssetSortOrder.CostAscending;
                }
                else
                {
                    assetSortOrder = AssetSortOrder.CostDescending;
                }
                break;
        }
        ViewModel.SortAssetsCommand.Execute(assetSortOrder);
        _updateScrollViewAnchor();
    }
    
    private void _updateScrollViewAnchor(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        if(this.ScrollView == null)
        {
            return;
        }
        
       _resetScroll(); 
    }
    
    private void _resetScroll(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() => {
            ScrollView.ResetPosition();
            Grid.repositionNow = true;
            ScrollView.ResetPosition();
        });
    }

    private void SnapshotUpdated(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        BtnCheatFakeUserSubmit.gameObject.SetActive(ViewModel.UserDataService.UserData.IsCheating);
        if (ViewModel.SnapshotTex != null)
        {
            if (ViewModel.ForShareClub)
            {
                this.BtnSave.gameObject.SetActive(false);
                this.BtnContestSubmit.gameObject.SetActive(false);
                this.BtnShare.gameObject.SetActive(true);
            }
            else
            {
                this.BtnShare.gameObject.SetActive(false);
            }
            this.PreviewPanel.gameObject.SetActive(true);
            this.TexturePreview.gameObject.SetActive (true);
            this.TexturePreview.mainTexture = ViewModel.SnapshotTex;
        }
        else
        {
            this.PreviewPanel.gameObject.SetActive(false);
            this.TexturePreview.gameObject.SetActive(false);
            this.TexturePreview.mainTexture = null;
            this.BtnShare.gameObject.SetActive(false);
        }
    }
    
    private void ShowLoading(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        this.SnapshotLoadingPanel.gameObject.SetActive(ViewModel.ShowLoading);
        if (ViewModel.ShowLoading)
        {
            this.ImageLoadingIcon.transform.DORotate(new Vector3(0,0,-180), 0.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).Play();
        }
        else
        {
            this.ImageLoadingIcon.transform.DOKill(true); //important!
        }
    }
    
    private void AutoCloseDressup(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        this.StartCoroutine(CloseAfterOneSecond());
    }
    
    System.Collections.IEnumerator CloseAfterOneSecond()
    {
        yield return new WaitForSeconds(1f);
	    ViewModel.DoneCommand.Execute(null);
    }

    private void OnPress(bool isDown)
    {
        Debug.Log("OnPress DressupView");
        _isDown = isDown;
        
        if (isDown)
        {
            _drag = 0f;
        }
        else
        {
            if (_drag > 100f)
            {
                ViewModel.PlaySwipeRightAnimation();
            }
            else if (_drag < -100f)
            {
                ViewModel.PlaySwipeLeftAnimation();
            }

            _drag = 0f;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        Debug.Log("OnDrag DressupView");
        if (_isDown)
        {
            _drag += delta.x;
        }
    }

    protected void OnUnlockItemDressupObjectChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
	{
        if(ViewModel.LockedItemDressupObject != null)
            BtnContestSnapShot.defaultColor = new Color(1, 1, 1, 0.5f);
        else    
            BtnContestSnapShot.defaultColor = new Color(1, 1, 1, 1f);
	}
    protected void OnUnlockItemPopupChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs args = null)
    {
        this.ItemLockedPopupPanel.gameObject.SetActive(ViewModel.ShowItemLockedPopup);
        if (ViewModel.LockedItemDressupObject != null)
        {
            bool isGemDesignCost;
            int cost = 0;
            Item unlockitem = this.ViewModel.UserDataService.GetItem(ViewModel.LockedItemDressupObject.GetItemId());
            if (ViewModel.LockedItemDressupObject.GetUnlockLevel() <= this.ViewModel.UserDataService.UserData.UserLevel && ViewModel.LockedItemDressupObject.IsProduct())
            {
                var product = ViewModel.UserDataService.GetProduct(ViewModel.LockedItemDressupObject.GetProductId());
                isGemDesignCost = product.GemDesignCost > 0;
                cost = isGemDesignCost ? ViewModel.UserDataService.getDesignCost(ViewModel.UserDataService.CurrentVIPLevelConfig.VipLevel, product.GemDesignCost) : ViewModel.UserDataService.getDesignCost(ViewModel.UserDataService.CurrentVIPLevelConfig.VipLevel, product.DesignCost);
            }
            else
            {
                cost = ViewModel.UserDataService.GetUnlockItemCost(ViewModel.LockedItemDressupObject, out isGemDesignCost);
            }

            LockedItemName.text = ViewModel.LockedItemDressupObject.GetName();
            if (!isGemDesignCost)
                LockedItemPriceIcon.spriteName = @"coin";
            else
                LockedItemPriceIcon.spriteName = @"gem";
            LockedItemPrice.text = cost.ToString();
        }
    }
    protected void OnZoomChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
    {
        ViewModel._dressupManager.DressupCameraImpl.SetupDressupCamera(_dressupBgViewInstance.ZoomObject);
        if (ViewModel._contest != null)
        {
            if (ViewModel.ZoomLevel != ViewModel._contest.OptionalZoomLevel)
            {
                ViewModel.CanContestSnapshot = false;
            }
        }
        else
        {
            ViewModel.CanContestSnapshot = false;
        }
        GameController.Instance.OrthographicCameraSetup.SetZoom(ViewModel.ZoomLevel,()=>{
            if(ViewModel!=null){
               ViewModel.OnZoomPanAnimationFinished();
            }
        }, 0);
        if(ViewModel.OptionalZoomLevel == 0)
        {
            _dressupBgViewInstance.OnZoom(ViewModel.ZoomLevel, null, 0.5f);
        }
    }
    protected void OnPanChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
    {
        ViewModel.CanContestSnapshot = false;
        GameController.Instance.OrthographicCameraSetup.SetPan(
            ViewModel.ZoomLevel, 
            ViewModel.PanLevel,
            () => {
                if (ViewModel != null)
                {
                    ViewModel.OnZoomPanAnimationFinished();
                } 
            });
        if(ViewModel.OptionalZoomLevel == 0)
        {
            _dressupBgViewInstance.OnPan(ViewModel.ZoomLevel, ViewModel.PanLevel, null, 0.5f);
        }
    }
    protected void OnDressupFiliterParmChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
    {
        if(ViewModel.UserDataService.DressupFilterParm.FilterType==FilterParm.FilterTypeEnum.DRESS_UP)
		{
			return;
		}
		ViewModel.Filter (ViewModel.UserDataService.DressupFilterParm);
    }
    protected void OnCanContestSnapshotChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs args=null)
    {
        if(ViewModel.CanContestSnapshot)
        {
			if(GameController.Instance.ContestRequirementService.CanSubmit()){
            	BtnContestSnapShot.defaultColor = BtnContestSnapShot.hover = Color.white;
			}else{
            	BtnContestSnapShot.defaultColor = BtnContestSnapShot.hover = BtnContestSnapShot.disabledColor;
			}
        }
        else
        {
            BtnContestSnapShot.defaultColor = BtnContestSnapShot.hover = BtnContestSnapShot.disabledColor;
        }
    }
    
    public void OnZoomButtonPressed()
    {
        ViewModel.OnZoom();
    }

    public void OnPressDown()
    {
        if(this.ViewModel!=null && this.ViewModel.rotateTween!=null){
            this.ViewModel.rotateTween.Kill(false);
        }
    }

    public void OnDragDown(float deltaY)
    {
        if(this.ViewModel!=null) 
        {
            this.ViewModel.OnDragDown();
        }
    }

    public void OnDragUp(float deltaY)
    {
        if(this.ViewModel!=null)
        {
            this.ViewModel.OnDragUp();
        }
    }

    public void OnDraging(Vector2 delta)
    {
        if(this.ViewModel!=null)
        {
            if(!ViewModel.IsContest)
            {
                this.ViewModel.PlaySwipeRotation(delta.x, this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);
            }
            else if(ViewModel._contest.OptionalRotateAngle == 0)
            {
                ViewModel.PlaySwipeRotation(delta.x, this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);
            }
        }
    }
    
    public void OnDragLeftWithDeltaX(float deltaX)
    {
        if(this.ViewModel!=null)
        {
            if(!ViewModel.IsContest)
            {
                this.ViewModel.PlaySwipeLerpRotation(-DragDetector.getTotalDragX(), this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);    
            }
            else if(ViewModel._contest.OptionalRotateAngle == 0)
            {
                ViewModel.PlaySwipeLerpRotation(-DragDetector.getTotalDragX(), this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);    
            }
        }
    }
    
    public void OnDragRightWithDeltaX(float deltaX)
    {
        if(this.ViewModel!=null)
        {
            if(!ViewModel.IsContest)
            {
                this.ViewModel.PlaySwipeLerpRotation(-DragDetector.getTotalDragX(), this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);    
            }
            else if(ViewModel._contest.OptionalRotateAngle == 0)
            {
                ViewModel.PlaySwipeLerpRotation(-DragDetector.getTotalDragX(), this.DragDetector.gameObject.GetComponent<BoxCollider>().size.x);    
            }
        }
    }

    private void OnCountdownTimePanelPositionChanged(object sender=null,System.ComponentModel.PropertyChangedEventArgs e=null)
    {
        if(ViewModel.ShowCountdownPanel)
        {
            if(ViewModel.DressupElementLocalPosition.x >= this.Grid.cellWidth * 2)
            {
                this.RightArrow.enabled = true;
                this.LeftArrow.enabled = false;
                this.RightArrow.gameObject.transform.position = ViewModel.ForRightArrowGlobalPosition;
                this.CountdownTimePanel.SetAnchor(this.RightArrow.gameObject.transform);
                this.CountdownTimePanel.leftAnchor.relative = 0;
                this.CountdownTimePanel.leftAnchor.absolute = -224;
                this.CountdownTimePanel.rightAnchor.relative = 0;
                this.CountdownTimePanel.rightAnchor.absolute = 10;
                this.CountdownTimePanel.bottomAnchor.absolute = -110;
                this.CountdownTimePanel.topAnchor.absolute = 100;
                this.CountdownTimePanel.UpdateAnchors();
            }
            else
            {
                this.RightArrow.enabled = false;
                this.LeftArrow.enabled = true;
                this.LeftArrow.gameObject.transform.position = ViewModel.ForLeftArrowGlobalPosition;
                this.CountdownTimePanel.SetAnchor(this.LeftArrow.gameObject.transform);
                this.CountdownTimePanel.leftAnchor.relative = 1;
                this.CountdownTimePanel.leftAnchor.absolute = -10;
                this.CountdownTimePanel.rightAnchor.relative = 1;
                this.CountdownTimePanel.rightAnchor.absolute = 224;
                this.CountdownTimePanel.bottomAnchor.absolute = -110;
                this.CountdownTimePanel.topAnchor.absolute = 100;
                this.CountdownTimePanel.UpdateAnchors();
            }
        }
    }
    
    private void OnDeltaChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e){
        DragDetector.setDeltaXToSwipe(ViewModel.MinSwipeValue);
    }
}
