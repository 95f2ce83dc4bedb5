/*
 * Filters the dress-up asset list taken from defaultDressupObjects, orders it, and then runs the
 * view refresh calls. Filter copies the default list and drops assets by the show flags and the
 * quest rule. It collects further rejects from the tag, tab, category-visibility, tattoo and name
 * or id checks, and removes them all at the end. Filter and the sort command both go through
 * SortAssetList, which stores its result in _dressupObjects. The sort command re-sorts the list
 * Filter kept before sorting, so a new sort keeps the current filter and gets back any asset an
 * earlier order left out. _sortAssetList splits assets into reachable,
 * locked and locked-mystery buckets, then orders and joins them so locked and mystery items come
 * last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.ViewModels;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
	// What the last Filter kept, before sorting left any asset out.
	private IList<IDressupObject> _filteredDressupObjects;

	#region Filter
	public void Filter(FilterParm DressupFiliterParm)
	{
		
		// The whole filter runs under one profiler scope. It returns without touching the list
		// while any of the four checked option sets is still null.
		using(new UnityAutoProfiler("filter", true)){
			if(FilterColorDict == null || FilterFeatureDict == null || FilterBrandList == null || FilterCategoryList == null)
				return;
		
			// Intersect keeps only chosen entries that also exist among the available options. For
			// dictionaries it compares whole key/value pairs, so a colour id paired with a
			// different name is dropped.
			Dictionary<int, string> colorDict = DressupFiliterParm.colorIdDict.Intersect(FilterColorDict).ToDictionary(x=>x.Key, x=>x.Value);
			Dictionary<int, string> featureDict = DressupFiliterParm.featureIdDict.Intersect(FilterFeatureDict).ToDictionary(x=>x.Key, x=>x.Value);
			List<string> tattooList = DressupFiliterParm.tattooList.Intersect(FilterTattooList).ToList();
			List<int> brandList = DressupFiliterParm.brandIdList.Intersect(FilterBrandList).ToList();
			// Intersect yields distinct values, so Add never meets a duplicate id. The
			// dictionaries give constant-time lookups inside the per-asset loop.
			Dictionary<int, bool> brandDict = new Dictionary<int, bool>();
			foreach(int brandId in brandList)
			{
				brandDict.Add(brandId, true);
			}
			List<int> categoryList = DressupFiliterParm.categoryIdList.Intersect(FilterCategoryList).ToList();	
			Dictionary<int, bool> categeoryDict = new Dictionary<int, bool>();
			foreach(int categoryId in categoryList)
			{
				categeoryDict.Add(categoryId, true);
			}
			bool showOwned = DressupFiliterParm.showOwned;
			bool showNotOwn = DressupFiliterParm.showNotOwn;
			bool showUsed = DressupFiliterParm.showUsed;
			bool showNotUsed = DressupFiliterParm.showNotUsed;
			bool showQuestItem = DressupFiliterParm.showQuestItem;

			// True when any tag is chosen or any of the five show flags is off. With all flags on
			// and nothing chosen it is false.
			FilterEnabled = (tattooList.Count > 0 || colorDict.Count > 0 || featureDict.Count > 0 || (brandList.Count > 0) || (categoryList.Count > 0) || !showOwned || !showNotOwn ||  !showQuestItem || !showUsed || !showNotUsed);

		    // Works on a copy, so removals never alter defaultDressupObjects.
		    List<IDressupObject> allAssetList = new List<IDressupObject>(defaultDressupObjects);	
			List<IDressupObject> removeList = new List<IDressupObject>();
			
	  		// Keeps assets the user has not unlocked that are not outdated daily items. Poses,
	  		// expressions and customizations also need RequiresPurchaseInDressup, because the
	  		// ternary takes the whole type test as its condition.
	  		if(showOwned==false)//Not SHowOwn
			{
				allAssetList = allAssetList.Where((x) => ((x is Pose )||(x is SellaZo.Models.DB.Expression )||(x is YouCustomization) ? x.RequiresPurchaseInDressup:true) && !UserDataService.HasUserUnlockItem(x) && !UserDataService.IsOutDatedDailyTItem(x)).ToList();
			}
			
			// Keeps unlocked assets plus poses, expressions and customizations that need no
			// purchase. Turned off together with showOwned, the two rules leave nothing: a free
			// pose fails the first rule, a priced locked pose fails the second, and every other
			// asset would have to be both locked and unlocked.
			if(showNotOwn==false)//showNotOwn
			{
				allAssetList = allAssetList.Where(x =>  this.UserDataService.HasUserUnlockItem(x) || ((x is Pose )||(x is SellaZo.Models.DB.Expression )||(x is YouCustomization)) && !x.RequiresPurchaseInDressup).ToList();
			}
			
			// Used means isSubmittedItem. With both used flags off the list ends empty, since the
			// two filters are complements.
			if(showUsed==false)//showUsed
			{
				allAssetList = allAssetList.Where(x => !isSubmittedItem(x)).ToList();
			}
			
			if(showNotUsed==false)//showNotUsed
			{
				allAssetList = allAssetList.Where(x => isSubmittedItem(x)).ToList();
			}
			
			// Hides quest-reward assets the user has not yet unlocked. Matches are collected with
			// ToList first, so removing from allAssetList does not disturb the query.
			if(showQuestItem == false)
			{
				var showQuestItemList=allAssetList.Where(x => x.GetUnlockQuestId() >0 && !this.UserDataService.HasUserUnlockItem(x)).ToList();
				foreach(IDressupObject assetItem in showQuestItemList)
				{
					allAssetList.Remove(assetItem);
				}
			}
			
			// Rejects are only collected here, because removing from allAssetList inside this
			// foreach would throw. An asset may be added more than once.
			foreach(var asset in allAssetList)
			{
				// GetItem may give null. The category code copes with that by choosing fixed ids
				// for poses and expressions by unlock type.
				Item item = this.UserDataService.GetItem(asset.GetItemId());
				bool categoryMatch = false;
				bool brandMatch = false;
				bool colorMatch = false;
				bool featureMatch = false;
				
				
				// When no filter is active or not-owned items are shown, outdated daily items the
				// user has not unlocked are still rejected.
				if(FilterEnabled == false || showNotOwn){
					if(UserDataService.IsOutDatedDailyTItem(asset) && !this.UserDataService.HasUserUnlockItem(asset))
						removeList.Add(asset);
				}	
				
				// The category filter applies only on the Brand, Contest and VipShop tabs, or when
				// the first category entry is selected; elsewhere every asset passes. A pose
				// passes when category 19 is chosen and an expression when 74 is chosen. Other
				// assets need their Item's CategoryId in the set.
				if(SelectedTab == DressupTabEnum.Brand || SelectedTab == DressupTabEnum.Contest || SelectedTab == DressupTabEnum.VipShop || (CategoryList.Count > 0  && CategoryList.First().IsSelected == true))
				{
					if(categoryList.Count > 0)
					{
					    if(asset.UnlockType == UnlockTypeEnum.Pose && categeoryDict.ContainsKey(19))
							categoryMatch = true;
						else if(asset.UnlockType == UnlockTypeEnum.Expression && categeoryDict.ContainsKey(74))
							categoryMatch = true;
						else if(item != null)
						{
							if(categeoryDict.ContainsKey(item.CategoryId))
								categoryMatch = true;
						}
					}else{
						categoryMatch = true;
					}
				}else{
					categoryMatch = true;
				}
					
				// Brand filtering applies on the Fashion tab, on the default tab value, or when
				// the first category is selected. When brands are chosen, poses and expressions
				// never match and are rejected.
				if(SelectedTab == DressupTabEnum.Fashion || SelectedTab == default(DressupTabEnum) || (CategoryList.Count > 0  && CategoryList.First().IsSelected == true))
				{
					if(brandList.Count > 0)
					{
						if(asset.UnlockType != UnlockTypeEnum.Pose && asset.UnlockType != UnlockTypeEnum.Expression)
						{
							if(item != null && brandDict.ContainsKey(item.BrandId))
								brandMatch = true;
						}
					}else{
						brandMatch = true;
					}
				}else{
					brandMatch = true;
				}
					
				// An asset passes if any of its three colour tags is chosen. For example, tags 3,
				// 0 and 8 pass when colour 8 is chosen. Poses and expressions fail whenever any
				// colour is chosen.
				if(colorDict.Count > 0)
				{
					if(asset.UnlockType != UnlockTypeEnum.Pose && asset.UnlockType != UnlockTypeEnum.Expression)
					{
						if(item != null && (colorDict.ContainsKey(item.ColorTagId1) || colorDict.ContainsKey(item.ColorTagId2) ||colorDict.ContainsKey(item.ColorTagId3)))
							colorMatch = true;
					}
				}else{
					colorMatch = true;
				}
					
				// Same rule as colour, applied over the six feature tags.
				if(featureDict.Count > 0)
				{
					if(asset.UnlockType != UnlockTypeEnum.Pose && asset.UnlockType != UnlockTypeEnum.Expression)
					{
						if(item != null && (featureDict.ContainsKey(item.FeatureTagId1) || featureDict.ContainsKey(item.FeatureTagId2) || featureDict.ContainsKey(item.FeatureTagId3) || featureDict.ContainsKey(item.FeatureTagId4) || featureDict.ContainsKey(item.FeatureTagId5) || featureDict.ContainsKey(item.FeatureTagId6)) )
							featureMatch = true;
						
					}
				}else{
					featureMatch = true;
				}

				// When an Item exists, its category replaces the pose or expression one. The asset
				// is hidden when that category exists, is not OnlyForYou and has CanDressup false.
				bool categoryVisibility = false;
		        Category category=null;
		        if(asset.UnlockType==UnlockTypeEnum.Pose)
					category=UserDataService.GetCategory(19);
		        if(asset.UnlockType==UnlockTypeEnum.Expression)
		        	category=UserDataService.GetCategory(74);

		        if (item!=null)
					category=UserDataService.GetCategory(item.CategoryId);
		       
		        if (category!=null && category.OnlyForYou==false)
					if (category.CanDressup==false)
						categoryVisibility= true;
				
				// Rejected when any of the four checks failed or the category hides the asset.
				if(categoryMatch == false || brandMatch == false || colorMatch == false || featureMatch == false || categoryVisibility) 
					removeList.Add(asset);
				
				// Tattoo filtering applies only when a CategoryList entry with Index 47 is
				// selected and labels are chosen. A customization then stays only if its
				// TattooUILabel is among them; other asset types pass.
				var categoryList2 = CategoryList;
				bool isObtainable =false;
				foreach(var category2 in categoryList2)
				{
					if(category2.Index == 47  && category2.IsSelected == true)
					{
						isObtainable = true;
					}
				}
		     	if(isObtainable == true && asset is YouCustomization && tattooList.Count > 0 && !tattooList.Contains(((asset as YouCustomization).TattooUILabel)))
					removeList.Add(asset);
					
			}
			
			// The search text is read in one of three forms and compared with productId, which is
			// the product id for products and SortId otherwise.
			if(DressupFiliterParm.IsFilteringName)
			{
				if(!string.IsNullOrEmpty(DressupFiliterParm.FilteringName))
				{
					foreach(var asset in allAssetList)
					{
						int productId =( asset.IsProduct() ? asset.GetProductId() : asset.SortId);
						int inputId=0;
						// Comma list: an asset stays if any numeric entry equals its id.
						// Non-numeric entries are skipped, so "12,x,15" keeps ids 12 and 15, and a
						// list with no numbers removes everything.
						if(DressupFiliterParm.FilteringName.Contains(","))
						{
							string[] ids=DressupFiliterParm.FilteringName.Split(',');
							bool delete=true;
							for(int i=0;i<ids.Length;i++)
							{
								int tempId=0;
								if(int.TryParse(ids[i],out tempId))
								{
									if(productId==tempId)
										delete=false;
								}
							}
							if(delete)
								removeList.Add(asset);
						}else if(DressupFiliterParm.FilteringName.Contains("-"))
						{
							string[] ids=DressupFiliterParm.FilteringName.Split('-');
							int s=0;
							int e=0;
							if(ids.Length>=2 && int.TryParse(ids[0],out s) && int.TryParse(ids[1],out e))
							{
								bool delete=true;
								for(int i=s;i<=e;i++)
								{
									if(productId==i)
										delete=false;
								}
								
								if(delete)
										removeList.Add(asset);
							}else{
								break;
							}
						}else
						{
							// Non-numeric text keeps assets whose lowercased name contains the lowercased text.
							// Numeric text keeps only the exact id.
							if(!int.TryParse(DressupFiliterParm.FilteringName, out inputId))
							{
								if(!asset.GetName().ToLower().Contains(DressupFiliterParm.FilteringName.ToLower()))
									removeList.Add(asset);
							}else if(productId != inputId)
							{
								removeList.Add(asset);
							}
						}
					}
				}
			}
			
			// Remove drops one occurrence per call and returns false when the asset is absent, so
			// repeated entries do no harm.
			foreach(var assetName in removeList)
			{
				allAssetList.Remove(assetName);
			}
	        // SortAssetList stores the ordered list in _dressupObjects before the refresh calls
	        // run.
	        _filteredDressupObjects = allAssetList;
	        SortAssetList(allAssetList, AssetSortOrder);
	        SetAssetList();
			ReInitAllItems();
			_refreshMiscUI();
		}
	}
	#endregion
	
	#region sort asset 
	/// <summary>
	/// The command is created on first access and then reused from _sortAssetsCommand.
	/// </summary>
	public ICommand SortAssetsCommand { get { return _sortAssetsCommand ?? (_sortAssetsCommand = new MvxCommand<AssetSortOrder>(_sortAssetsAndRefresh)); } }

	/// <summary>
	/// On the VipShop tab, level orders are swapped for VIP level orders; other orders and tabs
	/// pass through. It re-sorts the list the last Filter kept. Unlike Filter, it does
	/// not call _refreshMiscUI.
	/// </summary>
	public void _sortAssetsAndRefresh(AssetSortOrder assetSortingOrder)
	{
        if (SelectedTab == DressupTabEnum.VipShop) 
		{
			if ( assetSortingOrder == AssetSortOrder.LevelAscending ) 
			{
				assetSortingOrder = AssetSortOrder.VipLevelAscending;
			}
			else if ( assetSortingOrder == AssetSortOrder.LevelDescending ) 
			{
				assetSortingOrder = AssetSortOrder.VipLevelDescending;
			}
		}

        this.AssetSortOrder = assetSortingOrder;
        
        SortAssetList(_filteredDressupObjects, this.AssetSortOrder);
        
		SetAssetList();
			        
		ReInitAllItems();
	}
	
	/// <summary>
	/// Assigns a new sorted array to _dressupObjects, so a caller passing _dressupObjects gets it
	/// replaced, not changed in place.
	/// </summary>
	private void SortAssetList(IList<IDressupObject> assets, AssetSortOrder assetSortOrder)
	{
		using(new UnityAutoProfiler("sort asset", true))
		{
        _dressupObjects = _sortAssetList(assets, assetSortOrder);
		}
	}

    /// <summary>
    /// Fills buckets in one of two ways, then orders and joins them according to sortOrder. Assets
    /// that fit no bucket are left out of the result.
    /// </summary>
    private IList<IDressupObject> _sortAssetList(IList<IDressupObject> assets, AssetSortOrder sortOrder)
    {
        List<IDressupObject> hasUnlockedRequiredCheckItems = new List<IDressupObject>();
        List<IDressupObject> notUnlockedNotMystery = new List<IDressupObject>();
        List<IDressupObject> notUnlockedIsMystery  = new List<IDressupObject>();

        List<IDressupObject> maxLevelHasUnlockedItems = new List<IDressupObject>();
        List<IDressupObject> maxLevelNotUnlockedItems = new List<IDressupObject>();
        // Assets at or below the user level go to maxLevelHasUnlockedItems, the rest to
        // maxLevelNotUnlockedItems. A locked mystery item goes to the mystery bucket either way,
        // and a locked hidden asset outside an available quest event is dropped. The other buckets
        // stay empty on this path.
        if (sortOrder == AssetSortOrder.LevelDescending)
        {
            foreach (var asset in assets)
            {
                bool isUnlocked = this.UserDataService.HasUserUnlockItem(asset);
                bool isReachedQuestCondition = asset.GetUnlockLevel() <= this.UserDataService.UserData.UserLevel;
                bool isNotHidden = !asset.IsHidden;
                bool isQuestEventAvaliable = GameController.Instance.QuestService.IsQuestEventAvaliable(asset.GetQuestEventId());

                if (isReachedQuestCondition)
                {
                    if (isUnlocked)
                    {
                        maxLevelHasUnlockedItems.Add(asset);
                    }
                    else
                    {
                        bool isMystery = GameController.Instance.MysteryService.IsMysteryRewardOrContentItem(UnlockTypeEnum.Item, asset.GetItemId());
                        if (isMystery)
                            notUnlockedIsMystery.Add(asset);
                        else if (isNotHidden || isQuestEventAvaliable)
                            maxLevelHasUnlockedItems.Add(asset);
                    }
                }
                else if (asset.GetUnlockLevel() > this.UserDataService.UserData.UserLevel)
                {
                    if (isUnlocked)
                    {
                        maxLevelNotUnlockedItems.Add(asset);
                    }
                    else
                    {
                        bool isMystery = GameController.Instance.MysteryService.IsMysteryRewardOrContentItem(UnlockTypeEnum.Item, asset.GetItemId());
                        if (isMystery)
                            notUnlockedIsMystery.Add(asset);
                        else if (isNotHidden || isQuestEventAvaliable)
                            maxLevelNotUnlockedItems.Add(asset);
                    }
                }
            }
        }
        else
        {
            foreach (var asset in assets)
            {
                bool hasUnlockedItem = this.UserDataService.HasUserUnlockItem(asset);
                bool isMystery = GameController.Instance.MysteryService.IsMysteryRewardOrContentItem(UnlockTypeEnum.Item, asset.GetItemId());
                bool isQuestEventAvaliable = GameController.Instance.QuestService.IsQuestEventAvaliable(asset.GetQuestEventId());
                //according to server design,any items(has quest event id) in a avialable quest event can always be seen.
                if ((asset.GetUnlockLevel() <= this.UserDataService.UserData.UserLevel && (!asset.IsHidden || isQuestEventAvaliable) && (asset.GetUnlockQuestId() <= 0 || hasUnlockedItem)) ||//get unlocked
                    hasUnlockedItem || (hasUnlockedItem && isMystery != false))
                {
                    hasUnlockedRequiredCheckItems.Add(asset);
                }
                else if ((asset.GetUnlockLevel() > this.UserDataService.UserData.UserLevel && (!asset.IsHidden || isQuestEventAvaliable) && !hasUnlockedItem) ||
                         (!hasUnlockedItem && asset.GetUnlockQuestId() > 0 || !hasUnlockedItem && isMystery != false))
                {
                    if (isMystery)
                        notUnlockedIsMystery.Add(asset);
                    else
                        notUnlockedNotMystery.Add(asset);
                }
            }
        }
        
        // Locked buckets are ordered by unlock level, then SortId. notUnlockedItems joins both and
        // reorders them, so mystery and plain locked items interleave by level.
        notUnlockedNotMystery = notUnlockedNotMystery.OrderBy(x => x.GetUnlockLevel()).ThenBy(y => y.SortId).ToList();
        notUnlockedIsMystery = notUnlockedIsMystery.OrderBy(x => x.GetUnlockLevel()).ThenBy(y => y.SortId).ToList();

        var notUnlockedItems = notUnlockedNotMystery.Concat(notUnlockedIsMystery);
        notUnlockedItems = notUnlockedItems.OrderBy(x => x.GetUnlockLevel()).ThenBy(y => y.SortId).ToList();
       
        // hasUnlockedItems also holds locked non-mystery assets. Only LevelAscending and orders
        // without a case use it.
        var hasUnlockedItems = hasUnlockedRequiredCheckItems.Concat(notUnlockedNotMystery);
        
        

        // An order with no case keeps hasUnlockedItems in bucket order, without locked mystery
        // items.
        IEnumerable<IDressupObject> sortedAssets = hasUnlockedItems;
        switch (sortOrder)
        {
            // Reached levels come first, then ascending level. Within a level, unlocked comes
            // before locked (descending on a bool puts true first), then no quest before quest,
            // then the mystery key and item id. Locked mystery items follow.
            case AssetSortOrder.LevelAscending:
                sortedAssets =
                    hasUnlockedItems.OrderBy(x => x.GetUnlockLevel() <= UserDataService.UserData.UserLevel ? 0 : 1)
                        .ThenBy(x => x.GetUnlockLevel())
                        .ThenByDescending(x => this.UserDataService.HasUserUnlockItem(x))
                        .ThenBy(x => (x.GetUnlockQuestId() <= 0) ? 0 : 1)
                        .ThenBy(x => IsMysteryItem(x.GetItemId()))
                        .ThenBy(y => y.GetItemId())
                        .Concat(notUnlockedIsMystery);
                break;

            // Reachable assets run from the highest level down, then above-level assets from the
            // lowest up, then locked mystery items. For example, at user level 10, levels 10, 8, 3
            // precede 12, 15.
            case AssetSortOrder.LevelDescending:
                var assetsWhichCanBePurchasedOrUnlocked =
                maxLevelNotUnlockedItems.OrderBy(x => x.GetUnlockLevel())
                    .ThenByDescending(x => this.UserDataService.HasUserUnlockItem(x))
                    .ThenBy(x => (x.GetUnlockQuestId() <= 0) ? 0 : 1)
                    .ThenBy(x => IsMysteryItem(x.GetItemId()))
                    .ThenBy(x => x.GetItemId());
                    
                var unlockedItems = maxLevelHasUnlockedItems.OrderByDescending(x => x.GetUnlockLevel())
                .ThenByDescending(x => this.UserDataService.HasUserUnlockItem(x)).ThenBy(x => (x.GetUnlockQuestId() <= 0) ? 0 : 1)
                .ThenBy(x => IsMysteryItem(x.GetItemId()))
                .ThenBy(x => x.GetItemId());
                
                sortedAssets = unlockedItems.Concat(assetsWhichCanBePurchasedOrUnlocked);
                sortedAssets = sortedAssets.Concat(notUnlockedIsMystery);
                break;
            // Ascending on HasUserUnlockItem puts false first, so the first bucket's locked assets
            // lead. Each group is ordered by price, then id, and the locked buckets follow.
            case AssetSortOrder.CostAscending:
                sortedAssets =
                    hasUnlockedRequiredCheckItems.OrderBy(x => this.UserDataService.HasUserUnlockItem(x))
                        .ThenBy(x => _sortByPriceValue(x)).ThenBy(y => y.GetItemId())
                        .Concat(notUnlockedItems);
                break;
            // Same grouping as CostAscending, with price and id descending.
            case AssetSortOrder.CostDescending:
                sortedAssets =
                    hasUnlockedRequiredCheckItems.OrderBy(x => this.UserDataService.HasUserUnlockItem(x))
                        .ThenByDescending(x => _sortByPriceValue(x)).ThenByDescending(y => y.GetItemId())
                        .Concat(notUnlockedItems);
                break;

            // Unlocked first, then latest DressupLastUpdateGameTime. Assets without an unlock
            // record take DateTime.MinValue and sink to the end of their group. When a record
            // exists, it is looked up twice.
            case AssetSortOrder.RecentDescending:
                sortedAssets =
                    hasUnlockedRequiredCheckItems.OrderByDescending(x => this.UserDataService.HasUserUnlockItem(x))
                        .ThenByDescending(
                            x =>
                                this.UserDataService.getUserUnlockItemByUnlockId(
                                    UserUnlockItem.GetUnlockType(x.UnlockType), x.UnlockId) != null
                                    ? this.UserDataService.getUserUnlockItemByUnlockId(
                                        UserUnlockItem.GetUnlockType(x.UnlockType), x.UnlockId).DressupLastUpdateGameTime
                                    : DateTime.MinValue)
                        .ThenBy(x => x.GetUnlockLevel()).ThenByDescending(y => y.GetItemId())
                        .Concat(notUnlockedItems);
                break;
                
            // The first bucket comes first: locked before unlocked, then by minimum VIP
            // level, unlock level and id. The locked buckets follow in the same ascending order.
            case AssetSortOrder.VipLevelAscending:
                sortedAssets = hasUnlockedRequiredCheckItems.OrderBy(x => this.UserDataService.HasUserUnlockItem(x))
                .ThenBy(x => x.GetMinVipLevel()).ThenBy(x => x.GetUnlockLevel()).ThenBy(y => y.GetItemId())
                .Concat(notUnlockedItems.OrderBy(x => x.GetMinVipLevel()).ThenBy(x => x.GetUnlockLevel()).ThenBy(y => y.GetItemId()));
                break;

            // Orders the first bucket as VipLevelAscending does, but with VIP and unlock level
            // descending. The locked buckets follow in the same descending order.
            case AssetSortOrder.VipLevelDescending:
                sortedAssets = hasUnlockedRequiredCheckItems.OrderBy(x => this.UserDataService.HasUserUnlockItem(x))
                .ThenByDescending(x => x.GetMinVipLevel()).ThenByDescending(x => x.GetUnlockLevel()).ThenBy(y => y.GetItemId());
                
                var notUnlockedRequiredCheckItems = notUnlockedItems.OrderByDescending(x => x.GetMinVipLevel()).ThenByDescending(x => x.GetUnlockLevel()).ThenBy(y => y.GetItemId());
                sortedAssets = sortedAssets.Concat(notUnlockedRequiredCheckItems);
                break;
        }

		// ToArray runs the deferred LINQ chain once, so the service-backed sort keys are not
		// evaluated again each time _dressupObjects is enumerated.
		return sortedAssets.ToArray();
    }
	#endregion
}
