/*
 * Backs one selectable decoration item in a build screen: it wraps an IDecorationElement in
 * displayObject and exposes bindable properties, each raising a change notification when set.
 * UpdateElement copies values from displayObject and maps BoutiqueId to a short code. It then
 * calls _updateElement to derive a DecorateElementState from quest, level and ownership, and uses
 * that state to choose the unlock cost, the manufacturer sprite and the cheat text. It finishes
 * with RefreshThumbnail, which can force the state to Hidden while the object is not downloaded.
 * The two commands forward taps to the callbacks given to the constructor.
 */
using System;
using UnityEngine;
using Cirrious.MvvmCross.ViewModels;
using DG.Tweening;
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Services;
using System.Windows.Input;
using System.ComponentModel;

/// <summary>
/// Generic Decorate element ViewModel Base, CustomViewModel should override this class.
/// Basically it needs IDecorationElement data(rarely Furniture) and each ViewModel should know how to set its data.
/// Generic user interface, user interaction element along with animation.
/// </summary>
public class DecorateElementViewModel : BaseViewModel
{
    /// <summary>
    /// Source of every value shown. UpdateElement returns early when it is null, but
    /// UpdateStockAvailable, RefreshThumbnail and the unlock command use it without checking, so it
    /// must be assigned before they run.
    /// </summary>
    public IDecorationElement displayObject;
    private System.Action<DecorateElementViewModel> _onSelectedCallback;
    private string _thumbnail;
    private int _stockAvailable;
    private bool _isGemItem;
    private bool _isGemUnlockItem;
    private string _uniqueboutiqueName;
    private int _cost;
    private int _unlockLevel;
    private int _unlockQuestId;
    private bool _triggerDeselect;
    private bool _triggerSelect;
    private string _lockMessage;
    private bool _isSelected;
    private bool _isExistingCountShow;
    private int _existingCount;
    private bool _isMaxStock;
    private ICommand _onSelectedCommand;
    private DecorateElementState _State = DecorateElementState.Locked; // default to locked, updateElement will change this
    private string _collectionSpriteName;
    private bool _IsNewItem;
    private bool _IsTimeLimited;
    private string _cheatInfo = string.Empty;

    /// <summary>
    /// Plain field with no change notification, written only by RefreshThumbnail.
    /// </summary>
    public bool IsDownloading;

    /// <summary>
    /// The parent must be non-null because UserDataService is taken from it. Both callbacks are
    /// stored and later invoked by the commands without null checks.
    /// </summary>
    public DecorateElementViewModel(BuildViewModel parent, System.Action<DecorateElementViewModel> onSelectedCallback, System.Action<IDecorationElement> onUnlockWithGemsClickedCallback)
    {
        Parent = parent;
        UserDataService = parent.UserDataService;
        _onSelectedCallback = onSelectedCallback;
        _onUnlockClickedCallback = onUnlockWithGemsClickedCallback;
        ShowUnlockButton = false;
    }

    /// <summary>
    /// Hides the base property with a typed cast; if base.Parent holds anything other than a
    /// BuildViewModel, the getter throws InvalidCastException.
    /// </summary>
    public new BuildViewModel Parent
    {
        get
        {
            return (BuildViewModel)base.Parent;
        }
        set
        {
            base.Parent = value;
        }
    }


    public string Thumbnail
    {
        get
        {
            return _thumbnail;
        }
        set
        {
            _thumbnail = value;
            this.RaisePropertyChanged(() => Thumbnail);

        }

    }

    public int StockAvailable
    {
        get
        {
            return _stockAvailable;
        }
        set
        {
            _stockAvailable = value;
            this.RaisePropertyChanged(() => StockAvailable);
        }
    }

    public bool IsGemItem
    {
        get
        {
            return _isGemItem;
        }
        set
        {
            _isGemItem = value;
            this.RaisePropertyChanged(() => IsGemItem);
        }
    }

	public bool IsGemUnlockItem
	{
		get
		{
            return _isGemUnlockItem;
		}
		set
		{
            _isGemUnlockItem = value;
            this.RaisePropertyChanged(() => IsGemUnlockItem);
		}
	}

    public string UniqueboutiqueName
    {
        get
        {
            return _uniqueboutiqueName;
        }
        set
        {
            _uniqueboutiqueName = value;
            this.RaisePropertyChanged(() => UniqueboutiqueName);
        }
    }

    public int Cost
    {
        get
        {
            return _cost;
        }
        set
        {
            _cost = value;
            this.RaisePropertyChanged(() => Cost);
        }
    }

    public DecorateElementState State
    {
        get
        {
            return _State;
        }
        set
        {
            _State = value;
            this.RaisePropertyChanged(() => State);
        }
    }

    public int UnlockLevel
    {
        get
        {
            return _unlockLevel;
        }
        set
        {
            _unlockLevel = value;
            this.RaisePropertyChanged(() => UnlockLevel);
        }
    }

    public int UnlockQuestId
    {
        get
        {
            return _unlockQuestId;
        }
        set
        {
            _unlockQuestId = value;
            this.RaisePropertyChanged(() => UnlockQuestId);
        }
    }

    /// <summary>
    /// The setter discards the assigned value and only raises the notification, so the getter keeps
    /// returning the field, which nothing in this class assigns.
    /// </summary>
    public bool TriggerDeselect
    {
        get
        {
            return _triggerDeselect;
        }
        set
        {
            this.RaisePropertyChanged(() => TriggerDeselect);
        }
    }

    /// <summary>
    /// Same as TriggerDeselect: assigning only raises the notification and never changes the stored
    /// value.
    /// </summary>
    public bool TriggerSelect
    {
        get
        {
            return _triggerSelect;
        }
        set
        {
            this.RaisePropertyChanged(() => TriggerSelect);
        }
    }

    /// <summary>
    /// The notification is raised even when the value is unchanged, so bound views refresh on every
    /// assignment.
    /// </summary>
    public string LockMessage
    {
        get
        {
            return _lockMessage;
        }
        set
        {
            if (value != _lockMessage)
            {
                _lockMessage = value;
            }
            this.RaisePropertyChanged(() => LockMessage);
        }
    }

    public bool IsSelected
    {
        get
        {
            return _isSelected;
        }

        set
        {
            _isSelected = value;
            this.RaisePropertyChanged(() => IsSelected);
        }
    }

    public bool IsExistingCountShow
    {
        get
        {
            return _isExistingCountShow;
        }
        set
        {
            _isExistingCountShow = value;
            this.RaisePropertyChanged(() => IsExistingCountShow);
        }
    }

    public int ExistingCount
    {
        get
        {
            return _existingCount;
        }
        set
        {
            _existingCount = value;
            this.RaisePropertyChanged(() => ExistingCount);
        }
    }

    public bool IsMaxStock
    {
        get
        {
            return _isMaxStock;
        }
        set
        {
            _isMaxStock = value;
            this.RaisePropertyChanged(() => IsMaxStock);
        }
    }

    public ICommand OnSelectedCommand
    {
        get
        {
            // Created lazily on first access and cached, so bindings always see the same command
            // instance.
            return _onSelectedCommand ?? (_onSelectedCommand = new MvxCommand(_onSelect));
        }
    }

    /// <summary>
    /// Virtual so derived view models can replace the selection behaviour; the base version passes
    /// this view model to the constructor's callback.
    /// </summary>
    protected virtual void _onSelect()
    {
        _onSelectedCallback(this);
    }

    /// <summary>
    /// Updates the element. The element need to know the owner ViewModel (Wallpaper, Floor, Furniture) to see what is selected to know how to display UI.
    /// </summary>
    public void UpdateElement(object sender = null, PropertyChangedEventArgs e = null)
    {
        // With no element assigned, nothing is reset, so every property keeps its previous value.
        if (displayObject == null)
        {
            return;
        }

        IsGemItem = displayObject.IsGemItem;
        StockAvailable = displayObject.StockAvailable;
        Cost = displayObject.DisplayCost;
        UnlockLevel = displayObject.UnlockLevel;
        IsMaxStock = displayObject.IsMaxStock;
        UnlockQuestId = displayObject.UnlockQuestId;

        // Reset to false on every update; nothing in this class sets it to true.
        ShowUnlockButton = false;
        // Ids outside 0 to 5 match no case, so UniqueboutiqueName keeps whatever it held before.
        // For example, BoutiqueId 3 gives "MI".
        switch (displayObject.BoutiqueId)
        {
            case 0:
                UniqueboutiqueName = string.Empty;
                break;
            case 1:
                UniqueboutiqueName = "SF";
                break;
            case 2:
                UniqueboutiqueName = "LV";
                break;
            case 3:
                UniqueboutiqueName = "MI";
                break;
            case 4:
                UniqueboutiqueName = "LA";
                break;
            case 5:
                UniqueboutiqueName = "NY";
                break;
        }
        // Must run after UnlockQuestId, UnlockLevel and StockAvailable are copied above, because
        // it reads them. It must also run before the checks below, which branch on the State it
        // sets.
        _updateElement();

        // True only when the parent's current selection is this same element instance.
        IsSelected = Parent.SelectedElement == displayObject && Parent.SelectedElement != null;

        // Deselection hides the existing count, but selection does not show it here.
        if (!IsSelected)
        {
            IsExistingCountShow = false;
        }

        if (State == DecorateElementState.Locked)
        {
            var isGemUnlockItem = false;
            // The service returns the cost and reports through the out parameter whether it is
            // paid in gems.
            UnlockCost = UserDataService.GetUnlockItemCost(displayObject, out isGemUnlockItem);
            IsGemUnlockItem = isGemUnlockItem;
        }
		else if (State == DecorateElementState.NotDesigned)
		{
			// A positive gem cost takes priority over the coin cost. For floor tiles and
			// wallpapers, the price is recomputed from the VIP level and written to Cost as well,
			// so the displayed cost matches the unlock cost. In states other than Locked and
			// NotDesigned, UnlockCost keeps its previous value.
			if (displayObject.GemCost > 0)
            {
                if (displayObject.DecorationType == DecorationTypeEnum.FloorTile || displayObject.DecorationType == DecorationTypeEnum.Wallpaper)
                {
                    UnlockCost = UserDataService.getTileWallPrice(UserDataService.CurrentVIPLevelConfig.VipLevel, displayObject.GemCost);
                    Cost = UnlockCost;
				}
                else
                {
                    UnlockCost = displayObject.GemCost;
                }
                IsGemUnlockItem = true;
            }
			else
            {
                if (displayObject.DecorationType == DecorationTypeEnum.FloorTile || displayObject.DecorationType == DecorationTypeEnum.Wallpaper)
                {
                    UnlockCost = UserDataService.getTileWallPrice(UserDataService.CurrentVIPLevelConfig.VipLevel, displayObject.CoinCost);
                    Cost = UnlockCost;
				}
                else
                {
                    UnlockCost = displayObject.CoinCost;
                }
                IsGemUnlockItem = false;
            }
		}

        CollectionSpriteName = string.Empty;
        // Ids 0 and 1 are both skipped. If the manufacturer lookup returns null, the sprite name
        // stays empty.
        if (displayObject.ManufacturerId > 1) // not None
        {
            var manufacturer = UserDataService.GetManufacturer(displayObject.ManufacturerId);
            if (manufacturer != null)
            {
                CollectionSpriteName = string.Format("{0}", manufacturer.ManufacturerSmallImagePath);
            }
        }

        // Builds a debug label from the level and name. For example, level 12 and name "Lamp" give
        // "Lv: 12 Lamp". CheatInfo is not cleared when cheating is off, so it keeps its last
        // value.
        if (UserDataService.UserData.IsCheating)
        {
            string name = string.Empty;
            int unlockLevel = 0;
            if (displayObject != null)
            {
                name = displayObject.Name;
            }
            if (displayObject != null)
            {
                unlockLevel = displayObject.UnlockLevel;
            }
            CheatInfo = string.Format("Lv: {0} {1}", unlockLevel, name);
        }
        // Runs last because it may overwrite State with Hidden and reads State for the new-item
        // tag.
        RefreshThumbnail();
    }

    /// <summary>
    /// Sets LockMessage and State from the values UnlockLevel and UnlockQuestId copied earlier. The
    /// sender and event arguments are unused; the signature just fits a PropertyChanged handler.
    /// </summary>
    private void _updateElement(object sender = null, PropertyChangedEventArgs e = null)
    {
        // Update Lock Message
        bool isLocked = false;
        // With cheating on, the quest check is skipped, so quest requirements never lock the item.
        if (UserDataService.UserData.IsCheating)
        {
            isLocked = false;
        }
        else if (UnlockQuestId > 0)
        {
            // A quest that cannot be found counts as locked; the item unlocks once the quest is
            // either finished or rewarded. An UnlockQuestId of zero or less means there is no
            // quest requirement.
            var quest = GameController.Instance.QuestService.GetQuest(UnlockQuestId);
            // NOTE this is system level unlock requirement.
            isLocked = quest == null || !(quest.IsFinished() || quest.IsRewarded());
        }

        // The quest message wins over the level message. Otherwise an UnlockLevel of 15 shows
        // "Lv.15".
        if (isLocked)
        {
            LockMessage = string.Format("Quest");
        }
        else
        {
            LockMessage = string.Format("Lv.{0}", UnlockLevel);
        }

        // Determine state
        var userOwnedItem = UserDataService.HasUserUnlockItem(displayObject);
        var playerLevelCondition = UserDataService.UserData.UserLevel >= UnlockLevel;
        var questCondition = !isLocked;

        // not owned && (not required both condition) = locked
        var probablyLocked = !userOwnedItem && (!playerLevelCondition || !questCondition);
        if (userOwnedItem) probablyLocked = false;
        if (probablyLocked)
        {
            // A quest lock always hides the item, and a level lock hides it only above the hide
            // level. For example, with a hide level of 20, UnlockLevel 12 gives Locked and 25
            // gives Hidden.
            if (isLocked || UnlockLevel > UserDataService.GetFurnitureHideLevel())
            {
                State = DecorateElementState.Hidden;
            }
            else
            {
                State = DecorateElementState.Locked;
            }
        }
        else // owned || (required both condition met)
        {
			// A design item becomes Designed only when owned. Meeting the level and quest
			// conditions without owning it gives NotDesigned, which UpdateElement prices as an
			// unlock.
			if (displayObject.NeedDesign)
			{
				if (userOwnedItem)
				{
					State = DecorateElementState.Designed;
				}
				else
				{
					State = DecorateElementState.NotDesigned;
				}
			}
			else
			{
				// Uses the StockAvailable copied from displayObject at the start of UpdateElement.
				if (StockAvailable > 0)
				{
                    State = DecorateElementState.HaveStock;
				}
				else
				{
                    State = DecorateElementState.CanBuy;
				}
			}
        }
    }

    /// <summary>
    /// Updates the stock available. See _updateElement() that updates Element UI.
    /// </summary>
    public virtual void UpdateStockAvailable(object sender = null, PropertyChangedEventArgs e = null)
    {
        // After the full update, a full stock replaces any visible state with MaxQuantity. Locked
        // and Hidden, including the Hidden set by RefreshThumbnail, are left alone.
        StockAvailable = displayObject.StockAvailable;
        UpdateElement();

        if (State != DecorateElementState.Locked && State != DecorateElementState.Hidden && IsMaxStock)
        {
            State = DecorateElementState.MaxQuantity;
        }
    }

    /// <summary>
    /// Empty hook for derived view models; the base class does nothing here.
    /// </summary>
    public virtual void UpdateDisplayCost(object sender = null, PropertyChangedEventArgs e = null)
    {
    }

    public string CollectionSpriteName
    {
        get
        {
            return _collectionSpriteName;
        }
        set
        {
            _collectionSpriteName = value;
            this.RaisePropertyChanged(() => CollectionSpriteName);
        }
    }

    public bool IsNewItem
    {
        get
        {
            return _IsNewItem;
        }
        set
        {
            _IsNewItem = value;
            this.RaisePropertyChanged(() => IsNewItem);
        }
    }

    public bool IsTimeLimited
    {
        get
        {
            return _IsTimeLimited;
        }
        set
        {
            _IsTimeLimited = value;
            this.RaisePropertyChanged(() => IsTimeLimited);
        }
    }

    public void RefreshThumbnail()
    {
        // When the object is not downloaded, ownership is checked by decoration type, and any
        // other type counts as not owned. The item is then always shown as Hidden, with no
        // thumbnail or tags.
        if (displayObject.IsObjectDownloaded == false)
        {
            var userOwnedItem = false;
            switch (displayObject.DecorationType)
            {
                case DecorationTypeEnum.Furniture:
                    userOwnedItem = UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Furniture),
                        displayObject.UnlockId);
                    break;
                case DecorationTypeEnum.Wallpaper:
                    userOwnedItem = UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Wallpaper),
                        displayObject.UnlockId);
                    break;
                case DecorationTypeEnum.FloorTile:
                    userOwnedItem = UserDataService.HasUserUnlockItem(UserUnlockItem.GetUnlockType(UnlockTypeEnum.FloorTile),
                        displayObject.UnlockId);
                    break;
            }

            // IsDownloading is set only if the user could use the item. If neither condition
            // holds, it keeps its prior value.
            if (userOwnedItem || displayObject.UnlockLevel <= UserDataService.UserData.UserLevel)
            {
                IsDownloading = true;
            }

            State = DecorateElementState.Hidden;
            Thumbnail = null;
            IsTimeLimited = false;
            IsNewItem = false;
        }
        else
        {
            IsDownloading = false;
            Thumbnail = displayObject.Thumbnail;
            // Tag 116 marks the item as new only when it is not hidden, tag 118 marks it
            // time-limited, and any other tag clears both flags.
            switch (displayObject.DisplayTagId)
            {
                case 116:
                    if (State != DecorateElementState.Hidden)
                    {
                        IsTimeLimited = false;
                        IsNewItem = true;
                    }
                    else
                    {
                        IsTimeLimited = false;
                        IsNewItem = false;
                    }
                    break;
                case 118:
                    IsTimeLimited = true;
                    IsNewItem = false;
                    break;
                default:
                    IsTimeLimited = false;
                    IsNewItem = false;
                    break;
            }
        }
    }

    public bool ShowUnlockButton
    {
        get
        {
            return _showUnlockWithGemsButton;
        }
        set
        {
            // The notification is raised even when the value is unchanged, as with LockMessage.
            if (value != _showUnlockWithGemsButton)
            {
                _showUnlockWithGemsButton = value;
            }
            this.RaisePropertyChanged(() => ShowUnlockButton);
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
    /// Receives the element itself rather than this view model, unlike the selection callback.
    /// </summary>
    private System.Action<IDecorationElement> _onUnlockClickedCallback;
    private bool _showUnlockWithGemsButton;
    private int _unlockWithGemsCost;

    private void _onUnlockClicked()
    {
        _onUnlockClickedCallback(displayObject);
    }

    /// <summary>
    /// Backed by a gems-named field but also holds coin prices in the NotDesigned coin branch;
    /// IsGemUnlockItem tells which currency applies.
    /// </summary>
    public int UnlockCost
    {
        get
        {
            return _unlockWithGemsCost;
        }
        set
        {
            _unlockWithGemsCost = value;
            this.RaisePropertyChanged(() => UnlockCost);

        }
    }

    public string CheatInfo
    {
        get
        {
            return _cheatInfo;
        }
        set
        {
            _cheatInfo = value;
            this.RaisePropertyChanged(() => CheatInfo);
        }
    }
}
