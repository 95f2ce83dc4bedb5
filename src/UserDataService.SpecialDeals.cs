/*
 * Extends the user data access object with rules and lookups over the game's SQLite tables. It
 * covers furniture pricing and level-scaled limits, display tags, names and thumbnails for
 * unlockable objects, special deal purchases and reward deal set grouping. Most reads run
 * Connection.Table queries, and several collections are loaded once into private fields and then
 * served from memory. A deal purchase flows through UnlockSpecialDealContents, which updates the
 * per-user deal row, credits currency, unlocks or stocks each content row, and writes transaction
 * and analytics logs. Thumbnail and tag lookups return null or zero for objects whose assets are
 * not downloaded, so callers must handle those values.
 */
using System;
using SQLite;
using EvdaFen.Data;
using System.Linq;
using System.Collections.Generic;
using SellaZo.Models.DB;
using SellaZo;
using System.ComponentModel;
using UnityEngine;
using System.IO;
using Cirrious.CrossCore;
using SellaZo.Services;
using SellaZo.Models.DB;

/// <summary>
/// This class provide access to User only data and must all helper function to save and retrieve
/// records from this dataset.  
/// </summary>
public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
{
	/// <summary>
	/// Returns -1 for a null item, so callers get a sentinel category id instead of a null
	/// dereference.
	/// </summary>
	private int _getCategoryId(Item item)
	{
		return item==null ? -1:item.CategoryId;			
	}

    /// <summary>
    /// Gives the lowest UnlockLevel among the products, or CurrentMaxLevelCap when the sequence is
    /// empty, because Min throws on an empty sequence. The sequence is enumerated twice, once by
    /// Count and once by Min, so a lazy query runs twice.
    /// </summary>
    private int _getProductCategoryMinLevel(IEnumerable<Product> products)
    {
        if (products.Count() == 0)
        {
            return CurrentMaxLevelCap;
        }
        return products.Min(x => x.UnlockLevel);
    }

    /// <summary>
    /// Follows the same rule as the product version for look items: an empty sequence gives
    /// CurrentMaxLevelCap, otherwise the result is the smallest UnlockLevel.
    /// </summary>
    private int _getYouCustomizationCategoryMinLevel(IEnumerable<YouCustomization> lookItems)
    {
        if (lookItems.Count() == 0)
        {
            return CurrentMaxLevelCap;
        }
        return lookItems.Min(x => x.UnlockLevel);
    }

    #region Furniture price & level settings
    /// <summary>
    /// A stored MaxQty of 0 falls back to 5, and any other value is used as it is.
    /// </summary>
    public int GetFurnitureMaxQty(int furnitureId)
    {
        var furniture = GetFurniture(furnitureId);
        return furniture.MaxQty == 0 ? 5 : furniture.MaxQty;
    }

    /// <summary>
    /// The price depends on how many copies the user already owns. Once the owned quantity reaches
    /// the cap, the result is a gem price of MaxQtyGemUnlockCost, or 12 when that is 0, and the VIP
    /// adjustment is skipped. Otherwise the base is GemCost when it is positive, or else CoinCost,
    /// and isGemItem reports which currency was used.
    /// </summary>
    public int GetFurniturePrice(int furnitureId, out bool isGemItem)
    {
        var furniture = GetFurniture(furnitureId);
        var ownedQty = GetUserFurnitureInventory(furniture.FurnitureId).Quantity;
        var maxQty = GetFurnitureMaxQty(furniture.FurnitureId);

        isGemItem = furniture.GemCost > 0;
        if (ownedQty >= maxQty)
        {
            isGemItem = true;
            return furniture.MaxQtyGemUnlockCost == 0 ? 12 : furniture.MaxQtyGemUnlockCost;
        }

        float basePrice = isGemItem ? furniture.GemCost : furniture.CoinCost;
        float escalateFactor = furniture.PriceEscalateFactor == 0f ? 1f : furniture.PriceEscalateFactor;
        // The escalation grows with each copy owned. For example, CoinCost 100 with factor 1.2 and
        // one copy owned gives 100 × 1.2² = 144 before the VIP step. A stored factor of 0 becomes
        // 1, which keeps the price flat at the base cost.
        float price = basePrice * Mathf.Pow(escalateFactor, ownedQty + 1f);

        // Type ids 9 and 10 go through getTileWallPrice and every other type through
        // getVipFurniturePrice. Both receive the current VIP level and the price truncated to an
        // int.
        if (furniture.FurnitureTypeId == 9 || furniture.FurnitureTypeId == 10)
        {
            price = getTileWallPrice(CurrentVIPLevelConfig.VipLevel, (int)price);
        }
        else
        {
            price = getVipFurniturePrice(CurrentVIPLevelConfig.VipLevel, (int)price);
        }
        // Truncates any fraction left by the VIP step, so 144.9 becomes 144.
        return (int)price;
    }

    /// <summary>
    /// Falls linearly from 1 at level 0 by 0.3 for every 60 levels, so level 30 gives 0.85 and
    /// level 60 gives 0.7. The clamp only takes effect at level 200 and above, or for a negative
    /// level. The level is read as a float so that 30/60 is not integer division yielding zero.
    /// </summary>
    public float LevelCleanupChance()
    {
        float level = UserData.UserLevel;
        return Mathf.Clamp(1f - 0.3f * (level / 60f), 0f, 1f);
    }

    /// <summary>
    /// Levels 3 and below get 1. Above that the result is 1 + level/60 × 8, rounded up: level 4
    /// gives ceil(1.53) = 2, level 30 gives 5 and level 60 gives 9.
    /// </summary>
    public int LevelDirtyMax()
    {
        if (UserData.UserLevel <= 3)
        {
            return 1;
        }
        float level = UserData.UserLevel;
        return Mathf.CeilToInt(1f + level / 60f * 8f);
    }

    /// <summary>
    /// Only positive slideshow ids count as playable, and 0 or a negative id means no dialog.
    /// </summary>
    public bool CanPlayDialog(int slideShowId)
    {
        return slideShowId > 0;
    }
    #endregion

    #region Display tags, names & thumbnails
    /// <summary>
    /// Returns 0, meaning no tag, for a null object, for an object not yet downloaded when
    /// checkDownloaded is set, and for an item id with no Item row. Otherwise it delegates to the
    /// Item overload.
    /// </summary>
    public int GetItemUiDisplayTag(IDressupObject p, bool checkDownloaded = true)
    {
        if (p == null)
        {
            return 0;
        }
        if (checkDownloaded && !p.IsObjectDownloaded)
        {
            return 0;
        }
        var item = GetItem(p.GetItemId());
        return item == null ? 0 : GetItemUiDisplayTag(item);
    }

    /// <summary>
    /// A zero or negative FeatureTagId6 both yield 0, so callers only need to test for a value
    /// above 0. A non-null item is expected.
    /// </summary>
    public int GetItemUiDisplayTag(Item it)
    {
        return it.FeatureTagId6 > 0 ? it.FeatureTagId6 : 0;
    }

    /// <summary>
    /// Products and look items share the IDressupObject path and always require the object to be
    /// downloaded.
    /// </summary>
    public int GetProductUiDisplayTag(int productId)
    {
        return GetItemUiDisplayTag(GetProduct(productId), true);
    }

    public int GetYouCustomizationUiDisplayTag(int youCustId)
    {
        return GetItemUiDisplayTag(GetYouCustomization(youCustId), true);
    }

    /// <summary>
    /// For an Item unlock, a look item is tried first and then a product, and the result stays
    /// empty if neither matches. Other cases can return null when a helper finds the object not
    /// downloaded. The result can therefore be an empty string (NotSpecified, an unlisted type or a
    /// missing prop) or null. The prop thumbnail is read without any download check.
    /// </summary>
    public string GetThumbnail(UnlockTypeEnum type, int unlockId)
    {
        var thumbnail = string.Empty;
        switch (type)
        {
            case UnlockTypeEnum.NotSpecified:
                break;
            case UnlockTypeEnum.Item:
            {
                var item = GetItem(unlockId);
                var youCust = GetYouCustomizationByItemId(item.ItemId);
                if (youCust != null)
                {
                    thumbnail = GetDressupObjectThumbnail(youCust, true);
                }
                else
                {
                    var product = GetProductByItemId(item.ItemId);
                    if (product != null)
                    {
                        thumbnail = GetDressupObjectThumbnail(product, true);
                    }
                }
                break;
            }
            case UnlockTypeEnum.Furniture:
                thumbnail = GetFurnitureThumbnail(unlockId);
                break;
            case UnlockTypeEnum.Wallpaper:
                thumbnail = GetWallpaperThumbnail(unlockId);
                break;
            case UnlockTypeEnum.FloorTile:
                thumbnail = GetFloorTileThumbnail(unlockId);
                break;
            case UnlockTypeEnum.Pose:
                thumbnail = GetDressupObjectThumbnail(GetPose(unlockId), true);
                break;
            case UnlockTypeEnum.Expression:
                thumbnail = GetDressupObjectThumbnail(GetExpression(unlockId), true);
                break;
            case UnlockTypeEnum.Prop:
            {
                var prop = GetProps(unlockId);
                if (prop != null)
                {
                    thumbnail = prop.Thumbnail;
                }
                break;
            }
        }
        return thumbnail;
    }

    /// <summary>
    /// Mirrors the lookups of GetThumbnail but reads names, which do not depend on download state.
    /// Prop has no case here, so it returns an empty string just like NotSpecified.
    /// </summary>
    public string DisplayName(UnlockTypeEnum type, int unlockId)
    {
        var name = string.Empty;
        switch (type)
        {
            case UnlockTypeEnum.NotSpecified:
                break;
            case UnlockTypeEnum.Item:
            {
                var item = GetItem(unlockId);
                var youCust = GetYouCustomizationByItemId(item.ItemId);
                if (youCust != null)
                {
                    name = youCust.Name;
                }
                else
                {
                    var product = GetProductByItemId(item.ItemId);
                    if (product != null)
                    {
                        name = product.Name;
                    }
                }
                break;
            }
            case UnlockTypeEnum.Furniture:
            {
                var furniture = GetFurniture(unlockId);
                if (furniture != null)
                {
                    name = furniture.DisplayName;
                }
                break;
            }
            case UnlockTypeEnum.Wallpaper:
            {
                var wallpaper = GetWallpaper(unlockId);
                if (wallpaper != null)
                {
                    name = wallpaper.DisplayName;
                }
                break;
            }
            case UnlockTypeEnum.FloorTile:
            {
                var floorTile = GetFloorTile(unlockId);
                if (floorTile != null)
                {
                    name = floorTile.DisplayName;
                }
                break;
            }
            case UnlockTypeEnum.Pose:
            {
                var pose = GetPose(unlockId);
                if (pose != null)
                {
                    name = pose.Name;
                }
                break;
            }
            case UnlockTypeEnum.Expression:
            {
                var expression = GetExpression(unlockId);
                if (expression != null)
                {
                    name = expression.Name;
                }
                break;
            }
        }
        return name;
    }

    /// <summary>
    /// Null means there is nothing to show. Passing checkDownloaded as false lets a caller get the
    /// thumbnail of an object whose assets are not downloaded yet.
    /// </summary>
    public string GetDressupObjectThumbnail(IDressupObject p, bool checkDownloaded = true)
    {
        if (p == null)
        {
            return null;
        }
        if (checkDownloaded && !p.IsObjectDownloaded)
        {
            return null;
        }
        return p.GetThumbnail();
    }

    public string GetItemThumbnail(Item it)
    {
        return it.Thumbnail;
    }

    public string GetProductThumbnail(int productId)
    {
        return GetDressupObjectThumbnail(GetProduct(productId), true);
    }

    public string GetYouCustomizationThumbnail(int youCustId)
    {
        return GetDressupObjectThumbnail(GetYouCustomization(youCustId), true);
    }

    /// <summary>
    /// Furniture, wallpaper and floor tile thumbnails always require a download. Wallpapers and
    /// floor tiles come from services on GameController.Instance rather than from this class's
    /// tables.
    /// </summary>
    public string GetFurnitureThumbnail(int furnitureId)
    {
        var furniture = GetFurniture(furnitureId);
        if (furniture == null || !furniture.IsObjectDownloaded)
        {
            return null;
        }
        return furniture.GetThumbnail();
    }

    public string GetWallpaperThumbnail(int wallpaperId)
    {
        var wallpaper = GameController.Instance.WallpaperService.GetOmgWallpaper(wallpaperId);
        if (wallpaper == null || !wallpaper.IsObjectDownloaded)
        {
            return null;
        }
        return wallpaper.Thumbnail;
    }

    public string GetFloorTileThumbnail(int floorTileId)
    {
        var floorTile = GameController.Instance.FloorTileService.GetOmgFloorTile(floorTileId);
        if (floorTile == null || !floorTile.IsObjectDownloaded)
        {
            return null;
        }
        return floorTile.Thumbnail;
    }

    public string GetCharacterThumbnail(int characterId)
    {
        var character = GetCharacter(characterId);
        return character == null ? null : character.CharacterThumbnail;
    }

    public string GetOccasionThumbnail(int occasionId)
    {
        var occasion = GetOccasion(occasionId);
        return occasion == null ? null : occasion.OccasionThumbnail;
    }
    #endregion

    #region Specific Test shop categories & SpecialDeals
    /// <summary>
    /// Loads the whole SpecialDealContent table on first access and returns the same list
    /// afterwards. Rows added to the table later are not seen unless the field is reset.
    /// </summary>
    public List<SpecialDealContent> SpecialDealContentList
    {
        get
        {
            if (_SpecialDealContentList == null)
            {
                _SpecialDealContentList = Connection.Table<SpecialDealContent>().ToList();
            }
            return _SpecialDealContentList;
        }
    }

    /// <summary>
    /// Queues a download for every deal triggered by the quest whose MinBundleLevel is below the
    /// user level plus 5. At level 10, deals with a minimum up to 14 are fetched, but a minimum of
    /// 15 is not.
    /// </summary>
    public void PreDownloadSpecialDealByQuestId(int questId)
    {
        var dealList = Connection.Table<SpecialDeal>().Where(x => x.TriggerQuestId == questId).ToList();
        if (dealList.Count() > 0)
        {
            for (int i = 0; i < dealList.Count(); i++)
            {
                var deal = dealList[i];
                if (deal != null && deal.MinBundleLevel < UserData.UserLevel + 5)
                {
                    var sid = deal.SpecialDealId;
                    GameController.Instance.OmgBundleUpdateService.DownloadSpecialDeal(sid);
                }
            }
        }
    }

    /// <summary>
    /// Returns null when no deal has this SKU, and an empty list when the deal exists but has no
    /// content rows. Only rows of the Deal content type are taken, and they are filtered from the
    /// cached content list.
    /// </summary>
    public IList<SpecialDealContent> GetSpecialDealContentBySku(string sku)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.Sku == sku).FirstOrDefault();
        if (deal == null) return null;

        return SpecialDealContentList.Where(x => x.DealContentType == SpecialDealContent.ContentType.SPECIAL_DEAL  && x.ContentDealId == deal.SpecialDealId).ToList();
    }

    /// <summary>
    /// Works like the SKU version but keyed by deal id. The deal lookup lets a missing deal (null)
    /// be told apart from a deal without contents (an empty list).
    /// </summary>
    public IList<SpecialDealContent> GetSpecialDealContent(int specialDeadId)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.SpecialDealId == specialDeadId).FirstOrDefault();
        if (deal == null) return null;

        return SpecialDealContentList.Where(x => x.DealContentType == SpecialDealContent.ContentType.SPECIAL_DEAL
            && x.ContentDealId == deal.SpecialDealId).ToList();
    }


    /// <summary>
    /// Cached on first call in the same way as the content list.
    /// </summary>
    public IList<SpecialDeal> GetSpecialDeals()
    {
        if (_SpecialDeals == null)
        {
            _SpecialDeals = Connection.Table<SpecialDeal>().ToList();
        }
        return _SpecialDeals;
    }

    /// <summary>
    /// Purchases in this collection come only from AddUserBoughtSpecialDeal and are held in memory.
    /// Before the first one, a new empty list is returned.
    /// </summary>
    public List<SpecialDeal> GetUserBoughtSpecialDeals()
    {
        if (_userBoughtSpecialDealDict == null)
        {
            return new List<SpecialDeal>();
        }
        return _userBoughtSpecialDealDict.Values.ToList();
    }

    /// <summary>
    /// Creates the dictionary on the first call and adds the deal if it is found. The ContainsKey
    /// check then skips repeats, so adding the same id twice keeps one entry. Ids without a
    /// SpecialDeal row are ignored.
    /// </summary>
    public void AddUserBoughtSpecialDeal(int dealId)
    {
        if (_userBoughtSpecialDealDict == null)
        {
            _userBoughtSpecialDealDict = new Dictionary<int, SpecialDeal>();
            var deal = GetSpecialDeal(dealId);
            if (deal != null)
            {
                _userBoughtSpecialDealDict.Add(dealId, deal);
            }
        }

        if (!_userBoughtSpecialDealDict.ContainsKey(dealId))
        {
            var deal = GetSpecialDeal(dealId);
            if (deal != null)
            {
                _userBoughtSpecialDealDict.Add(dealId, deal);
            }
        }
    }

    /// <summary>
    /// Loads all per-user deal rows into a cache keyed by SpecialDealId on first use, and
    /// ToDictionary throws if two rows share an id. An unknown id gets a zeroed row that is
    /// persisted with Create and cached. The result is therefore never null, and IsUserSpecialDeal
    /// returns true for that id afterwards.
    /// </summary>
    public UserSpecialDeal GetUserSpecialDeal(int dealId)
    {
        if (_userSpecialDealDict == null)
        {
            _userSpecialDealDict = Connection.Table<UserSpecialDeal>().ToDictionary(x => x.SpecialDealId);
        }
        if (!_userSpecialDealDict.ContainsKey(dealId))
        {
            var item = new UserSpecialDeal
            {
                SpecialDealId = dealId,
                BoughtQty = 0,
                TotalSeen = 0,
                LastSeenDate = DateTime.MinValue,
                StopDateTime = DateTime.MinValue
            };
            item.Create();
            _userSpecialDealDict.Add(dealId, item);
        }
        return _userSpecialDealDict[dealId];
    }

    /// <summary>
    /// Only reads the cache and never creates a row. It reports whether a per-user row exists,
    /// either from the database or from an earlier GetUserSpecialDeal call.
    /// </summary>
    public bool IsUserSpecialDeal(int dealId)
    {
        if (_userSpecialDealDict == null)
        {
            _userSpecialDealDict = Connection.Table<UserSpecialDeal>().ToDictionary(x => x.SpecialDealId);
        }
        if (_userSpecialDealDict.ContainsKey(dealId))
        {
            return true;
        }
        return false;
    }
	
	/// <summary>
	/// The id and SKU overloads look up the deal, and when it is missing they log an error and
	/// return without granting anything.
	/// </summary>
	public void UnlockSpecialDealContents(int dealId)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.SpecialDealId == dealId).FirstOrDefault();
        if (deal == null)
        {
            Debug.LogError("Special Deal not found for Id: " + dealId);
            return;
        }
        UnlockSpecialDealContents(deal);
    }
	
    public void UnlockSpecialDealContents(string sku)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.Sku == sku).FirstOrDefault();
        if (deal == null)
        {
            Debug.LogError("Special Deal not found for SKU: " + sku);
            return;
        }
        UnlockSpecialDealContents(deal);
    }

	/// <summary>
	/// Logs an error and returns null when no row has this id.
	/// </summary>
	public SpecialDeal GetSpecialDeal(int dealId)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.SpecialDealId == dealId).FirstOrDefault();
        if (deal == null)
        {
            Debug.LogError("Special Deal not found for SKU: " + dealId);
            return null;
        }
        return deal;
    }
	
    public SpecialDeal GetSpecialDeal(string sku)
    {
        var deal = Connection.Table<SpecialDeal>().Where(x => x.Sku == sku).FirstOrDefault();
        if (deal == null)
        {
            Debug.LogError("Special Deal not found for SKU: " + sku);
            return null;
        }
        return deal;
    }
    
    /// <summary>
    /// 1. Create UserUnlockItem if not already exist
    /// 2. Unlock furniture to vip room
    /// 3. add coin and gem to account 
    /// </summary>
    /// <param name="deal"></param>
    public void UnlockSpecialDealContents(SpecialDeal deal)
    {
        if (deal == null)
        {
            Debug.LogError("Special Deal not found");
            return;
        }
        
        // BoughtQty is incremented and saved first. A purchase is therefore counted, and coins and
        // gems credited, even when the content rows checked further down are missing.
        var userDeal = GetUserSpecialDeal(deal.SpecialDealId);
        userDeal.BoughtQty++;
        userDeal.Save();
        
        // Each currency is credited, then logged to statistics with the seasonal sub-subtype when
        // DealType is "seasonal_deal", and then sent to analytics with the current level.
        if (deal.CoinGain > 0)
        {
            EarnCoin(deal.CoinGain, TransactionPlace.SPECIAL_DEAL);
            Mvx.Resolve<StatisticsService>().LogTransaction(
                StatisticsService.TransactionType.coins_in,
                StatisticsService.TransactionSubType.deal,
                deal.DealType == "seasonal_deal" ?
                StatisticsService.TransactionSubSubType.special_deal_coin_seasonal_deal_bought:
                StatisticsService.TransactionSubSubType.special_deal_coin_deal_bought,
                deal.CoinGain);

            OmgGoogleAnalyticsService.Instance.LogEconomyCoinInEvent("SpecialDeal", UserData.UserLevel, deal.CoinGain);
        }
            
        if (deal.GemGain > 0)
        {
            EarnGem(deal.GemGain, TransactionPlace.SPECIAL_DEAL);
            Mvx.Resolve<StatisticsService>().LogTransaction(
                StatisticsService.TransactionType.gems_in,
                StatisticsService.TransactionSubType.deal,
                deal.DealType == "seasonal_deal" ?
                StatisticsService.TransactionSubSubType.special_deal_coin_seasonal_deal_bought :
                StatisticsService.TransactionSubSubType.special_deal_coin_deal_bought,
                deal.GemGain);

            OmgGoogleAnalyticsService.Instance.LogEconomyGemInEvent("SpecialDeal", UserData.UserLevel, deal.GemGain);
        }

        // When the contents are null, processing ends here after the currency grant and the final
        // PurchaseSuccess event is skipped. An empty list still reaches that event.
        var contents = GetSpecialDealContent(deal.SpecialDealId);
        if (contents == null)
        {
            Debug.LogError("Special Deal Contents not found, deal id: " + deal.SpecialDealId);
            return;
        }
            
        foreach (var content in contents)
        {
            // The unlock record is added only once per content row. Non-furniture content writes a
            // transaction line only when newly unlocked, so repeat purchases do not log it again.
            // The line holds the unlock type, the status, two quantity fields of 1, the unlock id
            // and the SKU.
            if (!HasUserUnlockItem(content))
            {
                AddUserUnlockItem(content);
                if (content.UnlockType != "furniture")
                    AppDelegate.PurchaseLog.LogToTransactionFile(string.Join(",", new string[] {
                            content.UnlockType,
                            "Succeeded",
                            "1",
                            "1",
                            content.UnlockId.ToString(),
                            deal.Sku }), true);
            }
            // Furniture is stocked on every purchase, even when already unlocked, with one
            // increment per unit of Quantity, so a quantity of 0 adds nothing. An unknown
            // furniture id is skipped after its unlock record has been added. The log records the
            // quantity added and the resulting owned total.
            if (content.UnlockType == "furniture")
            {
                var f = GetFurniture(content.UnlockId);
                if (f == null)
                {
                    continue;
                }
                
                for (int i = 0; i < content.Quantity; i++)
                {
                    IncrementUserFurnitureInventory(f.FurnitureId);
                }
                AppDelegate.PurchaseLog.LogToTransactionFile(string.Join(",", new string[] {
                        content.UnlockType,
                        "Succeeded",
                        content.Quantity.ToString(),
                        this.GetUserFurnitureInventory(content.UnlockId).Quantity.ToString(),
                        content.UnlockId.ToString(),
                        deal.Sku }), true);
            }
        }
  
        // Sent only when the content list was found.
        OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("PurchaseSuccess", deal.SpecialDealId, UserData.UserLevel);
    }

    #endregion
    
    #region Modified reward dialog funcs/props

    /// <summary>
    /// Gets RewardDealSet ordered by RewardDealSetOrder
    /// </summary>
    /// <returns>Data</returns>
    public ITableQuery<RewardDealSet> GetRewardDealSetTable()
    {
        // Returns a deferred query, so each enumeration runs against the database again.
        var sets = Connection.Table<RewardDealSet>().OrderBy(x => x.RewardDealSetOrder);
        return sets;
    }

    /// <summary>
    /// Gets RewardDealSetContent that is tied to RewardDealSet
    /// </summary>
    /// <returns>Data</returns>
    public ITableQuery<RewardDealSetContent> GetRewardDealSetContentTable()
    {
        return Connection.Table<RewardDealSetContent>();
    }

    /// <summary>
    /// Built once. All content rows are read in a single query and grouped under each set by
    /// RewardDealSetId. A set without contents maps to an empty list, and contents whose set id
    /// matches no set are dropped.
    /// </summary>
    public Dictionary<RewardDealSet, List<RewardDealSetContent>> FullRewardDealSetDict
    {
        get
        {
            if (_FullRewardDealSetDict == null)
            {
                var contents = GetRewardDealSetContentTable().ToList();
                _FullRewardDealSetDict = new Dictionary<RewardDealSet, List<RewardDealSetContent>>();
                foreach (var set in GetRewardDealSetTable())
                {
                    _FullRewardDealSetDict.Add(set, contents.Where(x => x.RewardDealSetId == set.RewardDealSetId).ToList());            
                }
            }
            return _FullRewardDealSetDict;
        }
    }

    /// <summary>
    /// Scans the content of every set for a row whose type name, as given by
    /// UserUnlockItem.GetUnlockType, and id both match. It returns the first set found, or null.
    /// The cost grows with the total number of content rows.
    /// </summary>
    public RewardDealSet GetRewardDealSet(UnlockTypeEnum type, int id)
    {
        foreach (var kvp in FullRewardDealSetDict)
        {
            foreach (var d in kvp.Value)
            {
                if (d.ContentTypeName == UserUnlockItem.GetUnlockType(type) && d.ContentId == id)
                {
                    return kvp.Key;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The dictionary does not keep its keys in order, so they are sorted again by
    /// RewardDealSetOrder and the sorted list is cached.
    /// </summary>
    public List<RewardDealSet> RewardDealSetList
    {
        get
        {
            if (_RewardDealSetList == null)
            {
                _RewardDealSetList = FullRewardDealSetDict.Keys.OrderBy(x => x.RewardDealSetOrder).ToList();
            }
            return _RewardDealSetList;
        }
    }

    #endregion
}
