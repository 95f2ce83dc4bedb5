/*
 * Turns a contest requirement shortcut into navigation on the dress-up screen, and applies
 * dress-up choices to a character. The shortcut callback reads a label and a target id, then
 * drives the screen through OnTabSelectedCommand, the category, brand and customization selection
 * helpers, jumpTo and OnSelected. It searches _dressupObjects only after the tab and category
 * calls, so it sees whatever list those calls leave behind. DressupManager holds the equipped
 * list, the undo lists and the pending quest flag. CharacterDressupManager implements it for staff
 * characters: edits go to a separate DialogCharacter taken from the camera implementation, and
 * reach the real character only when saving. The stored pose and expression are replayed through
 * PlayPose after any change that can reset animations.
 */
using SellaZo.Models.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using SellaZo.Services;
using Ionic.Zlib;
using Ionic.Zip;
using DG.Tweening;
using EvdaFen.Efa;
using UnityEngine;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
    #region Interface Properties

    // to go to for dressup ContestRequirementData
    public void OnContestRequirementGoCallback(object obj)
    {
        // A direct cast: an object of another type throws InvalidCastException, while null becomes
        // null and is stopped by the check below, so nothing happens.
        ContestRequirementGoParameter contestRequirementGoParameter = (ContestRequirementGoParameter)obj;

        if (contestRequirementGoParameter != null && contestRequirementGoParameter.ShortcutCondition != null)
        {
            // IntValue wins whenever it is positive; otherwise IntValueOr is used. For example,
            // IntValue 0 and IntValueOr 512 give targetId 512, while IntValue 7 gives 7 whatever
            // IntValueOr holds.
            int targetId = contestRequirementGoParameter.ShortcutCondition.IntValue > 0 ?
                contestRequirementGoParameter.ShortcutCondition.IntValue : contestRequirementGoParameter.ShortcutCondition.IntValueOr;

            // The label decides how targetId is read: as an item id, pose id, expression id, brand
            // id, mystery set id, deal id or category id. Labels not listed fall to default and
            // leave the screen unchanged.
            switch (contestRequirementGoParameter.ShortcutCondition.Label)
            {
                case "SpecificItem":
                    // When the item is missing, categoryId falls back to 0, but the null check
                    // below then skips the whole case, so that 0 is never used.
                    var item = UserDataService.GetItem(targetId);
                    int categoryId = item != null ? item.CategoryId : 0;

                    if (item != null)
                    {
                        // A hidden product the user has not unlocked shows a popup and returns
                        // before any tab is switched, so the screen stays where it was.
                        var product = GameController.Instance.UserDataService.GetProductByItemId(item.ItemId);

                        // check if the item is available to use
                        if (product != null && product.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(product))
                        {
                            GameController.Instance.ShowPopupWhenItemIsHidden(product);

                            return;
                        }

                        // The same lock check is repeated for the you-customization record of the
                        // item, so both records must pass before navigation starts.
                        var youCustomization = GameController.Instance.UserDataService.GetYouCustomizationByItemId(item.ItemId);

                        if (youCustomization != null && youCustomization.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(youCustomization))
                        {
                            GameController.Instance.ShowPopupWhenLockItemLocked(youCustomization);

                            return;
                        }
                        // With no category found, no tab is selected and nothing is tried on, even
                        // though the item exists.
                        var category = UserDataService.GetCategory(categoryId);

                        if (category != null)
                        {
                            // Categories marked OnlyForYou are listed through the Accessories tab
                            // and _onYouCustomizationSelected; all others go through the Items tab
                            // and _onCategorySelected. The tab must be set before the category so
                            // the list below is built for that tab.
                            if (category.OnlyForYou)
                            {
                                if (UserDataService.IsAccessory(category.CategoryId))
                                {
                                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);
                                }
                                else
                                {
                                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);
                                }

                                _onYouCustomizationSelected(categoryId);
                            }
                            else
                            {
                                OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Items);

                                _onCategorySelected(categoryId);
                            }

                            // Finds the first entry whose item id equals targetId, takes its
                            // position from DressupObjects and scrolls there with jumpTo. A locked
                            // entry also shows the quest-lock popup for its unlock quest, but the
                            // code still goes on to select it below.
                            foreach (var dressupObject in _dressupObjects)
                            {
                                if (dressupObject.GetItemId() == targetId)
                                {
                                    int index = DressupObjects.IndexOf(dressupObject);

                                    jumpTo(index);

                                    if(!GameController.Instance.UserDataService.HasUserUnlockItem(dressupObject))
                                    {
                                        _checkDisplayQuestLockedPopup(dressupObject.GetUnlockQuestId());
                                    }

                                    break;
                                }
                            }


                            {
                                // Looks the matching entry up again by the item's own id and hands
                                // it to OnSelected; if no entry matches, nothing is selected.
                                var swapItem = _dressupObjects
                                    .Where(x => x.GetItemId() == item.ItemId)
                                    .FirstOrDefault();

                                if (swapItem != null)
                                {
                                    OnSelected(swapItem);
                                }
                            }
                        }
                    }

                    break;
                case "SpecificPose":
                    // Poses are matched by UnlockId rather than item id, because a pose entry
                    // carries the pose id in UnlockId.
                    Pose pose = UserDataService.GetPose(targetId);

                    if (pose != null)
                    {
                        // When the user data has IsCheating set, the hidden check is skipped and
                        // locked hidden poses can be reached.
                        if (!UserDataService.UserData.IsCheating && pose.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(pose))
                        {
                            GameController.Instance.ShowPopupWhenPoseIsHidden(pose);

                            return;
                        }

                        OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);

                        // pose is a YOU_CUSTOMIZATION
                        _onYouCustomizationSelected(19);

                        foreach (var dressupObject in _dressupObjects)
                        {
                            if (dressupObject.UnlockId == targetId)
                            {
                                int index = DressupObjects.IndexOf(dressupObject);

                                jumpTo(index);

                                break;
                            }
                        }

                        {
                            var swapItem = _dressupObjects
                                .Where(x => x.UnlockId == targetId)
                                .FirstOrDefault();

                            if (swapItem != null)
                            {
                                OnSelected(swapItem);
                            }
                        }
                    }
                    break;
                case "SpecificExpression":
                    // Follows the same steps as the pose case, with expressions and their own
                    // hidden popup. The fixed customization id 74 passed below is also one of the
                    // ids that zoom to the face in UpdateDressupCamera.
                    Expression expression = UserDataService.GetExpression(targetId);

                    if (expression != null)
                    {
                        if (!UserDataService.UserData.IsCheating && expression.IsHidden && !GameController.Instance.UserDataService.HasUserUnlockItem(expression))
                        {
                            GameController.Instance.ShowPopupWhenExpressionIsHidden(expression);

                            return;
                        }

                        OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);

                        _onYouCustomizationSelected(74);

                        foreach (var dressupObject in _dressupObjects)
                        {
                            if (dressupObject.UnlockId == targetId)
                            {
                                int index = DressupObjects.IndexOf(dressupObject);

                                jumpTo(index);

                                break;
                            }
                        }

                        {
                            var swapItem = _dressupObjects
                                .Where(x => x.UnlockId == targetId)
                                .FirstOrDefault();

                            if (swapItem != null)
                            {
                                OnSelected(swapItem);
                            }
                        }

                    }
                    break;
                case "AwardItem":
                    // targetId is not used here; the shortcut only opens the Rewards tab.
                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Rewards);

                    break;
                case "Brand":
                    // targetId is taken as a brand id, and the brand is selected after the Brands
                    // tab opens.
                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Brands);

                    _onBrandSelected(targetId);

                    break;
                case "Collection":
                    // targetId is taken as a mystery set id. An unknown set does nothing. A set
                    // that is not yet in UnlockedMysterySet opens the mystery panel instead of the
                    // dress-up list.
                    var mysterySet = GameController.Instance.MysteryService.GetMysterySetById(targetId);

                    if (mysterySet != null)
                    {
                        // first go to mystery spot
                        if (!GameController.Instance.MysteryService.UnlockedMysterySet.ContainsKey(mysterySet))
                        {
                            GameController.Instance.MainMenuViewModel.ShowMysteryPanel(mysterySet.MysterySetId);
                        }
                        else
                        {
                            OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Brands);

                            // mystery focus on that collection
                            _onBrandSelected(29);
                        }
                    }
                    break;
                case "Deal":
                    // A deal the user does not own shows the not-available alert with an empty
                    // callback. An owned deal that is still active leaves the dress-up screen and
                    // opens the deal popup. An owned deal that is no longer active leads to one of
                    // its items in the Brands tab.
                    if (UserDataService.IsUserSpecialDeal(targetId))
                    {
                        if (GameController.Instance.SpecialDealService.IsActiveDeal(targetId))
                        {
                            // Order matters: the game returns to the normal state, queues the
                            // SpecialDeal popup, and only then enters the popup state, so that
                            // state finds the queued entry.
                            StateService.Instance.GoToNormalState();
                            GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
                            StateService.Instance.GoToPopupState();
                        }
                        else
                        {
                            // Only contents of unlock type "item" that also have a product are
                            // kept, and the first one's UnlockId is used as the item id to show.
                            var itemContents = UserDataService.GetSpecialDealContent(targetId)
                                .Where(x => x.UnlockType.Equals("item") && UserDataService.GetProductByItemId(x.UnlockId) != null);

                            int dealItemId = itemContents.Select(x => x.UnlockId).FirstOrDefault();

                            Item dealItem = UserDataService.GetItem(dealItemId);

                            // With no item or no product for that id, nothing is shown.
                            if (dealItem != null)
                            {
                                var product = GameController.Instance.UserDataService.GetProductByItemId(dealItemId);

                                if (product != null)
                                {
                                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Brands);

                                    // The Brands tab is opened on the item's own brand, so the
                                    // search below looks inside that brand's list.
                                    _onBrandSelected(dealItem.BrandId);

                                    foreach (var dressupObject in _dressupObjects)
                                    {
                                        if (dressupObject.GetItemId() == dealItemId)
                                        {
                                            int index = DressupObjects.IndexOf(dressupObject);

                                            jumpTo(index);

                                            break;
                                        }
                                    }

                                    {
                                        var swapItem = _dressupObjects
                                            .Where(x => x.GetItemId() == dealItemId)
                                            .FirstOrDefault();

                                        if (swapItem != null)
                                        {
                                            OnSelected(swapItem);
                                        }
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        GameController.Instance.MainMenuViewModel.ShowAlert(AlertFactory.CreatSpecialDealNotAvailableAlert(), () => {  });
                    }
                    break;
                case "Type":
                    // targetId is taken as a category id. The Items tab is opened first, and may
                    // be replaced by Accessories once the category turns out to be OnlyForYou.
                    OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Items);

                    int id = targetId;

                    var typeCategory = UserDataService.GetCategory(id);

                    if (typeCategory != null)
                    {
                        if (typeCategory.OnlyForYou)
                        {
                            if (UserDataService.IsAccessory(typeCategory.CategoryId))
                            {
                                OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);
                            }
                            else
                            {
                                OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Accessories);
                            }

                            _onYouCustomizationSelected(id);
                        }
                        else
                        {
                            OnTabSelectedCommand.Execute(DressupTabContainerViewModel.ETab.Items);

                            _onCategorySelected(id);
                        }
                    }

                    break;
                case "Color":
                // These labels are accepted but do nothing on this screen.
                case "feature":
                    break;

                default:
                    break;
            }
        }
    }
    #endregion Interface Properties

    #region Class DressupManager
    /// <summary>
    /// Shared base for applying dress-up changes. It holds the service, the camera implementation,
    /// the owning view model and the state that subclasses fill in.
    /// </summary>
    public abstract class DressupManager
    {
        protected UserDataService UserDataService;

        /// <summary>
        /// Left null by the base constructor; the subclass must set it before OnClose or any camera
        /// use.
        /// </summary>
        public DressupCameraImpl DressupCameraImpl { get; protected set; }

        public DressupViewModel DressupViewModel { get; protected set; }

        public List<IDressupObject> CurrentlyEquippedItems { get; protected set; }

        /// <summary>
        /// PreviousWornList, RemovePrevious and currentUndoLevel are only set up here: two empty
        /// lists and level 0.
        /// </summary>
        public List<List<IDressupObject>> PreviousWornList { get; set; }

        public List<bool> RemovePrevious { get; set; }

        public int currentUndoLevel { get; set; }

        /// <summary>
        /// Set by UpdateQuestStatus and returned by SaveDressup. It stays false until quest status
        /// has been updated at least once.
        /// </summary>
        public bool PendingQuestComplete { get; protected set; }

        public DressupManager(UserDataService userDataService, DressupViewModel dressupViewModel)
        {
            this.UserDataService = userDataService;
            this.CurrentlyEquippedItems = new List<IDressupObject>();
            this.PreviousWornList = new List<List<IDressupObject>>();
            this.RemovePrevious = new List<bool>();
            this.currentUndoLevel = 0;
            this.PendingQuestComplete = false;
            this.DressupViewModel = dressupViewModel;
        }

        // Methods that subclasses should implement
        public abstract List<IDressupObject> GetCurrentWornList(bool includeDefault = false);
        public abstract void Equip(IDressupObject dressupObject, bool saveInstantly = false);
        public abstract void Unequip(IDressupObject dressupObject, bool saveInstantly = false);
        public abstract bool SaveDressup();
        public abstract void SaveCurrentWornItems();
        public abstract bool IsWearing(IDressupObject dressupObject);
        public abstract bool IsWearing(Item item, UnlockTypeEnum unlockType, int unlockId);
        public abstract void OnClose();
        public abstract void UpdateDressupCamera(int categoryId);
        public abstract void ReloadEquippedItems(bool RefreshMaterials = true);
        public abstract bool UpdateQuestStatus();
        public abstract void PlayPose(int bodyAnimationAssetId, int faceAnimationAssetId);
        public abstract void ResetPose();
        public abstract void DoAction(int bodyAnimationAssetId);
        public abstract void rotateCharacter(int angle);
        public abstract void rotateCharacterBySwipe(float disance, float sizeX);
        public abstract void lerpRotateCharacter(float distance, float sizeX);
        public abstract void ResetCharacterRotation();

        /// <summary>
        /// Default for managers that have no equipment controller to ask; CharacterDressupManager
        /// overrides it.
        /// </summary>
        public virtual CosmeticPart GetCosmeticsPart(IDressupObject dressupObject)
        {
            return CosmeticPart.None;
        }

    }
    #endregion Class DressupManager

    #region Class CharacterDressupManager
    /// <summary>
    /// Dress-up for one OmgCharacter. Every change is applied to DressupCharacter, the preview copy
    /// from the camera implementation, and the stored worn list is written only by the save
    /// methods.
    /// </summary>
    public class CharacterDressupManager : DressupManager
    {
        public OmgCharacter Character { get; protected set; }

        public DialogCharacter DressupCharacter { get; protected set; }

        private Quaternion _initialCharacterRotation;

        public CharacterDressupManager(UserDataService userDataService, OmgCharacter omgCharacter, DressupViewModel dressupViewModel, bool resetPose = true)
            : base(userDataService, dressupViewModel)
        {
            this.Character = omgCharacter;
            // The camera implementation is built from the character id, and the preview character
            // is taken from it, so the preview and the camera always match.
            this.DressupCameraImpl = new OthoCameraImpl(this.Character.CharacterId);
            this.DressupCharacter = this.DressupCameraImpl.GetDialogCharacter();
            this._initialCharacterRotation = this.DressupCharacter.CharacterComponent.transform.localRotation;

            // With resetPose left true, the stored pose and expression start playing on the
            // preview at once.
            if (resetPose)
            {
                ResetPose();
            }
        }

        public override List<IDressupObject> GetCurrentWornList(bool includeDefault = false)
        {
            // Builds the worn list as dress-up objects from the stored worn items, not from the
            // preview. With includeDefault false, the character's default items are dropped; with
            // true, the default list stays empty and nothing is filtered.
            var finishSecretBonusContests = GameController.Instance.ContestService.AllFinishContestList;

            List<IDressupObject> currntList = new List<IDressupObject>();

            var characterWornItems = this.UserDataService.GetUserCharacterWornItemList(this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId)).ToList();

            List<Item> defaultItems = new List<Item>();

            if (!includeDefault)
            {
                defaultItems = this.UserDataService.GetItemListForCharacter(this.Character.CharacterId).ToList();
            }

            foreach (var wornItem in characterWornItems)
            {
                Item item = this.UserDataService.GetItem(wornItem.ItemId);

                if (item == null) continue;

                if (defaultItems.Contains(item)) continue;

                // An award item appears only when some finished contest has it as its "item" great
                // reward. For example, item 900 with a finished contest whose RewardGreatValue is
                // 900 becomes a ContestRewardItem for that contest; without such a contest the
                // item is left out of the list.
                if (item.IsAwardItem)
                {
                    foreach (var contestItem in finishSecretBonusContests)
                    {
                        if (contestItem.RewardGreatType == "item" && contestItem.RewardGreatValue == item.ItemId)
                        {
                            currntList.Add(new ContestRewardItem(contestItem.ContestId, item.ItemId, contestItem.RewardItemName, true));

                            break;
                        }
                    }
                }
                else
                {
                    currntList.Add(new CurrentlyWornItem { Item = item });
                }
            }

            return currntList;
        }

        /// <summary>
        /// For purchase feature uses, pops up would be default.
        /// </summary>
        /// <returns>List of items that equip on character.</returns>
        /// <param name="includeDefault">If set to <c>true</c> include default.</param>
        /// <param name="includePreviewItem">If set to <c>true</c> include preview item.</param>
        public List<Item> GetCurrentWornItemList(bool includeDefault = false, bool includePreviewItem = false)
        {
            // Gives the same filtering as GetCurrentWornList but returns plain items and keeps
            // award items. It reads the stored worn list, so equips that were not saved are not in
            // it.
            List<Item> currntList = new List<Item>();

            var characterWornItems = this.UserDataService.GetUserCharacterWornItemList(this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId)).ToList();

            List<Item> defaultItems = new List<Item>();

            if (!includeDefault)
            {
                defaultItems = this.UserDataService.GetItemListForCharacter(this.Character.CharacterId).ToList();
            }

            foreach (var wornItem in characterWornItems)
            {
                Item item = this.UserDataService.GetItem(wornItem.ItemId);

                if (item == null) continue;

                if (defaultItems.Contains(item)) continue;

                currntList.Add(item);
            }

            // The preview item is appended after the filtering, so it is added even when it is a
            // default item.
            if (includePreviewItem)
            {
                Item previewItem = this.UserDataService.CurrentPreviewItem;

                if (previewItem != null)
                {
                    currntList.Add(this.UserDataService.CurrentPreviewItem);
                }
            }

            return currntList;
        }

        public override CosmeticPart GetCosmeticsPart(IDressupObject dressupObject)
        {
            // Asks the preview character's equipment controller which part the item occupies;
            // unknown item ids give None.
            var cosmeticPart = CosmeticPart.None;

            var item = this.UserDataService.GetItem(dressupObject.GetItemId());

            if (item != null)
            {
                cosmeticPart = DressupCharacter.EquipmentController.GetCosmeticPart(item);
            }

            return cosmeticPart;
        }

        public override void Equip(IDressupObject dressupObject, bool saveInstantly = false)
        {
            // Only staff characters are changed; for any other character the call does nothing.
            // The three branches below handle poses, expressions and clothing items.
            if (this.Character.IsStaff())
            {
                var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);
                // Pose
                if (dressupObject.UnlockType == UnlockTypeEnum.Pose)
                {
                    var pose = this.UserDataService.GetPose(dressupObject.UnlockId);
                    if (pose == null)
                    {
                        Debug.LogError("Pose Id: " + dressupObject.UnlockId + " is null, ignore ...");
                        return;
                    }

                    var currentlyWornExpression = this.UserDataService.GetUserCharacterEquippedExpression(userCharacter);

                    // The new pose keeps the stored expression; a 0 face id becomes the idle face
                    // inside PlayPose.
                    PlayPose(pose.BodyAnimationAssetId, currentlyWornExpression != null ? currentlyWornExpression.FaceAnimationAssetId : 0);

                    // Make other items playing their animations (i.e. Wings)
                    DressupCharacter.EquipmentController.ReloadJsonItems(DressupCharacter.SyncItems(GetCurrentWornItemList(true)), false);

                    DressupCharacter.EquipmentController.PlayAssetAnimations(GetCurrentWornItemList(true));

                    // Without saveInstantly, the pose only plays on the preview and the stored
                    // pose stays as it was.
                    if (saveInstantly)
                    {
                        UserDataService.SaveUserCharacterPose(userCharacter, pose);
                    }
                }
                // Expression
                else if (dressupObject.UnlockType == UnlockTypeEnum.Expression)
                {
                    var expression = this.UserDataService.GetExpression(dressupObject.UnlockId);

                    if (expression == null)
                    {
                        Debug.LogError("Expression Id: " + dressupObject.UnlockId + " is null, ignore ...");
                        return;
                    }

                    var currentlyWornPose = this.UserDataService.GetUserCharacterEquippedPose(userCharacter);

                    // The new expression keeps the stored pose's body animation, or the idle body
                    // when no pose is stored.
                    PlayPose(currentlyWornPose != null ? currentlyWornPose.BodyAnimationAssetId : 0, expression.FaceAnimationAssetId);

                    if (saveInstantly)
                    {
                        UserDataService.SaveUserCharacterExpression(userCharacter, expression);
                    }
                }
                // Dress up items
                else
                {
                    // The stored pose is replayed before the item is looked up, so this happens
                    // even when the item id is unknown.
                    ResetPose();

                    var item = this.UserDataService.GetItem(dressupObject.GetItemId());

                    if (item == null)
                    {
                        return;
                    }

                    var staffCharacter = (StaffCharacter)Character;
                    // The staff character's default items are passed with the item, and the
                    // returned cosmetic part decides what is reloaded or refreshed below. The cast
                    // means this branch expects a StaffCharacter.
                    var cosmeticPart = DressupCharacter.EquipmentController.EquipItemChecked(item, staffCharacter.DefaultItems);

                    DressupCharacter.EquipmentController.AdjustHeelHeight();

                    if (saveInstantly)
                    {
                        SaveCurrentWornItems();
                    }

                    // Items with asset type "json" reload the json items for their part. Other
                    // items only refresh materials, and only when the item was placed on a real
                    // part.
                    if (item.AssetType == "json")
                    {
                        DressupCharacter.EquipmentController.ReloadJsonItems(cosmeticPart, true);
                    }
                    else
                    {
                        if (cosmeticPart != CosmeticPart.None)
                        {
                            DressupCharacter.EquipmentController.RefreshMaterials(cosmeticPart);
                        }
                    }

                }

                // Play EquipAnimation
                DressupCharacter.EquipmentController.PlayAssetAnimations(GetCurrentWornItemList(true, true));
            }



        }

        /// <summary>
        /// Mirrors Equip for staff characters. Pose and expression removal is written to the stored
        /// data at once, whatever saveInstantly says, while item removal is stored only with
        /// saveInstantly.
        /// </summary>
        public override void Unequip(IDressupObject dressupObject, bool saveInstantly = false)
        {
            if (this.Character.IsStaff())
            {
                // Pose
                if (dressupObject.UnlockType == UnlockTypeEnum.Pose)
                {
                    var pose = this.UserDataService.GetPose(dressupObject.UnlockId);

                    if (pose == null)
                    {
                        return;
                    }

                    var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                    this.UserDataService.RemoveCharacterPose(userCharacter);

                    var currentlyWornExpression = this.UserDataService.GetUserCharacterEquippedExpression(userCharacter);

                    // A body id of 0 makes PlayPose fall back to the idle body, keeping the stored
                    // expression.
                    PlayPose(0, currentlyWornExpression != null ? currentlyWornExpression.FaceAnimationAssetId : 0);
                }
                // Expression
                else if (dressupObject.UnlockType == UnlockTypeEnum.Expression)
                {
                    var expression = this.UserDataService.GetExpression(dressupObject.UnlockId);

                    if (expression == null)
                    {
                        return;
                    }

                    var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                    this.UserDataService.RemoveCharacterExpression(userCharacter);

                    var currentlyWornPose = this.UserDataService.GetUserCharacterEquippedPose(userCharacter);

                    // The face id of 0 falls back to the idle face in PlayPose, while the stored
                    // pose keeps playing.
                    PlayPose(currentlyWornPose != null ? currentlyWornPose.BodyAnimationAssetId : 0, 0);
                }
                // Dress up items
                else
                {
                    var item = this.UserDataService.GetItem(dressupObject.GetItemId());

                    if (item == null)
                    {
                        return;
                    }

                    var staffCharacter = (StaffCharacter)this.Character;
                    // Unlike Equip, the pose is reset after unequipping, so the replay uses the
                    // character's state after the item has been removed.
                    var cosmeticPart = DressupCharacter.EquipmentController.UnequipItemChecked(item, staffCharacter.DefaultItems);

                    ResetPose();

                    DressupCharacter.EquipmentController.AdjustHeelHeight();

                    if (item.AssetType == "json")
                    {
                        DressupCharacter.EquipmentController.ReloadJsonItems(cosmeticPart, true);
                    }
                    else
                    {
                        if (cosmeticPart != CosmeticPart.None)
                        {
                            DressupCharacter.EquipmentController.RefreshMaterials(cosmeticPart);
                        }
                    }

                    if (saveInstantly)
                    {
                        SaveCurrentWornItems();
                    }

                    // reapply current pose and expression after removing item, it could be reset after the reload items
                    var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                    var currentlyWornPose = this.UserDataService.GetUserCharacterEquippedPose(userCharacter);

                    var currentlyWornExpression = this.UserDataService.GetUserCharacterEquippedExpression(userCharacter);

                    if (currentlyWornPose != null)
                    {
                        // Writes the stored pose back unchanged; no expression is written back, it
                        // is only replayed below.
                        this.UserDataService.SaveUserCharacterPose(userCharacter, currentlyWornPose);
                    }

                    PlayPose(currentlyWornPose != null ? currentlyWornPose.BodyAnimationAssetId : 0, currentlyWornExpression != null ? currentlyWornExpression.FaceAnimationAssetId : 0);

                }

                // Play EquipAnimation
                DressupCharacter.EquipmentController.PlayAssetAnimations(GetCurrentWornItemList(true));
            }
        }

        public override bool SaveDressup()
        {
            // Non-staff or missing characters return false without counting stats or saving.
            if (this.Character == null || !this.Character.IsStaff())
            {
                return false;
            }

            // The total staff count always goes up, plus exactly one of the you or other-staff
            // counts.
            UserDataService.UserStatLogger.TotalStaffDressup++;

            if (this.Character.IsYou())
            {
                UserDataService.UserStatLogger.TotalYoufDressup++;
            }
            else
            {
                UserDataService.UserStatLogger.TotalOtherStaffDressup++;
            }

            SaveCurrentWornItems();

            var staffCharacter = (StaffCharacter)this.Character;

            // The preview's equipped items are synced onto the real staff character and its json
            // items are reloaded, so the scene character matches what was saved.
            staffCharacter.EquipmentController.ReloadJsonItems(staffCharacter.SyncItems(DressupCharacter.EquipmentController.GetEquippedItems()), true);

            // Returns the flag from the last UpdateQuestStatus call, so that call must run first
            // for the result to be current.
            return PendingQuestComplete;
        }

        public override void SaveCurrentWornItems()
        {
            // Writes the preview character's equipped items to the staff character's
            // UserCharacter; the cast requires a staff character and throws InvalidCastException
            // for any other.
            var staffCharacter = (StaffCharacter)this.Character;

            this.UserDataService.SaveUserCharacterWornItems(staffCharacter.UserCharacter, DressupCharacter.EquipmentController.GetEquippedItems());
        }

        public override bool IsWearing(IDressupObject dressupObject)
        {
            // Poses and expressions are checked by UnlockId with no item; everything else looks up
            // its item first.
            if (dressupObject.UnlockType == UnlockTypeEnum.Pose || dressupObject.UnlockType == UnlockTypeEnum.Expression)
            {
                return IsWearing(null, dressupObject.UnlockType, dressupObject.UnlockId);
            }
            else
            {
                var item = this.UserDataService.GetItem(dressupObject.GetItemId());

                return IsWearing(item, dressupObject.UnlockType, dressupObject.UnlockId);
            }


        }

        /// <summary>
        /// Answers from the stored user character data, not from the preview, so unsaved preview
        /// changes do not count. A null character always gives false.
        /// </summary>
        public override bool IsWearing(Item item, UnlockTypeEnum unlockType, int unlockId)
        {
            if (this.Character == null)
            {
                return false;
            }

            if (unlockType == UnlockTypeEnum.Pose)
            {
                var poseId = unlockId;

                var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                var currentlyWornPose = this.UserDataService.GetUserCharacterEquippedPose(userCharacter);

                if (currentlyWornPose == null)
                {
                    return false;
                }

                return (currentlyWornPose.PoseId == poseId);
            }
            else if (unlockType == UnlockTypeEnum.Expression)
            {
                var expressionId = unlockId;

                var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                var currentlyWornExpression = this.UserDataService.GetUserCharacterEquippedExpression(userCharacter);

                if (currentlyWornExpression == null)
                {
                    return false;
                }

                return (currentlyWornExpression.ExpressionId == expressionId);
            }
            else
            {
                var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

                if (item == null)
                {
                    return false;
                }

                // True when at least one stored worn entry has this item's id; a null item always
                // gives false.
                return this.UserDataService.GetUserCharacterWornItemList(userCharacter).Count(x => x.ItemId == item.ItemId) > 0;
            }
        }

        public override void OnClose()
        {
            this.DressupCameraImpl.OnClose();
        }

        public override void UpdateDressupCamera(int categoryId)
        {
            // The listed category ids zoom the camera to the face; every other id, 0 included,
            // resets the zoom.
            switch (categoryId)
            {
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 21:
                case 22:
                case 24:
                case 25:
                case 35:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 74:
                    this.DressupViewModel.ZoomToFace();
                    break;

                default:
                    this.DressupViewModel.ResetZoom();
                    break;
            }
        }

        public override void ReloadEquippedItems(bool RefreshMaterials = true)
        {
            // The stored pose is replayed first. The preview's items are then rebuilt from the
            // stored worn list with defaults included, and their asset animations are started.
            ResetPose();

            DressupCharacter.EquipmentController.ReloadJsonItems(DressupCharacter.SyncItems(GetCurrentWornItemList(true)), RefreshMaterials);

            DressupCharacter.EquipmentController.PlayAssetAnimations(GetCurrentWornItemList(true));
        }

        public override bool UpdateQuestStatus()
        {
            var staffCharacter = (StaffCharacter)this.Character;

            // Items on the preview but not on the real character, minus the defaults, count as
            // newly worn. For example, preview {A, B, D}, real {A} and defaults {D} give {B}.
            // Except also drops duplicates, and the query runs only when the quest service reads
            // it.
            var itemDiff = DressupCharacter.EquipmentController.GetEquippedItems()
                                .Except(this.Character.EquipmentController.GetEquippedItems())
                                .Except(staffCharacter.DefaultItems);

            GameController.Instance.QuestService.UpdateDressUp(DressupCharacter, itemDiff);

            // The flag comes from the quest service after the update and is kept for SaveDressup
            // to return.
            PendingQuestComplete = GameController.Instance.QuestService.HaveFinishedQuest;

            return PendingQuestComplete;
        }

        public override void PlayPose(int bodyAnimationAssetId, int faceAnimationAssetId)
        {
            // An id of 0 means none. Both ids fall back to the idle animations, so PlayPose(0, 0)
            // plays the idle face and idle body.
            if (faceAnimationAssetId == 0)
            {
                faceAnimationAssetId = DressupViewModel.DressupIdleFaceAnimationAssetId;
            }

            if (bodyAnimationAssetId == 0)
            {
                bodyAnimationAssetId = DialogCharacter.IdleBodyAnimationAssetId;
            }

            DressupCharacter.PlayIdleAnimation(AssetEfaService.GetAnimationPath(faceAnimationAssetId),
                AssetEfaService.GetAnimationPath(bodyAnimationAssetId));
        }

        public override void ResetPose()
        {
            // Replays the stored pose and expression without changing them, undoing any animation
            // the preview is playing.
            var userCharacter = this.UserDataService.GetUserCharacterByCharacterId(this.Character.CharacterId);

            var currentlyWornPose = this.UserDataService.GetUserCharacterEquippedPose(userCharacter);

            var currentlyWornExpression = this.UserDataService.GetUserCharacterEquippedExpression(userCharacter);

            PlayPose(currentlyWornPose != null ? currentlyWornPose.BodyAnimationAssetId : 0, currentlyWornExpression != null ? currentlyWornExpression.FaceAnimationAssetId : 0);
        }

        public override void DoAction(int bodyAnimationAssetId)
        {
            // Actions always use the idle dress-up face, whatever expression is stored.
            DressupCharacter.DoAction(AssetEfaService.GetAnimationPath(DressupViewModel.DressupIdleFaceAnimationAssetId), AssetEfaService.GetAnimationPath(bodyAnimationAssetId));
        }

        public override void rotateCharacter(int angle)
        {
            // Rotates around the vertical axis by angle degrees, added to the current facing.
            DressupCharacter.CharacterComponent.transform.Rotate(0, angle, 0);
        }

        public override void ResetCharacterRotation()
        {
            DressupCharacter.CharacterComponent.transform.localRotation = _initialCharacterRotation;
        }

        public override void lerpRotateCharacter(float deltaY, float sizeX)
        {
            var transform = DressupCharacter.CharacterComponent.transform;
            // The new angle is the current world Y plus deltaY / sizeX * 720, tweened over one
            // second. For example, deltaY 250 and sizeX 1000 add 180 degrees. FastBeyond360 lets
            // the turn go past a full circle, and the tween is kept in rotateTween.
            this.DressupViewModel.rotateTween = transform.DORotate(new Vector3(0, deltaY / sizeX * 720f + transform.rotation.eulerAngles.y, 0), 1f, RotateMode.FastBeyond360);

            // Plays the tweens that target this transform, including the one just created.
            transform.DOPlay();
        }

        public override void rotateCharacterBySwipe(float delta, float sizeX)
        {
            // Turns opposite to the swipe by delta / sizeX * 180 degrees. For example, delta 500
            // and sizeX 1000 turn the character -90 degrees, and a swipe across the full width
            // turns it half a circle.
            DressupCharacter.CharacterComponent.transform.Rotate(0, -delta / sizeX * 180, 0);
        }
    }
    #endregion Class CharacterDressupManager
}
