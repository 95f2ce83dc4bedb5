/*
 * Handles spending coins or gems on dress-up objects and product designs, then records each
 * successful spend in statistics, Google Analytics, Tenjin and contest counters, and refreshes the
 * screen. UnlockOrBuy works out the price and currency, then sends gem spends either to
 * _unlockOrBuy, for objects above the player's level, or to _commitBuyGemLookItem. Coin spends are
 * handled inline. All three paths, like Design through _onDesignSuccess, end by hiding unlock
 * buttons, clearing LockedItemDressupObject and showing the unlock popup, unless _dressupManager
 * has a quest completion pending. The rest of the file drives the recycled item list, category
 * level locks and scrolling to a brand or category.
 */
using System;
using UnityEngine;
using SellaZo.Models.DB;
using SellaZo.Services;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
    /// <summary>
    /// Early-unlock path for gem spends on an object whose unlock level is above the player's
    /// level. The success argument arrives false and is a by-value copy, so only this method's
    /// lambda can set it true. The callback then receives that copy, which stays false when the
    /// spend fails.
    /// </summary>
    private void _unlockOrBuy(IDressupObject dressupObject, Item item, int cost, bool isGemItem, bool success, Action<bool> callback, TransactionPlace tp = TransactionPlace.DRESSUP)
    {
        // The spend is always tagged EARLY_UNLOCK_DRESS whatever tp holds. Here tp only chooses
        // the place reported in the non-contest UI statistics.
        GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, cost, (successs) =>
        {
            // spend gem to unlock
            if (successs)
            {
                // The unlock is stored before any logging, so the item stays owned even if a later
                // logging call throws.
                UserDataService.AddUserUnlockItem(dressupObject);
                success = true;

                if (item != null)
                {
                    // Objects backed by an item are split into looks and products. Products get an
                    // unlock_product transaction, keyed by product id rather than item id, and a
                    // quest design step.
                    if (!dressupObject.IsProduct())
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.unlock_look, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, item.ItemId, item.ItemName, 0, "");
                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("EarlyUnlock_Look", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("UnlockEarly", "Look", dressupObject.GetName(), 1);
                        // The category display name is trimmed and passed through
                        // RemoveWhitespace, then used both as the Tenjin event suffix and as the
                        // statistics category.
                        string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                        categoryName = categoryName.Trim();
                        categoryName = categoryName.RemoveWhitespace();

                        TenjinService.SendEvent("EarlyUnlock_Look_gem_" + categoryName, item.ItemId);

                        // In a contest, UI statistics are always filed under CHALLENGE instead of
                        // tp. The contest-specific counter is sent only when _contest is set.
                        if (IsContest)
                        {
                            GameController.Instance.SendUIEarlyUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, true);

                            if (_contest != null)
                            {
                                int _ContestId = _contest.ContestId;
                                string _ContestType = _contest.ContestType;
                                GameController.Instance.SendContestEarlyUnlockStatistics(_ContestType, _ContestId, categoryName, true);
                            }
                        }
                        else
                        {
                            GameController.Instance.SendUIEarlyUnlockStatistics(tp, categoryName, true);
                        }

                    }
                    else
                    {
                        StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.unlock_product, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, dressupObject.GetProductId(), dressupObject.GetName(), 0, "");
                        // The cast throws unless every object reporting IsProduct() is a Product
                        // instance.
                        GameController.Instance.QuestService.DesignProduct((Product)dressupObject, false);
                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("EarlyUnlock_Product", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("UnlockEarly", "Product", dressupObject.GetName(), 1);
                        string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                        categoryName = categoryName.Trim();
                        categoryName = categoryName.RemoveWhitespace();

                        TenjinService.SendEvent("EarlyUnlock_Product_gem_" + categoryName, dressupObject.GetProductId());

                        if (IsContest)
                        {
                            GameController.Instance.SendUIEarlyUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, true);

                            if (_contest != null)
                            {
                                int _ContestId = _contest.ContestId;
                                string _ContestType = _contest.ContestType;
                                GameController.Instance.SendContestEarlyUnlockStatistics(_ContestType, _ContestId, categoryName, true);
                            }
                        }
                        else
                        {
                            GameController.Instance.SendUIEarlyUnlockStatistics(tp, categoryName, true);
                        }
                    }
                }
                else if (dressupObject.UnlockType == UnlockTypeEnum.Pose)
                {
                    // Poses and expressions have no item record. They are reported under the fixed
                    // names poses and expression, using UnlockId, and no StatisticsService
                    // transaction is logged for them.
                    TenjinService.SendEvent("EarlyUnlock_Look_gem_poses", dressupObject.UnlockId);

                    if (IsContest)
                    {
                        GameController.Instance.SendUIEarlyUnlockStatistics(TransactionPlace.CHALLENGE, "poses", true);

                        if (_contest != null)
                        {
                            int _ContestId = _contest.ContestId;
                            string _ContestType = _contest.ContestType;
                            GameController.Instance.SendContestEarlyUnlockStatistics(_ContestType, _ContestId, "poses", true);
                        }
                    }
                    else
                    {
                        GameController.Instance.SendUIEarlyUnlockStatistics(tp, "poses", true);
                    }
                }
                else if (dressupObject.UnlockType == UnlockTypeEnum.Expression)
                {
                    TenjinService.SendEvent("EarlyUnlock_Look_gem_expression", dressupObject.UnlockId);

                    if (IsContest)
                    {
                        GameController.Instance.SendUIEarlyUnlockStatistics(TransactionPlace.CHALLENGE, "expression", true);

                        if (_contest != null)
                        {
                            int _ContestId = _contest.ContestId;
                            string _ContestType = _contest.ContestType;
                            GameController.Instance.SendContestEarlyUnlockStatistics(_ContestType, _ContestId, "expression", true);
                        }
                    }
                    else
                    {
                        GameController.Instance.SendUIEarlyUnlockStatistics(tp, "expression", true);
                    }
                }
                // Runs only on a successful spend, and before the caller's callback. A failed
                // spend skips the screen refresh entirely.
                _onUnlockOrBuyFinish(dressupObject, success, isGemItem, cost);
            }
            // The callback runs for both outcomes, so callers can react to a failed or cancelled
            // spend.
            if (callback != null)
            {
                callback(success);
            }
        }, TransactionPlace.EARLY_UNLOCK_DRESS, false, "brand_" + (item == null ? "0" : item.BrandId.ToString()));
    }

    /// <summary>
    /// Public entry point for buying or unlocking any dress-up object. The base price and currency
    /// come from GetUnlockItemCost. A daily sale replaces the price and tags the place
    /// DAILY_DISCOUNT, and a daily new item only changes the place. A positive fixedGem then
    /// overrides both the currency and the price, discounted or not. When the player cannot afford
    /// it, the IAP panel opens instead, unless a quest completion is pending.
    /// </summary>
    public void UnlockOrBuy(IDressupObject dressupObject, Action<bool> callback = null, TransactionPlace tp = TransactionPlace.DRESSUP, int fixedGem = 0)
    {
        Action<bool> tempCallback=callback;
        // Starts false and is handed to _unlockOrBuy, which reports it to the callback, so a
        // failed gem spend reports false.
        bool success = false;
        bool isGemItem;
        int cost = UserDataService.GetUnlockItemCost(dressupObject, out isGemItem);
        // This can be null for poses and expressions. Every branch below checks item before
        // reading CategoryId or BrandId.
        var item = UserDataService.GetItem(dressupObject.GetItemId());

        TransactionPlace curTransactionPlace = tp;

        // An item on daily sale takes the sale price. An item that is only today's daily item
        // keeps its price but is reported under DAILY_NEW_ITEM.
        if (UserDataService.IsDailyOnSaleItem(dressupObject))
        {
            cost = UserDataService.GetDailySpecialCost(dressupObject, cost);
            curTransactionPlace = TransactionPlace.DAILY_DISCOUNT;
        }
        else if (UserDataService.IsDailyItemForToday(dressupObject))
        {
            curTransactionPlace = TransactionPlace.DAILY_NEW_ITEM;
        }

        // Example: an object that costs 500 coins, called with fixedGem 20, becomes a 20-gem
        // spend, and the daily sale price is ignored.
        if (fixedGem > 0)
        {
            isGemItem = true;
            cost = fixedGem;
        }

        if (isGemItem)
        {
            if (UserDataService.CanSpendGem(cost))
            {
                // Objects above the player's level go through the early-unlock logging. All others
                // count as a normal gem purchase. Both calls pass DRESSUP, not tp or
                // curTransactionPlace.
                if (dressupObject.GetUnlockLevel() > UserDataService.UserData.UserLevel)
                {
                    _unlockOrBuy(dressupObject, item, cost, isGemItem, success, tempCallback, TransactionPlace.DRESSUP);
                }
                else
                {
                    _commitBuyGemLookItem(dressupObject, isGemItem, cost, item, tempCallback, TransactionPlace.DRESSUP);
                }
            }
            else
            {
                // While a quest completion is pending, a shortfall returns silently and the
                // callback is never called.
                if (_dressupManager != null)
                {
                    if ((_dressupManager.PendingQuestComplete))
                    {
                        return;
                    }
                }
                GameController.Instance.ShowIapPanel(CurrencyType.CURRENCY_GEM, cost);
            }
        }
        else
        {
            if (UserDataService.CanSpendCoin(cost))
            {
                // Coin purchases are tagged with curTransactionPlace, so daily sales and daily
                // items are reported here, unlike the early-unlock gem spend.
                GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, cost, (successs) =>
                {                    
                    if (successs)
                    {
                        UserDataService.AddUserUnlockItem(dressupObject);

                        if (item != null)
                        {
                            // Only item-backed objects get a coins_out transaction and Google
                            // Analytics events. Poses and expressions only get Tenjin and UI
                            // statistics.
                            StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_out, StatisticsService.TransactionSubType.look_item, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, item.ItemId, item.ItemName, 0, "");
                            OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Buy_Look", UserDataService.UserData.UserLevel);
                            OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("BuyLookItem", UserDataService.UserData.UserLevel, cost);
                            OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "BuyLook", dressupObject.GetName(), 1);

                            // Contest reward items use the Buy_ContestItem_cash_ event, keyed by
                            // GetItemId(). Other looks use Buy_Look_cash_, keyed by item.ItemId.
                            if (dressupObject is ContestRewardItem)
                            {
                                string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                                categoryName = categoryName.Trim();
                                categoryName = categoryName.RemoveWhitespace();
                                TenjinService.SendEvent("Buy_ContestItem_cash_"+categoryName, dressupObject.GetItemId());

                                if (IsContest)
                                {
                                    GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, false);

                                    if (_contest != null)
                                    {
                                        int _ContestId = _contest.ContestId;
                                        string _ContestType = _contest.ContestType;
                                        GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, categoryName, false);
                                    }
                                }
                                else
                                {
                                    GameController.Instance.SendUIUnlockStatistics(tp, categoryName,false);
                                }
                            }
                            else
                            {
                                string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                                categoryName = categoryName.Trim();
                                categoryName = categoryName.RemoveWhitespace();
                                TenjinService.SendEvent("Buy_Look_cash_" + categoryName, item.ItemId);

                                if (IsContest)
                                {
                                    GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, false);

                                    if (_contest != null)
                                    {
                                        int _ContestId = _contest.ContestId;
                                        string _ContestType = _contest.ContestType;
                                        GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, categoryName,false);
                                    }
                                }
                                else
                                {
                                    GameController.Instance.SendUIUnlockStatistics(tp, categoryName, false);
                                }
                            }
                        }
                        else if (dressupObject.UnlockType == UnlockTypeEnum.Pose)
                        {
                            TenjinService.SendEvent("Buy_Look_cash_poses", dressupObject.UnlockId);

                            if (IsContest)
                            {
                                GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, "poses", false);

                                if (_contest != null)
                                {
                                    int _ContestId = _contest.ContestId;
                                    string _ContestType = _contest.ContestType;
                                    GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, "poses", false);
                                }
                            }
                            else
                            {
                                GameController.Instance.SendUIUnlockStatistics(tp, "poses",false);
                            }
                        }
                        else if (dressupObject.UnlockType == UnlockTypeEnum.Expression)
                        {
                            TenjinService.SendEvent("Buy_Look_cash_expression", dressupObject.UnlockId);

                            if (IsContest)
                            {
                                GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, "expression", false);

                                if (_contest != null)
                                {
                                    int _ContestId = _contest.ContestId;
                                    string _ContestType = _contest.ContestType;
                                    GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, "expression",false);
                                }
                            }
                            else
                            {
                                GameController.Instance.SendUIUnlockStatistics(tp, "expression",false);
                            }
                        }

                    }
                    // On this coin path the caller's callback runs before the screen refresh, the
                    // reverse of the gem early-unlock order, and it receives the raw spend result.
                    if (tempCallback != null)
                    {
                        tempCallback(successs);
                    }
                    // Always called, but it does nothing after a failed spend apart from clearing
                    // ShowItemLockedPopup.
                    _onUnlockOrBuyFinish(dressupObject, successs, isGemItem, cost);
                }, curTransactionPlace, false, "brand_" + (item == null ? "0" : item.BrandId.ToString()));
            }
            else
            {
                if (_dressupManager != null)
                {
                    if ((_dressupManager.PendingQuestComplete))
                    {
                        return;
                    }
                }
                // The IAP panel is given the full cost, not the shortfall.
                GameController.Instance.ShowIapPanel(CurrencyType.CURRENCY_COIN, cost);
            }
        }
    }

    /// <summary>
    /// Gem purchase of an object that is already within the player's level. It reapplies the
    /// daily-sale check to the cost it receives, so the spent amount is GetDailySpecialCost of that
    /// value. The order then matches the coin path's logging but runs the screen refresh after the
    /// callback.
    /// </summary>
    private void _commitBuyGemLookItem(IDressupObject dressupObject, bool isGemItem, int cost, Item item, Action<bool> callback = null, TransactionPlace tp = TransactionPlace.DRESSUP)
    {
        TransactionPlace curTransactionPlace = tp;

        // The cost passed in by UnlockOrBuy may already be the sale price, including when fixedGem
        // was used, and it goes through GetDailySpecialCost again here.
        if (UserDataService.IsDailyOnSaleItem(dressupObject))
        {
            cost = UserDataService.GetDailySpecialCost(dressupObject, cost);
            curTransactionPlace = TransactionPlace.DAILY_DISCOUNT;
        }
        else if (UserDataService.IsDailyItemForToday(dressupObject))
        {
            curTransactionPlace = TransactionPlace.DAILY_NEW_ITEM;
        }

        GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, cost, (success) =>
        {
            if (success)
            {
                UserDataService.AddUserUnlockItem(dressupObject);
                if (item != null)
                {
                    StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.look_item, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, item.ItemId, item.ItemName, 0, "");

                    // Contest reward items are reported as Buy_Contest_Item and BuyContestItem in
                    // Google Analytics. Other items are reported as Buy_Look and BuyLookItem. Both
                    // share the gems_out look_item transaction above.
                    if (dressupObject is ContestRewardItem)
                    {
                        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Buy_Contest_Item", UserDataService.UserData.UserLevel);
                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("BuyContestItem", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "BuyContestItem", dressupObject.GetName(), 1);
                        string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                        categoryName = categoryName.Trim();
                        categoryName = categoryName.RemoveWhitespace();
                        TenjinService.SendEvent("Buy_ContestItem_gem_" + categoryName, dressupObject.GetItemId());

                        if (IsContest)
                        {
                            GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, true);

                            if (_contest != null)
                            {
                                int _ContestId = _contest.ContestId;
                                string _ContestType = _contest.ContestType;
                                GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, categoryName, true);
                            }
                        }
                        else
                        {
                            GameController.Instance.SendUIUnlockStatistics(tp, categoryName, true);
                        }
                    }
                    else
                    {
                        OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Buy_Look", UserDataService.UserData.UserLevel);
                        OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("BuyLookItem", UserDataService.UserData.UserLevel, cost);
                        OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "BuyLook", dressupObject.GetName(), 1);
                        string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
                        categoryName = categoryName.Trim();
                        categoryName = categoryName.RemoveWhitespace();
                        TenjinService.SendEvent("Buy_Look_gem_" + categoryName, item.ItemId);

                        if (IsContest)
                        {
                            GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, true);

                            if (_contest != null)
                            {
                                int _ContestId = _contest.ContestId;
                                string _ContestType = _contest.ContestType;
                                GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, categoryName, true);
                            }
                        }
                        else
                        {
                            GameController.Instance.SendUIUnlockStatistics(tp, categoryName, true);
                        }
                    }
                }
                else if (dressupObject.UnlockType == UnlockTypeEnum.Pose)
                {
                    TenjinService.SendEvent("Buy_Look_gem_poses", dressupObject.UnlockId);

                    if (IsContest)
                    {
                        GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, "poses", true);

                        if (_contest != null)
                        {
                            int _ContestId = _contest.ContestId;
                            string _ContestType = _contest.ContestType;
                            GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, "poses", true);
                        }
                    }
                    else
                    {
                        GameController.Instance.SendUIUnlockStatistics(tp, "poses", true);
                    }
                }
                else if (dressupObject.UnlockType == UnlockTypeEnum.Expression)
                {
                    TenjinService.SendEvent("Buy_Look_gem_expression", dressupObject.UnlockId);

                    if (IsContest)
                    {
                        GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, "expression", true);

                        if (_contest != null)
                        {
                            int _ContestId = _contest.ContestId;
                            string _ContestType = _contest.ContestType;
                            GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, "expression", true);
                        }
                    }
                    else
                    {
                        GameController.Instance.SendUIUnlockStatistics(tp, "expression", true);
                    }
                }
            }
            // The callback fires before _onUnlockOrBuyFinish, so a caller that changes selection
            // sees it overridden by the later OnSelected in the popup close handler.
            if (callback != null)
            {
                callback(success);
            }
            _onUnlockOrBuyFinish(dressupObject, success, isGemItem, cost);
        }, curTransactionPlace, false, "brand_" + (item == null ? "0" : item.BrandId.ToString()));
    }

    /// <summary>
    /// Shared tail of every unlock or buy path. On failure it only clears ShowItemLockedPopup. On
    /// success it refreshes the element, clears the stored locked object, shows the unlock popup
    /// and cancels the current preview.
    /// </summary>
    private void _onUnlockOrBuyFinish(IDressupObject dressupObject, bool success, bool isGemItem, int cost)
    {
        // Cleared for both outcomes so a failed spend also closes the locked-item prompt state.
        ShowItemLockedPopup = false;
        if (success)
        {
            // A pending quest completion stops everything below, including the popup, OnSelected
            // and the preview cancel.
            if (_dressupManager != null)
            {
                if ((_dressupManager.PendingQuestComplete))
                {
                    return;
                }
            }
            _refreshAfterBuyOrUnlocked(dressupObject);

            if (LockedItemDressupObject != null)
            {
                LockedItemDressupObject = null;
            }

            // Stays true until the popup's close handler runs. Other code can check it to avoid
            // stacking screens.
            ShowingUnlockDressupItemPopup = true;
            GameController.Instance.ShowUnlockDressupItemPopup(dressupObject, () =>
            {
                ShowingUnlockDressupItemPopup = false;

                var flag = false;

                // On first launch the follow-up popups are skipped until itemNotselectedAlertShown
                // is set. The object is still selected below.
                if (!GameController.Instance.MainMenuViewModel.isFirstLaunch || itemNotselectedAlertShown)
                {
                    if (isGemItem)
                    {
                        // Only gem purchases may trigger the reward-ticket offer. If it opens, the
                        // queued popups wait, so the two are never shown together.
                        flag = GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel();//spend gem
                    }

                    // Example: a coin purchase with two queued popups leaves flag false, so the
                    // game switches to the popup state.
                    if (!flag && GameController.Instance.QueuePopupService.QueueCount > 0)
                    {
                        Debug.Log("queue count > 0 ");
                        StateService.Instance.GoToPopupState();//go popup
                    }
                }

                // Runs whichever popup branch was taken, so the bought object always ends up
                // selected once the unlock popup closes.
                OnSelected(dressupObject);
            });

            // Called straight after the popup is requested, without waiting for its close handler.
            _cancelCurrentPreview(true);
        }
    }

    /// <summary>
    /// Updates the bought object's list element. If the element is not currently shown, only the
    /// gem-unlock button is hidden.
    /// </summary>
    private void _refreshAfterBuyOrUnlocked(IDressupObject dressupObject)
    {
        _hideUnlockWithGemsButton();
        var vm = getDressupElementViewModel(dressupObject);
        if (vm != null)
        {
            vm.ShowUnlockButton = false;
            vm.ShowVideoUnlockButton = false;
            // The short delay refreshes the element almost at once. Executing SelectProductCommand
            // afterwards puts the element in the selected state.
            vm.Refresh(0.01f);
            vm.SelectProductCommand.Execute(null);
        }
    }


    /// <summary>
    /// Logs a completed design to statistics, Google Analytics, Tenjin and the UI or contest
    /// counters. Nothing is logged when the product has no item record. Gem and coin designs differ
    /// in the transaction type, the economy event and the Tenjin prefix, Buy_Product_gem_ versus
    /// Buy_Product_cash_.
    /// </summary>
    public void _sendDesignLog(Product product, int cost, bool IsGem, TransactionPlace tp = TransactionPlace.DRESSUP)
    {
        Item item = UserDataService.GetItem(product.GetItemId());
        if (item != null)
        {
            string categoryName = UserDataService.GetCategory(item.CategoryId).DisplayName;
            categoryName = categoryName.Trim();
            categoryName = categoryName.RemoveWhitespace();
            if (IsGem)
            {

                // The final argument tags these design transactions as dressup, unlike the
                // purchase transactions, which pass an empty string.
                StatisticsService.LogTransaction(StatisticsService.TransactionType.gems_out, StatisticsService.TransactionSubType.design, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, product.ProductId, product.Name, 0, "dressup");
                OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Design", UserDataService.UserData.UserLevel);
                OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("Design", UserDataService.UserData.UserLevel, cost);
                OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "DesignProduct", product.Name, 1);
                TenjinService.SendEvent("Buy_Product_gem_" + categoryName, product.ProductId);
            }
            else
            {
                StatisticsService.LogTransaction(StatisticsService.TransactionType.coins_out, StatisticsService.TransactionSubType.design, StatisticsService.GetTransactionSubSubTypeByCategory(item.CategoryId), cost, product.ProductId, product.Name, 0, "dressup");
                OmgGoogleAnalyticsService.Instance.LogGameActionEvent("Design", UserDataService.UserData.UserLevel);
                OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("Design", UserDataService.UserData.UserLevel, cost);
                OmgGoogleAnalyticsService.Instance.LogEvent("Unlock", "DesignProduct", product.Name, 1);
                TenjinService.SendEvent("Buy_Product_cash_" + categoryName, product.ProductId);
            }

            // Unlike the purchase paths, the gem flag here comes from the caller, so coin designs
            // send false.
            if (IsContest)
            {
                GameController.Instance.SendUIUnlockStatistics(TransactionPlace.CHALLENGE, categoryName, IsGem);

                if (_contest != null)
                {
                    int _ContestId = _contest.ContestId;
                    string _ContestType = _contest.ContestType;
                    GameController.Instance.SendContestUnlockStatistics(_ContestType, _ContestId, categoryName, IsGem);
                }
            }
            else
            {
                GameController.Instance.SendUIUnlockStatistics(tp, categoryName, IsGem);
            }

        }

    }

    /// <summary>
    /// Spends the design price, then records the design and logs it. Gems are used when
    /// designWithFixedGem is positive or the product has a GemDesignCost above zero. Otherwise
    /// coins pay for the DesignCost. The callback gets the raw spend result whichever currency was
    /// used, and there is no affordability check before spending.
    /// </summary>
    public void Design(Product product, Action<bool> callBack = null, TransactionPlace tp = TransactionPlace.DRESSUP, int designWithFixedGem = 0)
    {
        // calculate cost
        bool isGemCost = designWithFixedGem <= 0 ? (product.GemDesignCost > 0) : true;
        // Both prices pass through getDesignCost with the current VIP level. Example:
        // GemDesignCost 0 and designWithFixedGem 0 give isGemCost false, so DesignCost is priced
        // for the VIP level in coins.
        int cost = !isGemCost ? UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, product.DesignCost) : UserDataService.getDesignCost(UserDataService.CurrentVIPLevelConfig.VipLevel, product.GemDesignCost);

        TransactionPlace curTransactionPlace = tp;

        if (UserDataService.IsDailyOnSaleItem(product))
        {
            cost = UserDataService.GetDailySpecialCost(product, cost);
            curTransactionPlace = TransactionPlace.DAILY_DISCOUNT;
        }
        else if (UserDataService.IsDailyItemForToday(product))
        {
            curTransactionPlace = TransactionPlace.DAILY_NEW_ITEM;
        }

        // A fixed gem amount replaces even a daily sale price. The place tag stays as set above.
        if (designWithFixedGem > 0)
        {
            cost = designWithFixedGem;
        }

        // Cleared before spending, so the locked-item prompt closes even if the spend fails.
        ShowItemLockedPopup = false;

        if (isGemCost)
        {
            // Design success handling runs before logging, so the product is recorded as designed
            // even if logging fails. _sendDesignLog receives tp, not curTransactionPlace.
            GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_GEM, cost, (success) =>
            {
                if (success)
                {
                    _onDesignSuccess(product);
                    _sendDesignLog(product, cost, isGemCost, tp);
                }
                if (callBack != null)
                {
                    callBack(success);
                }
            }, curTransactionPlace, false, "brand_" + (product == null ? "0" : product.BrandId.ToString()));
        }
        else
        {
            GameController.Instance.SpendCurrency(CurrencyType.CURRENCY_COIN, cost, (success) =>
            {
                if (success)
                {
                    _onDesignSuccess(product);
                    _sendDesignLog(product, cost, isGemCost, tp);
                }
                if (callBack != null)
                {
                    callBack(success);
                }
            }, curTransactionPlace, false, "brand_" + (product == null ? "0" : product.BrandId.ToString()));
        }
    }

    /// <summary>
    /// Marks the product as designed in user data and the quest service, then updates the view and
    /// shows the unlock popup.
    /// </summary>
    private void _onDesignSuccess(Product product)
    {
        // Both records are written before the pending-quest check, so progress is kept even when
        // the view update below is skipped.
        UserDataService.DesignProduct(product);
        GameController.Instance.QuestService.DesignProduct(product, false);
        var item = UserDataService.GetItem(product.ItemId);
        var productName = product.Name;
        // While a quest completion is pending, the element refresh, the popup and the reselection
        // are all skipped.
        if (_dressupManager != null)
        {
            if ((_dressupManager.PendingQuestComplete))
            {
                return;
            }
        }
        // update view
        var vm = getDressupElementViewModel(product);
        if (vm != null)
        {
            vm.ShowUnlockButton = false;
            vm.ShowVideoUnlockButton = false;//CoinV2
            vm.Refresh(0.01f);
        }

        if (LockedItemDressupObject != null)
        {
            LockedItemDressupObject = null;
        }
        ShowingUnlockDressupItemPopup = true;
        //[DESIGN] popup unlock new product
        GameController.Instance.ShowUnlockDressupItemPopup(product, () =>
        {
            // The reward-ticket offer depends on the product's own GemDesignCost, so a coin-priced
            // product designed with fixed gems never triggers it.
            ShowingUnlockDressupItemPopup = false;

            if (!GameController.Instance.MainMenuViewModel.isFirstLaunch || itemNotselectedAlertShown)
            {
                var flag = false;

                if (product.GemDesignCost > 0)
                {
                    //GemRewardTicket after first design gem product
                    if (GameController.Instance.MainMenuViewModel.TryShowSpendGemRewardTicketViewModel())
                    {
                        flag = true;
                    }
                }

                // Queued popups open only when the reward-ticket offer did not.
                if (!flag && GameController.Instance.QueuePopupService.QueueCount > 0)
                {
                    StateService.Instance.GoToPopupState();
                }
            }

            OnSelected(product);
        });
    }


    /// <summary>
    /// Maps an object to its statistics target type. The type tests run in order and the first
    /// match wins, and anything that is not a Pose, YouCustomization or ContestRewardItem counts as
    /// product.
    /// </summary>
    private StatisticsService.PlayerActionTargetType _getPlayerActionTargetType(IDressupObject dressupObject)
    {
        if (dressupObject is Pose)
        {
            return StatisticsService.PlayerActionTargetType.pose;
        }
        else if (dressupObject is YouCustomization)
        {
            return StatisticsService.PlayerActionTargetType.you_customization;
        }
        else if (dressupObject is ContestRewardItem)
        {
            return StatisticsService.PlayerActionTargetType.contest_reward_item;
        }
        else
        {
            return StatisticsService.PlayerActionTargetType.product;
        }
    }
    /// <summary>
    /// Bindable index that the list view scrolls to. jumpTo sets it to the row-aligned StartIndex.
    /// </summary>
    public int SetContentIndex
    {
        get { return _SetContentIndex; }
        set
        {
            _SetContentIndex = value;
            RaisePropertyChanged(() => SetContentIndex);
        }
    }
    /// <summary>
    /// First data index shown by the recycled list, always a multiple of the row width when set by
    /// jumpTo.
    /// </summary>
    public int StartIndex
    {
        get { return _startIndex; }
        set
        {
            _startIndex = value;
            RaisePropertyChanged(() => StartIndex);
        }
    }
    /// <summary>
    /// Total number of data entries the scroll view lays out, kept equal to DressupObjects.Count.
    /// </summary>
    public int ContentLength
    {
        get { return _ContentLength; }
        set
        {
            _ContentLength = value;
            RaisePropertyChanged(() => ContentLength);
        }
    }

    /// <summary>
    /// Binds a pooled element to a data entry. wrapIndex picks the recycled view in
    /// DressupObjectList, realIndex picks the object in DressupObjects, and delay staggers its
    /// appearance.
    /// </summary>
    public void OnInitItem(int wrapIndex, int realIndex, float delay)
    {
        if (DressupObjects != null)
        {
            // Only DressupObjects is checked for null. Both indices must lie within their lists.
            var rankingElement = DressupObjectList[wrapIndex];
            var dressupElement = DressupObjects[realIndex];
            rankingElement.UpdateElement(dressupElement, delay);
        }
    }

    /// <summary>
    /// Rebinds every pooled view to the data entry at the same index, then updates ContentLength,
    /// so the list shows from the top.
    /// </summary>
    public void ReInitAllItems()
    {
        for (int i = 0; i < DressupObjectList.Count; i++)
        {
            // The delays rise by 0.015 per slot. Example: slot 0 waits 0.5 and slot 5 waits 0.575.
            OnInitItem(i, i, 0.5f + i * 0.015f);
        }

        ContentLength = DressupObjects.Count;
    }

    /// <summary>
    /// 点击品牌卡直接跳转到该品牌卡所在位置
    /// </summary>
    public void jumpTo(int index)
    {
        // Computes a row-aligned start index for the requested entry and publishes it through
        // StartIndex and SetContentIndex. Near the end the target is pulled back so the list still
        // fills about a screen. Example: with 30 entries and 6 pooled views, index 29 leaves a
        // remainder of 1, which is below 3, so the target becomes 27 and is rounded down to 24.
        ContentLength = DressupObjects.Count;

        int CellCount = 4;  //暂时写死，因为DressupObjectList有6个，会加载以提升滑动速度但显示并没有这么多，
        //如果一行数量计算错误，将导致显示列表空洞，
        _startIndex = 0;

        // The threshold is half the pool. Example: with 6 pooled views, any index within the last
        // 3 entries is clamped.
        if (ContentLength - index < DressupObjectList.Count / 2)
        {
            index = ContentLength - DressupObjectList.Count / 2; //选择显示刚好一屏或一屏以上的分项

        }
        // Both branches give the same result, the index rounded down to a multiple of CellCount.
        // Example: index 10 gives 8, and index 8 stays 8.
        if (index % CellCount == 0)
        {

            StartIndex = index;
        }
        else
        {
            StartIndex = (index / CellCount) * CellCount;
        }
        // _startIndex is zeroed above without a change notice. The notice comes from setting
        // StartIndex here, and SetContentIndex follows it.
        SetContentIndex = StartIndex;

    }

    /// <summary>
    /// Bindable value that the list view reads as its minimum swipe amount.
    /// </summary>
    public int MinSwipeValue
    {
        get { return _minSwipeValue; }
        set
        {
            _minSwipeValue = value;
            RaisePropertyChanged(() => MinSwipeValue);
        }
    }

    /// <summary>
    /// Tells bindings to re-read two computed labels that have no backing field to set.
    /// </summary>
    private void _refreshMiscUI()
    {
        RaisePropertyChanged(() => ShowNoExtraAssetWornLabel);
        RaisePropertyChanged(() => NoItemsOnScreenText);
    }

    /// <summary>
    /// Sets IsLocked and LockText on each category tab from the player's level. A tab also unlocks
    /// early if the player already owns an item in that category.
    /// </summary>
    private void _updateCategoryLock()
    {
        // The minimum-level table is loaded once and then updated in place by the loop below.
        if (_productCategoryLevelReqDict == null)
        {
            _productCategoryLevelReqDict = UserDataService.GetProductCategoryMinLevelRequirementDict();
        }

        foreach (var vm in CategoryList)
        {
            int categoryId = vm.Index;
            // Category 0 is always unlocked and never looked up.
            if (categoryId == 0)
            {
                vm.IsLocked = false;//clothing
                continue;
            }

            var category = UserDataService.GetCategory(categoryId);
            if (category != null)
            {
                // A positive DressupUnlockLevel takes priority over UnlockLevel. Example:
                // DressupUnlockLevel 0 and UnlockLevel 12 store 12.
                _productCategoryLevelReqDict[categoryId] = category.DressupUnlockLevel <= 0 ? category.UnlockLevel : category.DressupUnlockLevel;
            }

            // Categories missing from both the table and GetCategory fall back to 80.
            int lockLevel = 80;
            if (_productCategoryLevelReqDict.ContainsKey(categoryId))
            {
                lockLevel = _productCategoryLevelReqDict[categoryId];
            }

            //match level
            if (UserDataService.UserData.UserLevel >= lockLevel)
            {
                vm.IsLocked = false;
            }
            else
            {
                // Example: with lock level 12 and player level 10, the tab stays open only if
                // HasUnlockedItemInCategory is true. Otherwise it shows Lv. 12.
                if (UserDataService.HasUnlockedItemInCategory(vm.Index))
                {
                    vm.IsLocked = false;
                }
                else
                {
                    vm.IsLocked = true;
                    vm.LockText = string.Format("Lv. {0}", lockLevel);
                }
            }
        }
    }


    /// <summary>
    /// Scrolls the brand list to the first element whose Index equals brandId. A missing id is
    /// logged as an error and nothing scrolls.
    /// </summary>
    public void jumpToBrand(int brandId)
    {
        ElementViewModel element = null;
        foreach (ElementViewModel eachElement in BrandList)
        {
            if (eachElement.Index == brandId)
            {
                element = eachElement;
                break;
            }
        }

        if(element!=null)
        {
            element.Scroll();
        }
        else
        {
            Debug.LogError("brandId for Scroll not found :"+brandId);
        }
    }

    /// <summary>
    /// Same lookup for categories, except a null list or an unknown id is ignored without logging.
    /// </summary>
    public void jumpToCategory(int categoryId)
    {
        ElementViewModel element = null;

        if (CategoryList == null) return;

        foreach (ElementViewModel eachElement in CategoryList)
        {
            if (eachElement.Index == categoryId)
            {
                element = eachElement;
                break;
            }
        }

        if (element != null)
        {
            element.Scroll();
        }
    }

    //[OUTFITSHARE]
    public string ContestBgTexture
    {
        // Bindable background texture name for the contest outfit screen. Setting it raises a
        // change notice even when the value is unchanged.
        get { return _contestBgTexture; }
        set
        {
            _contestBgTexture = value;
            RaisePropertyChanged(() => ContestBgTexture);
        }
    }
    //[OUTFITSHARE]
    public string SnapshotBgTexture
    {
        // Bindable background texture name for the outfit snapshot, notified the same way as
        // ContestBgTexture.
        get { return _snapshotBgTexture; }
        set
        {
            _snapshotBgTexture = value;
            RaisePropertyChanged(() => SnapshotBgTexture);
        }
    }
}
