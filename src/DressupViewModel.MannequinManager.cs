/*
 * Tracks which items one shop mannequin wears during a dress-up session and turns generic dress-up
 * objects into mannequin edits. MannequinDressupManager loads the saved worn list when it is
 * created. Each equip or unequip goes through the furniture service, which returns the new full
 * outfit, and the outfit is written back only when a save is asked for. Closing reloads the saved
 * list, so unsaved edits are dropped. Worn items reach the UI as CurrentlyWornItem wrappers, or as
 * ContestRewardItem objects for award items. Pose, expression, rotation and snapshot calls do
 * nothing for a mannequin.
 */
using SellaZo.Models;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvdaFen.MvvmCross.ViewModels;
using EvdaFen.IO;
using UnityEngine;
using Quest = SellaZo.Models.DB.Quest;

public partial class DressupViewModel : BaseViewModel, IDressupViewModel
{
    /// <summary>
    /// Dress-up manager bound to one mannequin furniture piece; CurrentlyWornItems is the working
    /// outfit, while the user data service holds the saved one.
    /// </summary>
    public class MannequinDressupManager : DressupManager
    {
        /// <summary>
        /// Builds CurrentlyWornItems from the saved worn records for this furniture id and skips
        /// any record whose item no longer resolves. It then switches the dialog camera on, which
        /// OnClose switches off.
        /// </summary>
        public MannequinDressupManager(
            UserDataService userDataService,
            OmgFurniture omgFurniture,
            DressupViewModel dressupViewModel
        ) : base(
            userDataService,
            dressupViewModel
        )
        {
            this.OmgFurniture = omgFurniture;
            this.CurrentlyWornItems = new List<Item>();
            var userMannequinWornItems = UserDataService.GetUserMannequinWornItemList(this.OmgFurniture.UserFurniture.UserFurnitureId).ToList();
            foreach (var userMannequinWornItem in userMannequinWornItems)
            {
                var item = UserDataService.GetItem(userMannequinWornItem.ItemId);
                if (item == null) { continue; }

                this.CurrentlyWornItems.Add(item);
            }

            GameController.Instance.TurnOnDialogCamera();
        }

        public OmgFurniture OmgFurniture { get; protected set; }
        public IList<Item> CurrentlyWornItems { get; protected set; }

        /// <summary>
        /// An award item becomes one ContestRewardItem for each finished contest whose great reward
        /// is an item with that id. An award item that matches no contest is left out, and one that
        /// matches two contests appears twice. All other items are wrapped as CurrentlyWornItem.
        /// </summary>
        public override List<IDressupObject> GetCurrentWornList(bool includeDefault = false)
        {
            var allContests = GameController.Instance.ContestService.AllFinishContestList;

            var wornItems = new List<IDressupObject>();
            foreach (var item in CurrentlyWornItems)
            {
                if (item.IsAwardItem)
                {
                    foreach (var contest in allContests)
                    {
                        if (contest.RewardGreatType == "item" && contest.RewardGreatValue == item.ItemId)
                            wornItems.Add(new ContestRewardItem(contest.ContestId, item.ItemId, contest.RewardItemName));
                    }
                }
                else
                {
                    wornItems.Add(new CurrentlyWornItem { Item = item });
                }
            }

            return wornItems;
        }

        /// <summary>
        /// Pose and expression objects have no effect on a mannequin. The furniture service returns
        /// the whole resulting outfit, which replaces CurrentlyWornItems as a new list. The change
        /// reaches storage only if saveInstantly is true or a save follows.
        /// </summary>
        public override void Equip(IDressupObject dressupObject, bool saveInstantly = false)
        {
            if (dressupObject.UnlockType == UnlockTypeEnum.Pose || dressupObject.UnlockType == UnlockTypeEnum.Expression) return;

            var item = UserDataService.GetItem(dressupObject.GetItemId());
            if (item == null) { return; }
            this.CurrentlyWornItems = new List<Item>(GameController.Instance.FurnitureService.EquipMannequinItem(this.OmgFurniture, item));
            if (saveInstantly)
            {
                SaveCurrentWornItems();
            }
        }

        /// <summary>
        /// Mirrors Equip with the same guards; the outfit returned after removal replaces the
        /// working list.
        /// </summary>
        public override void Unequip(IDressupObject dressupObject, bool saveInstantly = false)
        {
            if (dressupObject.UnlockType == UnlockTypeEnum.Pose || dressupObject.UnlockType == UnlockTypeEnum.Expression) return;

            var item = UserDataService.GetItem(dressupObject.GetItemId());
            if (item == null) { return; }
            this.CurrentlyWornItems = new List<Item>(GameController.Instance.FurnitureService.UnequipMannequinItem(this.OmgFurniture, item));
            if (saveInstantly)
            {
                SaveCurrentWornItems();
            }
        }

        /// <summary>
        /// Counts one mannequin dress-up in the user stats, persists the outfit and returns the
        /// quest flag that UpdateQuestStatus stores, so call that first to get a current answer.
        /// </summary>
        public override bool SaveDressup()
        {
            this.UserDataService.UserStatLogger.TotalMannequinfDressup += 1;
            SaveCurrentWornItems();
            return PendingQuestComplete;
        }

        public override void SaveCurrentWornItems()
        {
            this.UserDataService.SaveUserMannequinWornItems(this.OmgFurniture.UserFurniture, this.CurrentlyWornItems);
        }

        public override bool IsWearing(IDressupObject dressupObject)
        {
            if (dressupObject.UnlockType == UnlockTypeEnum.Pose || dressupObject.UnlockType == UnlockTypeEnum.Expression) return false;

            var item = UserDataService.GetItem(dressupObject.GetItemId());
            return IsWearing(item, dressupObject.UnlockType, dressupObject.UnlockId);
        }

        /// <summary>
        /// Answers from the saved worn records rather than CurrentlyWornItems, so an item equipped
        /// without saving reads as not worn until SaveCurrentWornItems runs. A null item, for
        /// example an id that GetItem cannot resolve, gives false.
        /// </summary>
        public override bool IsWearing(Item item, UnlockTypeEnum unlockType, int unlockId)
        {
            if (unlockType == UnlockTypeEnum.Pose || unlockType == UnlockTypeEnum.Expression) return false;

            if (item == null)
            {
                return false;
            }

            return this.UserDataService.GetUserMannequinWornItemList(this.OmgFurniture.UserFurniture.UserFurnitureId)
                .Count(x => x.ItemId == item.ItemId) > 0;
        }

        /// <summary>
        /// Reloading from storage first discards unsaved edits and resyncs the mannequin's look
        /// before the camera is turned off.
        /// </summary>
        public override void OnClose()
        {
            ReloadEquippedItems(true);
            GameController.Instance.TurnOffDialogCamera();
        }

        public override void UpdateDressupCamera(int categoryId)
        {
        }

        /// <summary>
        /// Rebuilds the list from the saved records, drops ids that no longer resolve, and pushes
        /// the result to the furniture service so the mannequin shows it.
        /// </summary>
        public override void ReloadEquippedItems(bool RefreshMaterials = true)
        {
            CurrentlyWornItems = this.UserDataService.GetUserMannequinWornItemList(this.OmgFurniture.UserFurniture.UserFurnitureId)
                .Select(x => this.UserDataService.GetItem(x.ItemId))
                .Where(y => y != null).ToList();

            GameController.Instance.FurnitureService.SyncMannequin(this.OmgFurniture, this.CurrentlyWornItems);
        }

        /// <summary>
        /// Returns false and leaves PendingQuestComplete unchanged when the mannequin has no
        /// furniture view. Otherwise the quest service re-checks mannequin quests and the flag
        /// records whether any quest is now finished.
        /// </summary>
        public override bool UpdateQuestStatus()
        {
            var furnitureView = GameController.Instance.FurnitureService.GetFurnitureView(OmgFurniture.UserFurniture.UserFurnitureId);
            if (furnitureView == null)
            {
                return false;
            }

            GameController.Instance.QuestService.UpdateMannequin();
            PendingQuestComplete = GameController.Instance.QuestService.HaveFinishedQuest;
            return PendingQuestComplete;
        }

        /// <summary>
        /// Snapshot framing needs no change for a mannequin, so both snapshot hooks are empty.
        /// </summary>
        public void PrepareSnapshot()
        {
        }

        public void RestoreAfterSnapshot()
        {
        }

        public override void PlayPose(int bodyAnimationAssetId, int faceAnimationAssetId)
        {
            // NA
        }

        public override void ResetPose()
        {
            // NA
        }

        public override void DoAction(int bodyAnimationAssetId)
        {
            // NA
        }

        public override void rotateCharacter(int angle)
        {
            // NA
        }

        public override void rotateCharacterBySwipe(float distance, float sizeX)
        {
            // NA
        }

        public override void lerpRotateCharacter(float time, float sizeX)
        {
            // NA
        }

        public override void ResetCharacterRotation()
        {
            // NA
        }
    }

    /// <summary>
    /// Adapts a plain owned Item to the dress-up interfaces without unlock requirements. The unlock
    /// getters return zero or false and UnlockType is NotSpecified, so the manager's pose and
    /// expression guards let it through.
    /// </summary>
    public class CurrentlyWornItem : IDressupObject, IUnlockableElement
    {
        public Item Item { get; set; }

        /// <summary>
        /// Each lookup keeps a searched flag beside its cache, so a null result is remembered too
        /// and the service is asked at most once per wrapper.
        /// </summary>
        private bool ProductSearched = false;
        private Product _Product;
        public Product Product { get { if (!ProductSearched) { ProductSearched = true; return _Product = GameController.Instance.UserDataService.GetProductByItemId(Item.ItemId); } else { return _Product; } } }
        private bool YCSearched = false;
        private YouCustomization _YouCustomization;
        public YouCustomization YouCustomization { get { if (!YCSearched) { YCSearched = true; return _YouCustomization = GameController.Instance.UserDataService.GetYouCustomizationByItemId(Item.ItemId); } else return _YouCustomization; } }

        /// <summary>
        /// Only a true result is cached; while the flag is false, every read checks again.
        /// </summary>
        private bool _IsOjectDownloaded = false;
        //About download objects
        public bool IsObjectDownloaded
        {
            get
            {
                if (_IsOjectDownloaded)
                {
                    return true;
                }
                else if (Item.IsJsonAsset)
                {
                    if (UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail()).Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                    {
                        _IsOjectDownloaded = true;
                    }
                    else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail())))
                    {
                        _IsOjectDownloaded = true;
                    }

                    return _IsOjectDownloaded;
                }
                else if (Item.IsEfaAsset)
                {
                    UserBundleDownloadInfo userBundleDownloadInfo_Thumbnail = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(GetThumbnail());
                    UserBundleDownloadInfo userBundleDownloadInfo_efa = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(Item.EfaFileName);

                    if (userBundleDownloadInfo_Thumbnail.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()
                        && userBundleDownloadInfo_efa.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString())
                    {
                        _IsOjectDownloaded = true;
                    }
                    else if (File.Exists(StoragePath.Instance.GetStreamingAssetsPath(GetThumbnail()))
                        && File.Exists(StoragePath.Instance.GetStreamingAssetsPath(Item.EfaFileName)))
                    {
                        _IsOjectDownloaded = true;
                    }

                    return _IsOjectDownloaded;
                }
                else
                {
                    // Items that are neither json nor efa never set the flag, so they read as not
                    // downloaded.
                    return _IsOjectDownloaded;
                }
            }
        }

        public int GetMinVipLevel()
        {
            return 0;
        }

        public int GetQuestEventId()
        {
            return 0;
        }

        public int GetUnlockLevel()
        {
            return 0;
        }

        public int GetUnlockQuestId()
        {
            return 0;
        }

        /// <summary>
        /// IsProduct and GetProductId both trigger the one-time product lookup.
        /// </summary>
        public bool IsProduct()
        {
            return Product != null;
        }

        public int GetProductId() {
            return Product == null ? 0 : Product.ProductId;
        }

        /// <summary>
        /// The product name takes priority over the customization name; with neither, the result is
        /// an empty string.
        /// </summary>
        public string GetName()
        {
            if (Product != null)
            {
                return Product.GetName();
            }
            else if (YouCustomization != null)
            {
                return YouCustomization.GetName();
            }

            return string.Empty;
        }

        public int GetItemId()
        {
            return Item != null ? Item.ItemId : 0;
        }

        public string GetThumbnail()
        {
            return Item.Thumbnail;
        }

        public UnlockTypeEnum UnlockType
        {
            get { return UnlockTypeEnum.NotSpecified; }
        }

        public int UnlockId
        {
            get { return 0; }
        }

        public bool RequiresPurchaseInDressup
        {
            get { return false; }
        }

        public int SortId
        {
            get { return 0; }
        }

        public bool IsHidden
        {
            get { return false; }
        }

        public bool IsShowingInfo { get; set; }

        /// <summary>
        /// The tag ids read the product through the Product getter and are zero when there is no product.
        /// </summary>
        public int ColorTagId1 { get { return Product == null ? 0 : ((IDressupObject)Product).ColorTagId1; } }
        public int ColorTagId2 { get { return Product == null ? 0 : ((IDressupObject)Product).ColorTagId2; } }
        public int ColorTagId3 { get { return Product == null ? 0 : ((IDressupObject)Product).ColorTagId3; } }

        public int FeatureTagId1 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId1; } }
        public int FeatureTagId2 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId2; } }
        public int FeatureTagId3 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId3; } }
        public int FeatureTagId4 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId4; } }
        public int FeatureTagId5 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId5; } }
        public int FeatureTagId6 { get { return Product == null ? 0 : ((IDressupObject)Product).FeatureTagId6; } }

        public DateTime GetDailyLimitedDate() {
            return DateTime.MinValue;
        }
    }

    public enum DressupModeEnum
    {
        Staff,
        Mannequin,
        Contest,
        Dressup = Staff,
        Character,
        Store,
    }

    /// <summary>
    /// None is listed last here, so default(DressupTabEnum) is Look, whereas in DressupTabTypeEnum
    /// None comes first and is the default.
    /// </summary>
    public enum DressupTabEnum
    {
        Look,
        Accessory,
        Beauty,
        Fashion,
        Brand,
        Worn,
        Contest,
        VipShop,
        DailySpecial,
        None,
        Clothing,
    }

    public enum DressupTabTypeEnum
    {
        None,
        Category,
        Brand,
        Hidden,
    }
}
