/*
 * Builds the item and category lists behind each dress-up tab and answers questions the screen
 * asks about single items. A tab switch runs one of two loaders, one for character mode and one
 * for a mannequin whitelist, and each has one branch per tab. Each branch sets the filter,
 * remove-all and separator flags, fills CategoryList or BrandList with a leading "category_all"
 * entry, or hands off to an item loader. Every item loader stores its result in _dressupObjects,
 * then calls SetDefaultDressupObjects and then Filter with the shared DressupFilterParm. The Worn
 * tab swaps that filter for a plain DRESS_UP one and saves the old one in LastFilterParm, and
 * every other tab puts it back when entered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
	/// <summary>
	/// Turns an item's price into one number for ranking. A gem price wins whenever it is above
	/// zero and is multiplied by 75; otherwise the coin price is used. For example, 4 gems gives
	/// 300, and 0 gems with 500 coins gives 500. Null input or any type not listed here, such as an
	/// Expression, ranks as 0.
	/// </summary>
	private int _sortByPriceValue(IDressupObject dressupObject)
	{
		int num = 0;
		int num2 = 0;
		if (dressupObject != null)
		{
			if (dressupObject is SellaZo.Models.DB.Product)
			{
				SellaZo.Models.DB.Product product = dressupObject as SellaZo.Models.DB.Product;
				// Products the user has already designed are ranked by their order price, and all
				// other products by their design price.
				if (this.UserDataService.HasUserDesignedProduct(product.ProductId))
				{
					num = product.GemOrderCost;
					num2 = product.OrderCost;
				}
				else
				{
					num = product.GemDesignCost;
					num2 = product.DesignCost;
				}
			}
			else if (dressupObject is SellaZo.Models.DB.YouCustomization)
			{
				SellaZo.Models.DB.YouCustomization youCustomization = dressupObject as SellaZo.Models.DB.YouCustomization;
				num = youCustomization.GemCost;
				num2 = youCustomization.CoinCost;
			}
			else if (dressupObject is SellaZo.Models.DB.Pose)
			{
				SellaZo.Models.DB.Pose pose = dressupObject as SellaZo.Models.DB.Pose;
				num = pose.GemCost;
				num2 = pose.CoinCost;
			}
			else if (dressupObject is ContestRewardItem)
			{
				ContestRewardItem contestRewardItem = dressupObject as ContestRewardItem;
				bool flag;
				// Contest rewards only have an unlock cost, which is treated as a gem price; the
				// out flag is not read.
				int unlockItemCost = this.UserDataService.GetUnlockItemCost(contestRewardItem, out flag);
				num = unlockItemCost;
				num2 = 0;
			}
		}
		return (num > 0) ? (num * 75) : num2;
	}

	/// <summary>
	/// Returns the FirstRackTime of the user's own copy of a product. It returns 0 for anything
	/// that is not a product, or when the user has no asset for that product id.
	/// </summary>
	private float _getFirstStockTime(IDressupObject dressupObject)
	{
		if (dressupObject.IsProduct())
		{
			SellaZo.Models.DB.UserProduct userAsset = this.UserDataService.GetUserAsset(dressupObject.GetProductId());
			if (userAsset != null)
			{
				return userAsset.FirstRackTime;
			}
		}
		return 0f;
	}

	/// <summary>
	/// Rebuilds the controls for SelectedTab when the screen is driven by a character. The Look,
	/// Accessory, Beauty and Fashion tabs keep their category list and rebuild it only when
	/// _LastSelectedCat differs from the tab. Brand rebuilds its list every time, and the remaining
	/// tabs load items directly and hide the category bar.
	/// </summary>
	private void _loadSubcategoryElements(bool selectFirstCategory = false)
	{
		IEnumerable<KeyValuePair<int, SellaZo.Models.DB.Category>> collection = this.UserDataService.CategoryList;
		ObservableCollection<ElementViewModel> observableCollection = new ObservableCollection<ElementViewModel>();
		switch (this.SelectedTab)
		{
		case DressupViewModel.DressupTabEnum.Look:
		case DressupViewModel.DressupTabEnum.Accessory:
		case DressupViewModel.DressupTabEnum.Beauty:
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = true;
			// A saved filter is restored on every entry, even when the cached category list is
			// reused.
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			if (this._LastSelectedCat != this.SelectedTab)
			{
				GameController.Instance.Log("SelectedTab: " + this.SelectedTab);
				// Index 0 is always the "All" entry. This is why the selectFirstCategory checks
				// below need Count > 1 and pick index 1, the first real category.
				observableCollection.Add(new ElementViewModel(0, new Action<int>(this._onYouCustomizationSelected), "category_all", null, false));
				if (this.SelectedTab == DressupViewModel.DressupTabEnum.Accessory)
				{
					// The category filters below are lazy LINQ queries over the service's
					// CategoryList. They run only when the foreach enumerates them, after the
					// ordering step has been added on top.
					collection = from x in collection
					where this.UserDataService.IsPurse(x.Key) || (this.UserDataService.IsAccessory(x.Key) && x.Key != 20)
					select x;
				}
				else if (this.SelectedTab == DressupViewModel.DressupTabEnum.Beauty)
				{
					collection = from x in collection
					where x.Value.MetaCategoryId == 2
					select x;
				}
				else if (this.SelectedTab == DressupViewModel.DressupTabEnum.Look)
				{
					collection = from x in collection
					where (x.Value.MetaCategoryId == 2 || x.Value.MetaCategoryId == 6) && x.Value.CategoryId != 20
					select x;
				}
				// Sorting by Order applies only to these three tabs; the Fashion list keeps the
				// source order.
				collection = from x in collection
				orderby x.Value.Order
				select x;
				foreach (KeyValuePair<int, SellaZo.Models.DB.Category> current in collection)
				{
					// Only bag/purse categories and OnlyForYou categories reach the bar, whatever
					// the tab filter let through.
					if (this.UserDataService.IsBagOrPurse(current.Key) || current.Value.OnlyForYou)
					{
						// When CanChangeLook is false, categories 15 and 16 are left out of the
						// bar entirely.
						if (!this.CanChangeLook && (current.Value.CategoryId == 16 || current.Value.CategoryId == 15))
						{
							continue;
						}
						Action<int> onSelectedHandler = new Action<int>(this._onYouCustomizationSelected);
						// Bag and purse categories use the ordinary category handler, while the
						// other entries open the customization handler.
						if (this.UserDataService.IsBagOrPurse(current.Key))
						{
							onSelectedHandler = new Action<int>(this._onCategorySelected);
						}
						observableCollection.Add(new ElementViewModel(current.Value.CategoryId, onSelectedHandler, current.Value.CategoryImagePath, null, false));
					}
				}
				this.CategoryList = observableCollection;
				// Recording the tab here is what lets the next call for the same tab skip the
				// rebuild.
				this._LastSelectedCat = this.SelectedTab;
			}
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Category;
			if (selectFirstCategory && this.CategoryList.Count > 1)
			{
				this._onYouCustomizationSelected(this.CategoryList[1].Index);
			}
			break;
		case DressupViewModel.DressupTabEnum.Fashion:
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = true;
			// Fashion restores a saved filter on every entry, even when its cached category list
			// is reused.
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			if (this._LastSelectedCat != DressupViewModel.DressupTabEnum.Fashion)
			{
				observableCollection.Add(new ElementViewModel(0, new Action<int>(this._onCategorySelected), "category_all", null, false));
				// Fashion shows categories with MetaCategoryId 1 that can be dressed and are not
				// OnlyForYou.
				foreach (KeyValuePair<int, SellaZo.Models.DB.Category> current2 in from x in collection
				where x.Value.MetaCategoryId == 1
				select x)
				{
					if (current2.Value.CanDressup && !current2.Value.OnlyForYou)
					{
						observableCollection.Add(new ElementViewModel(current2.Value.CategoryId, new Action<int>(this._onCategorySelected), current2.Value.CategoryImagePath, null, false));
					}
				}
				this.CategoryList = observableCollection;
				this._LastSelectedCat = DressupViewModel.DressupTabEnum.Fashion;
			}
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Category;
			if (selectFirstCategory && this.CategoryList.Count > 1)
			{
				this._onCategorySelected(this.CategoryList[1].Index);
			}
			break;
		case DressupViewModel.DressupTabEnum.Brand:
		{
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = true;
			ObservableCollection<ElementViewModel> observableCollection2 = new ObservableCollection<ElementViewModel>();
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			observableCollection2.Add(new ElementViewModel(0, new Action<int>(this._onBrandSelected), "category_all", null, false));
			// Only brands flagged CanDressup are listed; the flag is not checked on the mannequin
			// path.
			foreach (SellaZo.Models.DB.Brand current3 in this.UserDataService.BrandList)
			{
				if (current3.CanDressup)
				{
					observableCollection2.Add(new ElementViewModel(current3.BrandId, new Action<int>(this._onBrandSelected), current3.BrandImagePath, null, false));
				}
			}
			this.BrandList = observableCollection2;
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Brand;
			if (selectFirstCategory && this.BrandList.Count > 1)
			{
				this._onBrandSelected(this.BrandList[1].Index);
			}
			break;
		}
		case DressupViewModel.DressupTabEnum.Worn:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = false;
			this.ShowRemoveAll = true;
			this.ShowSeparateLine = false;
			// The current filter must be saved before it is replaced, because the next non-Worn
			// tab copies LastFilterParm back into the service and then clears it.
			this.LastFilterParm = this.UserDataService.DressupFilterParm;
			this.UserDataService.DressupFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DRESS_UP);
			this._loadCurrentWornItems();
			// Only character mode moves the camera, and it skips this when no dressup manager
			// exists.
			if (this.DressupMode == DressupViewModel.DressupModeEnum.Character && this._dressupManager != null)
			{
				this._dressupManager.UpdateDressupCamera(0);
			}
			break;
		case DressupViewModel.DressupTabEnum.Contest:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this._loadContestItems();
			if (this.DressupMode == DressupViewModel.DressupModeEnum.Character && this._dressupManager != null)
			{
				this._dressupManager.UpdateDressupCamera(0);
			}
			break;
		case DressupViewModel.DressupTabEnum.VipShop:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this._loadVipShopItems();
			if (this.DressupMode == DressupViewModel.DressupModeEnum.Character && this._dressupManager != null)
			{
				this._dressupManager.UpdateDressupCamera(0);
			}
			break;
		case DressupViewModel.DressupTabEnum.DailySpecial:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this._loadDailySpecialItems();
			if (this.DressupMode == DressupViewModel.DressupModeEnum.Character && this._dressupManager != null)
			{
				this._dressupManager.UpdateDressupCamera(0);
			}
			break;
		}
	}

	/// <summary>
	/// Mannequin version of the tab loader. It clears CategoryList and BrandList and refills them
	/// in place on every call, with no per-tab caching, so the collections the view is bound to
	/// keep their identity. Categories must also appear in whiteList, which is compared with
	/// List.Contains, meaning Equals on the Category objects.
	/// </summary>
	private void _loadMannequinSubcategoryElements(List<SellaZo.Models.DB.Category> whiteList, bool selectFirstCategory = false)
	{
		this.CategoryList.Clear();
		this.BrandList.Clear();
		IEnumerable<KeyValuePair<int, SellaZo.Models.DB.Category>> categoryList = this.UserDataService.CategoryList;
		switch (this.SelectedTab)
		{
		case DressupViewModel.DressupTabEnum.Look:
		case DressupViewModel.DressupTabEnum.Accessory:
		case DressupViewModel.DressupTabEnum.Beauty:
			if (this.SelectedTab == DressupViewModel.DressupTabEnum.Accessory)
			{
				categoryList = from x in categoryList
				where this.UserDataService.IsPurse(x.Key) || (this.UserDataService.IsAccessory(x.Key) && x.Key != 20)
				select x;
			}
			else if (this.SelectedTab == DressupViewModel.DressupTabEnum.Beauty)
			{
				categoryList = from x in categoryList
				where x.Value.MetaCategoryId == 2
				select x;
			}
			else if (this.SelectedTab == DressupViewModel.DressupTabEnum.Look)
			{
				categoryList = from x in categoryList
				where (x.Value.MetaCategoryId == 2 || x.Value.MetaCategoryId == 6) && x.Value.CategoryId != 20
				select x;
			}
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			{
				bool flag = false;
				foreach (KeyValuePair<int, SellaZo.Models.DB.Category> current in categoryList)
				{
					if (current.Value.OnlyForYou && whiteList.Contains(current.Value))
					{
						if (!flag)
						{
							flag = true;
							this.CategoryList.Add(new ElementViewModel(0, new Action<int>(this._onYouCustomizationSelected), "category_all", null, false));
						}
						this.CategoryList.Add(new ElementViewModel(current.Value.CategoryId, new Action<int>(this._onYouCustomizationSelected), current.Value.CategoryImagePath, null, false));
					}
				}
				this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Category;
				// With no real category to open, the item list is cleared and every item is
				// re-initialised, so nothing from the previous tab stays shown.
				if (selectFirstCategory && this.CategoryList.Count > 1)
				{
					this._onYouCustomizationSelected(this.CategoryList[1].Index);
				}
				else
				{
					this.DressupObjectList = null;
					this.ReInitAllItems();
				}
			}
			break;
		case DressupViewModel.DressupTabEnum.Fashion:
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this.CategoryList.Add(new ElementViewModel(0, new Action<int>(this._onCategorySelected), "category_all", null, false));
			// Unlike the character path, Fashion here does not filter on MetaCategoryId. Every
			// whitelisted category that can be dressed and is not OnlyForYou is offered.
			foreach (KeyValuePair<int, SellaZo.Models.DB.Category> current2 in categoryList)
			{
				if (current2.Value.CanDressup && !current2.Value.OnlyForYou && whiteList.Contains(current2.Value))
				{
					this.CategoryList.Add(new ElementViewModel(current2.Value.CategoryId, new Action<int>(this._onCategorySelected), current2.Value.CategoryImagePath, null, false));
				}
			}
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Category;
			if (selectFirstCategory && this.CategoryList.Count > 1)
			{
				this._onCategorySelected(this.CategoryList[1].Index);
			}
			break;
		case DressupViewModel.DressupTabEnum.Brand:
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this.BrandList.Add(new ElementViewModel(0, new Action<int>(this._onBrandSelected), "category_all", null, false));
			foreach (SellaZo.Models.DB.Brand current3 in this.UserDataService.BrandList)
			{
				// The mannequin brand bar leaves out brand ids 22 to 25 and does not look at
				// CanDressup.
				if (current3.BrandId != 22 && current3.BrandId != 23 && current3.BrandId != 24 && current3.BrandId != 25)
				{
					this.BrandList.Add(new ElementViewModel(current3.BrandId, new Action<int>(this._onBrandSelected), current3.BrandImagePath, null, false));
				}
			}
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Brand;
			if (selectFirstCategory && this.BrandList.Count > 1)
			{
				this._onBrandSelected(this.BrandList[1].Index);
			}
			break;
		// The same save-and-replace of the filter is done as on the character path. The mannequin
		// Worn, Contest and VipShop branches do not touch the camera.
		case DressupViewModel.DressupTabEnum.Worn:
			this.ShowFilter = false;
			this.ShowRemoveAll = true;
			this.LastFilterParm = this.UserDataService.DressupFilterParm;
			this.UserDataService.DressupFilterParm = new FilterParm(FilterParm.FilterTypeEnum.DRESS_UP);
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this._loadCurrentWornItems();
			break;
		case DressupViewModel.DressupTabEnum.Contest:
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this._loadContestItems();
			break;
		case DressupViewModel.DressupTabEnum.VipShop:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this._loadVipShopItems();
			break;
		case DressupViewModel.DressupTabEnum.DailySpecial:
			this.DressupTabType = DressupViewModel.DressupTabTypeEnum.Hidden;
			this.ShowFilter = true;
			this.ShowRemoveAll = false;
			this.ShowSeparateLine = false;
			if (this.LastFilterParm != null)
			{
				this.UserDataService.DressupFilterParm = this.LastFilterParm;
				this.LastFilterParm = null;
			}
			this._loadDailySpecialItems();
			if (this.DressupMode == DressupViewModel.DressupModeEnum.Character && this._dressupManager != null)
			{
				this._dressupManager.UpdateDressupCamera(0);
			}
			break;
		}
	}

	/// <summary>
	/// Loads what the current dressup manager reports as worn, which assumes _dressupManager is not
	/// null. For a staff character it also appends the first equipped pose and the first equipped
	/// expression, when the lookup finds them.
	/// </summary>
	private void _loadCurrentWornItems()
	{
		List<IDressupObject> currentWornList = this._dressupManager.GetCurrentWornList(false);
		if (this._dressupManager is DressupViewModel.CharacterDressupManager)
		{
			DressupViewModel.CharacterDressupManager characterDressupManager = this._dressupManager as DressupViewModel.CharacterDressupManager;
			if (characterDressupManager.Character.IsStaff())
			{
				SellaZo.Models.DB.UserCharacter userCharacterByCharacterId = this.UserDataService.GetUserCharacterByCharacterId(characterDressupManager.Character.CharacterId);
				// FirstOrDefault keeps only one pose even when several equip records exist. Having
				// no record, or an EquipId the service cannot resolve, simply adds nothing.
				SellaZo.Models.DB.UserCharacterEquipped userCharacterEquipped = this.UserDataService.GetUserCharacterEquipped(userCharacterByCharacterId, SellaZo.Models.DB.UnlockTypeEnum.Pose).FirstOrDefault<SellaZo.Models.DB.UserCharacterEquipped>();
				if (userCharacterEquipped != null)
				{
					SellaZo.Models.DB.Pose pose = this.UserDataService.GetPose(userCharacterEquipped.EquipId);
					if (pose != null)
					{
						currentWornList.Add(pose);
					}
				}
				SellaZo.Models.DB.UserCharacterEquipped userCharacterEquipped2 = this.UserDataService.GetUserCharacterEquipped(userCharacterByCharacterId, SellaZo.Models.DB.UnlockTypeEnum.Expression).FirstOrDefault<SellaZo.Models.DB.UserCharacterEquipped>();
				if (userCharacterEquipped2 != null)
				{
					SellaZo.Models.DB.Expression expression = this.UserDataService.GetExpression(userCharacterEquipped2.EquipId);
					if (expression != null)
					{
						currentWornList.Add(expression);
					}
				}
			}
		}
		this._dressupObjects = currentWornList;
		this.SetDefaultDressupObjects(true, true, false);
		this.Filter(this.UserDataService.DressupFilterParm);
	}

	/// <summary>
	/// Lists the item rewards of every contest returned by GetCheatAllContestList. Each is marked
	/// downloaded, and each reward item id appears once.
	/// </summary>
	private void _loadCheatAllContestItems()
	{
		List<SellaZo.Models.DB.Contest> cheatAllContestList = GameController.Instance.ContestService.GetCheatAllContestList();
		List<IDressupObject> list = new List<IDressupObject>();
		List<int> list2 = new List<int>();
		foreach (SellaZo.Models.DB.Contest current in cheatAllContestList)
		{
			if (current.RewardGreatType == "item")
			{
				int rewardGreatValue = current.RewardGreatValue;
				SellaZo.Models.DB.Item item = this.UserDataService.GetItem(rewardGreatValue);
				// The reward must resolve to an item. In mannequin mode its category must also be
				// one that can be dressed. The list2 check drops repeats, so two contests with
				// reward 101 give only the first entry.
				if (item != null && (this.DressupMode != DressupViewModel.DressupModeEnum.Mannequin || this.UserDataService.CanDressup(item.CategoryId)) && !list2.Contains(rewardGreatValue))
				{
					list.Add(new ContestRewardItem(current.ContestId, rewardGreatValue, current.RewardItemName, true));
					list2.Add(rewardGreatValue);
				}
			}
		}
		this._dressupObjects = list;
		this.SetDefaultDressupObjects(true, true, false);
		this.Filter(this.UserDataService.DressupFilterParm);
	}

	/// <summary>
	/// Lists item rewards from finished contests. Ready rewards come first, and rewards that are
	/// unlocked but not yet available locally come after them. Each reward id is recorded in the
	/// dictionary so that later contests with the same reward are skipped.
	/// </summary>
	private void _loadContestItems()
	{
		List<SellaZo.Models.DB.Contest> allFinishContestList = GameController.Instance.ContestService.AllFinishContestList;
		List<IDressupObject> list = new List<IDressupObject>();
		List<IDressupObject> items = new List<IDressupObject>();
		Dictionary<int, SellaZo.Models.DB.Item> dictionary = new Dictionary<int, SellaZo.Models.DB.Item>();
		foreach (SellaZo.Models.DB.Contest current in allFinishContestList)
		{
			if (current.RewardGreatType == "item")
			{
				int rewardGreatValue = current.RewardGreatValue;
				SellaZo.Models.DB.Item rewardItem = current.GetRewardItem(this.UserDataService);
				if (rewardItem != null && (this.DressupMode != DressupViewModel.DressupModeEnum.Mannequin || this.UserDataService.CanDressup(rewardItem.CategoryId)) && !dictionary.ContainsKey(rewardGreatValue))
				{
					// A reward already marked downloaded is listed straight away.
					if (current.IsContestRewardDownloaded)
					{
						list.Add(new ContestRewardItem(current.ContestId, rewardGreatValue, current.RewardItemName, current.IsContestRewardDownloaded));
					}
					else
					{
						if (this.UserDataService.HasUserUnlockItem(SellaZo.Models.DB.UserUnlockItem.GetUnlockType(SellaZo.Models.DB.UnlockTypeEnum.Item), rewardItem.ItemId))
						{
							// An unlocked reward goes to the end of the list when its bundle item
							// is missing or the contest's item is not downloaded. The continue
							// skips the dictionary step, so a later contest with the same reward
							// is still examined.
							if (!GameController.Instance.OmgBundleUpdateService.IsItemExist(rewardItem) || !GameController.Instance.OmgBundleUpdateService.IsContestItemDownloaded(current.ContestId))
							{
								items.Add(new ContestRewardItem(current.ContestId, rewardGreatValue, current.RewardItemName, false));
								continue;
							}
							// When the files are already present, the contest's flag is set here,
							// so later calls take the faster branch above.
							current.IsContestRewardDownloaded = true;
							list.Add(new ContestRewardItem(current.ContestId, rewardGreatValue, current.RewardItemName, current.IsContestRewardDownloaded));
						}
					}
					// This point is also reached when the reward is neither downloaded nor
					// unlocked. The id is then recorded without being listed, which keeps later
					// contests with that reward out as well.
					dictionary.Add(rewardGreatValue, rewardItem);
				}
			}
		}
		// Adding the pending rewards after the loop places them behind every ready reward,
		// whatever the contest order was.
		list.AddRange(items);
		this._dressupObjects = list;
		this.SetDefaultDressupObjects(true, true, false);
		this.Filter(this.UserDataService.DressupFilterParm);
	}

	/// <summary>
	/// Merges the visible VIP products and visible VIP customizations into one map keyed by their
	/// ids. Keys must not repeat across the two lists, because Dictionary.Add throws on a
	/// duplicate. Dictionary.Values has no guaranteed order, so the list order is not the source
	/// order.
	/// </summary>
	private void _loadVipShopItems()
	{
		IDictionary<int, IDressupObject> dictionary = new Dictionary<int, IDressupObject>();
		foreach (KeyValuePair<int, SellaZo.Models.DB.Product> current in this.UserDataService.VipShopProductList)
		{
			if (!current.Value.IsHidden)
			{
				dictionary.Add(current.Key, current.Value as IDressupObject);
			}
		}
		foreach (KeyValuePair<int, SellaZo.Models.DB.YouCustomization> current2 in this.UserDataService.VipShopYouCustomizationList)
		{
			if (!current2.Value.IsHidden)
			{
				dictionary.Add(current2.Key, current2.Value as IDressupObject);
			}
		}
		List<IDressupObject> currentWornList = dictionary.Values.ToList<IDressupObject>();
		this._dressupObjects = currentWornList;
		// VIP and daily-special loads pass true as the third argument, unlike the worn and contest
		// loads.
		this.SetDefaultDressupObjects(true, true, true);
		this.Filter(this.UserDataService.DressupFilterParm);
	}

	private void _loadDailySpecialItems()
	{
		// The daily specials are taken as stored in the service, with no hidden check and no
		// removal of repeats.
		List<IDressupObject> currentWornList = this.UserDataService.DailySpecialItems.Select((KeyValuePair<int, IDressupObject> x) => x.Value).ToList<IDressupObject>();
		this._dressupObjects = currentWornList;
		this.SetDefaultDressupObjects(true, true, true);
		this.Filter(this.UserDataService.DressupFilterParm);
	}

	/// <summary>
	/// Clears the unlock and video-unlock buttons on the selected entry and forgets that entry.
	/// Calling it with nothing selected does nothing.
	/// </summary>
	private void _hideUnlockWithGemsButton()
	{
		if (this._selectedGemUnlock != null)
		{
			this._selectedGemUnlock.ShowUnlockButton = false;
			this._selectedGemUnlock.ShowVideoUnlockButton = false;
			this._selectedGemUnlock = null;
		}
	}

	/// <summary>
	/// Shows the unlock button and name on the selected entry, then forgets it, so a later hide
	/// call has no target.
	/// </summary>
	private void _showUnlockWithGemsButton()
	{
		if (this._selectedGemUnlock != null)
		{
			this._selectedGemUnlock.ShowUnlockButton = true;
			this._selectedGemUnlock.ShowName = true;
			this._selectedGemUnlock = null;
		}
	}

	/// <summary>
	/// Unlike the two methods above, this keeps _selectedGemUnlock, so the same entry can still be
	/// shown or hidden afterwards.
	/// </summary>
	private void _hideVipUnlockButton()
	{
		if (this._selectedGemUnlock != null)
		{
			this._selectedGemUnlock.ShowVipUnlockButton = false;
		}
	}

	/// <summary>
	/// Returns true when any of these holds: the user data is flagged cheating, the item is
	/// unlocked, the item is not a product, or the product has been stocked before. For example, a
	/// pose that is not unlocked still counts as stocked, since only products are checked against
	/// stock history.
	/// </summary>
	public bool HasStockedBefore(IDressupObject dressupObject)
	{
		return this.UserDataService.UserData.IsCheating || (this.UserDataService.HasUserUnlockItem(dressupObject) || (!dressupObject.IsProduct() || this.UserDataService.HasStockedBefore(dressupObject.GetProductId())));
	}

	public bool IsVipShopDressupObject(IDressupObject dressupObject)
	{
		// An item counts as a VIP shop item whenever its minimum VIP level is above zero.
		return dressupObject.GetMinVipLevel() > 0;
	}

	/// <summary>
	/// Both overloads return false when no dressup manager exists, instead of passing the call on.
	/// </summary>
	public bool IsWearing(IDressupObject dressupObject)
	{
		return this._dressupManager != null && this._dressupManager.IsWearing(dressupObject);
	}

	public bool IsWearing(SellaZo.Models.DB.Item item, SellaZo.Models.DB.UnlockTypeEnum unlockType, int unlockId)
	{
		return this._dressupManager != null && this._dressupManager.IsWearing(item, unlockType, unlockId);
	}
}
