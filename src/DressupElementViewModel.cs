/*
 * Builds the bindable state for one element of a dressup item list, such as its name, thumbnail,
 * lock state, badges, visible unlock button, and cost and currency. Refresh is the central path.
 * It sets IsRefreshing at once. Then, after a delay run through GameController.Instance.Delay, it
 * resets the flags and recomputes them from UserDataService, the mystery and quest services and
 * the parent view model. The commands route taps back to the parent's Design or UnlockOrBuy, which
 * refresh again on success, or to callbacks given to the constructor. Most setters raise change
 * notifications even when the value is unchanged.
 */
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using System;
using System.Windows.Input;
using UnityEngine;


public class DressupElementViewModel : BaseViewModel
{
	/// <summary>
	/// Position of this element as given by its creator; it stays -1 only if the field is
	/// reassigned elsewhere.
	/// </summary>
	public int Index = -1;
	private IDressupObject _dressupObject;
	private IDressupViewModel _dressupViewModel;
	private bool IsDailySpecialPopup;
	private string _cheatInfo = string.Empty;
	private string _TagText = string.Empty;
	/// <summary>
	/// Staging value for Thumbnail, filled inside the delayed refresh and published only as its
	/// last step, so bound views never see a partly computed thumbnail.
	/// </summary>
	private string _TempThumnail = string.Empty;

	/// <summary>
	/// Only stores its arguments and computes nothing, so the bound state stays empty until Refresh
	/// or UpdateElement is called.
	/// </summary>
	public DressupElementViewModel(int index, UserDataService userDataService, IDressupViewModel parent, IDressupObject dressupObject, Action<DressupElementViewModel, Vector3, Vector3, Vector3> callback, Action<DressupElementViewModel> openWatchVideoPopup)
	{
		Index = index;
		UserDataService = userDataService;
		_dressupViewModel = parent;
		DressupObject = dressupObject;
		OpenCountTimePanel = callback;
		OpenWatchVideoPopup = openWatchVideoPopup;
	}

	public IDressupObject DressupObject
	{
		get
		{
			return _dressupObject;
		}

		protected set
		{
			_dressupObject = value;
		}
	}

	/// <summary>
	/// Looked up through UserDataService on every read rather than cached, and null when no dressup
	/// object is assigned.
	/// </summary>
	public Item DressupItem
	{
		get
		{
			if (DressupObject == null)
			{
				return null;
			}

			Item item = UserDataService.GetItem(DressupObject.GetItemId());
			return item;
		}
	}

	public DressupViewModel getDressupViewModel()
	{
		return _dressupViewModel as DressupViewModel;
	}

	public Action<DressupElementViewModel, Vector3, Vector3, Vector3> OpenCountTimePanel { get; private set; }
	
	public Action<DressupElementViewModel> OpenWatchVideoPopup { get; private set; }
	
	private bool _RefreshNow;
	/// <summary>
	/// Set true at the end of every delayed refresh pass, including the pass for a null object; it
	/// raises on each set, so views are notified even when it was already true.
	/// </summary>
	public bool RefreshNow 
	{
		get { return _RefreshNow; }
		set 
		{ 
			_RefreshNow = value;
			RaisePropertyChanged(() => RefreshNow);
		}
	}
	
	private bool _isProduct;
	public bool IsProduct
	{
		get { return _isProduct; }

		set 
		{ 
			// The guard only skips the store; the notification below fires on every set, so
			// writing the same value still makes bound views re-read.
			if (value != _isProduct)
			{
				_isProduct = value;
			}

			RaisePropertyChanged(() => IsProduct);
		}
	}	
	
	private bool _locked;
	public bool Locked
	{
		get { return _locked; }

		set 
		{ 
			if (value != _locked)
			{
				_locked = value;
			}

			// DisplayNeverOrdered is derived from Locked, so it must be re-raised whenever Locked
			// changes.
			RaisePropertyChanged(() => Locked);		
			RaisePropertyChanged(() => DisplayNeverOrdered);

		}
	}	
	
	private bool _isVipShop;
	public bool IsVipShop
	{
		get { return _isVipShop; }

		set 
		{ 
			if (value != _isVipShop)
			{
				_isVipShop = value;
			}

			RaisePropertyChanged(() => IsVipShop);		
			RaisePropertyChanged(() => DisplayNeverOrdered);
		}
	}
	
	private bool _showName;
	public bool ShowName
	{
		get { return _showName; }

		set 
		{ 
			if (value != _showName)
			{
				_showName = value;
			}

			RaisePropertyChanged(() => ShowName);
		}
	}
	
	private int _unlockLevel;
	public int UnlockLevel
	{
		get { return _unlockLevel; }

		set 
		{ 
			if (value != _unlockLevel)
			{
				_unlockLevel = value;
			}

			RaisePropertyChanged(() => UnlockLevel);
		}
	}
	
	private string _lockMessage;
	public string LockMessage
	{
		get { return _lockMessage; }
		
		set 
		{ 
			if (value != _lockMessage)
			{
				_lockMessage = value;
			}

			RaisePropertyChanged(() => LockMessage);
		}
	}
	
	private bool _hasStockedBefore;
	public bool HasStockedBefore
	{
		get { return _hasStockedBefore; }
		
		set 
		{ 
			if (value != _hasStockedBefore)
			{
				_hasStockedBefore = value;
			}
			
			RaisePropertyChanged(() => HasStockedBefore);
			RaisePropertyChanged(() => DisplayNeverOrdered);
		}
	}		
	
	private bool _IsUsedItem;
	/// <summary>
	/// Backed by the field _IsUsedItem and filled by Refresh from Item.IsUsedItem when the item
	/// exists.
	/// </summary>
	public bool IsSubmittedItem
	{
		get { return _IsUsedItem; }
		
		set 
		{ 
			_IsUsedItem = value;
			RaisePropertyChanged(() => IsSubmittedItem);
		}
	}		
	
	private bool _IsNewItem;
	public bool IsNewItem
	{
		get { return _IsNewItem; }
		
		set 
		{ 
			_IsNewItem = value;
			RaisePropertyChanged(() => IsNewItem);
		}
	}	
	
	private bool _IsDesignNewItem;
	public bool IsDesignNewItem
	{
		get { return _IsDesignNewItem; }
		
		set 
		{ 
			_IsDesignNewItem = value;
			RaisePropertyChanged(() => IsDesignNewItem);
		}
	}		
	
	private bool _IsTimeLimited;
	public bool IsTimeLimited
	{
		get { return _IsTimeLimited; }
		
		set 
		{ 
			_IsTimeLimited = value;
			RaisePropertyChanged(() => IsTimeLimited);
		}
	}	
	
	private bool _IsDesignTimeLimited;
	public bool IsDesignTimeLimited
	{
		get { return _IsDesignTimeLimited; }
		
		set 
		{ 
			_IsDesignTimeLimited = value;
			RaisePropertyChanged(() => IsDesignTimeLimited);
		}
	}	
	
	private bool _IsDailyOnSaleItem;
	public bool IsDailyOnSaleItem
	{
		get { return _IsDailyOnSaleItem; }
		
		set 
		{ 
			_IsDailyOnSaleItem = value;
			RaisePropertyChanged(() => IsDailyOnSaleItem);
		}
	}

	private string _DiscountPercent;
	public string DiscountPercent
	{
		get { return _DiscountPercent; }
		
		set 
		{ 
			_DiscountPercent = value;
			RaisePropertyChanged(() => DiscountPercent);
		}
	}

	/// <summary>
	/// Always false on the VipShop tab; otherwise true for a product never stocked, or for any
	/// locked element. Example: an unlocked product with no stock history gives true, and an
	/// unlocked non-product gives false.
	/// </summary>
	public bool DisplayNeverOrdered
	{
		get
		{
			if (_dressupViewModel != null)
			{
				// The cast assumes the parent is a DressupViewModel; with any other parent type
				// the cast yields null and reading SelectedTab throws.
				if ((_dressupViewModel as DressupViewModel).SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
				{
					return false;
				} 
			}

			return (IsProduct && !_hasStockedBefore) || _locked;
		}
	}

	private bool _isWearing;
	public bool IsWearing
	{
		get { return _isWearing; }

		set 
		{ 
			if (value != _isWearing)
			{
				_isWearing = value;
			}
			RaisePropertyChanged(() => IsWearing);
		}
	}

	private bool _onSelected;
	public bool OnSelected
	{
		get { return _onSelected; }

		set 
		{ 
			if (value != _onSelected)
			{
				_onSelected = true;
			}
			RaisePropertyChanged(() => OnSelected);
		}
	}

	private bool _hasDesigned;
	public bool ShowDesignHeader
	{
		get { return _hasDesigned; }
		
		set 
		{
			_hasDesigned = value;

			RaisePropertyChanged(() => ShowDesignHeader);
		}
	}	
	
	private bool _showHidden;
	public bool ShowHidden
	{
		get { return _showHidden; }
		
		set 
		{ 
			_showHidden = value;				
			RaisePropertyChanged(() => ShowHidden);
		}
	}		
	
	private bool _isDownloading;
	public bool isDownloading
	{
		get { return _isDownloading; }
		
		set 
		{ 
			_isDownloading = value;
			RaisePropertyChanged(() => isDownloading);
		}
	}		
	
	private bool _IsPreviewing;
	public bool IsPreviewing
	{
		get { return _IsPreviewing; }
		
		set 
		{ 
			_IsPreviewing = value;
			RaisePropertyChanged(() => IsPreviewing);
		}
	}
	
	private bool _IsQuestEventLimited;
	public bool IsQuestEventLimited
	{
		get { return _IsQuestEventLimited; }

		set 
		{ 
			_IsQuestEventLimited = value;
			RaisePropertyChanged(() => IsQuestEventLimited);
		}
	}

	/// <summary>
	/// Assigned only by UpdateQuestEventUI when the element is quest-event limited and not
	/// unlocked; in every other case it keeps its previous value.
	/// </summary>
	public DateTime QuestEventEndTime;
	
	private ICommand _selectProductCommand;
	public ICommand SelectProductCommand
	{

		get
		{
			// Created on first read and reused afterwards, so bindings always get the same command
			// instance.
			return _selectProductCommand ?? (_selectProductCommand = new MvxCommand(_onProductSelected));
		}
	}
	
	/// <summary>
	/// Outside a refresh it asks the parent to select the object and then recomputes IsWearing from
	/// the parent. During a refresh, or with no parent, it sets IsWearing to the inverse of
	/// IsShowingInfo instead, which needs DressupObject to be non-null.
	/// </summary>
	private void _onProductSelected()
	{
		if (!IsRefreshing && _dressupViewModel != null)
		{
			_dressupViewModel.OnSelected(_dressupObject);
			IsWearing = _dressupViewModel.IsWearing(DressupItem, _dressupObject.UnlockType, _dressupObject.UnlockId);
		}
		else
		{
			IsWearing = !DressupObject.IsShowingInfo;
		}
	}

	private string _name;
	public string Name
	{
		get { return _name; }

		set 
		{ 
			_name = value;

			RaisePropertyChanged(() => Name);
		}
	}

	private string _thumbnail;
	public string Thumbnail
	{
		get { return _thumbnail; }

		set 
		{ 
			_thumbnail = value;

			RaisePropertyChanged(() => Thumbnail);
		}
	}

	public string CheatInfo
	{
		get { return _cheatInfo; }
		
		set 
		{ 
			_cheatInfo = value;
			
			RaisePropertyChanged(() => CheatInfo);
		}
	}
	
	public string TagText
	{
		get { return _TagText; }
		
		set 
		{ 
			_TagText = value;
			
			RaisePropertyChanged(() => TagText);
		}
	}

	/// <summary>
	/// The checks run in this order: cheating, user unlock, product. Only a product that is not
	/// unlocked, for a user who is not cheating, returns its real stock history; every other case
	/// counts as stocked.
	/// </summary>
	private bool GetStockedBefore(IDressupObject dressupObject, bool userUnlocked, bool stockBefore)
	{
		if (UserDataService.UserData.IsCheating)
		{
			return true;
		}

		if (userUnlocked)
		{
			return true;
		}

		if (dressupObject.IsProduct())
		{
			return stockBefore;
		} 

		return true;
	}

	private bool _IsRefreshing;
	public bool IsRefreshing
	{
		get { return _IsRefreshing; }

		set 
		{
			_IsRefreshing = value;

			RaisePropertyChanged(() => IsRefreshing);
		}
	}

	/// <summary>
	/// A quest event id of 0 means the object has no quest event, so the limited badge is cleared.
	/// </summary>
	private void UpdateQuestEventUI(bool unlocked)
	{
		if (DressupObject == null || DressupObject.GetQuestEventId() == 0)
		{
			IsQuestEventLimited = false;
			return;
		}

		
		if (!GameController.Instance.QuestService.IsQuestEventAvaliable(DressupObject.GetQuestEventId()))
		{
		}
		
		if (unlocked)
		{
			IsQuestEventLimited = false;
		}
		else
		{
			// Takes the end time from the user quest of the event, whether that event is still
			// active or already outdated.
			QuestEventEndTime = GameController.Instance.QuestService.GetOutdatedOrActiveQuestEventQuest(DressupObject.GetQuestEventId()).UserQuest.EndTime;
			IsQuestEventLimited = true;
		}
	}

	/// <summary>
	/// Item id seen by the previous Refresh, so per-item state is reset only when the element shows
	/// a different item; it starts at 0.
	/// </summary>
	private int LastItemId;

	/// <summary>
	/// The default 0.01 delay defers the recompute; purchase callbacks pass 0f. Every property
	/// below is written inside the delayed callback.
	/// </summary>
	public void Refresh(float delay = 0.01f)
	{
		// Stays true until the delayed callback ends, which makes _onProductSelected take its
		// fallback branch in the meantime.
		IsRefreshing = true;

		// The thumbnail, collection sprite and countdown are cleared only when the item id
		// changes, so refreshing the same item keeps its old thumbnail visible until the new one
		// is published.
		if (DressupObject != null && LastItemId != DressupObject.GetItemId())
		{
			Thumbnail = null;
			CollectionSpriteName = string.Empty;
			LastItemId = DressupObject.GetItemId();
			CheckForResetCountdownTime();
		}

		// Reflects the selected tab of the parent and, through its setter, re-raises
		// DisplayNeverOrdered; getDressupViewModel must return non-null here.
		IsVipShop = getDressupViewModel().SelectedTab == DressupViewModel.DressupTabEnum.VipShop;
		GameController.Instance.Delay(delay, () =>
		{
			// Resets to a locked, hidden, not-wearing state first. A null object returns with
			// exactly these values and re-publishes the last staged thumbnail.
			isDownloading = false;
			HasStockedBefore = false;
			Locked = true;
			IsWearing = false;
			ShowDesignHeader = false;
			IsNewItem = false;
			ShowHidden = true;

			if (_dressupObject == null)
			{
				RefreshNow = true;
				IsRefreshing = false;
				Thumbnail = _TempThumnail;
				return;
			}

			TagText = string.Empty;
			Name = _dressupObject.GetName();
			IsProduct = _dressupObject.IsProduct();
			UnlockLevel = _dressupObject.GetUnlockLevel();
			bool isMysteryContentItem = GameController.Instance.MysteryService.IsMysteryContentItem(_dressupObject.GetItemId());
			bool isMysteryRewardItem =  GameController.Instance.MysteryService.IsRewardItem(UnlockTypeEnum.Item, _dressupObject.GetItemId());
			bool userUnlocked = UserDataService.HasUserUnlockItem(_dressupObject);
			bool stockBefore = UserDataService.HasStockedBefore(_dressupObject.GetProductId());
			// Tells whether the object needs a VIP level at all, which is separate from the
			// IsVipShop property, since that one reflects the selected tab.
			bool isVipShop = _dressupObject.GetMinVipLevel() > 0;

			Item actualItem = UserDataService.GetItem(_dressupObject.GetItemId());

			UpdateQuestEventUI(userUnlocked);

			if (actualItem != null)
			{
				IsSubmittedItem = actualItem.IsUsedItem;
			}

			// Later checks overwrite earlier ones, so VIP beats level, which beats quest and
			// collection. Example: unlock level 10, user level 5, minimum VIP 2, user VIP 0 gives
			// "VIP2". When none match, LockMessage keeps its previous value.
			if (isMysteryContentItem || isMysteryRewardItem)
			{
				LockMessage = "Collection";
			}
			else if (_dressupObject.GetUnlockQuestId() > 0)
			{
				LockMessage = "Quest";
			}

			if (_dressupObject.GetUnlockLevel() > UserDataService.UserData.UserLevel)
			{
				LockMessage = "Lv." + UnlockLevel;
			}

			if (isVipShop && _dressupObject.GetMinVipLevel() > UserDataService.UserData.UserVIP_Level)
			{
				LockMessage = "VIP" + _dressupObject.GetMinVipLevel();
			}

			// An item that is currently worn is always treated as unlocked and stocked, whatever
			// the user data says.
			if (_dressupObject is DressupViewModel.CurrentlyWornItem)
			{
				Locked = false;
				HasStockedBefore = true;
			}
			else
			{
				if (userUnlocked)
				{
					Locked = false;
				}
				else if (isMysteryContentItem || isMysteryRewardItem)
				{
					Locked = true;
				}
				else
				{
					Locked = UserDataService.IsLocked(_dressupObject);
				}

				// A product the user has not unlocked counts as stocked when it was stocked
				// before. Example: product, not unlocked, stocked before, not cheating: the
				// result is true. A locked element never counts as stocked.
				HasStockedBefore = GetStockedBefore(_dressupObject, userUnlocked, stockBefore) && !Locked;
			}

			if (_dressupObject is DressupViewModel.CurrentlyWornItem)
			{
				ShowDesignHeader = false;
			}
			else
			{
				// The design header shows for a product that is unlocked, never stocked and not
				// unlocked by the user, outside the VipShop tab.
				ShowDesignHeader = IsProduct && !Locked && !stockBefore && !userUnlocked && !((_dressupViewModel as DressupViewModel).SelectedTab == DressupViewModel.DressupTabEnum.VipShop);
			}

			// A locked element is hidden only when it has an unlock quest, is above the fashion
			// hide level, or is a mystery item.
			ShowHidden = Locked && (_dressupObject.GetUnlockQuestId() > 0 || UnlockLevel > UserDataService.GetFashionHideLevel() || isMysteryContentItem || isMysteryRewardItem);
			IsPreviewing = _dressupViewModel.IsPreviewing(_dressupObject);
			ShowName = !IsProduct && IsPreviewing;

			bool isDownloaded = DressupObject.IsObjectDownloaded;

			// An object that is not yet downloaded is always hidden, and it is marked as
			// downloading only once its level is reached or the user has unlocked it.
			if (!isDownloaded)
			{
				ShowDesignHeader = false;
				ShowHidden = true;

				if (UnlockLevel <= UserDataService.UserData.UserLevel || userUnlocked)
				{
					isDownloading = true;
				}
			}

			// A contest reward uses its own IsDownloaded flag and overrides the isDownloading
			// value set above.
			if (_dressupObject is ContestRewardItem)
			{
				isDownloading = !((ContestRewardItem)_dressupObject).IsDownloaded;

				if (isDownloading)
				{
					ShowDesignHeader = false;
					ShowHidden = true;
				}
			}

			// Hidden elements get no thumbnail. Poses and expressions take theirs from their own
			// records, and items take theirs from UserDataService only when downloaded.
			if (ShowHidden)
			{
				_TempThumnail = null;
				IsTimeLimited = false;
				IsDesignTimeLimited = false;
			}
			else if (_dressupObject.UnlockType == UnlockTypeEnum.Pose)
			{
				SellaZo.Models.DB.Pose _pose = UserDataService.GetPose(_dressupObject.UnlockId);
				_TempThumnail = _pose != null ? _pose.GetThumbnail() : null;
				IsTimeLimited = false;
				IsDesignTimeLimited = false;
			}
			else if (_dressupObject.UnlockType == UnlockTypeEnum.Expression)
			{
				SellaZo.Models.DB.Expression expression = UserDataService.GetExpression(_dressupObject.UnlockId);
				_TempThumnail = expression != null ? expression.GetThumbnail() : null;
				IsTimeLimited = false;
				IsDesignTimeLimited = false;
			}else
			{

				_TempThumnail = !isDownloaded ? null : UserDataService.GetItemThumbnail(actualItem);	

				// A tag of 0 when not downloaded sends the switch to the default branch, which
				// clears all badges. Tag 116 sets a new-item flag and 118 sets a time-limited
				// flag; ShowDesignHeader picks the design variant of each flag.
				int uiDisplayTag = !isDownloaded ? 0 : UserDataService.GetItemUiDisplayTag(actualItem);

				switch (uiDisplayTag)
				{
					case 116:
						if (ShowDesignHeader)
						{
							IsDesignTimeLimited = false;
							IsTimeLimited = false;
							IsNewItem = false;
							IsDesignNewItem = true;
						}
						else 
						{
							IsDesignTimeLimited = false;
							IsTimeLimited = false;
							IsNewItem = true;
							IsDesignNewItem = false;
						}
						break;
					case 118:
					
						if (ShowDesignHeader)
						{
							IsDesignTimeLimited = true;
							IsTimeLimited = false;
							IsNewItem = false;
							IsDesignNewItem = false;
						}
						else
						{
							IsDesignTimeLimited = false;
							IsTimeLimited = true;
							IsNewItem =  false;
							IsDesignNewItem = false;
						}
						break;
					default:
						IsDesignTimeLimited = false;
						IsTimeLimited = false;
						IsNewItem =  false;
						IsDesignNewItem = false;
						break;
				}
			}

			// Recomputed after all of the above; actualItem may be null here.
			IsWearing = _dressupViewModel.IsWearing(actualItem, _dressupObject.UnlockType, _dressupObject.UnlockId);

			// Decides which one of the video, plain or VIP unlock buttons is shown. Worn items and
			// objects that are not item, pose or expression show none.
			if (_dressupObject is DressupViewModel.CurrentlyWornItem)
			{
				HideAllUnlockButtons();
			}
			else if (_dressupObject.UnlockType == UnlockTypeEnum.Item || _dressupObject.UnlockType == UnlockTypeEnum.Pose || _dressupObject.UnlockType == UnlockTypeEnum.Expression)
			{
				if (!userUnlocked)
				{
					if (_dressupObject is Product && _dressupViewModel != null)
					{
						if ((_dressupViewModel as DressupViewModel).SelectedTab == DressupViewModel.DressupTabEnum.VipShop)
						{
							if (!Locked)
							{
								ShowUnlockButtonHideOthers();
							}
							else
							{
								HideAllUnlockButtons();
							}
						}
						else
						{
							// A product outside the VipShop tab can be bought only when it
							// requires a purchase in dressup and is not locked.
							bool enablePurchase = _dressupObject.RequiresPurchaseInDressup && !Locked;

							if (enablePurchase)
							{
								ShowVideoUnlockOrUnlockButton();
							}
							else
							{
								HideAllUnlockButtons();
							}
						}
					}
					else if (_dressupObject.RequiresPurchaseInDressup && !Locked)
					{
						ShowVideoUnlockOrUnlockButton();
					}
					else
					{
						HideAllUnlockButtons();
					}

					// Reads "Buy" only when the plain unlock button ended up visible; the video
					// button case reads "Unlock".
					UnlockButtonText = ShowUnlockButton ? "Buy" : "Unlock";
					
					// Runs after the label is chosen, so this override changes the buttons but not
					// UnlockButtonText.
					if (IsDailySpecialPopup)
					{
						ShowVideoUnlockOrUnlockButton();
					}
				}
				else
				{
					HideAllUnlockButtons();
				}
			}
			else
			{
				UnlockButtonText = "Unlock";
				HideAllUnlockButtons();
			}

			// The design case applies to a product that has reached its level and was never
			// unlocked or stocked, and it overrides the label with "Design". Example:
			// GemDesignCost 0 and DesignCost 500 give the coin currency and getDesignCost(vip,
			// 500).
			if (_dressupObject.GetUnlockLevel() <= UserDataService.UserData.UserLevel && _dressupObject.IsProduct() && !userUnlocked && !stockBefore)
			{
				int currentVipLevel = UserDataService.CurrentVIPLevelConfig.VipLevel;
				UnlockButtonText = "Design";

				if (_dressupObject is Product)
				{
					Product _product = (Product)_dressupObject;
					UnlockCost = _product.GemDesignCost <= 0 ? UserDataService.getDesignCost(currentVipLevel, _product.DesignCost).ToString() : UserDataService.getDesignCost(currentVipLevel, _product.GemDesignCost).ToString();
					UnlockCostCurrency = _product.GemDesignCost <= 0 ? "coin" : "gem";
				}
				else if (_dressupObject is DressupViewModel.CurrentlyWornItem)
				{
					DressupViewModel.CurrentlyWornItem _currentWornItem = (DressupViewModel.CurrentlyWornItem)_dressupObject;
					UnlockCost = _currentWornItem.Product.GemDesignCost <= 0 ? UserDataService.getDesignCost(currentVipLevel, _currentWornItem.Product.DesignCost).ToString() : UserDataService.getDesignCost(currentVipLevel, _currentWornItem.Product.GemDesignCost).ToString();
					UnlockCostCurrency = _currentWornItem.Product.GemDesignCost <= 0 ? "coin" : "gem";
				}

				// For an object that is neither a Product nor a CurrentlyWornItem, UnlockCost
				// keeps its previous value going into the discount step.
				UpdateDiscountItem();
			}
			else
			{
				bool useGem = false;
				// The service reports through useGem which currency the returned cost is in.
				int cost = UserDataService.GetUnlockItemCost(DressupObject, out useGem); 
				UnlockCostCurrency = useGem ? "gem" : "coin";
				UnlockCost = cost.ToString();
				UpdateDiscountItem();
			}

			// Cleared on each pass, then set to the small brand image only for non-customization
			// items whose brand image path does not contain "main", in any letter case.
			CollectionSpriteName = string.Empty;

			if (actualItem != null && !(_dressupObject is YouCustomization))
			{
				Brand brand = UserDataService.GetBrand(actualItem.BrandId);

				if (brand != null && !brand.BrandImagePath.ToLower().Contains("main"))
				{
					CollectionSpriteName = string.Format("{0}", brand.BrandSmallImagePath); 
				}
			}

			// For category 47 customization items, TattooUILabel supplies the tag text.
			if (actualItem != null && actualItem.CategoryId == 47 && _dressupObject is YouCustomization)
			{
				TagText = ((SellaZo.Models.DB.YouCustomization)_dressupObject).TattooUILabel;
			}

			// Builds the CheatInfo text only while UserData.IsCheating is set. Example: level 3,
			// name "Hat", item 12 gives "Lv: 3 Hat Item ID:12". Poses and expressions show their
			// animation asset id instead of the item id.
			if (UserDataService.UserData.IsCheating)
			{
				string objName = string.Empty;
				int lvl = 0;
				int itemId = 0;
				if (DressupObject != null)
				{
					objName = DressupObject.GetName();
				}
				
				if (DressupObject != null)
				{
					lvl = DressupObject.GetUnlockLevel();
				}
				
				if (DressupObject != null)
				{
					itemId = DressupObject.GetItemId();
				}
				
				CheatInfo = "Lv: " + lvl + " " + objName + " Item ID:" + itemId;
				
				if (DressupObject.UnlockType == UnlockTypeEnum.Pose)
				{
					itemId = (DressupObject as SellaZo.Models.DB.Pose).BodyAnimationAssetId;
					CheatInfo = "Lv: " + lvl + " " + objName + " Ani:" + itemId;
				}
				
				
				
				if (DressupObject.UnlockType == UnlockTypeEnum.Expression)
				{
					itemId = (DressupObject as SellaZo.Models.DB.Expression).FaceAnimationAssetId;
					CheatInfo = "Lv: " + lvl + " " + objName + " Ani:" + itemId;
				}
				
				if (DressupObject.UnlockType == UnlockTypeEnum.Item && DressupObject.GetItemId() == 0) {
					itemId = (DressupObject as SellaZo.Models.DB.Item).AppLibraryJsonAssetId;
				}
				
				// For a real item the text also shows the Efa 3D asset id or the JSON asset id,
				// depending on IsEfaAsset.
				if (DressupObject.GetItemId() > 0 && actualItem != null)
				{
					if (actualItem.IsEfaAsset)
					{
						CheatInfo = "Lv: " + lvl + " " + objName + " Item ID:" + itemId + " Efa: " + actualItem.AppLibrary3DAssetId;
					}
					else
					{
						CheatInfo = "Lv: " + lvl + " " + objName + " Item ID:" + itemId + " Json: " + actualItem.AppLibraryJsonAssetId;
					}
				}
			}

			// Publishes the result last: RefreshNow signals completion, IsRefreshing re-enables
			// normal selection, and the staged thumbnail appears.
			RefreshNow = true;
			IsRefreshing = false;
			Thumbnail = _TempThumnail;
		});
	}

	/// <summary>
	/// Looks up the Product or YouCustomization by UnlockId and shows the video button when it is a
	/// video-ads item, or the plain button otherwise. It hides all buttons when the lookup fails
	/// and shows the plain button for any other type.
	/// </summary>
	public void ShowVideoUnlockOrUnlockButton()
	{

		if (_dressupObject is Product)
		{
			Product _product = UserDataService.GetProductByItemId(_dressupObject.UnlockId);

			if (_product != null )
			{
				if (_product.IsVideoAdsItem)
				{
					ShowVideoUnlockButtonHideOthers();
				}
				else
				{
					ShowUnlockButtonHideOthers();
				}
			} 
			else
			{
				HideAllUnlockButtons();
			}
		} 
		else if (_dressupObject is YouCustomization)
		{
			YouCustomization _youCustom = UserDataService.GetYouCustomizationByItemId(_dressupObject.UnlockId);
			if (_youCustom != null )
			{
				if (_youCustom.IsVideoAdsItem)
				{
					ShowVideoUnlockButtonHideOthers();
				}
				else
				{
					ShowUnlockButtonHideOthers();
				}
			}
			else
			{
				HideAllUnlockButtons();
			}
		}
		else
		{
			ShowUnlockButtonHideOthers();
		}
	}

	/// <summary>
	/// The three show methods and HideAllUnlockButtons below keep at most one of the three unlock
	/// buttons visible at a time.
	/// </summary>
	public void  ShowVideoUnlockButtonHideOthers()
	{
		ShowVideoUnlockButton = true;
		ShowUnlockButton = false;
		ShowVipUnlockButton = false;
	}

	public void  ShowUnlockButtonHideOthers()
	{
		ShowVideoUnlockButton = false;
		ShowUnlockButton = true;
		ShowVipUnlockButton = false;
	}

	public void  ShowVipUnlockButtonHideOthers()
	{
		ShowVideoUnlockButton = false;
		ShowUnlockButton = false;
		ShowVipUnlockButton = true;
	}

	public void  HideAllUnlockButtons()
	{
		ShowVideoUnlockButton = false;
		ShowUnlockButton = false;
		ShowVipUnlockButton = false;

	}
	
	/// <summary>
	/// UnlockCost must already hold integer text, since int.Parse throws otherwise. The format
	/// "{1}" uses only the second argument, so the result is the daily special cost alone. Example:
	/// a discount of 0.2 gives DiscountPercent "20".
	/// </summary>
	public void UpdateDiscountItem()
	{
		bool isDailyOnSale = UserDataService.IsDailyOnSaleItem(DressupObject);
		IsDailyOnSaleItem = isDailyOnSale;
		if (isDailyOnSale)
		{
			DiscountPercent = (UserDataService.GetDiscountPercent(DressupObject)*100).ToString();
			int oldCost = int.Parse(UnlockCost);

			UnlockCost = string.Format("{1}", oldCost, UserDataService.GetDailySpecialCost(DressupObject, oldCost));
		}
	}

	/// <summary>
	/// Lets one element be reused for another object; Refresh clears the old thumbnail when the
	/// item id differs.
	/// </summary>
	public void UpdateElement(IDressupObject obj, float delay) 
	{
		DressupObject = obj;

		Refresh(delay);
	}

	private bool _showInfoBtnInVipShop;
	public bool ShowInfoBtnInVipShop
	{
		get { return _showInfoBtnInVipShop; }
		
		set 
		{ 
			if (value != _showInfoBtnInVipShop)
			{
				_showInfoBtnInVipShop = value;
			}

			RaisePropertyChanged(() => ShowInfoBtnInVipShop);
		}
	}	

	/// <summary>
	/// Kept as text for binding and rewritten by UpdateDiscountItem when a daily sale applies.
	/// </summary>
	private string _unlockWithGemsCost;
	public string UnlockCost
	{
		get { return _unlockWithGemsCost; }
		
		set 
		{ 
			_unlockWithGemsCost = value;

			RaisePropertyChanged(() => UnlockCost);
		}
	}

	private bool _showUnlockWithGemsButton;
	public bool ShowUnlockButton
	{
		
		get { return _showUnlockWithGemsButton; }
		
		set 
		{ 
			if (value != _showUnlockWithGemsButton)
			{
				_showUnlockWithGemsButton = value;
			}

			RaisePropertyChanged(() => ShowUnlockButton);
		}
	}	
	
	private bool _showVideoUnlockButton;
	public bool ShowVideoUnlockButton
	{
		
		get { return _showVideoUnlockButton; }
		
		set 
		{ 
			if (value != _showVideoUnlockButton)
			{
				_showVideoUnlockButton = value;
			}
			
			RaisePropertyChanged(() => ShowVideoUnlockButton);
		}
	}
	
	private ICommand _showVideoPopupCommand;
	public ICommand ShowVideoPopupCommand
	{
		
		get
		{
			return _showVideoPopupCommand ?? (_showVideoPopupCommand = new MvxCommand(_onVideoPopupClicked));
		}
	}
	
	/// <summary>
	/// The constructor's callback is invoked without a null check, so it must be supplied for this
	/// command to work.
	/// </summary>
	private void _onVideoPopupClicked()
	{
		if (DressupObject != null)
		{
			OpenWatchVideoPopup(this);
		} 
	}

	private bool _showVipUnlockButton;
	public bool ShowVipUnlockButton
	{
		
		get { return _showVipUnlockButton; }
		
		set 
		{ 
			if (value != _showVipUnlockButton)
			{
				_showVipUnlockButton = value;
			}
			
			RaisePropertyChanged(() => ShowVipUnlockButton);
		}
	}

	private ICommand _showVipAlertCommand;
	public ICommand ShowVipAlertCommand
	{
		
		get
		{
			return _showVipAlertCommand ?? (_showVipAlertCommand = new MvxCommand(_onVipBuyClicked));
		}
	}

	/// <summary>
	/// Shows the VIP alert for the object's minimum VIP level and passes _showVipPanel as the
	/// alert's action.
	/// </summary>
	private void _onVipBuyClicked()
	{
		if (DressupObject != null)
		{
			ShowAlert(
				AlertFactory.CreateUnlockInVipAlert(DressupObject.GetMinVipLevel()),
				_showVipPanel,
				null
			);
		} 
	}

	/// <summary>
	/// IsVipPanelShowing stays true from opening until the panel's close delegate runs.
	/// </summary>
	private void _showVipPanel()
	{
		if (DressupObject != null) 
		{
			VIPPanelViewModel _viewModel = new VIPPanelViewModel(UserDataService);
			_viewModel.SelectedVIPLevelConfig = UserDataService.GetVIPLevelConfig(DressupObject.GetMinVipLevel());
			_viewModel.CanJump = true;
			GameController.Instance.IsVipPanelShowing = true;
			ShowViewModel<VIPPanelViewModel>(_viewModel, null, delegate(object temp) {
				
				GameController.Instance.IsVipPanelShowing = false;
				
			});
		}
	}
	
	private ICommand _unlockCommand;
	public ICommand UnlockCommand
	{
		
		get
		{
			return _unlockCommand ?? (_unlockCommand = new MvxCommand(_onUnlockClicked));
		}
	}
	
	/// <summary>
	/// A product that was never designed and whose level is reached goes to Design, which needs the
	/// object to be a Product for the cast. Everything else goes to UnlockOrBuy. Both refresh at
	/// once on success.
	/// </summary>
	private void _onUnlockClicked()
	{
		if (_dressupObject.IsProduct() && 
		    !UserDataService.HasUserDesignedProduct(_dressupObject.GetProductId()) &&
		    UserDataService.UserData.UserLevel >= _dressupObject.GetUnlockLevel())
		{
			_dressupViewModel.Design((SellaZo.Models.DB.Product)DressupObject, (bool success) => {
				if (success)
				{
					Refresh(0f);
				}
			}, TransactionPlace.DRESSUP, 0);
		}
		else
		{
			_dressupViewModel.UnlockOrBuy(DressupObject, (bool success) => {
				if (success)
				{
					Refresh(0f);
				}
			}, TransactionPlace.DRESSUP, 0);
		}
	}

	private string _unlockButtonText;
	public string UnlockButtonText
	{
		get { return _unlockButtonText; }
		
		set 
		{ 
			_unlockButtonText = value;
			RaisePropertyChanged(() => UnlockButtonText);
		}
	}

	private string _unlockCostCurrency;
	public string UnlockCostCurrency
	{
		get { return _unlockCostCurrency; }
		
		set
		{ 
			_unlockCostCurrency = value;			
			RaisePropertyChanged(() => UnlockCostCurrency);
		}
	}

	private Vector3 _dressupElementViewLocalPosition;
	public Vector3 DressupElementViewLocalPosition
	{
		get { return _dressupElementViewLocalPosition; }
		
		set
		{ 
			_dressupElementViewLocalPosition = value;			
			RaisePropertyChanged(() => DressupElementViewLocalPosition);
		}
	}

	private Vector3 _leftArrowGlobalPosition;
	/// <summary>
	/// Backed by the field _leftArrowGlobalPosition, and passed to OpenCountTimePanel as its third
	/// argument.
	/// </summary>
	public Vector3 ForRightArrowGlobalPosition
	{
		get { return _leftArrowGlobalPosition; }
		
		set
		{ 
			_leftArrowGlobalPosition = value;			
			RaisePropertyChanged(() => ForRightArrowGlobalPosition);
		}
	}

	private Vector3 _rightArrowGlobalPosition;
	public Vector3 ForLeftArrowGlobalPosition
	{
		get { return _rightArrowGlobalPosition; }
		
		set
		{ 
			_rightArrowGlobalPosition = value;			
			RaisePropertyChanged(() => ForLeftArrowGlobalPosition);
		}
	}
	
	private string _collectionSpriteName;
	public string CollectionSpriteName
	{
		get { return _collectionSpriteName; }
		
		set
		{ 
			_collectionSpriteName = value;			
			RaisePropertyChanged(() => CollectionSpriteName);
		}
	}

	private TimeSpan _timeForResetCountdownTimer;
	public TimeSpan TimeForResetCountdownTimer
	{
		get { return _timeForResetCountdownTimer; }
		
		set
		{ 
			_timeForResetCountdownTimer = value;			
			RaisePropertyChanged(() => TimeForResetCountdownTimer);
		}
	}

	private ICommand _openCountdownPanelCommand;
	public ICommand OpenCountdownPanelCommand
	{
		
		get
		{
			return _openCountdownPanelCommand ?? (_openCountdownPanelCommand = new MvxCommand(_onCountdownPanelBtnClicked));
		}
	}

	private void _onCountdownPanelBtnClicked()
	{
		if (OpenCountTimePanel != null)
		{
			// The arguments go in the order element local position, ForRightArrowGlobalPosition,
			// then ForLeftArrowGlobalPosition.
			OpenCountTimePanel(this,DressupElementViewLocalPosition,ForRightArrowGlobalPosition,ForLeftArrowGlobalPosition);
			
		}
	}

	/// <summary>
	/// Poses and expressions look up their unlock record under their own type key, and all other
	/// objects under the item key; both use GetItemId. It needs DressupObject to be non-null, which
	/// Refresh ensures before calling it.
	/// </summary>
	public void CheckForResetCountdownTime()
	{
		string CacheKey;
		if (DressupObject.UnlockType == UnlockTypeEnum.Pose || DressupObject.UnlockType == UnlockTypeEnum.Expression)
		{
			CacheKey = UserUnlockItem.GetUnlockType(DressupObject.UnlockType);
		}
		else
		{
			CacheKey = UserUnlockItem.GetUnlockType(UnlockTypeEnum.Item);
		}

		UserUnlockItem userUnlockItem = UserDataService.getUserUnlockItemByUnlockId(CacheKey, DressupObject.GetItemId());

		TimeForResetCountdownTimer = GameController.Instance.ContestService.DressupObjectTimeRemaining(userUnlockItem);
	}
	
	/// <summary>
	/// Matches _onUnlockClicked but forwards fixedGem to Design or UnlockOrBuy; it is virtual so
	/// that subclasses can change the purchase path.
	/// </summary>
	public virtual void  OnBuyItem(int fixedGem= 0)
	{
		if (_dressupObject.IsProduct() && !UserDataService.HasUserDesignedProduct(_dressupObject.GetProductId()) &&
		    UserDataService.UserData.UserLevel >= _dressupObject.GetUnlockLevel())
		{
			_dressupViewModel.Design((SellaZo.Models.DB.Product)DressupObject, delegate(bool success)
            {
                if (success)
                {
                    Refresh(0f);
                }
			}, TransactionPlace.DRESSUP, fixedGem);
		}
		else
		{
			_dressupViewModel.UnlockOrBuy(DressupObject, delegate(bool success)
           {
				if (success)
				{
					Refresh(0f);
				}
			}, TransactionPlace.DRESSUP, fixedGem);
		}
	}
}
