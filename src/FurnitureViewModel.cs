/*
 * Presents one placed or placeable furniture piece to the UI and turns user actions on it into
 * service calls. The constructor copies the stored position, attachment, texture tiling and
 * rotation from the user's furniture record, then runs the on-sale handlers once and weakly
 * subscribes them so later product and quantity changes flow into the display properties. Commands
 * either edit the scene view directly (flip, sticker offset, rotate), persist a value through the
 * furniture service, or queue a staff task whose start and failure actions finish or undo the
 * work. The popover State is set in UpdateButton and by the clean-up flow, and DoAction reads it
 * to pick a clean-up, a coin collection, the mannequin dress-up or the order screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Net;
using EvdaFen.Threading;
using SellaZo;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class FurnitureViewModel : BaseViewModel
{
    /// <summary>
    /// Backing field for a flag whose setter always raises a change; ChangeColorVariation raises
    /// its change without writing it, so bindings treat it as a refresh signal.
    /// </summary>
    private bool _UpdateInfo;

    /// <summary>
    /// Taken once from the game controller in the constructor; every save, buy, place, remove,
    /// clean-up and quick-sell call goes through it.
    /// </summary>
    private FurnitureService _furnitureService;  

    private SellaZo.Models.DB.FurnitureColor _SelectedFurnitureColor;

    private bool _ShowImageDisplaySellCategorySprite;
    private string _ImageDisplaySellCategorySprite;
    private bool _IsEdit;

    private bool _IsIntersect;
    private bool _ShowFurnitureHints;

    /// <summary>
    /// Rotation and position as the view sees them; the public setters notify with old and new
    /// values, while SetRotation and SetPosition write here without notifying.
    /// </summary>
    private Vector3 _rotation;
    private Vector3 _position;
    private int _AttachedToId;
    private bool _IsWallAttachedTo;
    private Vector4 _TextureTilingAndOffset;

    /// <summary>
    /// Each command is created lazily on first read of its property and then reused, so bindings
    /// always get the same instance.
    /// </summary>
    private ICommand _SaveFurnitureLocationCommand;
    private ICommand _SaveAttachedToCommand;
    private ICommand _SaveIsWallAttachedToCommand;
    private ICommand _FlipCommand;
    private ICommand _SaveTextureTilingAndOffsetCommand;
    private ICommand _StickerUpCommand;
    private ICommand _StickerDownCommand;
    private ICommand _RotateFurnitureCommand;
    private ICommand _ChangeColorVariationCommand;
    private ICommand _BuyFurnitureCommand;
    private ICommand _PlaceFurnitureCommand;
    private ICommand _CancelBuildFurnitureCommand;
    private ICommand _RemoveFurnitureCommand;

    /// <summary>
    /// The parent list supplies the user data service and is stored as the base Parent, which the
    /// Parent property casts back.
    /// </summary>
    public FurnitureViewModel(FurnitureListViewModel parent, OmgFurniture furniture)
    {
        this._furnitureService = GameController.Instance.FurnitureService;

        this.Parent = parent;
        this.UserDataService = parent.UserDataService;
        this.FurnitureNew = furniture;

        this.Position = new Vector3(this.FurnitureNew.UserFurniture.PositionX, this.FurnitureNew.UserFurniture.PositionY, this.FurnitureNew.UserFurniture.PositionZ);
        this.AttachedToId = this.FurnitureNew.UserFurniture.AttachedToId;
        this.IsWallAttachedTo = this.FurnitureNew.UserFurniture.IsWallAttachedTo;

        // A stored X of zero is read as "never set", so the identity tiling (1,1,0,0) is used; any
        // other X loads all four stored components as they are.
        if (this.FurnitureNew.UserFurniture.TextureTilingAndOffsetX == 0)
        {
            this.TextureTilingAndOffset = new Vector4(1, 1, 0, 0);
        }
        else
        {
            this.TextureTilingAndOffset = new Vector4(this.FurnitureNew.UserFurniture.TextureTilingAndOffsetX, this.FurnitureNew.UserFurniture.TextureTilingAndOffsetY, this.FurnitureNew.UserFurniture.TextureTilingAndOffsetZ, this.FurnitureNew.UserFurniture.TextureTilingAndOffsetW);
        }

        // Only the Y angle is kept and wrapped with %, e.g. 450 becomes 90; C# % keeps the sign,
        // so -90 stays -90.
        this.Rotation = new Vector3(0, (this.FurnitureNew.UserFurniture.RotationY % 360), 0);

        this.SelectedFurnitureColor = this.FurnitureNew.GetNowColor();

        // Each handler runs once before its subscription so the display properties hold the
        // current values even if no change event ever fires; the subscriptions go into the
        // disposables so they end with this view model.
        this.OnSaleProductIdChanged();
        AddDisposable(FurnitureNew.WeakSubscribe(() => FurnitureNew.OnSaleProductId, this.OnSaleProductIdChanged));
        this.QuantityChanged();
        AddDisposable(FurnitureNew.WeakSubscribe(() => FurnitureNew.OnSaleQuantity, this.QuantityChanged));
        this.MaxQuantityChanged();
        AddDisposable(FurnitureNew.WeakSubscribe(() => FurnitureNew.OnSaleMaxQuantity, this.MaxQuantityChanged));
        // Next clean-up time gets only this one initial call; later refreshes come from
        // UpdateButton being called from the other handlers or from outside.
        this.NextCleanUpTimeChanged();

        // The style tags read _displayProduct, which the product handler above has just set, so
        // they are announced once here.
        RaisePropertyChanged(() => StyleTag1);
        RaisePropertyChanged(() => StyleTag2);

        RaisePropertyChanged(() => ShowNoStockView);
    }

    public bool UpdateInfo
    {
        get
        {
            return this._UpdateInfo;
        }
        set
        {
            this._UpdateInfo = value;
            this.RaisePropertyChanged(() => this.UpdateInfo);
        }
    }

    public FurnitureListViewModel Parent { get { return (FurnitureListViewModel)base.Parent; } protected set { base.Parent = value; } }
    public OmgFurniture FurnitureNew { get; private set; }

    public SellaZo.Models.DB.FurnitureColor SelectedFurnitureColor
    {
        get
        {
            return this._SelectedFurnitureColor;
        }

        set
        {
            // Skipping equal values keeps the three notifications below from firing when the same
            // color is set again, as ChangeColorVariation can do.
            if (this._SelectedFurnitureColor == value)
                return;

            this._SelectedFurnitureColor = value; 

            this.RaisePropertyChanged(() => this.SelectedFurnitureColor);
            // The index and material name are derived from the selected color, so they are
            // announced together with it.
            this.RaisePropertyChanged(() => this.SelectedFurnitureColorIndex);
            this.RaisePropertyChanged(() => this.SelectedFurnitureColorMaterialName);
        }
    }

    public int SelectedFurnitureColorIndex
    {
        get
        {
            // IndexOf gives -1 when the selected color is null or not in the furniture's color
            // list.
            return this.FurnitureNew.FurnitureInfo.FurnitureColorList.IndexOf(this._SelectedFurnitureColor);
        }
    }

    public string SelectedFurnitureColorMaterialName
    {
        get
        {
            if (this._SelectedFurnitureColor != null)
            {
                // An explicit material name on the color wins; otherwise one is built from the
                // furniture's resource path and the color name.
                if(!string.IsNullOrEmpty(_SelectedFurnitureColor.ColorMaterialName))
                {
                    return _SelectedFurnitureColor.ColorMaterialName;    
                }
                return SellaZo.Models.DB.FurnitureColor.FurnitureColorMaterialName(this.FurnitureNew.FurnitureInfo.ResourcePath, this._SelectedFurnitureColor.ColorName);
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public Color FurnitureColor0
    {
        get
        {
            // The four swatch properties fall back to white when the list is shorter, e.g. with
            // two colors FurnitureColor2 and FurnitureColor3 are white.
            if (this.FurnitureNew.FurnitureInfo.FurnitureColorList.Count > 0)
            {
                return this.FurnitureNew.FurnitureInfo.FurnitureColorList[0].Color;
            }
            else
            {
                return Color.white;
            }
        }
    }

    public Color FurnitureColor1
    {
        get
        {
            if (this.FurnitureNew.FurnitureInfo.FurnitureColorList.Count > 1)
            {
                return this.FurnitureNew.FurnitureInfo.FurnitureColorList[1].Color;
            }
            else
            {
                return Color.white;
            }
        }
    }

    public Color FurnitureColor2
    {
        get
        {
            if (this.FurnitureNew.FurnitureInfo.FurnitureColorList.Count > 2)
            {
                return this.FurnitureNew.FurnitureInfo.FurnitureColorList[2].Color;
            }
            else
            {
                return Color.white;
            }
        }
    }

    public Color FurnitureColor3
    {
        get
        {
            if (this.FurnitureNew.FurnitureInfo.FurnitureColorList.Count > 3)
            {
                return this.FurnitureNew.FurnitureInfo.FurnitureColorList[3].Color;
            }
            else
            {
                return Color.white;
            }
        }
    }

    public bool ShowImageDisplaySellCategorySprite
    {
        get
        {
            // The getter is computed from the meta category and does not read the backing field;
            // the setter stores the field and raises a change so bindings re-read this computed
            // value.
            return this.FurnitureNew.MetaCategoryId == 5;
        }
        set
        {
            this._ShowImageDisplaySellCategorySprite = value;
            RaisePropertyChanged(() => ShowImageDisplaySellCategorySprite);
        }
    }

    public string ImageDisplaySellCategorySprite
    {
        get
        {
            // The sprite name is resolved lazily and cached; if there are no display-sell category
            // ids it stays null and the lookup is tried again on the next read.
            if (this._ImageDisplaySellCategorySprite == null)
            {
                if (this.FurnitureNew != null && this.FurnitureNew.FurnitureInfo != null)
                {
                    List<int> ids = this.FurnitureNew.FurnitureInfo.GetDisplaySellCategoryIds();
                    if (ids.Count > 0)
                    {
                        // Only the first display-sell category id is used for the sprite.
                        Category category = this.UserDataService.GetCategory(ids[0]);

                        this._ImageDisplaySellCategorySprite = category.SpriteName;
                    }
                }
            }
            return this._ImageDisplaySellCategorySprite;
        }
        set
        {
            this._ImageDisplaySellCategorySprite = value;
            RaisePropertyChanged(() => ImageDisplaySellCategorySprite);
        }
    }

    public bool IsEdit
    {
        // IsEdit notifies on every set, even with an unchanged value, unlike IsIntersect and
        // ShowFurnitureHints below.
        get { return this._IsEdit; }
        set
        {
            this._IsEdit = value;
            RaisePropertyChanged(() => IsEdit);
        }
    }

    public bool IsIntersect
    {
        get { return this._IsIntersect; }
        set
        {
            if (this._IsIntersect == value)
                return;

            this._IsIntersect = value;
            RaisePropertyChanged(() => IsIntersect);
        }
    }

    public bool ShowFurnitureHints
    {
        get { return this._ShowFurnitureHints; }
        set
        {
            if (this._ShowFurnitureHints == value)
                return;

            this._ShowFurnitureHints = value;
            RaisePropertyChanged(() => ShowFurnitureHints);
        }
    }

    public Vector3 Rotation
    {
        get
        {
            return this._rotation;
        }

        set
        {
            // The old value is captured so the change event carries both old and new rotation;
            // there is no equality check, so every set notifies.
            var oldRotation = this._rotation;
            this._rotation = value;

            RaisePropertyChanged(() => Rotation, oldRotation, value);
        }
    }

    /// <summary>
    /// Writes the rotation without raising any change, so bound listeners are not told about this
    /// update.
    /// </summary>
    public void SetRotation(Vector3 value)
    {
        this._rotation = value;
    }

    public Vector3 Position
    {
        get
        {
            return this._position;
        }

        set
        {

            var oldPosition = this._position;
            this._position = value;

            RaisePropertyChanged(() => Position, oldPosition, value);
        }
    }

    /// <summary>
    /// Writes the position without raising any change, matching SetRotation.
    /// </summary>
    public void SetPosition(Vector3 value)
    {
        this._position = value;
    }

    public int AttachedToId
    {
        get
        {
            return this._AttachedToId;
        }
        set
        {
            // Equal values return early so no change event fires for them.
            if (this._AttachedToId == value)
                return;

            this._AttachedToId = value;
            RaisePropertyChanged(() => AttachedToId);
        }
    }

    public bool IsWallAttachedTo
    {
        get
        {
            return this._IsWallAttachedTo;
        }
        set
        {
            if (this._IsWallAttachedTo == value)
                return;

            this._IsWallAttachedTo = value;
            RaisePropertyChanged(() => IsWallAttachedTo);
        }
    }

    public Vector4 TextureTilingAndOffset
    {
        get
        {
            return this._TextureTilingAndOffset;
        }
        set
        {
            // Vector4 equality in Unity is approximate, so a tiny difference counts as equal and
            // is not stored.
            if (this._TextureTilingAndOffset == value)
                return;

            this._TextureTilingAndOffset = value;
            RaisePropertyChanged(() => TextureTilingAndOffset); 
        }
    }

    public string FurnitureDisplayName
    {
        get
        {
            // Empty when either the furniture or its info record is missing, so the label never
            // gets null.
            return this.FurnitureNew != null && this.FurnitureNew.FurnitureInfo != null ? this.FurnitureNew.FurnitureInfo.DisplayName : string.Empty;
        }
    }

    public ICommand SaveFurnitureLocationCommand
    {
        get { return _SaveFurnitureLocationCommand ?? (_SaveFurnitureLocationCommand = new MvxCommand(SaveFurnitureLocation)); }
    }

    private void SaveFurnitureLocation()
    {
        // The saved angle is snapped to a multiple of 90 with Mathf.RoundToInt, which rounds
        // halves to even: 134 becomes 90, 136 becomes 180, 45 becomes 0 and 135 becomes 180.
        this._furnitureService.SavePositionAndRotation(this.FurnitureNew, this.Position, Mathf.RoundToInt(Rotation.y / 90) * 90);
    }

    public ICommand SaveAttachedToCommand
    {
        get { return _SaveAttachedToCommand ?? (_SaveAttachedToCommand = new MvxCommand<int>(SaveAttachedTo)); }
    }

    private void SaveAttachedTo(int attachedToId)
    {
        // Nothing is logged or saved when the id is unchanged; otherwise the local property is
        // updated first and then the service persists it.
        if (AttachedToId != attachedToId)
        {
            GameController.Instance.Log(string.Format("<color=teal>FurnitureViewModel</color>.SaveAttachedTo <color=blue>#{0}</color> -> <color=blue>#{1}</color>", this.FurnitureNew.UserFurniture.UserFurnitureId, attachedToId));

            this.AttachedToId = attachedToId;
            this._furnitureService.SaveAttachedTo(this.FurnitureNew, attachedToId);
        }
    }

    public ICommand SaveIsWallAttachedToCommand
    {
        get { return _SaveIsWallAttachedToCommand ?? (_SaveIsWallAttachedToCommand = new MvxCommand<bool>(SaveIsWallAttachedTo)); }
    }

    private void SaveIsWallAttachedTo(bool isWallAttachedTo)
    {
        // Same pattern as SaveAttachedTo: compare, update the bound property, then persist through
        // the service.
        if (IsWallAttachedTo != isWallAttachedTo)
        {
            GameController.Instance.Log(string.Format("<color=teal>FurnitureViewModel</color>.SaveIsWallAttachedTo <color=blue>#{0}</color> <color=blue>{1}</color>", this.FurnitureNew.UserFurniture.UserFurnitureId, isWallAttachedTo));

            this.IsWallAttachedTo = isWallAttachedTo;
            this._furnitureService.SaveIsWallAttachedTo(this.FurnitureNew, isWallAttachedTo);
        }
    }


    public ICommand FlipCommand
    {
        get { return _FlipCommand ?? (_FlipCommand = new MvxCommand(Flip)); }
    }

    private void Flip()
    {
        // Flip, StickerUp and StickerDown act on the scene view's material changer only; saving
        // the resulting tiling goes through SaveTextureTilingAndOffsetCommand.
        FurnitureView furnitureView = GameController.Instance.FurnitureService.GetFurnitureView(this.FurnitureNew);
        furnitureView.FurnitureController.MaterialChanger.FlipTexture();
    }

    public ICommand SaveTextureTilingAndOffsetCommand
    {
        get { return _SaveTextureTilingAndOffsetCommand ?? (_SaveTextureTilingAndOffsetCommand = new MvxCommand<Vector4>(SaveTextureTilingAndOffset)); }
    }

    private void SaveTextureTilingAndOffset(Vector4 tilingAndOffset)
    {
        // The inequality uses Unity's approximate Vector4 comparison, so near-identical values are
        // neither logged nor saved.
        if (this.TextureTilingAndOffset != tilingAndOffset)
        {
            GameController.Instance.Log(string.Format("<color=teal>FurnitureViewModel</color>.SaveTextureTilingAndOffset <color=blue>#{0}</color> <color=blue>{1}</color>", this.FurnitureNew.UserFurniture.UserFurnitureId, tilingAndOffset.ToString("F4")));

            this.TextureTilingAndOffset = tilingAndOffset;
            this._furnitureService.SaveTextureTilingAndOffset(this.FurnitureNew, tilingAndOffset);
        }
    }

    public ICommand StickerUpCommand
    {
        get { return _StickerUpCommand ?? (_StickerUpCommand = new MvxCommand(StickerUp)); }
    }

    private void StickerUp()
    {
        FurnitureView furnitureView = GameController.Instance.FurnitureService.GetFurnitureView(this.FurnitureNew);
        furnitureView.FurnitureController.MaterialChanger.OffsetTextureUp();
    }

    public ICommand StickerDownCommand
    {
        get { return _StickerDownCommand ?? (_StickerDownCommand = new MvxCommand(StickerDown)); }
    }

    private void StickerDown()
    {
        FurnitureView furnitureView = GameController.Instance.FurnitureService.GetFurnitureView(this.FurnitureNew);
        furnitureView.FurnitureController.MaterialChanger.OffsetTextureDown();
    }

    public ICommand RotateFurnitureCommand
    {
        get { return _RotateFurnitureCommand ?? (_RotateFurnitureCommand = new MvxCommand(RotateFurniture)); }
    }

    private void RotateFurniture()
    {
        FurnitureView furnitureView = GameController.Instance.FurnitureService.GetFurnitureView(this.FurnitureNew);
        // Sets the grid controller's rotation to the current Y plus 90 without wrapping, e.g. 270
        // becomes 360; this view model's Rotation is not written here.
        furnitureView.GridController.Rotation = new Vector3(0, Rotation.y + 90, 0);
        UserDataService.UserStatLogger.RotateFurniTotal++;
    }

    public ICommand ChangeColorVariationCommand
    {
        get { return _ChangeColorVariationCommand ?? (_ChangeColorVariationCommand = new MvxCommand<int>(ChangeColorVariation)); }
    }

    public void ChangeColorVariation(int index)
    {
        // The service returns null when no color was applied; only a non-null result updates the
        // selection and the recolor count.
        FurnitureColor newFurnitureColor = _furnitureService.ChangeColor(this.FurnitureNew, index);
        if (newFurnitureColor != null)
        {
            this.SelectedFurnitureColor = newFurnitureColor;
            UserDataService.UserStatLogger.RecoloredTotal++;
        }
        // Raised in both cases so bindings refresh even when the color did not change.
        RaisePropertyChanged(() => UpdateInfo);
    }

    public ICommand BuyFurnitureCommand
    {
        get { return _BuyFurnitureCommand ?? (_BuyFurnitureCommand = new MvxCommand(BuyFurniture)); }
    }

    private void BuyFurniture()
    {
        // Without free capacity for this furniture type the capacity popup is shown and the buy
        // request is not sent.
        if (!_furnitureService.HaveAvailableCapacity(FurnitureNew.FurnitureTypeId))
        {
            GameController.Instance.ShowBuyCapacityPopup(FurnitureNew.FurnitureTypeId, null);
            return;
        }

        // Everything below runs only when the service reports success; a failed buy leaves the
        // view model unchanged.
        _furnitureService.BuyFurniture(FurnitureNew, (success, showRewardRequest) =>
        {
            if (success)
            {
                // The reward goes into ShowRewardRequest so the bound view can show it.
                ShowRewardRequest = showRewardRequest;
                Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
                Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
                Publish(FurnitureUpdatedMessage.Buy(this, FurnitureNew.FurnitureId));
                FurnitureNew.UpdateRecentChangedFurnitureTime();
                GameController.Instance.QuestService.UpdatePlaceFurniture(FurnitureNew);
                GameController.Instance.SoundService.PlaySoundEffect("UnlockSomething");
                OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Buy_Furniture", UserDataService.UserData.UserLevel);
            	GameController.Instance.ContestRequirementService.OnFurnitureChanged();
            }
        });
    }

    public ICommand PlaceFurnitureCommand
    {
        get { return _PlaceFurnitureCommand ?? (_PlaceFurnitureCommand = new MvxCommand(PlaceFurniture)); }
    }

    private void PlaceFurniture()
    {
        // The capacity check blocks only placeholders, i.e. new pieces; a placed piece being moved
        // is placed again whatever the capacity.
        if (!_furnitureService.HaveAvailableCapacity(FurnitureNew.FurnitureTypeId) && FurnitureNew.IsPlaceHolder)
        {
            GameController.Instance.ShowBuyCapacityPopup(FurnitureNew.FurnitureTypeId, null);
            return;
        }
        _furnitureService.PlaceFurniture(FurnitureNew);

        GameController.Instance.QuestService.UpdatePlaceFurniture(FurnitureNew);
        FurnitureNew.UpdateRecentChangedFurnitureTime();      
        Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        UserDataService.UserStatLogger.FurniMoved++;
        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Place_Furniture", UserDataService.UserData.UserLevel);
        OmgGoogleAnalyticsService.Instance.LogRetentionModel("Decorated_Boutique");
        GameController.Instance.ContestRequirementService.OnFurnitureChanged();
    }

    public ICommand CancelBuildFurnitureCommand
    {
        get { return _CancelBuildFurnitureCommand ?? (_CancelBuildFurnitureCommand = new MvxCommand(CancelBuildFurniture)); }
    }

    /// <summary>
    /// Exits both modes and then removes every placeholder through the service, not just this
    /// piece's.
    /// </summary>
    private void CancelBuildFurniture()
    {
        Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        _furnitureService.RemoveAllPlaceHolder();
    }

    public ICommand RemoveFurnitureCommand
    {
        get { return _RemoveFurnitureCommand ?? (_RemoveFurnitureCommand = new MvxCommand(RemoveFurniture)); }
    }

    public void RemoveFurniture()
    {
        // The collections are sent back to normal mode only when the parent list is in Move mode.
        if (this.Parent.Mode == FurnitureCollectionViewMode.Move)
        {
            Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
            Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));

        }
        // The ids and the sale-stock flag are read before the service removes the furniture, so
        // the message and the stock check use the values from before removal.
        int furnitureId = FurnitureNew.FurnitureId;
        int userFurnitureId = FurnitureNew.UserFurniture.UserFurnitureId;
        // Counts as stock only with a product id above zero and a quantity above zero, e.g. an
        // empty shelf with a product id still gives false.
        bool hasSaleStock = FurnitureNew.OnSaleProductId > 0 && FurnitureNew.OnSaleQuantity > 0;
        _furnitureService.RemoveFurniture(FurnitureNew);
        GameController.Instance.QuestService.UpdatePlaceFurniture(FurnitureNew);
        FurnitureNew.UpdateRecentChangedFurnitureTime();
        Publish(FurnitureUpdatedMessage.Remove(this, furnitureId, userFurnitureId));
        UserDataService.UserStatLogger.PutbackTotal++;
        GameController.Instance.ContestRequirementService.OnFurnitureChanged();
        // Stock changes are reported only when removal took a stocked product off the floor.
        if(hasSaleStock)
        {
            GameController.Instance.ContestRequirementService.OnStockChanged();
        }
	}

    #region ForStock

    private Product _displayProduct;

    public Product DisplayProduct
    {
        get { return _displayProduct; }
        set
        {
            // Equal values return early; a new product also refreshes CanPerformAction and the
            // sold-out thumbnail, which both read it.
            if (_displayProduct == value)
                return;

            _displayProduct = value;
            RaisePropertyChanged(() => DisplayProduct);
            RaisePropertyChanged(() => CanPerformAction);
            RaisePropertyChanged(() => SoldOutThumbnail);
        }
    }

    private int _DisplayQuantity;
    public int DisplayQuantity
    {
        get
        {
            return this._DisplayQuantity;
        }
        set
        {
            this._DisplayQuantity = value;
            this.RaisePropertyChanged(() => this.DisplayQuantity);
        }
    }

    private int _DisplayMaxQuantity;
    public int DisplayMaxQuantity
    {
        get
        {
            return this._DisplayMaxQuantity;
        }
        set
        {
            this._DisplayMaxQuantity = value;
            this.RaisePropertyChanged(() => this.DisplayMaxQuantity);
        }
    }

    private int _SellPrice;
    public int SellPrice
    {
        get
        {
            return this._SellPrice;
        }
        set
        {
            this._SellPrice = value;
            this.RaisePropertyChanged(() => this.SellPrice);
        }
    }
    private float _EstimatedSoldSeconds;
    public float EstimatedSoldSeconds
    {
        get
        {
            return this._EstimatedSoldSeconds;
        }
        set
        {
            this._EstimatedSoldSeconds = value;

            // The text property is derived from these seconds, so both are announced together.
            this.RaisePropertyChanged(() => this.EstimatedSoldSeconds);
            this.RaisePropertyChanged(() => this.EstimatedSoldSecondsText);
        }
    }

    private bool _isBoostMode;
    public bool IsBoostMode
    {
        get { return _isBoostMode; }
        set { _isBoostMode = value; RaisePropertyChanged(() => IsBoostMode); }
    }

    public string EstimatedSoldSecondsText
    {
        get
        {
            string timeString = string.Empty;
            // With a booster running the time is passed to the converter with 3 instead of 2 as
            // its parameter and placed in its own color tags.
            if (GameController.Instance.UserDataService.SoldOutBoosterRemainTime > 0)
            {
                timeString = (string)Converters.TimerText.Convert(EstimatedSoldSeconds, null, 3, null);
                timeString = string.Format("[000000]Sells out in approx [-][27b200]{0}[-]", timeString);
            }
            else
            {
                timeString = (string)Converters.TimerText.Convert(EstimatedSoldSeconds, null, 2, null);
                timeString = string.Format("[000000]Sells out in approx {0}[-]", timeString);
            }

            // Zero or negative seconds override both formats with the fixed "soon" text and, as a
            // side effect of this getter, switch boost mode off.
            if (EstimatedSoldSeconds <= 0)
            {
                timeString = "[000000]Sells out soon[-]";
                IsBoostMode = false;
            }
            return timeString;
        }
    }

    private int _CasualStyleScore;

    public int CasualStyleScore
    {
        get
        {
            return _CasualStyleScore;
        }
        set
        {
            _CasualStyleScore = value;
            RaisePropertyChanged(() => CasualStyleScore);
        }
    }

    private int _ClassyStyleScore;
    public int ClassyStyleScore
    {
        get
        {
            return _ClassyStyleScore;
        }
        set
        {
            _ClassyStyleScore = value;
            RaisePropertyChanged(() => ClassyStyleScore);
        }
    }

    private int _CuteStyleScore;
    public int CuteStyleScore
    {
        get
        {
            return _CuteStyleScore;
        }
        set
        {
            _CuteStyleScore = value;
            RaisePropertyChanged(() => CuteStyleScore);
        }
    }

    public enum PopoverState
    {
        None,
        Coin,
        CleanUp,
        Waiting,
        SoldOut,
    }

    private PopoverState _state;
    public PopoverState State
    {
        get { return _state; }
        set
        {
            _state = value;
            // ShowActionButton and CanPerformAction are both derived from State, so they are
            // announced with it.
            RaisePropertyChanged(() => State);
            RaisePropertyChanged(() => ShowActionButton);
            RaisePropertyChanged(() => CanPerformAction);
        }
    }

    public bool ShowActionButton
    {
        get
        {
            // The action button shows for every state but None.
            return State != PopoverState.None;
        }
    }

    public bool CanPerformAction
    {
        get
        {
            // Any state other than None allows an action.
            if (State == PopoverState.Waiting || State == PopoverState.Coin || State == PopoverState.CleanUp || State == PopoverState.SoldOut)
            {

                return true;
            }
            // With no state set, an action is still allowed for a stockable piece with no product
            // on display, so an empty shelf can be stocked.
            if (FurnitureNew.IsStockable && DisplayProduct == null)
            {
                return true;
            }
            return false;
        }
    }

    private UserDataService.Reward _ShowRewardRequest;
    public UserDataService.Reward ShowRewardRequest
    {
        get
        {
            return this._ShowRewardRequest;
        }
        set
        {
            this._ShowRewardRequest = value;
            this.RaisePropertyChanged(() => this.ShowRewardRequest);
        }
    }

    private ICommand _StockCommand;

    public ICommand StockCommand
    {
        get { return _StockCommand ?? (_StockCommand = new MvxCommand(Stock)); }
    }

    private void Stock()
    {
        // The slot and furniture are marked as stocking before the staff task is queued; the
        // selection is cleared and both collections return to normal mode.
        UserSlot userSlot = Parent.UserSlot;
        userSlot.SlotState = SlotState.IsStocking;
        FurnitureNew.IsStocking = true;
        Parent.SelectedItem = null;
        Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));
        // One shared flag decides which of the failure action and the Stocking coroutine finishes
        // the work; whichever sets it first wins and the other backs off.
        BoolWrapper actionCallbacked = new BoolWrapper(false);

        StaffTask stockTask = StaffTask.Create(HandleActionType.Stock, FurnitureNew.UserFurniture.UserFurnitureId, 0)
            .AddStartAction(() =>
            {
                // When the staff starts, the slot's product is put on display with the count
                // starting at zero and the fill animation is queued on the main thread.
                Product product = UserDataService.GetProduct(userSlot.ProductId);
                DisplayProduct = product;
                DisplayMaxQuantity = product.Quantity;
                DisplayQuantity = 0;
                UIThreadDispatcher.Instance.EnqueueOnMainThread(Stocking(userSlot, FurnitureNew, DisplayProduct, actionCallbacked));
            })
            .AddFailureAction(() =>
            {
                // If Stocking has already committed the product the failure is ignored; otherwise
                // the stocking flags are cleared and the slot is marked ready again.
                if (actionCallbacked.Value)
                    return;
                actionCallbacked.Value = true;

                FurnitureNew.IsStocking = false;
                userSlot.SlotState = SlotState.IsReady;

                // An attachment id of zero shows the staff-cannot-reach alert; any other value
                // shows the furniture-not-free alert.
                if (FurnitureNew.AttachmentId == 0)
                {
                    UIThreadDispatcher.Instance.EnqueueOnMainThread(() => ShowAlert(AlertFactory.CreateStaffCannotReachAlert()));
                }
                else
                {
                    UIThreadDispatcher.Instance.EnqueueOnMainThread(() => ShowAlert(AlertFactory.CreateFurnitureNotFreeAlert()));
                }
            });

        GameController.Instance.CharacterService.RequestStaffTask(stockTask);
    }

    private IEnumerator Stocking(UserSlot userSlot, OmgFurniture furniture, Product product, BoolWrapper actionCallbacked)
    {
        // The count starts rising after a four-second wait, then fills over two seconds of game
        // time.
        yield return new ContinueAfterSeconds(4.0f);

        float duration = 2.0f;

        float now = UserDataService.GameTime;
        float elapsed = 0;
        do
        {
            // Each step sets the count from elapsed game time, e.g. max 20 at 1.0 of 2.0 seconds
            // gives progress 0.5 and shows 10; steps are 0.2 seconds apart.
            float progress = Mathf.Clamp01(elapsed / duration);
            DisplayQuantity = (int)(progress * DisplayMaxQuantity);

            yield return new ContinueAfterSeconds(duration * 0.1f);

            // Elapsed time is taken from GameTime, so the fill follows the game clock and not the
            // frame count.
            elapsed = UserDataService.GameTime - now;

        } while (elapsed < duration);

        // actual adding product to slot have to wait after staff action finish
        while (!GameController.Instance.CharacterService.CanSelectCharacter)
            yield return new ContinueAfterSeconds(0.5f);

        // If the failure action ran while this waited, the count resets to zero and nothing is
        // committed.
        if (actionCallbacked.Value)
        {
            DisplayQuantity = 0;
            yield break;
        }
        actionCallbacked.Value = true;

        // The loop can end short of the maximum, so the full count is set here before the slot is
        // consumed and the product added.
        DisplayQuantity = DisplayMaxQuantity;
        furniture.IsStocking = false;
        UserDataService.RemoveAsset(userSlot);
        _furnitureService.AddProduct(furniture, product);

        // The stocking reward is only the product's order XP; XP is earned only when the total is
        // positive, with item details when the product's item is found.
        UserDataService.Reward reward = new UserDataService.Reward
        {
            StockXpGain = product.OrderXpGain,
        };
        UserDataService.UpdateFirstStockTime(product.ProductId);

        //UI Display Stock Reward
        if (reward.TotalXpGain > 0)
        {
            Item item = UserDataService.GetItem(UserDataService.GetProduct(product.ProductId).GetItemId());
            if (item != null)
            {
                UserDataService.EarnXp(reward.TotalXpGain, 
                    StatisticsService.TransactionSubType.order, 
                    StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), 
                    item.ItemId, 
                    item.ItemName,
                    0, string.Empty);

                string categoryKeyString = UserDataService.GetCategory(item.CategoryId).DisplayName;
                categoryKeyString = categoryKeyString.Trim();
                categoryKeyString = categoryKeyString.RemoveWhitespace();
            }
            else
            {
                UserDataService.EarnXp(reward.TotalXpGain, StatisticsService.TransactionSubType.order, StatisticsService.TransactionSubSubType.none);
            }
        }

        // Quest progress, the reward popup, analytics and the contest stock check follow every
        // committed stocking, whatever the XP.
        GameController.Instance.QuestService.StockProduct(product, furniture.UserFurniture.UserBoutiqueId);
        ShowRewardRequest = reward;
        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Stock", UserDataService.UserData.UserLevel);
    	GameController.Instance.ContestRequirementService.OnStockChanged();
        yield break;
    }

    private ICommand _ActionCommand;
    public ICommand ActionCommand
    {
        get
        {
            return _ActionCommand ?? (_ActionCommand = new MvxCommand(DoAction));
        }
    }

    private void DoAction()
    {
        // Taps are ignored while a staff task is pending or when the parent list does not allow
        // normal actions.
        if (State == PopoverState.Waiting || !Parent.CanDoNormalAction)
            return;

        // Sold-out stock is collected at once without a staff task, and CleanUpFurniture marks its
        // reward as a bonus.
        if (State == PopoverState.SoldOut)
        {
            //used for non-cleanable furnitures / food court item
            CleanUpFurniture();
            GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
            return;
        }

        if (State == PopoverState.CleanUp)
        {
            // Stockable pieces send a staff member to clean; other pieces are cleared immediately.
            if (FurnitureNew.IsStockable) //used for cleanable stockables
            {
                RequestCleanUpFurniture();

            }
            else //furnitures with cleanup timers only ie. food stalls
            {
                CleanUpFurniture();
                GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
            }
            return;
        }
        // Coin state sends a staff member just like a stockable clean-up.
        if (State == PopoverState.Coin)
        {
            //offline coin
            RequestCleanUpFurniture();
            return;
        }
        // With no popover state, a mannequin opens its dress-up screen and anything else opens the
        // order screen.
        if (FurnitureNew.FurnitureTypeId == (int)FurnitureType.TypeIds.mannequin)
        {
            StateService.Instance.GoToDressUpMannequinState(FurnitureNew.UserFurniture.UserFurnitureId);
            return;
        }
        {
            // The order screen gets the first display-sell category id, or 0 when there is no info
            // record or no ids.
            int categoryId = 0;
            if (FurnitureNew.FurnitureInfo != null)
            {
                List<int> ids = FurnitureNew.FurnitureInfo.GetDisplaySellCategoryIds();
                if (ids.Count > 0)
                {
                    categoryId = ids[0];
                }
            }
            StateService.Instance.GoToOrderState(0, 0, categoryId);


        }
    }

    private void RequestCleanUpFurniture()
    {
        // Waiting blocks DoAction; UpdateButton keeps Waiting only while an offline clean-up is
        // pending and otherwise overwrites it.
        State = PopoverState.Waiting;

        StaffTask cleanTask = StaffTask.Create(HandleActionType.CleanUp, FurnitureNew.UserFurniture.UserFurnitureId, 0)
            .AddStartAction(() =>
            {
                // Because State is Waiting at this point, CleanUpFurniture never marks this path's
                // reward as a bonus.
                CleanUpFurniture();
                GameController.Instance.SoundService.PlaySoundEffect("CollectMoney");
            })
            .AddFailureAction(() =>
            {
                // On failure the register counter returns to Coin and every other piece to
                // CleanUp, so the button can be tapped again.
                if (FurnitureNew.FurnitureTypeId == (int)FurnitureType.TypeIds.RegisterCounter)
                {
                    State = PopoverState.Coin;
                }
                else
                {
                    State = PopoverState.CleanUp;
                }

                UIThreadDispatcher.Instance.EnqueueOnMainThread(() => ShowAlert(AlertFactory.CreateStaffCannotReachAlert()));
            })
        ;

        GameController.Instance.CharacterService.RequestStaffTask(cleanTask);
    }

    private void CleanUpFurniture()
    {
        // The bonus flag must be read before State is reset, since only the direct sold-out path
        // arrives here in SoldOut.
        bool isBonus = State == PopoverState.SoldOut;
        State = PopoverState.None;

        // The on-sale product is looked up before ClearFurniture runs, so it is the product that
        // was on sale before clearing.
        Product product = UserDataService.GetProduct(FurnitureNew.OnSaleProductId);
        UserDataService.Reward reward = _furnitureService.ClearFurniture(FurnitureNew);
        reward.IsBonus = isBonus;

        GameController.Instance.MainMenuViewModel.TryShowCleanupRewardTicketViewModel();

        // Three reward paths: the register counter pays offline sales, a stockable piece with a
        // product pays the sold-out collection, and anything else pays a furniture clean-up.
        if (FurnitureNew.FurnitureTypeId == (int)FurnitureType.TypeIds.RegisterCounter)// Register
        {
            // Coins are credited even when the gain is zero; transactions and analytics are logged
            // only for a positive gain.
            UserDataService.EarnCoin(reward.TotalCoinGain, TransactionPlace.REGISTER);
            if (reward.TotalCoinGain > 0)
            {
                StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.offline_sales, StatisticsService.TransactionSubSubType.none, reward.TotalCoinGain);
                OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("OfflineSale", UserDataService.UserData.UserLevel, reward.TotalCoinGain);
                OmgGoogleAnalyticsService.Instance.LogAIBuyEconomyEvent(UserDataService.UserData.UserLevel);
                OmgGoogleAnalyticsService.Instance.LogAIBuyTipsEconomyEvent(UserDataService.UserData.UserLevel);
            }

        }
        else if (FurnitureNew.IsStockable && product != null)
        {
            UserDataService.EarnCoin(reward.TotalCoinGain, TransactionPlace.SOLD_OUT);
            // The item and props blocks are checked separately; a product with both ids runs both,
            // and each logs the full coin and XP gain.
            if (product.ItemId > 0)
            {
                Item item = UserDataService.GetItem(product.ItemId);
                if (item != null)
                {
                    StatisticsService.TransactionSubSubType subtypeName = StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId);
                    if (reward.TotalCoinGain > 0)
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.collect_soldout, subtypeName, reward.TotalCoinGain, item.ItemId, item.ItemName);
                        OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("SoldoutBonus", UserDataService.UserData.UserLevel, reward.TotalCoinGain);
                    }
                    if (reward.TotalXpGain > 0)
                    {
                        UserDataService.EarnXp(reward.TotalXpGain, StatisticsService.TransactionSubType.collect_soldout, subtypeName, item.ItemId, item.ItemName);
                    }
                    GameController.Instance.ContestRequirementService.OnStockChanged();
                }
            }
            if (product.PropsId > 0)
            {
                Props props = UserDataService.GetProps(product.PropsId);
                if (props != null)
                {
                    StatisticsService.TransactionSubSubType subtypeName = StatisticsService.GetTransactionSubSubTypeByCategory(props.CategoryId);
                    if (reward.TotalCoinGain > 0)
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.collect_soldout, subtypeName, reward.TotalCoinGain, props.PropsId, props.PropsName);
                        OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("SoldoutBonus", UserDataService.UserData.UserLevel, reward.TotalCoinGain);
                    }
                    if (reward.TotalXpGain > 0)
                    {
                        UserDataService.EarnXp(reward.TotalXpGain, StatisticsService.TransactionSubType.collect_soldout, subtypeName, props.PropsId, props.PropsName);
                    }
                    GameController.Instance.ContestRequirementService.OnStockChanged();
                }
            }
        }
        else
        {
            UserDataService.EarnCoin(reward.TotalCoinGain, TransactionPlace.CLEAN_UP);
            // The sub-type is looked up by the enum name of the furniture type; an id outside the
            // enum turns into its number as text.
            StatisticsService.TransactionSubSubType subtypeName = StatisticsService.GetTransactionSubSubTypeByFurnitureType(((FurnitureType.TypeIds)FurnitureNew.FurnitureTypeId).ToString());
            if (reward.TotalCoinGain > 0)
            {
                StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_in, StatisticsService.TransactionSubType.clean_furni, subtypeName, reward.TotalCoinGain, FurnitureNew.FurnitureId, FurnitureNew.FurnitureInfo.DisplayName);
                OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("CleanFurni", UserDataService.UserData.UserLevel, reward.TotalCoinGain);
            }
            if (reward.TotalXpGain > 0)
            {
                UserDataService.EarnXp(reward.TotalXpGain, StatisticsService.TransactionSubType.clean_furni, subtypeName, FurnitureNew.FurnitureId, FurnitureNew.FurnitureInfo.DisplayName);
            }

            GameController.Instance.QuestService.CleanUpFurniture(FurnitureNew);
        }

        // The reward is published after every path so the bound view can show what was collected.
        ShowRewardRequest = reward;
    }

    private ICommand _CheatOfflineSellCommand;

    public ICommand CheatOfflineSellCommand
    {
        get { return _CheatOfflineSellCommand ?? (_CheatOfflineSellCommand = new MvxCommand(CheatOfflineSell)); }
    }

    private void CheatOfflineSell()
    {
        // Quick-sells this piece's stock with factor 1, the same factor the paid quick sell uses.
        _furnitureService.QuickSellRemoveAsset(FurnitureNew, 1);
    }

    private ICommand _CheatCleanUpCommand;

    public ICommand CheatCleanUpCommand
    {
        get { return _CheatCleanUpCommand ?? (_CheatCleanUpCommand = new MvxCommand(CheatCleanUp)); }
    }

    private void CheatCleanUp()
    {
        _furnitureService.SetFurnitureCleanUpNow(FurnitureNew);
    }
    #endregion

    public bool ShowNoStockView
    {
        get
        {
            // True only when nothing is on sale and the piece is not stockable; false when there
            // is no furniture.
            return this.FurnitureNew != null ? (this.FurnitureNew.OnSaleProductId <= 0 && !FurnitureNew.IsStockable) : false;
        }
    }

    private void OnSaleProductIdChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        // A product id of zero or less means no product on display.
        this.DisplayProduct = FurnitureNew.OnSaleProductId <= 0 ? null : this.UserDataService.GetProduct(this.FurnitureNew.OnSaleProductId);
        if (DisplayProduct == null)
        {
            // With no product the button state is recalculated and the required furniture type
            // reset to 0, which maps to no message below.
            UpdateButton();
            ProductTryingFurnitureType = 0;
        }
        else
        {
            ProductTryingFurnitureType = this.UserDataService.GetTryingFurnitureTypeId(DisplayProduct);
        }
        // The message switch reads ProductTryingFurnitureType, so it must run after the
        // assignments above.
        _checkFunctionalFurniture();
        _refreshHasFunctionalFurniture();
    }

    public void QuantityChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        this.DisplayQuantity = FurnitureNew.OnSaleQuantity;

        this.SellPrice = this.DisplayProduct == null ? 0 : this.DisplayProduct.SellPricePerPiece;
        // Base sell-out time is quantity times 3600 over customers per hour, e.g. 10 units at 20
        // per hour gives 1800 seconds; with no product it is 0.
        this.EstimatedSoldSeconds = this.DisplayProduct == null ? 0 : this.DisplayQuantity * 3600f / this.DisplayProduct.CustomersPerHour;
        if (this.DisplayProduct != null)
        {
            float timeBase = this.DisplayQuantity * 3600f / this.DisplayProduct.CustomersPerHour;
            if (GameController.Instance.UserDataService.SoldOutBoosterRemainTime > 0)
            {
                IsBoostMode = true;
                // With a booster the whole sale is first sped up by the speed-up divisor, e.g.
                // 1800 with a divisor of 2 gives 900.
                float BoostTime = timeBase / GameController.Instance.SellFasterSpeedupPercent;
                // If the sale outlasts the booster only part of it is sped up: 600 seconds left of
                // 1800 gives a third, so 900 × 1/3 + 1800 × 2/3 = 1500.
                if (timeBase > GameController.Instance.UserDataService.SoldOutBoosterRemainTime)
                {
                    float percentInBoost = GameController.Instance.UserDataService.SoldOutBoosterRemainTime / timeBase; //time in boost percentage
                    BoostTime = BoostTime * percentInBoost + timeBase * (1 - percentInBoost);
                }
                this.EstimatedSoldSeconds = BoostTime;
            }
            else
            {
                IsBoostMode = false;
                this.EstimatedSoldSeconds = timeBase;
            }
        }
        else
        {
            this.EstimatedSoldSeconds = 0;
        }

        // The gem cost is looked up from the estimate truncated to whole seconds, so it follows
        // whatever boost was applied above.
        QuickSellCost = this.UserDataService.GetQuickSellCost((int)EstimatedSoldSeconds);

        // The button state and the functional-furniture flag are refreshed after every quantity
        // change.
        UpdateButton();
        _refreshHasFunctionalFurniture();
    }

    private void MaxQuantityChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        this.DisplayMaxQuantity = FurnitureNew.OnSaleMaxQuantity;
    }

    private void NextCleanUpTimeChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
    {
        UpdateButton();
    }

    public void UpdateButton()
    {
        // Nothing is updated while the game clock is zero or less.
        if (UserDataService.GameTime <= 0)
            return;

        // Pieces that are not owned or have no user record keep their current state.
        if (FurnitureNew.IsOwnedFurniture)
        {
            if (FurnitureNew.UserFurniture != null)
            {
                // Checks run in priority order: offline clean-up gives Coin, then product clean-up
                // gives SoldOut, then furniture clean-up gives CleanUp, else None.
                if (FurnitureNew.HasOfflineCleanUp())
                {
                    // A pending staff task keeps its Waiting state so the button cannot be pressed
                    // twice.
                    if (this.State != PopoverState.Waiting)
                    {
                        this.State = PopoverState.Coin;
                    }
                }
                else if (FurnitureNew.HasProductCleanUp())
                {
                    this.State = PopoverState.SoldOut;
                }
                else if (FurnitureNew.HasFurnitureCleanUp())
                {
                    this.State = PopoverState.CleanUp;
                }
                else
                {
                    this.State = PopoverState.None;
                }
            }
        }

        RaisePropertyChanged(() => ShowNoStockView);
    }
    private int _onSaleProductId;

    public int OnSaleProductId { get { return _onSaleProductId; } }

    private int _quickSellCost;

    public int QuickSellCost
    {
        get { return _quickSellCost; }
        set { _quickSellCost = value; RaisePropertyChanged(() => QuickSellCost); }
    }

    private ICommand _quickSellCommand;
    public ICommand QuickSellCommand
    {
        get { return _quickSellCommand ?? (_quickSellCommand = new MvxCommand(_quickSell)); }
    }

    private ICommand _speedupSellCommand;
    public ICommand SpeedUpSellCommand
    {
        get { return _speedupSellCommand ?? (_speedupSellCommand = new MvxCommand(_speedupSell)); }
    }
    private void _quickSell()
    {
        // Gems are spent through the game controller and the sale is committed only in its success
        // callback.
        GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, QuickSellCost, (bool success) =>
        {
            if (success)
                _commitQuickSellPurchase();
        }, TransactionPlace.QUICK_SELL);
    }

    /// <summary>
    /// Ensures this instance hooks the shared ad event only once, on the first speed-up request;
    /// Dispose unhooks it.
    /// </summary>
    private bool V4VCEventRegistered = false;
    private void _speedupSellEvent(string currency, float amount, OmgFurniture furniture)
    {
        // The currency and amount from the ad event are ignored; the furniture is forwarded so
        // OnV4VCResult can match it.
        OnV4VCResult(true, "Booster", 1, furniture);
    }

    private void _speedupSell()
    {
        if (!V4VCEventRegistered)
        {
            AdsManager.OmgGameEvents.SpeedUpSaleEvent += _speedupSellEvent;
            V4VCEventRegistered = true;
        }

        bool available = UserDataService.RewardedVideoAvailble;
        Debug.LogWarning("SpeedUp Sell -> Is Vedio Available: " + available);
        if (available)
        {

            // The furniture is handed to the ad manager before the ad is shown, so the reward
            // event carries it back.
            AdsManager.OmgGameEvents.SetSelectedOmgFurniture(FurnitureNew);

            AdsManager.OmgGameEvents.showRewardBasedAd(AdsManager.OmgGameEvents.OmgRewardType.SpeedupSale,
            AdsManager.OmgGameEvents.BoostType.None);

        }
        else
        {
            // With no video ready, the alert depends on whether the network is reachable.
            if (EvdaFen.Net.HttpRequest.UnityIsInternetReachable)
            {
                ShowAlert(AlertFactory.CreateVideoAdsNotReadyAlert());
                return;
            }
            else
            {
                ShowAlert(AlertFactory.CreateVideoAdsNotInterntAlert());
                return;
            }
        }
    }
    
    

    private void OnV4VCResult(bool success, string name, int amount, OmgFurniture furniture)
    {
        // Every subscribed view model receives the event, so only the one whose user furniture id
        // matches acts on it.
        if (furniture == null || furniture.UserFurniture == null || FurnitureNew.UserFurniture == null || furniture.UserFurniture.UserFurnitureId != FurnitureNew.UserFurniture.UserFurnitureId)
            return;

        AdsManager.OmgGameEvents.ClearRewardType();

        int productId = furniture.OnSaleProductId;

        Product product = UserDataService.GetProduct(productId);
        if (product != null)
        {
            Item item = UserDataService.GetItem(product.GetItemId());

            // Seconds per unit times the quantity on sale; above 600 the sale is removed with
            // factor 0.5, otherwise 1, e.g. 30 × 25 = 750 gives 0.5.
            float currentstockTimeInMinutes = product.UnitSellOutTimeInSeconds * furniture.OnSaleQuantity;
            if (currentstockTimeInMinutes > 10 * 60)
            {
                _furnitureService.QuickSellRemoveAsset(furniture, 0.5f);
            }
            else 
            {
                _furnitureService.QuickSellRemoveAsset(furniture, 1f);
            }
            GameController.Instance.SoundService.PlaySoundEffect("BoostAction");

            if (item != null)
            {
                // The category display name is trimmed and stripped by RemoveWhitespace before it
                // is used in the event name.
                string categoryKeyString = UserDataService.GetCategory(item.CategoryId).DisplayName;
                categoryKeyString = categoryKeyString.Trim();
                categoryKeyString = categoryKeyString.RemoveWhitespace();
                TenjinService.SendEvent("SpeedUpSell_" + categoryKeyString, product.ProductId);
            }
        }

      

     
    }


    private void _commitQuickSellPurchase()
    {
        // Cost and product id are read before the sale is removed, so the log records the values
        // the player paid for.
        int quickSellCost = QuickSellCost;
        int productId = FurnitureNew.OnSaleProductId;
        _furnitureService.QuickSellRemoveAsset(FurnitureNew, 1f);

        Product product = UserDataService.GetProduct(productId);
        Item item = UserDataService.GetItem(product.GetItemId());
        if(item!=null)
        {
            StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.quick_sell,
             StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), quickSellCost, productId, product.Name, 0, EstimatedSoldSeconds.ToString());

            OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("Quicksell", UserDataService.UserData.UserLevel, quickSellCost);

            string categoryKeyString = UserDataService.GetCategory(item.CategoryId).DisplayName;
            categoryKeyString = categoryKeyString.Trim();
            categoryKeyString = categoryKeyString.RemoveWhitespace();
            TenjinService.SendEvent("QuickSell_" + categoryKeyString, product.ProductId);
        }
        GameController.Instance.SoundService.PlaySoundEffect("UnlockSomething");
        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Quicksell", UserDataService.UserData.UserLevel);
    }

    public StyleTag StyleTag1
    {
        get
        {
            if (_displayProduct == null)
                return null;

            // Tags are sorted by score, highest first, so StyleTag1 is the top tag and StyleTag2
            // the next; null when the list is too short.
            var tagList = GetSortedAssetTagList(_displayProduct.ProductId);
            if (tagList.Count < 1)
                return null;

            return tagList[0];
        }
    }

    public StyleTag StyleTag2
    {
        get
        {
            if (_displayProduct == null)
                return null;

            var tagList = GetSortedAssetTagList(_displayProduct.ProductId);
            if (tagList.Count < 2)
                return null;

            return tagList[1];
        }
    }

    private List<StyleTag> GetSortedAssetTagList(int productId)
    {
        // ToList makes a new list, so the sort below leaves the service's sequence untouched.
        List<StyleTag> ret = UserDataService.GetAssetTagList(StyleTag.ObjectTypeEnum.Product, productId).ToList();
        ret.Sort(
            (x, y) =>
            {
                // Comparing y to x gives descending order; List.Sort is not stable, so tied scores
                // can come back in any order.
                return y.Score.CompareTo(x.Score);
            }
        );
        return ret;
    }
    public string SoldOutThumbnail
    {
        get
        {
            if (this.DisplayProduct != null)
                return this.DisplayProduct.GetThumbnail();

            return string.Empty;
        }
    } 

    /// <summary>
    /// These three are set only by the private refresh helpers, which raise their own change
    /// events.
    /// </summary>
    public int ProductTryingFurnitureType { get; protected set; }
    public bool HasFunctionalFurniture { get; protected set; }
    public string FunctionalFurnitureMessage { get; protected set; }

    private void _refreshHasFunctionalFurniture()
    {
        // True when a piece of the product's required furniture type is already placed; type 0 is
        // passed when the product needs none.
        HasFunctionalFurniture = _furnitureService.HasPlacedFurnitureType((int)ProductTryingFurnitureType);
        RaisePropertyChanged(() => HasFunctionalFurniture);
    }

    private void _checkFunctionalFurniture()
    {
        // Each listed furniture type gets a prompt to add that kind of piece; any other type,
        // including 0, gives an empty message.
        switch (ProductTryingFurnitureType)
        {
            case (int)FurnitureType.TypeIds.LoungeSeat:
            {
                FunctionalFurnitureMessage = "Add seating to sell this item!";
            }break;
            case (int)FurnitureType.TypeIds.MirrorType2:
            {
                FunctionalFurnitureMessage = "Add mirrors to sell this item!";
            }break;
            case (int)FurnitureType.TypeIds.Fitting:
            {
                FunctionalFurnitureMessage = "Add fitting rooms to sell this item!";
            }break;
            case (int)FurnitureType.TypeIds.VanityType1:
            {
                FunctionalFurnitureMessage = "Add vanities to sell this item!";
            }break;
            default:
            {
                FunctionalFurnitureMessage = String.Empty;
            }break;
        }
        RaisePropertyChanged(()=>FunctionalFurnitureMessage);
    }

    /// <summary>
    /// Re-checks only the placed-furniture flag; the message itself is not rebuilt here.
    /// </summary>
    public void RefreshEstimateMessage()
    {
        _refreshHasFunctionalFurniture();
    }

    protected override void Dispose(bool disposing)
    {
        // Unhooks the ad event; removing a handler that was never added is a no-op, so this runs
        // safely even if no speed-up was requested.
        AdsManager.OmgGameEvents.SpeedUpSaleEvent -= _speedupSellEvent;
        base.Dispose(disposing);
    }

    /// <summary>
    /// A reference type, so the Stock failure action and the Stocking coroutine read and set the
    /// same flag.
    /// </summary>
    public class BoolWrapper
    {
        public BoolWrapper(bool value) { this.Value = value; }
        public bool Value { get; set; }
    }
}
