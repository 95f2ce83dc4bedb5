/*
 * Drives the dressup screen for staff, mannequins and the avatar. It builds the item lists shown
 * for a category, brand or customization tab and forwards equip and unequip clicks to
 * _dressupManager. Each change pushes an undo snapshot onto the manager's PreviousWornList, with a
 * matching flag in RemovePrevious. The history keeps at most three steps, and EquipAllPreviousItem
 * pops the newest one. After each change the affected element view models are refreshed, and the
 * quest, contest and snapshot state is updated.
 */
using DG.Tweening;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections.ObjectModel;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
    /// <summary>
    /// Hides the furniture art model while the chat window is open and shows it again when the
    /// window closes; does nothing when no furniture view is set.
    /// </summary>
    void OnOpenningChatWindow(bool opened)
    {
        if (_FurnitureView == null)
        {
            return;
        }

        if (opened)
        {
            _FurnitureView.ArtModel.gameObject.SetActive(false);
        }
        else
        {
            _FurnitureView.ArtModel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns false when there is no dressup manager; otherwise it returns whatever the manager's
    /// SaveDressup reports.
    /// </summary>
    bool SaveDressup()
    {
        if (_dressupManager != null)
        {
            // While an item is being previewed, the equipped items are reloaded before saving, so
            // the save runs on the reloaded state rather than the bare preview.
            if (_currentPreviewItem != null)
            {
                _dressupManager.ReloadEquippedItems(RefreshMaterials: true);
            }

            bool success = false;
            success = _dressupManager.SaveDressup();

            return success;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Refreshes every element in the main, today's-special and on-sale lists so their worn
    /// indicators match the manager; skipped entirely when no manager exists.
    /// </summary>
    void UpdateAssetListWornStatus()
    {
        if (_dressupManager != null)
        {
            foreach (DressupElementViewModel element in DressupObjectList)
            {
                element.Refresh(0.01f);
            }
            foreach (DressupElementViewModel element in TodaySpecialDressupObjectList)
            {
                element.Refresh(0.01f);
            }
            foreach (DressupElementViewModel element in OnSaleDressupObjectList)
            {
                element.Refresh(0.01f);
            }
        }
    }

    /// <summary>
    /// Toggles one item. It equips the item if it is not worn and unequips it if it is, then
    /// records an undo snapshot and refreshes the affected list elements.
    /// </summary>
    void OnAssetSelectedEquipUnequipItem(DressupElementViewModel element)
    {
        if (_dressupManager == null)
        {
            return;
        }

        // Inverted naming: isPreviewing is true when no preview item is active, and only then do
        // equips update quest, contest and snapshot state.
        bool isPreviewing = _currentPreviewItem == null ? true : false;

        _dressupManager.ResetPose();

        //find previously worn pose expression
        DressupElementViewModel previouslyWornPoseOrExpression = null;
        // For a pose or expression, finds the one of the same kind already worn in
        // DressupObjectList. The last match wins, so undo can put it back after the new one
        // replaces it.
        if (element.DressupObject.UnlockType == UnlockTypeEnum.Pose || element.DressupObject.UnlockType == UnlockTypeEnum.Expression) 
        {
            foreach (DressupElementViewModel checkElement in DressupObjectList)
            {
                if (checkElement.IsWearing)
                {
                    if ((checkElement.DressupObject.UnlockType == UnlockTypeEnum.Pose && element.DressupObject.UnlockType == UnlockTypeEnum.Pose) ||
                     (checkElement.DressupObject.UnlockType == UnlockTypeEnum.Expression && element.DressupObject.UnlockType == UnlockTypeEnum.Expression))
                    {
                        previouslyWornPoseOrExpression = checkElement;
                        Debug.Log(checkElement.DressupObject.UnlockId);
                    }
                }
            }
        }

        // Collects the ids of items whose list elements need a refresh: everything worn afterwards
        // plus everything that was displaced.
        List<int> WornItemIdList = new List<int>();

        if (element != null)
        {
            _didChange = true;

            //get the current worn list
            List<IDressupObject> previousItemList = _dressupManager.GetCurrentWornList(false);
            // Unused in the method; the after-state is read later into currentList.
            List<IDressupObject> currentItemList = new List<IDressupObject>();


            // The undo history is capped at three snapshots. When full, the oldest is cleared and
            // dropped before a new empty snapshot is appended, so count is 3 again afterwards.
            int listCount = _dressupManager.PreviousWornList.Count(); ;
            if (listCount == 3)
            {
                _dressupManager.PreviousWornList[0].Clear();
                _dressupManager.PreviousWornList.RemoveAt(0);
            }
            _dressupManager.PreviousWornList.Add(new List<IDressupObject>());

            int count = _dressupManager.PreviousWornList.Count();

            // IsWearing is read before the call, so it reflects the state before this click.
            if (!element.IsWearing)
            {


                // Equipping may displace other worn items; they are found further down by
                // comparing the worn lists before and after.
                _dressupManager.Equip(element.DressupObject, isPreviewing);

                //Quest to put in contests
                if (isPreviewing)
                {
                    #region UpdateQuestStatus


                    // A true result sets TriggerAutoClose and notifies the view.
                    if (_dressupManager.UpdateQuestStatus())
                    {
                        //trigger the auto close
                        TriggerAutoClose = true;
                        this.RaisePropertyChanged(
                            ()=>this.TriggerAutoClose
                        );
                        
                    }

                    #endregion


                    

                    //update contest dressuping noti
                    if (DressupMode == DressupModeEnum.Mannequin)
                    {
                        GameController.Instance.ContestRequirementService.OnMannequinDressupChanged();

                    }
                    else
                    {
                        GameController.Instance.ContestRequirementService.OnStaffDressupChanged();
                    }

                    // Recomputes whether a snapshot can be taken now that the outfit changed.
                    UpdateCanSnapshot();


                    
                }


                // Stamps the user's unlock record with the current game time when one exists for
                // this item.
                UserUnlockItem u = UserDataService.getUserUnlockItemByUnlockId(element.DressupObject);
                if(u != null)
                    u.UpdateDressupLastUpdateGameTime();
            }

            //unequip
            else
            {
                // Unequips, notifies the contest service of a staff or mannequin change and refreshes
                // snapshot availability; no quest update happens on this path.
                _dressupManager.Unequip(element.DressupObject, isPreviewing);
                if (DressupMode == DressupModeEnum.Mannequin)
                    GameController.Instance.ContestRequirementService.OnMannequinDressupChanged();
                else
                    GameController.Instance.ContestRequirementService.OnStaffDressupChanged();

                UpdateCanSnapshot();
            }


            // Starts WornItemIdList from the ids worn now, then appends every previously worn id
            // that disappeared.
            List<IDressupObject> currentList = _dressupManager.GetCurrentWornList(false);
            WornItemIdList = currentList.Select(x => x.GetItemId()).ToList();

            // Each missing id also goes into the new undo snapshot. Example: wearing shirt 10,
            // equipping shirt 11 that replaces it gives before [10] and after [11], so 10 is
            // recorded as displaced.
            for (int i = 0; i < previousItemList.Count; i++)
            {
                int previousItemId = previousItemList[i].GetItemId();
                if (!WornItemIdList.Contains(previousItemId))
                {
                    WornItemIdList.Add(previousItemId);
                    _dressupManager.PreviousWornList[count - 1].Add(previousItemList.Where(x => x.GetItemId() == previousItemId).FirstOrDefault());
                }

            }

            // The pose or expression found earlier is added so undo can restore it, since
            // ResetPose and the new equip replaced it.
            if (element.DressupObject.UnlockType == UnlockTypeEnum.Pose || element.DressupObject.UnlockType == UnlockTypeEnum.Expression)
            {
                if (previouslyWornPoseOrExpression != null)
                    _dressupManager.PreviousWornList[count - 1].Add(previouslyWornPoseOrExpression.DressupObject);
            }


            // RemovePrevious stays parallel to PreviousWornList, and its oldest flag is dropped
            // whenever the oldest snapshot was. False means undo re-equips the snapshot's items.
            if (_dressupManager.PreviousWornList[count - 1].Count() > 0)
            {
                if (listCount == 3)
                {
                    _dressupManager.RemovePrevious.RemoveAt(0);
                }
                _dressupManager.RemovePrevious.Add(false);
            }
            else
            {
                // Nothing was displaced, for example a hat 12 added to [10] gives [10,12]. The
                // snapshot then holds the clicked item and the flag is true, so undo unequips it.
                // A plain unequip of 12 instead records 12 as displaced with flag false, so undo
                // re-equips it.
                _dressupManager.PreviousWornList[count - 1].Add(element.DressupObject);
                if (listCount == 3)
                {
                    _dressupManager.RemovePrevious.RemoveAt(0);
                }
                _dressupManager.RemovePrevious.Add(true);

            }
        } 


        // The special and on-sale lists are wrapped in new collections of the same element
        // objects, so refreshing through them updates the shown elements.
        List<ObservableCollection<DressupElementViewModel>> temp = new List<ObservableCollection<DressupElementViewModel>>();
        temp.Add(DressupObjectList);
        temp.Add(new ObservableCollection<DressupElementViewModel>(TodaySpecialDressupObjectList.Select(x => x as DressupElementViewModel)));
        temp.Add(new ObservableCollection<DressupElementViewModel>(OnSaleDressupObjectList.Select(x => x as DressupElementViewModel)));

        // Refreshes only elements whose item id is in WornItemIdList, rather than every element.
        foreach (ObservableCollection<DressupElementViewModel> collection in temp)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                for (int j = 0; j < WornItemIdList.Count; j++)
                {
                    if (WornItemIdList[j] == collection[i].DressupObject.GetItemId())
                    {
                        collection[i].Refresh(0.01f);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Strips everything listed and stores the whole outfit as one undo step, so a single
    /// EquipAllPreviousItem call puts it all back.
    /// </summary>
    void UnequipAllItem()
    {



        // Same three-step cap as for single changes, but both parallel lists are trimmed here
        // unconditionally.
        int count = _dressupManager.PreviousWornList.Count();
        if (count == 3)
        {
            _dressupManager.PreviousWornList[0].Clear();
            _dressupManager.PreviousWornList.RemoveAt(0);
            _dressupManager.RemovePrevious.RemoveAt(0);
        }
        // The snapshot is the current worn list, flagged false so undo re-equips it.
        _dressupManager.PreviousWornList.Add(_dressupManager.GetCurrentWornList(false));
        _dressupManager.RemovePrevious.Add(false);
        int count2 = _dressupManager.PreviousWornList.Count();


        // Walks all three lists and unequips each element that is not mid-refresh, whether or not
        // it is worn, refreshing it right away.
        List<ObservableCollection<DressupElementViewModel>> temp = new List<ObservableCollection<DressupElementViewModel>>();
        temp.Add(DressupObjectList);
        temp.Add(new ObservableCollection<DressupElementViewModel>(TodaySpecialDressupObjectList.Select(x => x as DressupElementViewModel)));
        temp.Add(new ObservableCollection<DressupElementViewModel>(OnSaleDressupObjectList.Select(x => x as DressupElementViewModel)));

        foreach (ObservableCollection<DressupElementViewModel> collection in temp)
        {
            foreach (DressupElementViewModel element in collection)
            {

                if (element == null) return;

                if (!element.IsRefreshing)
                {
                    if (_dressupManager == null)
                    {
                        return;
                    }

                    bool isPreviewing = _currentPreviewItem == null ? true : false;

                    if (element != null)
                    {

                        _didChange = true;
                        if (element.IsWearing)
                        {
                            // Worn poses and expressions are appended to the snapshot again,
                            // alongside their entry from the worn list.
                            if (element.DressupObject.UnlockType == UnlockTypeEnum.Pose || element.DressupObject.UnlockType == UnlockTypeEnum.Expression)
                            {
                                _dressupManager.PreviousWornList[count2 - 1].Add(element.DressupObject);
                            }

                        }

                        _dressupManager.Unequip(element.DressupObject, isPreviewing);
                        element.Refresh(0.01f);


                    }
                }
            }
        }

        //unequip all staff item
        CharacterDressupManager aux;
        // For a character manager, also unequips worn items that the list walk did not reach and
        // that are not in that character's own item list.
        if ((aux = _dressupManager as CharacterDressupManager) != null)
        {
            IList<Item> staffItems = UserDataService.GetItemListForCharacter(aux.Character.CharacterId);

            foreach (var wornItem in _dressupManager.GetCurrentWornList(false))
            {
                // Compares Item objects from UserDataService; an item whose lookup is not found in
                // staffItems gets unequipped.
                if (!staffItems.Contains(UserDataService.GetItem(wornItem.GetItemId())))
                {
                    _dressupManager.Unequip(wornItem, saveInstantly: true);
                }
            }


        }

        //update contest dressuping noti
        if (DressupMode == DressupModeEnum.Mannequin)
            GameController.Instance.ContestRequirementService.OnMannequinDressupChanged();
        else
            GameController.Instance.ContestRequirementService.OnStaffDressupChanged();
        UpdateCanSnapshot();

    }

    /// <summary>
    /// Undoes the newest recorded change by popping the last snapshot and its flag, then refreshes
    /// the lists and, on the Worn tab, reloads its contents.
    /// </summary>
    public void EquipAllPreviousItem()
    {
        if (_dressupManager == null) return;

        int count = _dressupManager.PreviousWornList.Count();

        // With no history there is nothing to undo.
        if (_dressupManager.PreviousWornList.Count() <= 0) return;


        // An empty snapshot is discarded without changing the outfit.
        if (_dressupManager.PreviousWornList[count - 1].Count() <= 0)
        {
            _dressupManager.PreviousWornList.RemoveAt(count - 1);
            _dressupManager.RemovePrevious.RemoveAt(count - 1);
            return;
        }

        // A false flag re-equips every stored item. Poses and expressions are equipped with true
        // as the second argument and everything else with false.
        if (_dressupManager.RemovePrevious[count - 1] == false)
        {
            foreach (IDressupObject element in _dressupManager.PreviousWornList[count - 1])
            {
                if (element.UnlockType == UnlockTypeEnum.Pose || element.UnlockType == UnlockTypeEnum.Expression)
                {
                    _dressupManager.Equip(element, true);
                }
                else
                {
                    _dressupManager.Equip(element, false);
                }
            }
        }
        else
        {
            // A true flag means the snapshot's first entry was newly added, so undo removes it.
            _dressupManager.Unequip(_dressupManager.PreviousWornList[count - 1][0], false);

        }

        // The restored outfit is saved to the manager before the snapshot is discarded.
        _dressupManager.SaveCurrentWornItems();

        _dressupManager.PreviousWornList[count - 1].Clear();
        _dressupManager.PreviousWornList.RemoveAt(count - 1);
        _dressupManager.RemovePrevious.RemoveAt(count - 1);

        // After popping the only snapshot both lists are already empty; clearing them again leaves
        // that state unchanged.
        if (count == 1)
        {
            _dressupManager.PreviousWornList.Clear();
            _dressupManager.RemovePrevious.Clear();
        }



        // Refreshes every element that is not mid-refresh across all three lists, since an undo
        // can touch any of them.
        List<ObservableCollection<DressupElementViewModel>> temp = new List<ObservableCollection<DressupElementViewModel>>();
        temp.Add(DressupObjectList);
        temp.Add(new ObservableCollection<DressupElementViewModel>(TodaySpecialDressupObjectList.Select(x => x as DressupElementViewModel)));
        temp.Add(new ObservableCollection<DressupElementViewModel>(OnSaleDressupObjectList.Select(x => x as DressupElementViewModel)));

        foreach (ObservableCollection<DressupElementViewModel> collection in temp)
        {
            foreach (DressupElementViewModel element in collection)
            {

                if (element == null) return;

                if (!element.IsRefreshing)
                {
                    if (_dressupManager == null)
                    {
                        return;
                    }

                    bool isPreviewing = _currentPreviewItem == null ? true : false;

                    if (element != null)
                    {

                        _didChange = true;
                        element.Refresh(0.01f);
                    }
                }
            }
        }

        // The Worn tab shows the current outfit, so it is rebuilt after the outfit changed.
        if (SelectedTab == DressupTabEnum.Worn)
        {
            _loadCurrentWornItems();
        }

        if (DressupMode == DressupModeEnum.Mannequin)
            GameController.Instance.ContestRequirementService.OnMannequinDressupChanged();
        else
            GameController.Instance.ContestRequirementService.OnStaffDressupChanged();
        UpdateCanSnapshot();
        

    }

    /// <summary>
    /// Sorting reorders elements, so each one in the main list is refreshed afterwards.
    /// </summary>
    public void OnAssetsSorted()
    {
        foreach (DressupElementViewModel element in DressupObjectList)
        {
            element.Refresh(0.01f);
        }
    }


    /// <summary>
    /// Keeps a single selected element: the old one is deselected and the new one becomes
    /// _selectedElementViewModel. A null argument clears the old selection only if one existed, and
    /// stores nothing.
    /// </summary>
    void _selectElement(ElementViewModel element)
    {
        if (_selectedElementViewModel != null && _selectedElementViewModel != element)
        {
            _selectedElementViewModel.IsSelected = false;
        }

        if (element != null)
        {
            _selectedElementViewModel = element;
            _selectedElementViewModel.IsSelected = true;
        }
    }

    /// <summary>
    /// Shows the products for a fashion category, where 0 means all of them. It resets the last
    /// item, pose and expression markers, cancels any preview and applies the saved filter.
    /// </summary>
    void _onCategorySelected(int categoryid)
    {
        _lastItemId = 0;
        _lastPoseName = String.Empty;
        _lastExpressionName = String.Empty;


        ElementViewModel selectedElement = null;

        foreach (ElementViewModel element in CategoryList)
        {
            // If several categories share the index, the last one in CategoryList is selected.
            if (element.Index == categoryid)
            {
                selectedElement = element;
            }
        }

        _selectElement(selectedElement);
        _cancelCurrentPreview(true);

        // The all-category list is built once and cached in _FashionCatAllList. Later calls reuse
        // it even if ProductList changed.
        if (categoryid == 0)
        {
            if (_FashionCatAllList == null)
            {
                _FashionCatAllList = new List<IDressupObject>();

                // Products whose item is missing, is a bag or purse, or belongs to a category
                // without CanDressup are left out.
                var plist = UserDataService.ProductList.Values.ToArray();
                for(int i = 0; i < plist.Length; ++i)
                {
                    var prod = plist[i];
                    Item item = UserDataService.GetItem(prod.GetItemId());
                    if (item != null)
                    {
                        if (UserDataService.IsBagOrPurse(item.CategoryId))
                        {
                            // Skip
                        }
                        else
                        {
                            Category cat = UserDataService.GetCategory(item.CategoryId);
                            if (cat.CanDressup)
                            {
                                _FashionCatAllList.Add(prod);
                            }
                        }
                    }
                }
            }

            _dressupObjects = _FashionCatAllList;
        }
        else
        {
            _dressupObjects = UserDataService.GetProductListByCategory(categoryid).ToArray();
        }

        // The non-short-circuit & evaluates both sides; product 2000 is dropped only when quest
        // 4001 is in the available list and the not-selected alert has not been shown.
        bool isTutorialQuestDone = GameController.Instance.QuestService.AvailQuestIdList.Contains(4001);
        if (isTutorialQuestDone & !itemNotselectedAlertShown)
        {
            _dressupObjects = _dressupObjects.Where(x => x.GetProductId() != 2000).ToList();
        }

        // The all category and specific categories call SetDefaultDressupObjects with different
        // first flags.
        if (categoryid == 0 /* All */)
        {
            SetDefaultDressupObjects(true, true, false);
        }
        else
        {
            SetDefaultDressupObjects(false, true, false);
        }


        // The user's saved filter parameters are applied to the list just built.
        Filter(this.UserDataService.DressupFilterParm);

        _hideUnlockWithGemsButton();


        // In store mode the camera is framed for the chosen category.
        if (DressupMode == DressupModeEnum.Store && _dressupManager != null)
            _dressupManager.UpdateDressupCamera(categoryid);
    }

    /// <summary>
    /// Same as category selection, but lists products by brand, with brand 0 meaning every
    /// dressable product.
    /// </summary>
    void _onBrandSelected(int brandId)
    {

        _lastItemId = 0;
        _lastPoseName = String.Empty;
        _lastExpressionName = String.Empty;

        ElementViewModel selectedElement = null;
        foreach (ElementViewModel element in BrandList)
        {
            if (element.Index == brandId)
            {
                selectedElement = element;
            }
        }

        _selectElement(selectedElement);


        // Unlike the all-category list, bags and purses are kept here, and the list is rebuilt on
        // every call.
        if (brandId == 0)
        {
            IList<IDressupObject> productList = UserDataService.ProductList.Values.ToArray();

            IList<IDressupObject> dressupObjectList = new List<IDressupObject>();
            foreach (IDressupObject productObj in productList)
            {
                Item item = UserDataService.GetItem(productObj.GetItemId());
                if (item != null)
                {
                    Category cat = UserDataService.GetCategory(item.CategoryId);
                    if (cat.CanDressup)
                    {
                        dressupObjectList.Add(productObj);
                    }
                }
            }

            _dressupObjects = dressupObjectList;

            SetDefaultDressupObjects(true, true, false);
        }
        else
        {
            // A specific brand skips items of categories that can't be dressed. In mannequin mode
            // it also skips categories outside _whiteList.
            List<Product> productList = UserDataService.GetProductListByBrand(brandId).ToList();

            List<IDressupObject> dressupObjectList = new List<IDressupObject>();
            foreach (Product p in productList)
            {
                Item item = UserDataService.GetItem(p.ItemId);
                if (item != null)
                {
                    if (UserDataService.CanDressup(item.CategoryId) == false)
                    {
                        continue;
                    }

                    if (DressupMode == DressupModeEnum.Mannequin && 
                        !_whiteList.Contains(UserDataService.GetCategory(item.CategoryId)))
                    { 
                        continue; 
                    }

                    dressupObjectList.Add(p);
                }
            }

            _dressupObjects = dressupObjectList;

            SetDefaultDressupObjects(true, false, false);
        }
       

        // The preview is cancelled only after the new list is set, whereas category selection
        // cancels first.
        _cancelCurrentPreview(true);


        Filter(this.UserDataService.DressupFilterParm);

        _hideUnlockWithGemsButton();


        // Brand views always use the camera framing for category 0.
        if (DressupMode == DressupModeEnum.Store && _dressupManager != null)
            _dressupManager.UpdateDressupCamera(0);
    }

    /// <summary>
    /// Picks the objects for a customization category from the tab and dressup mode. Category 0
    /// gathers across every listed category, and a specific id returns early if CategoryList has no
    /// such entry.
    /// </summary>
    private void _onYouCustomizationSelected(int categoryId)
    {
        _lastItemId = 0;
        _lastPoseName = String.Empty;
        _lastExpressionName = String.Empty;

        ElementViewModel selectedElement = null;

        Category selectedCategory = null;

        if (categoryId != 0)
        {
            selectedCategory = UserDataService.GetCategory(categoryId);
        }

        // For 0, categoryIds collects every listed category index to filter the customization
        // dictionary, and an element with index 0 must exist or nothing changes.
        if (categoryId == 0)
        {

            List<int> categoryIds = new List<int>();
            foreach (ElementViewModel element in CategoryList)
            {
                if (element.Index == categoryId)
                {
                    selectedElement = element;
                }

                categoryIds.Add(element.Index);
            }

            // Returns before any list, filter or preview work when no element has index 0.
            if (selectedElement == null) return;

            _selectElement(selectedElement);


            //if in shop must get all bags AND Accessory
            if (SelectedTab == DressupTabEnum.Clothing && DressupMode != DressupModeEnum.Mannequin)
            {

                // The clothing tab outside mannequin mode merges customizations for the listed
                // categories except category 20, all bag or purse products, and every pose and
                // expression.
                _dressupObjects = UserDataService.YouCustomizationDict.Values.Where(x => categoryIds.Contains(x.Item.CategoryId) && x.Item.CategoryId != 20).ToArray();

                // Concat keeps duplicates, and each step rebuilds _dressupObjects as a new array.
                _dressupObjects = _dressupObjects.Concat(UserDataService.ProductList.Values.Where(x => UserDataService.IsBagOrPurse(x.CategoryId)).ToArray()).ToArray();


                //combine thw pose and expression to the accessory tab
                _dressupObjects = _dressupObjects.Concat(UserDataService.PoseDict.Values.ToArray()).ToArray();
                _dressupObjects = _dressupObjects.Concat(UserDataService.ExpressionDict.Values.ToArray()).ToArray();
            }
            //get the youcustomization from the mannequin whitelist
            else if (SelectedTab == DressupTabEnum.Accessory && DressupMode == DressupModeEnum.Mannequin)
            {
                _dressupObjects = new IDressupObject[0];
                // Union merges each whitelisted category's customizations into _dressupObjects and
                // drops items already present.
                foreach (Category element in _whiteList)
                {
                    _dressupObjects = _dressupObjects.Union(UserDataService.GetYouCustomizationListByCategory(element.CategoryId).ToArray()).ToArray();
                }

            }
            //for clothing tab
            else if (SelectedTab == DressupTabEnum.Clothing && DressupMode == DressupModeEnum.Mannequin)
            {
                _dressupObjects = new IDressupObject[0];
                foreach (Category element in _whiteList)
                {
                    _dressupObjects = _dressupObjects.Union(UserDataService.GetYouCustomizationListByCategory(element.CategoryId).ToArray()).ToArray();
                }

            }
            //get all youcustomization
            else
            {
                // Any other tab and mode combination takes every customization whose category is
                // not 20.
                _dressupObjects = UserDataService.YouCustomizationDict.Values.Where(x => UserDataService.GetCategory(x.Item.CategoryId).CategoryId != 20).ToArray();
            }



            SetDefaultDressupObjects(true, false, false);


            Filter(this.UserDataService.DressupFilterParm);

            _cancelCurrentPreview(true);

            _hideUnlockWithGemsButton();


            if (DressupMode == DressupModeEnum.Store && _dressupManager != null)
                _dressupManager.UpdateDressupCamera(categoryId);
        }
        else
        {
            foreach (ElementViewModel element in CategoryList)
            {
                if (element.Index == categoryId)
                {
                    selectedElement = element;
                }
            }

            if (selectedElement == null) return;

            _selectElement(selectedElement);


            // Pose and expression categories, which the code marks as indices 19 and 74, read
            // their own dictionaries and pass false as the first flag. Other categories pass true.
            if (selectedElement.Index == 19 /* Pose */)
            {
                _dressupObjects = UserDataService.PoseDict.Values.ToArray();

                SetDefaultDressupObjects(false, false, false);
                Filter(this.UserDataService.DressupFilterParm);

            }
            else if (selectedElement.Index == 74 /* Expression */)
            {
                _dressupObjects = UserDataService.ExpressionDict.Values.ToArray();

                SetDefaultDressupObjects(false, false, false);

                Filter(this.UserDataService.DressupFilterParm);
            }
            else
            {
                // Any other specific category lists only its own customizations.
                _dressupObjects = UserDataService.GetYouCustomizationListByCategory(categoryId).ToArray();

                SetDefaultDressupObjects(true, false, false);

                Filter(this.UserDataService.DressupFilterParm);


            }



            _cancelCurrentPreview(true);
            _hideUnlockWithGemsButton();

            if (DressupMode == DressupModeEnum.Store && _dressupManager != null)
                _dressupManager.UpdateDressupCamera(categoryId);
        }
    }

    /// <summary>
    /// Shows the locked-by-quest popup with the quest title only for a positive quest id; 0 or
    /// below does nothing.
    /// </summary>
    void _checkDisplayQuestLockedPopup(int questId)
    {
        if (questId > 0)
        {
            ShowAlert(AlertFactory.CreateLockedByQuestPopup(GameController.Instance.QuestService.GetQuestTitle(questId)));
        }
    }


    /// <summary>
    /// Returns the isPreviewing field, not the local flags of the same name used in the equip
    /// methods.
    /// </summary>
    public bool getIsPreviewing()
    {
        return isPreviewing;
    }

    #region Event Notification

    /// <summary>
    /// Raises a change notification on every set, even when the value is unchanged, so the view
    /// reacts to each locked-item event.
    /// </summary>
    public IDressupObject LockedItemDressupObject
    {
        get
        {
            return _lockedItemDressupObject;
        }
        set
        {
            _lockedItemDressupObject = value;
            this.RaisePropertyChanged(
                ()=>this.LockedItemDressupObject
            );
        }
    }


    public string LockedItemThumbnail
    {
        get
        {
            return _LockedItemThumbnail;
        }
        set
        {
            _LockedItemThumbnail = value;
            this.RaisePropertyChanged(()=>this.LockedItemThumbnail);
        }
    }

    #endregion

    /// <summary>
    /// Finds the list element wrapping the given object, comparing references, and returns the
    /// first match or null.
    /// </summary>
    public DressupElementViewModel getDressupElementViewModel(IDressupObject dressupObject)
    {
        List<DressupElementViewModel> temp = new List<DressupElementViewModel>();

        // On the daily special tab the search covers today's special and then on-sale elements;
        // any other tab searches only the main list.
        if (SelectedTab == DressupTabEnum.DailySpecial)
        {
            temp.AddRange(TodaySpecialDressupObjectList.Select(x => x as DressupElementViewModel));
            temp.AddRange(OnSaleDressupObjectList.Select(x => x as DressupElementViewModel));

        }
        else
        {
            temp.AddRange(DressupObjectList);
        }

        // Entries that failed the cast are null, so the lambda would throw on them before a match
        // is found.
        DressupElementViewModel selectedElement = temp.Where(x => x.DressupObject == dressupObject).FirstOrDefault();
        return selectedElement;


    }
}
