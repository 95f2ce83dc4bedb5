// The placed furniture of the current boutique (GameController.FurnitureService): the pieces
// loaded with the shop and their scene objects, the pieces selling while the game runs, and the
// quest counts of the save's placed furniture by type, manufacturer, deal and tag.
// Buying takes the price and adds a piece to the player's stock (user_furniture_inventory);
// placing puts a row in user_furniture; removing a piece puts it back to stock. Sales while the
// player is away are counted per boutique and paid when collected; every day's sales are kept
// (user config user_sell_earn_monthly_day) for the sales report and its monthly and all-time bests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Models.DB;
using SellaZo.Services;
using EvdaFen.Data;
using UnityEngine;

public class FurnitureService : MvxNotifyPropertyChanged
{
    private readonly UserDataService _userDataService;

    /// <summary>The pieces of the loaded boutique, placeholders included.</summary>
    public ObservableCollection<OmgFurniture> FurnitureList = new ObservableCollection<OmgFurniture>();

    /// <summary>The scene objects of the pieces, as they registered.</summary>
    public List<FurnitureView> FurnitureViewList = new List<FurnitureView>();

    /// <summary>How many pieces of each furniture type stand in the loaded boutique.</summary>
    public Dictionary<int, int> CurrentFurnitureTypeCountDict = new Dictionary<int, int>();

    public FurnitureService(UserDataService userDataService)
    {
        _userDataService = userDataService;
    }

    public void RegisterFurnitureView(FurnitureView furnitureView)
    {
        if (furnitureView != null && !FurnitureViewList.Contains(furnitureView))
        {
            FurnitureViewList.Add(furnitureView);
        }
    }

    public void UnregisterFurnitureView(FurnitureView furnitureView)
    {
        FurnitureViewList.Remove(furnitureView);
    }

    /// <summary>Drops the scene objects of a piece from the registered views and destroys them.</summary>
    public void RemoveFromRegisterList(OmgFurniture furniture)
    {
        foreach (var view in FurnitureViewList.Where(x => x.FurnitureNew == furniture).ToList())
        {
            SetOccupied(furniture, false);
            FurnitureViewList.Remove(view);
            if (view)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }
    }

    /// <summary>Loads the boutique's placed pieces from the save and gives each a scene object.</summary>
    public void AddFurnituresByBoutiqueId(int boutiqueId)
    {
        foreach (UserFurniture userFurniture in _userDataService.GetUserFurnitureListByBoutiqueId(boutiqueId))
        {
            if (userFurniture.Furniture == null || FurnitureList.Any(x => x.UserFurniture == userFurniture))
            {
                continue;
            }
            AddToScene(new OmgFurniture { UserFurniture = userFurniture });
        }
        RefreshAttachments();
        RefreshCapacityCounts();
    }

    /// <summary>Puts a piece to build in the loaded boutique: a placeholder, not saved, until it is bought.</summary>
    public OmgFurniture AddPlaceHolder(Furniture furniture)
    {
        var userFurniture = new UserFurniture { FurnitureId = furniture.FurnitureId, Furniture = furniture, UserBoutiqueId = GameController.Instance.CurrentBoutiqueId };
        // The piece starts on a free square of the shop's grid.
        if (BaseGridSystem.Instance != null)
        {
            Vector3 position = BaseGridSystem.Instance.GetRandomFreePosition();
            userFurniture.PositionX = position.x;
            userFurniture.PositionZ = position.z;
        }
        var placeHolder = new OmgFurniture { UserFurniture = userFurniture, IsPlaceHolder = true };
        AddToScene(placeHolder);
        return placeHolder;
    }

    /// <summary>Adds the piece to the loaded boutique with a scene object at its saved place.</summary>
    private void AddToScene(OmgFurniture furniture)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        var go = new GameObject(userFurniture.Furniture.FurnitureName);
        go.transform.position = new Vector3(userFurniture.PositionX, userFurniture.PositionY, userFurniture.PositionZ);
        go.transform.rotation = Quaternion.Euler(0, userFurniture.RotationY, 0);
        var view = go.AddComponent<FurnitureView>();
        view.FurnitureNew = furniture;
        view.ArtModel = go.transform;
        RegisterFurnitureView(view);
        FurnitureList.Add(furniture);
        SetOccupied(furniture, true);
    }

    /// <summary>Marks (or frees) the squares the piece stands on in its layer of the shop's grid.</summary>
    public void SetOccupied(OmgFurniture furniture, bool occupied)
    {
        BaseGridSystem grid = BaseGridSystem.Instance;
        if (grid == null)
        {
            return;
        }
        UserFurniture userFurniture = furniture.UserFurniture;
        var position = new Vector3(userFurniture.PositionX, userFurniture.PositionY, userFurniture.PositionZ);
        bool turned = Mathf.RoundToInt(userFurniture.RotationY / 90f) % 2 != 0;
        var size = turned ? new Vector3(userFurniture.Furniture.SizeZ, 1, userFurniture.Furniture.SizeX) : new Vector3(userFurniture.Furniture.SizeX, 1, userFurniture.Furniture.SizeZ);
        if (occupied)
        {
            grid.AddOccupied(position, size, BaseGridSystem.OccupiedLayer, 1);
        }
        else
        {
            grid.SubtractOccupied(position, size, BaseGridSystem.OccupiedLayer, 1);
        }
    }

    public void ResetCurrentFurnitureTypeCountDict()
    {
        CurrentFurnitureTypeCountDict = FurnitureList.Where(x => !x.IsPlaceHolder)
            .GroupBy(x => x.FurnitureTypeId)
            .ToDictionary(x => x.Key, x => x.Count());
    }

    public void RemoveAllPlaceHolder()
    {
        foreach (var furniture in FurnitureList.Where(x => x.IsPlaceHolder).ToList())
        {
            RemoveFromRegisterList(furniture);
            FurnitureList.Remove(furniture);
        }
        RefreshCapacityCounts();
    }

    /// <summary>
    /// Each game tick: forgets destroyed scene objects and lets each piece's view model recheck
    /// its popover (the view models listen to the piece's quantity).
    /// </summary>
    public void UpdateFurnitureViewModelState()
    {
        FurnitureViewList.RemoveAll(x => !x);
        foreach (var view in FurnitureViewList)
        {
            if (view.FurnitureNew != null)
            {
                view.FurnitureNew.RaisePropertyChanged("OnSaleQuantity");
            }
        }
    }

    /// <summary>
    /// Sales while the game runs, called every interval seconds: each stocked piece of the loaded
    /// boutique sells to its product's customers per hour (SellFasterSpeedupPercent more while the
    /// sell-faster booster runs; a share of a customer is carried to the next call; the shoppers
    /// browsing the piece take the pieces sold first come first served), and the price,
    /// with a tip while the tips booster runs, waits at the register to be collected.
    /// </summary>
    public void OnlineRemoveAsset(float interval)
    {
        float speedup = _userDataService.SoldOutBoosterRemainTime > 0 ? GameController.Instance.SellFasterSpeedupPercent : 1f;
        foreach (var furniture in FurnitureList.Where(x => x.IsOwnedFurniture && x.OnSaleProductId > 0 && x.OnSaleQuantity > 0).ToList())
        {
            UserFurniture userFurniture = furniture.UserFurniture;
            Product product = userFurniture.Product ?? _userDataService.GetProduct(userFurniture.ProductId);
            if (product == null || product.CustomersPerHour <= 0)
            {
                continue;
            }
            furniture.CustomersToServe += interval * product.CustomersPerHour * speedup / 3600f;
            int sold = Math.Min(userFurniture.Quantity, (int)furniture.CustomersToServe);
            furniture.CustomersToServe -= sold;
            if (sold <= 0)
            {
                continue;
            }
            int earned = sold * product.SellPricePerPiece;
            if (_userDataService.TipsBoosterRemainTime > 0)
            {
                earned += Mathf.RoundToInt(earned * UnityEngine.Random.Range(GameController.Instance.TipsMin, GameController.Instance.TipsMax));
            }
            for (int i = 0; i < sold; i++)
            {
                CharacterAIModel buyer;
                while ((buyer = userFurniture.CharacterQueue.RemoveFirst()) != null && buyer.Left)
                {
                }
                if (buyer != null)
                {
                    buyer.Bought = product;
                }
            }
            userFurniture.Quantity -= sold;
            userFurniture.Save();
            UserFurniture till = GetTill(userFurniture.UserBoutiqueId);
            till.OfflineCoinGain += earned;
            till.Save();
            AddDailyEarn(userFurniture.UserBoutiqueId, earned);
            furniture.RaisePropertyChanged("OnSaleQuantity");
        }
    }

    /// <summary>Where a boutique's sales wait to be collected: its register, else its first piece.</summary>
    private UserFurniture GetTill(int boutiqueId)
    {
        List<UserFurniture> pieces = _userDataService.GetUserFurnitureListByBoutiqueId(boutiqueId).Where(x => x.Furniture != null).OrderBy(x => x.UserFurnitureId).ToList();
        return pieces.FirstOrDefault(x => x.Furniture.FurnitureTypeId == (int)FurnitureType.TypeIds.RegisterCounter) ?? pieces.First();
    }

    public void Destroy()
    {
        foreach (var view in FurnitureViewList.ToList())
        {
            if (view)
            {
                UnityEngine.Object.Destroy(view.gameObject);
            }
        }
        FurnitureViewList.Clear();
        // One by one: the furniture list's view model mirrors only adds and removes.
        foreach (var furniture in FurnitureList.ToList())
            FurnitureList.Remove(furniture);
        CurrentFurnitureTypeCountDict.Clear();
        _mannequins.Clear();
        _currentRacksOnBoutique = 0;
        _currentTablesOnBoutique = 0;
    }

    #region State the views and view models watch

    private int _currentRacksOnBoutique;
    private int _currentTablesOnBoutique;
    private bool _canDoNormalAction = true;

    /// <summary>Racks placed in the loaded boutique (their capacity is bought per boutique).</summary>
    public int CurrentRacksOnBoutique
    {
        get { return _currentRacksOnBoutique; }
        private set
        {
            if (_currentRacksOnBoutique == value)
            {
                return;
            }
            _currentRacksOnBoutique = value;
            RaisePropertyChanged(() => CurrentRacksOnBoutique);
        }
    }

    /// <summary>Tables placed in the loaded boutique.</summary>
    public int CurrentTablesOnBoutique
    {
        get { return _currentTablesOnBoutique; }
        private set
        {
            if (_currentTablesOnBoutique == value)
            {
                return;
            }
            _currentTablesOnBoutique = value;
            RaisePropertyChanged(() => CurrentTablesOnBoutique);
        }
    }

    /// <summary>The game is in its normal state: furniture popovers may be tapped.</summary>
    public bool CanDoNormalAction
    {
        get { return _canDoNormalAction; }
        set
        {
            if (_canDoNormalAction == value)
            {
                return;
            }
            _canDoNormalAction = value;
            RaisePropertyChanged(() => CanDoNormalAction);
        }
    }

    /// <summary>False while the boutique is photographed: pieces can't be picked.</summary>
    public bool CanSelectFurniture = true;

    /// <summary>The mode of the open furniture list (None when it is closed).</summary>
    public FurnitureCollectionViewMode FurnitureCollectionViewMode;

    private void RefreshCapacityCounts()
    {
        CurrentRacksOnBoutique = FurnitureList.Count(x => !x.IsPlaceHolder && x.FurnitureTypeId == UserDataService.RackFurnitureTypeId);
        CurrentTablesOnBoutique = FurnitureList.Count(x => !x.IsPlaceHolder && x.FurnitureTypeId == UserDataService.TableFurnitureTypeId);
    }

    /// <summary>Each piece learns the piece attached onto it (a row whose AttachedToId names it).</summary>
    private void RefreshAttachments()
    {
        foreach (var furniture in FurnitureList)
        {
            int id = furniture.UserFurniture.UserFurnitureId;
            var attached = id == 0 ? null : FurnitureList.FirstOrDefault(x => x != furniture && x.UserFurniture.AttachedToId == id);
            furniture.AttachmentId = attached != null ? attached.UserFurniture.UserFurnitureId : 0;
        }
    }

    /// <summary>Tells the piece's view models that its product, quantity or capacity changed.</summary>
    private static void RaiseStockChanged(OmgFurniture furniture)
    {
        furniture.RaisePropertyChanged("OnSaleProductId");
        furniture.RaisePropertyChanged("OnSaleQuantity");
        furniture.RaisePropertyChanged("OnSaleMaxQuantity");
    }

    #endregion

    #region Scene objects

    public FurnitureView GetFurnitureView(OmgFurniture furniture)
    {
        return FurnitureViewList.FirstOrDefault(x => x && x.FurnitureNew == furniture);
    }

    public FurnitureView GetFurnitureView(int userFurnitureId)
    {
        return FurnitureViewList.FirstOrDefault(x => x && x.FurnitureNew != null && x.FurnitureNew.UserFurniture.UserFurnitureId == userFurnitureId);
    }

    #endregion

    #region Placing, buying and removing

    /// <summary>Room for one more piece of the type: racks and tables up to the boutique's bought capacity.</summary>
    public bool HaveAvailableCapacity(int furnitureTypeId)
    {
        if (furnitureTypeId != UserDataService.RackFurnitureTypeId && furnitureTypeId != UserDataService.TableFurnitureTypeId)
        {
            return true;
        }
        int placed = furnitureTypeId == UserDataService.RackFurnitureTypeId ? CurrentRacksOnBoutique : CurrentTablesOnBoutique;
        return placed < _userDataService.GetFurnitureCapacity(GameController.Instance.CurrentBoutiqueId, furnitureTypeId);
    }

    /// <summary>
    /// Buys the placeholder: spends its price, adds it to the stock and places it. The callback
    /// gets whether it was bought and the reward to show.
    /// </summary>
    public void BuyFurniture(OmgFurniture furniture, Action<bool, UserDataService.Reward> callback)
    {
        UserDataService.Reward reward = _userDataService.GetFurnitureReward(furniture.FurnitureInfo);
        CurrencyType currencyType = reward.TotalGemCost > 0 ? CurrencyType.CURRENCY_GEM : CurrencyType.CURRENCY_COIN;
        int cost = reward.TotalGemCost > 0 ? reward.TotalGemCost : reward.TotalCoinCost;
        GameController.Instance.SpendCurrency(currencyType, cost, success =>
        {
            if (success)
            {
                _userDataService.IncrementUserFurnitureInventory(furniture.FurnitureId);
                Place(furniture);
                if (reward.BuyFurnitureXpGain > 0)
                {
                    _userDataService.EarnXp(reward.BuyFurnitureXpGain);
                }
            }
            if (callback != null)
            {
                callback(success, reward);
            }
        }, TransactionPlace.BOUTIQUE);
    }

    /// <summary>Places a placeholder from stock, or saves where an owned piece was moved.</summary>
    public void PlaceFurniture(OmgFurniture furniture)
    {
        if (furniture.IsPlaceHolder)
        {
            Place(furniture);
        }
        else
        {
            furniture.UserFurniture.Save();
        }
    }

    private void Place(OmgFurniture furniture)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        userFurniture.UserBoutiqueId = GameController.Instance.CurrentBoutiqueId;
        if (userFurniture.FurnitureColorId == 0)
        {
            FurnitureColor color = furniture.GetNowColor();
            userFurniture.FurnitureColorId = color != null ? color.FurnitureColorId : 0;
        }
        if (furniture.FurnitureInfo.CanCleanUp && furniture.FurnitureInfo.CleanUpTime > 0)
        {
            userFurniture.NextCleanUpTime = _userDataService.GameTime + furniture.FurnitureInfo.CleanUpTime;
        }
        _userDataService.AddFurniture(userFurniture);
        furniture.IsPlaceHolder = false;
        RefreshAttachments();
        RefreshCapacityCounts();
        ResetCurrentFurnitureTypeCountDict();
        furniture.RaisePropertyChanged("IsOwnedFurniture");
    }

    /// <summary>Takes the piece out of the boutique back to the player's stock; what was on sale goes with it.</summary>
    public void RemoveFurniture(OmgFurniture furniture)
    {
        foreach (var attached in FurnitureList.Where(x => x != furniture && x.UserFurniture.AttachedToId == furniture.UserFurniture.UserFurnitureId && furniture.UserFurniture.UserFurnitureId != 0))
        {
            attached.UserFurniture.AttachedToId = 0;
            if (!attached.IsPlaceHolder)
            {
                attached.UserFurniture.Save();
            }
        }
        if (!furniture.IsPlaceHolder)
        {
            _userDataService.RemoveFurniture(furniture.UserFurniture);
        }
        _mannequins.Remove(furniture.UserFurniture.UserFurnitureId);
        RemoveFromRegisterList(furniture);
        FurnitureList.Remove(furniture);
        RefreshAttachments();
        RefreshCapacityCounts();
        ResetCurrentFurnitureTypeCountDict();
    }

    /// <summary>Owned pieces of the loaded boutique that hold nothing on sale and aren't being stocked.</summary>
    public int getIdleFurnitureNumber()
    {
        return FurnitureList.Count(x => x.IsOwnedFurniture && x.IsStockable && x.OnSaleProductId <= 0 && !x.IsStocking);
    }

    /// <summary>Puts every idle piece of the loaded boutique back to stock.</summary>
    public void RemoveAllFurniture()
    {
        foreach (var furniture in FurnitureList.Where(x => x.IsOwnedFurniture && x.IsStockable && x.OnSaleProductId <= 0 && !x.IsStocking).ToList())
        {
            RemoveFurniture(furniture);
        }
    }

    public void SavePositionAndRotation(OmgFurniture furniture, Vector3 position, int rotationY)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        SetOccupied(furniture, false);
        userFurniture.PositionX = position.x;
        userFurniture.PositionY = position.y;
        userFurniture.PositionZ = position.z;
        userFurniture.RotationY = rotationY;
        SetOccupied(furniture, true);
        Save(furniture);
    }

    public void SaveAttachedTo(OmgFurniture furniture, int attachedToId)
    {
        furniture.UserFurniture.AttachedToId = attachedToId;
        Save(furniture);
        RefreshAttachments();
    }

    public void SaveIsWallAttachedTo(OmgFurniture furniture, bool isWallAttachedTo)
    {
        FurnitureView view = GetFurnitureView(furniture);
        if (view)
        {
            view.WallAttachedTo = isWallAttachedTo;
        }
        furniture.UserFurniture.IsWallAttachedTo = isWallAttachedTo;
        Save(furniture);
    }

    public void SaveTextureTilingAndOffset(OmgFurniture furniture, Vector4 tilingAndOffset)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        userFurniture.TextureTilingAndOffsetX = tilingAndOffset.x;
        userFurniture.TextureTilingAndOffsetY = tilingAndOffset.y;
        userFurniture.TextureTilingAndOffsetZ = tilingAndOffset.z;
        userFurniture.TextureTilingAndOffsetW = tilingAndOffset.w;
        Save(furniture);
    }

    /// <summary>Gives the piece its index-th catalogue colour; null when the index is out of range or already worn.</summary>
    public FurnitureColor ChangeColor(OmgFurniture furniture, int index)
    {
        List<FurnitureColor> colors = furniture.FurnitureInfo.FurnitureColorList;
        if (colors == null || index < 0 || index >= colors.Count || colors[index].FurnitureColorId == furniture.UserFurniture.FurnitureColorId)
        {
            return null;
        }
        furniture.UserFurniture.FurnitureColorId = colors[index].FurnitureColorId;
        Save(furniture);
        return colors[index];
    }

    /// <summary>Placeholders aren't in the save yet: only owned pieces are written.</summary>
    private static void Save(OmgFurniture furniture)
    {
        if (!furniture.IsPlaceHolder)
        {
            furniture.UserFurniture.Save();
        }
    }

    #endregion

    #region Stock and sales

    /// <summary>
    /// Owned pieces of the loaded boutique of either type (0 matches no type); with both 0 no type
    /// is needed (as HasPlacedFurnitureType(0)), so every owned piece serves.
    /// </summary>
    public IEnumerable<OmgFurniture> GetFurnituresByType(int typeId1, int typeId2)
    {
        bool noneNeeded = typeId1 == 0 && typeId2 == 0;
        return FurnitureList.Where(x => x.IsOwnedFurniture && (noneNeeded || x.FurnitureTypeId != 0 && (x.FurnitureTypeId == typeId1 || x.FurnitureTypeId == typeId2))).ToList();
    }

    /// <summary>Whether a piece of the type stands in the loaded boutique; type 0 (none needed) always has.</summary>
    public bool HasPlacedFurnitureType(int furnitureTypeId)
    {
        return furnitureTypeId == 0 || FurnitureList.Any(x => x.IsOwnedFurniture && x.FurnitureTypeId == furnitureTypeId);
    }

    /// <summary>The pieces of GetFurnituresByType with nothing on sale and no stocking under way.</summary>
    public IEnumerable<OmgFurniture> GetEmptyFurnituresByType(int typeId1, int typeId2)
    {
        return GetFurnituresByType(typeId1, typeId2).Where(x => x.OnSaleProductId <= 0 && !x.IsStocking).ToList();
    }

    /// <summary>Stocks the product's pieces on the furniture.</summary>
    public void AddProduct(OmgFurniture furniture, Product product)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        userFurniture.Product = product;
        userFurniture.ProductId = product.ProductId;
        userFurniture.Quantity = product.Quantity;
        userFurniture.MaxQuantity = product.Quantity;
        Save(furniture);
        RaiseStockChanged(furniture);
    }

    /// <summary>
    /// Sells the given share (0..1) of what is left on the piece at once; the coins wait at the
    /// register to be collected like any sale.
    /// </summary>
    public void QuickSellRemoveAsset(OmgFurniture furniture, float ratio)
    {
        UserFurniture userFurniture = furniture.UserFurniture;
        Product product = userFurniture.Product ?? _userDataService.GetProduct(userFurniture.ProductId);
        if (product == null || userFurniture.Quantity <= 0)
        {
            return;
        }
        int sold = Mathf.Clamp(Mathf.CeilToInt(userFurniture.Quantity * ratio), 0, userFurniture.Quantity);
        userFurniture.Quantity -= sold;
        UserFurniture till = GetTill(userFurniture.UserBoutiqueId);
        till.OfflineCoinGain += sold * product.SellPricePerPiece;
        till.Save();
        AddDailyEarn(userFurniture.UserBoutiqueId, sold * product.SellPricePerPiece);
        Save(furniture);
        RaiseStockChanged(furniture);
    }

    /// <summary>Makes the piece's clean-up due now.</summary>
    public void SetFurnitureCleanUpNow(OmgFurniture furniture)
    {
        furniture.UserFurniture.NextCleanUpTime = Math.Max(_userDataService.GameTime, 0.001f);
        Save(furniture);
        furniture.RaisePropertyChanged("NextCleanUpTime");
    }

    /// <summary>
    /// Collects what waits on the piece: the coins of its sales, a sold-out product (its clean-up
    /// gains, and the piece is emptied) and a due clean-up (the furniture's gains, next one
    /// timed). The caller pays the reward.
    /// </summary>
    public UserDataService.Reward ClearFurniture(OmgFurniture furniture)
    {
        var reward = new UserDataService.Reward();
        UserFurniture userFurniture = furniture.UserFurniture;
        reward.OfflineCoinGain = userFurniture.OfflineCoinGain;
        userFurniture.OfflineCoinGain = 0;
        if (furniture.HasProductCleanUp())
        {
            Product product = userFurniture.Product ?? _userDataService.GetProduct(userFurniture.ProductId);
            if (product != null)
            {
                reward.AssetCleanUpCoinGain = product.CleanUpCoinGain;
                reward.AssetCleanUpXpGain = product.CleanUpXpGain;
            }
            userFurniture.Product = null;
            userFurniture.ProductId = 0;
            userFurniture.Quantity = 0;
            userFurniture.MaxQuantity = 0;
        }
        if (furniture.HasFurnitureCleanUp())
        {
            reward.FurnitureCleanUpCoinGain = furniture.FurnitureInfo.CleanUpCoinGain;
            reward.FurnitureCleanUpXpGain = furniture.FurnitureInfo.CleanUpXpGain;
            userFurniture.NextCleanUpTime = _userDataService.GameTime + furniture.FurnitureInfo.CleanUpTime;
        }
        Save(furniture);
        RaiseStockChanged(furniture);
        return reward;
    }

    private Dictionary<int, int> _offlineSellBoutiqueCoins = new Dictionary<int, int>();

    /// <summary>Coins each boutique earned while the player was away, not collected yet.</summary>
    public Dictionary<int, int> OfflineSellBoutiqueCoins
    {
        get { return _offlineSellBoutiqueCoins; }
    }

    /// <summary>
    /// Sales of every boutique for the time the player was away (user_boutique_offline seconds,
    /// then reset): each stocked piece sells its product's customers per hour, up to what it holds,
    /// and the coins wait at the boutique's register (in the save) to be collected.
    /// Gives the coins earned and the seconds away.
    /// </summary>
    public void OfflineRemoveAsset(out int coins, out int offlineSeconds)
    {
        coins = 0;
        offlineSeconds = (int)UserConfigService.Instance.GetFloat(UserConfigKey.user_boutique_offline);
        UserConfigService.Instance.SetFloat(UserConfigKey.user_boutique_offline, 0f);
        if (offlineSeconds <= 0)
        {
            return;
        }
        foreach (UserFurniture userFurniture in _userDataService.UserFurnitureList.Where(x => x.ProductId > 0 && x.Quantity > 0).ToList())
        {
            Product product = userFurniture.Product ?? _userDataService.GetProduct(userFurniture.ProductId);
            if (product == null || product.CustomersPerHour <= 0)
            {
                continue;
            }
            int sold = Math.Min(userFurniture.Quantity, (int)(offlineSeconds * product.CustomersPerHour / 3600f));
            if (sold <= 0)
            {
                continue;
            }
            int earned = sold * product.SellPricePerPiece;
            userFurniture.Quantity -= sold;
            userFurniture.Save();
            UserFurniture till = GetTill(userFurniture.UserBoutiqueId);
            till.OfflineCoinGain += earned;
            till.Save();
            coins += earned;
            int current;
            _offlineSellBoutiqueCoins.TryGetValue(userFurniture.UserBoutiqueId, out current);
            _offlineSellBoutiqueCoins[userFurniture.UserBoutiqueId] = current + earned;
        }
        foreach (var furniture in FurnitureList)
        {
            RaiseStockChanged(furniture);
        }
    }

    /// <summary>
    /// Pays the coins the boutiques earned while the player was away, taking them from the
    /// registers where they waited, and counts them in the day's sales.
    /// </summary>
    public void CollectAllOfflineSellBoutiqueCoins()
    {
        int total = 0;
        foreach (var pair in _offlineSellBoutiqueCoins)
        {
            UserFurniture till = GetTill(pair.Key);
            int coins = Math.Min(pair.Value, till.OfflineCoinGain);
            till.OfflineCoinGain -= coins;
            till.Save();
            total += coins;
            AddDailyEarn(pair.Key, coins);
        }
        _offlineSellBoutiqueCoins.Clear();
        if (total > 0)
        {
            _userDataService.EarnCoin(total, TransactionPlace.REGISTER);
        }
    }

    #endregion

    #region Daily sales (sales report)

    private const string DayFormat = "yyyy-MM-dd";
    private const int KeptDays = 30;

    /// <summary>The kept days' sales: date -> boutique id -> coins.</summary>
    private Dictionary<string, Dictionary<int, int>> LoadDailyEarns()
    {
        var earns = new Dictionary<string, Dictionary<int, int>>();
        ArrayList list = UserConfigService.Instance.GetArrayList(UserConfigKey.user_sell_earn_monthly_day, new ArrayList());
        foreach (Hashtable row in (list ?? new ArrayList()).OfType<Hashtable>())
        {
            string date = Convert.ToString(row["date"], CultureInfo.InvariantCulture);
            int boutiqueId = Convert.ToInt32(row["boutique"], CultureInfo.InvariantCulture);
            int earn = Convert.ToInt32(row["earn"], CultureInfo.InvariantCulture);
            if (!earns.ContainsKey(date))
            {
                earns[date] = new Dictionary<int, int>();
            }
            earns[date][boutiqueId] = earn;
        }
        return earns;
    }

    private void AddDailyEarn(int boutiqueId, int amount)
    {
        if (amount <= 0)
        {
            return;
        }
        var earns = LoadDailyEarns();
        string today = DateTime.Now.ToString(DayFormat, CultureInfo.InvariantCulture);
        if (!earns.ContainsKey(today))
        {
            earns[today] = new Dictionary<int, int>();
        }
        int current;
        earns[today].TryGetValue(boutiqueId, out current);
        earns[today][boutiqueId] = current + amount;

        string oldest = DateTime.Now.AddDays(-KeptDays).ToString(DayFormat, CultureInfo.InvariantCulture);
        var list = new ArrayList();
        foreach (var day in earns.Where(x => string.CompareOrdinal(x.Key, oldest) > 0))
        {
            foreach (var pair in day.Value)
            {
                list.Add(new Hashtable { { "date", day.Key }, { "boutique", pair.Key }, { "earn", pair.Value } });
            }
        }
        UserConfigService.Instance.SetArrayList(UserConfigKey.user_sell_earn_monthly_day, list);
    }

    /// <summary>The coins each boutique made on the day.</summary>
    public Dictionary<int, int> GetBoutiqueIncome(DateTime day)
    {
        Dictionary<int, int> income;
        if (!LoadDailyEarns().TryGetValue(day.ToString(DayFormat, CultureInfo.InvariantCulture), out income))
        {
            income = new Dictionary<int, int>();
        }
        return income;
    }

    /// <summary>
    /// The sales of today (0) and the six days before (-1 .. -6). Today counts at least
    /// latestEarn. weekBestPosition: the best of the seven days. monthBestPosition: the day of
    /// the kept month's best within the seven, else -30; beatMonthly: today beat it (then today
    /// is the new best, saved in user_sell_earn_monthly_max/_date). historyBestPosition: 0 when
    /// today is the best day ever, else -99; beatHistory: today beat it (user_sell_earn_history_max/_date).
    /// </summary>
    public Dictionary<int, int> GetLast7DaysEarn(int latestEarn, out int weekBestPosition, out int monthBestPosition, out bool beatMonthly, out int historyBestPosition, out bool beatHistory)
    {
        var earns = LoadDailyEarns();
        DateTime now = DateTime.Now;
        Func<DateTime, int> dayTotal = day =>
        {
            Dictionary<int, int> income;
            return earns.TryGetValue(day.ToString(DayFormat, CultureInfo.InvariantCulture), out income) ? income.Values.Sum() : 0;
        };

        var result = new Dictionary<int, int>();
        for (int offset = 0; offset >= -6; offset--)
        {
            result[offset] = dayTotal(now.AddDays(offset));
        }
        result[0] = Math.Max(result[0], latestEarn);
        int today = result[0];

        weekBestPosition = result.OrderByDescending(x => x.Value).ThenByDescending(x => x.Key).First().Key;

        int monthMax = 0;
        int monthMaxOffset = -30;
        for (int offset = -1; offset > -KeptDays; offset--)
        {
            int total = dayTotal(now.AddDays(offset));
            if (total > monthMax)
            {
                monthMax = total;
                monthMaxOffset = offset;
            }
        }
        beatMonthly = today > monthMax;
        if (beatMonthly)
        {
            monthMaxOffset = 0;
            UserConfigService.Instance.SetInt(UserConfigKey.user_sell_earn_monthly_max, today);
            UserConfigService.Instance.SetString(UserConfigKey.user_sell_earn_monthly_date, now.ToString(DayFormat, CultureInfo.InvariantCulture));
        }
        monthBestPosition = monthMaxOffset >= -6 ? monthMaxOffset : -30;

        int historyMax = UserConfigService.Instance.GetInt(UserConfigKey.user_sell_earn_history_max);
        beatHistory = today > historyMax;
        if (beatHistory)
        {
            UserConfigService.Instance.SetInt(UserConfigKey.user_sell_earn_history_max, today);
            UserConfigService.Instance.SetString(UserConfigKey.user_sell_earn_history_date, now.ToString(DayFormat, CultureInfo.InvariantCulture));
        }
        historyBestPosition = beatHistory || today == historyMax && today > 0 ? 0 : -99;
        return result;
    }

    #endregion

    #region Mannequins

    /// <summary>The outfit each mannequin of the loaded boutique wears, by UserFurnitureId.</summary>
    private readonly Dictionary<int, EquipmentController> _mannequins = new Dictionary<int, EquipmentController>();

    private EquipmentController GetMannequin(OmgFurniture furniture)
    {
        EquipmentController equipment;
        int id = furniture.UserFurniture.UserFurnitureId;
        if (!_mannequins.TryGetValue(id, out equipment))
        {
            equipment = new EquipmentController();
            _mannequins[id] = equipment;
        }
        return equipment;
    }

    /// <summary>Puts the item on the mannequin in place of what it clashes with; gives the outfit.</summary>
    public IEnumerable<Item> EquipMannequinItem(OmgFurniture furniture, Item item)
    {
        EquipmentController equipment = GetMannequin(furniture);
        equipment.EquipItemChecked(item, null);
        return equipment.GetEquippedItems();
    }

    /// <summary>Takes the item off the mannequin; gives the outfit.</summary>
    public IEnumerable<Item> UnequipMannequinItem(OmgFurniture furniture, Item item)
    {
        EquipmentController equipment = GetMannequin(furniture);
        equipment.UnequipItemChecked(item, null);
        return equipment.GetEquippedItems();
    }

    /// <summary>Dresses the mannequin in exactly these items.</summary>
    public void SyncMannequin(OmgFurniture furniture, IEnumerable<Item> items)
    {
        EquipmentController equipment = GetMannequin(furniture);
        equipment.UnequipAllItems(false);
        equipment.EquipAllItems(items, false);
    }

    #endregion

    /// <summary>
    /// After an app update: saves made before 1.19 kept placed furniture without an unlock record;
    /// every owned furniture is unlocked once (user config unlock_owned_furniture_1_19).
    /// </summary>
    public void OnUpgrade()
    {
        if (UserConfigService.Instance.GetInt(UserConfigKey.unlock_owned_furniture_1_19) == 1)
        {
            return;
        }
        foreach (int furnitureId in _userDataService.UserFurnitureList.Select(x => x.FurnitureId).Distinct().ToList())
        {
            Furniture furniture = _userDataService.GetFurniture(furnitureId);
            if (furniture != null && !_userDataService.HasUserUnlockItem(furniture))
            {
                _userDataService.AddUserUnlockItem(furniture);
            }
        }
        UserConfigService.Instance.SetInt(UserConfigKey.unlock_owned_furniture_1_19, 1);
    }

    #region Counts of the save's placed furniture (boutiqueId 0: every boutique)

    /// <summary>
    /// Whether the asset carries the tags of a quest tag expression: groups split by 'a' must all
    /// match, alternatives split by 'o' need one match, "3c" names colour tag 3 and "7f" feature
    /// tag 7. "0" is no tag filter.
    /// </summary>
    public static bool HasTags(IAssetTag asset, string tagExpression)
    {
        if (string.IsNullOrEmpty(tagExpression) || tagExpression == "0")
        {
            return true;
        }
        foreach (string group in tagExpression.Split(new char[] { 'a' }, StringSplitOptions.RemoveEmptyEntries))
        {
            bool found = false;
            foreach (string tag in group.Split(new char[] { 'o' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (tag.Contains("c"))
                {
                    int id = int.Parse(tag.Split(new char[] { 'c' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    found = id == asset.ColorTagId1 || id == asset.ColorTagId2 || id == asset.ColorTagId3;
                }
                else if (tag.Contains("f"))
                {
                    int id = int.Parse(tag.Split(new char[] { 'f' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    found = id == asset.FeatureTagId1 || id == asset.FeatureTagId2 || id == asset.FeatureTagId3
                        || id == asset.FeatureTagId4 || id == asset.FeatureTagId5 || id == asset.FeatureTagId6;
                }
                if (found)
                {
                    break;
                }
            }
            if (!found)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Counts the boutique's pieces that pass the filter; distinct &gt; 0 counts furniture ids once.</summary>
    private int Count(Func<Furniture, bool> filter, int distinct, int boutiqueId)
    {
        var pieces = _userDataService.UserFurnitureList
            .Where(x => (boutiqueId == 0 || x.UserBoutiqueId == boutiqueId) && x.Furniture != null && filter(x.Furniture));
        return distinct > 0 ? pieces.Select(x => x.FurnitureId).Distinct().Count() : pieces.Count();
    }

    public int GetFurnitureCountByFurnitureId(int furnitureId, int boutiqueId)
    {
        return Count(f => f.FurnitureId == furnitureId, 0, boutiqueId);
    }

    public int GetFurnitureCountByType(int typeId, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByManuId(int manufacturerId, int distinct, int boutiqueId)
    {
        return Count(f => f.ManufacturerId == manufacturerId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByDealId(int dealId, int distinct, int boutiqueId)
    {
        return Count(f => f.DealId == dealId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByTag(string tag, int distinct, int boutiqueId)
    {
        return Count(f => HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndTag(int typeId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByManuAndTag(int manufacturerId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.ManufacturerId == manufacturerId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByDealAndTag(int dealId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.DealId == dealId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndManu(int typeId, int manufacturerId, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.ManufacturerId == manufacturerId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndDeal(int typeId, int dealId, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.DealId == dealId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByManuAndDeal(int manufacturerId, int dealId, int distinct, int boutiqueId)
    {
        return Count(f => f.ManufacturerId == manufacturerId && f.DealId == dealId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndManuAndTag(int typeId, int manufacturerId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.ManufacturerId == manufacturerId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndDealAndTag(int typeId, int dealId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.DealId == dealId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByManuAndDealAndTag(int manufacturerId, int dealId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.ManufacturerId == manufacturerId && f.DealId == dealId && HasTags(f, tag), distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndManuAndDeal(int typeId, int manufacturerId, int dealId, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.ManufacturerId == manufacturerId && f.DealId == dealId, distinct, boutiqueId);
    }

    public int GetFurnitureCountByTypeAndManuAndDealAndTag(int typeId, int manufacturerId, int dealId, string tag, int distinct, int boutiqueId)
    {
        return Count(f => f.FurnitureTypeId == typeId && f.ManufacturerId == manufacturerId && f.DealId == dealId && HasTags(f, tag), distinct, boutiqueId);
    }

    #endregion
}
