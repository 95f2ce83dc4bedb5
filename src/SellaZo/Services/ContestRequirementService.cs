/*
 * Tracks the requirements of the single active contest and decides, for each one, whether the
 * player's current game state meets it. SetActiveContest loads the contest's requirement rows and
 * their condition rows from the database, groups them by requirement type, evaluates them all and
 * publishes a ContestRequirementUpdateMessage. The On...Changed handlers later re-evaluate only
 * the groups that a given change can affect, then publish again. Each evaluator gathers candidate
 * assets (worn items, stocked products, placed furniture, wallpaper and floor tile quantities,
 * mannequin outfits, or the equipped pose and expression), counts those that pass every condition,
 * and compares that count with the requirement's Quantity. Results are stored on shared
 * ContestRequirement objects, which CanSubmit reads, and a boutique contest's id is saved in
 * preferences so ResumeActiveBoutiqueContest can restore it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.IO;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
  public class ContestRequirementService : MvxNotifyPropertyChanged
  {
    /// <summary>
    /// Preferences key under which SetActiveContest stores a boutique contest's id and
    /// ResumeActiveBoutiqueContest reads it back; ResumeActiveBoutiqueContest writes 0 to it when
    /// the saved contest can no longer be resumed.
    /// </summary>
    public const string ACTIVE_BOUTIQUE_CONTEST_ID = "contest_requirement_active_boutique_contest_id";

    /// <summary>
    /// Requirements of the active contest grouped by their RequirementType string. It holds the
    /// same ContestRequirement objects as CurrentContestRequirements, so a result written through
    /// one collection is seen through the other.
    /// </summary>
    private Dictionary<string, List<ContestRequirement>> _activeContestRequirements;
    private UserDataService _userDataService;
    private GameController _gameController;
    /// <summary>
    /// Not set by the constructor; the MvxMessenger property fills it on first use.
    /// </summary>
    private IMvxMessenger _mvxMessenger;
    /// <summary>
    /// Zero means no active contest; HasActiveContest tests for it and RemoveActiveContest restores
    /// it.
    /// </summary>
    private int _activeContestId;
    private Contest _activeContest;
    #region construction
    /// <summary>
    /// Only stores the two services; requirements are loaded later by SetActiveContest.
    /// </summary>
    public ContestRequirementService(UserDataService userDataService, GameController gameController)
    {
      _userDataService = userDataService;
      _gameController = gameController;
    }

    public int ActiveContestID
    {
      get { return _activeContestId; }
    }

    /// <summary>
    /// Flat list of the active contest's requirements in the order they were loaded. It is null
    /// until the first _initContestRequirement, and CanSubmit treats null as nothing to meet.
    /// </summary>
    public List<ContestRequirement> CurrentContestRequirements { get; protected set; }

    #endregion

    /// <summary>
    /// Never returns null: an unknown type gets a new empty list, which is stored in the dictionary
    /// so later calls return that same list. Callers such as the On...Changed handlers write
    /// IsMetRequirement on the returned objects directly. Once _initContestRequirement clears the
    /// dictionary, lists handed out before then are no longer part of it.
    /// </summary>
    public List<ContestRequirement> GetActiveContestRequirements(string type)
    {
      if (_activeContestRequirements == null)
      {
        _activeContestRequirements = new Dictionary<string, List<ContestRequirement>>();
      }
      if (!_activeContestRequirements.ContainsKey(type))
      {
        _activeContestRequirements.Add(type, new List<ContestRequirement>());
      }
      return _activeContestRequirements[type];
    }

    #region evaluation methods
    /// <summary>
    /// Checks the requirement against the character looked up with id 1. If any condition is
    /// labelled SpecificPose, only the equipped pose is judged. Otherwise, if any is labelled
    /// SpecificExpression, only the equipped expression is judged. Otherwise the worn items are
    /// matched. For example, conditions labelled SpecificExpression and Brand are judged on the
    /// expression alone, and _checkExpression compares the Brand condition against the expression's
    /// unlock id as well.
    /// </summary>
    public bool EvaluateFashionDressStaffRequirement(ContestRequirement requirement)
    {
      // The worn-item list is fetched here, but the Select lookups are deferred: they run only if
      // the final IsAssetMeetRequirement branch enumerates assetList.
      IEnumerable<IAssetTag> assetList = _userDataService.GetUserCharacterWornItemList(_userDataService.GetUserCharacterByCharacterId(1)).Select(x => _userDataService.GetItem(x.ItemId));
      Pose pose = _userDataService.GetUserCharacterEquippedPose(_userDataService.GetUserCharacterByCharacterId(1));
      Expression expression = _userDataService.GetUserCharacterEquippedExpression(_userDataService.GetUserCharacterByCharacterId(1));

      bool hasPose = false;
      bool hasExpression = false;
      // Scans every condition without stopping early; the if-chain below then gives the pose
      // precedence over the expression.
      for (int i = 0; i < requirement.Conditions.Count; i++)
      {
        if (requirement.Conditions.ElementAt(i).Label == "SpecificPose")
        {
          hasPose = true;
        }

        if (requirement.Conditions.ElementAt(i).Label == "SpecificExpression")
        {
          hasExpression = true;
        }
      }
      if (hasPose)
      {
        return IsPoseMeetRequirement(requirement, pose);

      }

      if (hasExpression)
      {
        return IsExpressionMeetRequirement(requirement, expression);
      }

      return IsAssetMeetRequirement(requirement, assetList);



     
    }

    /// <summary>
    /// Candidates are furniture pieces with an on-sale product and a positive on-sale quantity.
    /// Each piece contributes one tag, whatever its OnSaleQuantity. With NeedUnique, pieces whose
    /// products map to tags sharing a SpecificId count only once in total.
    /// </summary>
    public bool EvaluateBoutiqueStockItemRequirement(ContestRequirement requirement)
    {
      IEnumerable<IAssetTag> assetList = _gameController.FurnitureService.FurnitureViewList.Where(x => x.FurnitureNew.OnSaleProductId > 0 && x.FurnitureNew.OnSaleQuantity > 0).Select(x =>
                                                                                                                      {
                                                                                                                        IAssetTag tag;
                                                                                                                        // A product whose ItemId is 0 or below is looked up
                                                                                                                        // as props through its PropsId instead of as an
                                                                                                                        // item.
                                                                                                                        if (_userDataService.GetProduct(x.FurnitureNew.OnSaleProductId).ItemId > 0)
                                                                                                                        {
                                                                                                                          tag = _userDataService.GetItem(_userDataService.GetProduct(x.FurnitureNew.OnSaleProductId).ItemId);
                                                                                                                        }
                                                                                                                        else
                                                                                                                        {
                                                                                                                          tag = _userDataService.GetProps(_userDataService.GetProduct(x.FurnitureNew.OnSaleProductId).PropsId);
                                                                                                                        }
                                                                                                                        return tag;

                                                                                                                      } );
      return IsAssetMeetRequirement(requirement, assetList);
    }

    /// <summary>
    /// Counts the characters whose character record has BoutiqueId equal to the current boutique,
    /// or 0, and whose worn items alone satisfy the requirement's Quantity rule. The requirement
    /// passes when that count reaches DressupQuantity. Example: Quantity 2 and DressupQuantity 3,
    /// with characters wearing 2, 1 and 4 matching items, gives a count of 2 and returns false.
    /// Each IsAssetMeetRequirement call overwrites FullfillCount, so it ends with the last
    /// character's value, while DressupFullfillCount holds the character count.
    /// </summary>
    public bool EvaluateBoutiqueDressStaff(ContestRequirement requirement)
    {
      List<IAssetTag> assets = new List<IAssetTag>();
      IEnumerable<UserCharacter> userCharacters = _userDataService.UserCharacterList.Where(x => _userDataService.GetCharacter(x.CharacterId).BoutiqueId == _gameController.CurrentBoutiqueId || _userDataService.GetCharacter(x.CharacterId).BoutiqueId == 0);
      int count = 0;
      foreach (UserCharacter uc in userCharacters)
      {
        if (IsAssetMeetRequirement(requirement, _userDataService.GetUserCharacterWornItemList(uc).Select(
                                                                                                        x =>
                                                                                                        _userDataService.GetItem(x.ItemId))))
        {
          count++;
        }
      }
      requirement.DressupFullfillCount = count;
      return count >= requirement.DressupQuantity;

    }

    /// <summary>
    /// Wallpaper quantities arrive as a tag-to-count dictionary. IsMeetRequirement does not write
    /// FullfillCount, unlike the list-based evaluators.
    /// </summary>
    public bool EvaluateWallpaper(ContestRequirement requirement)
    {
      Dictionary<IAssetTag, int> assetTagQuantityDict = _gameController.WallpaperService.GetWallpaperDict();
      return IsMeetRequirement(requirement, assetTagQuantityDict);
    }

    /// <summary>
    /// Matching wallpapers and floor tiles are counted separately and summed before the Quantity
    /// check, so 1 matching wallpaper plus 1 matching floor tile meets Quantity 2.
    /// </summary>
    public bool EvaluateWallpaperAndFloorTile(ContestRequirement requirement)
    {
      Dictionary<IAssetTag, int> wallpaperQuantityDict = _gameController.WallpaperService.GetWallpaperDict();
      Dictionary<IAssetTag, int> floorTileQuantityDict = _gameController.FloorTileService.GetFloorTileDict();
      return IsMeetRequirementMultiSource(requirement, wallpaperQuantityDict, floorTileQuantityDict);
    }
    /// <summary>
    /// Applies the same dictionary-based rule as EvaluateWallpaper, to floor tiles.
    /// </summary>
    public bool EvaluateFloorTile(ContestRequirement requirement)
    {
      Dictionary<IAssetTag, int> assetTagQuantityDict = _gameController.FloorTileService.GetFloorTileDict();
      return IsMeetRequirement(requirement, assetTagQuantityDict);
    }

    /// <summary>
    /// Boutique filter for a furniture piece. It passes when a non-zero BoutiqueId or BoutiqueIdOr
    /// equals the piece's boutique, or when both are zero. Example: BoutiqueId 2 and BoutiqueIdOr 0
    /// reject a piece in boutique 3; BoutiqueId 0 and BoutiqueIdOr 0 accept any piece.
    /// </summary>
    private bool _checkFurnitureBoutique(ContestRequirement requirement, int userBoutiqueId)
    {
      if (requirement.BoutiqueId > 0 &&userBoutiqueId == requirement.BoutiqueId)
      {
        return true;
      }
        
      if (requirement.BoutiqueIdOr > 0 && userBoutiqueId == requirement.BoutiqueIdOr)
      {
        return true;
      }

      if (requirement.BoutiqueId == 0 && requirement.BoutiqueIdOr == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Candidates are owned pieces that pass the boutique filter and are also placed in the current
    /// boutique; their FurnitureNew objects serve as the asset tags. Because both tests apply, a
    /// requirement whose BoutiqueId and BoutiqueIdOr both name other boutiques finds no pieces.
    /// </summary>
    public bool EvaluateFurniture(ContestRequirement requirement)
    {
      IEnumerable<IAssetTag> assetList = _gameController.FurnitureService.FurnitureViewList.Where(x => x.FurnitureNew.IsOwnedFurniture && _checkFurnitureBoutique(requirement, x.UserFurniture.UserBoutiqueId) && x.UserFurniture.UserBoutiqueId == _gameController.CurrentBoutiqueId).Select(x => x.FurnitureNew);
      return IsAssetMeetRequirement(requirement, assetList);

    }

    

    /// <summary>
    /// Mannequins are the user furniture pieces in the current boutique whose FurnitureType is
    /// exactly "mannequin". MannequinId 0 accepts every mannequin; otherwise only pieces with that
    /// FurnitureId count. As in EvaluateBoutiqueDressStaff, it counts mannequins whose worn items
    /// satisfy the Quantity rule and compares that count with DressupQuantity.
    /// </summary>
    public bool EvaluateBoutiqueMannequinWornItems(ContestRequirement requirement)
    {
      IEnumerable<UserFurniture> mannequinList = _gameController.UserDataService.UserFurnitureList.Where(x => x.UserBoutiqueId == _gameController.CurrentBoutiqueId  && x.Furniture.FurnitureType == "mannequin" && (requirement.MannequinId == 0 || requirement.MannequinId == x.Furniture.FurnitureId));
      int count = 0;
      foreach (UserFurniture uf in mannequinList)
      {

        if (IsAssetMeetRequirement(requirement, _userDataService.GetUserMannequinWornItemList(uf.UserFurnitureId).Select(
                                                                                                        x =>
                                                                                                        _userDataService.GetItem(x.ItemId))))
        {
          count++;
        }
      }
      requirement.DressupFullfillCount = count;
      return count >= requirement.DressupQuantity;
    }

    /// <summary>
    /// Counts stocked furniture whose on-sale product's item passes _isAllConditionMet. It looks up
    /// the item through ItemId only, with no props lookup and no NeedUnique deduplication. It then
    /// applies the usual Quantity rule and does not write FullfillCount.
    /// </summary>
    public bool AltCheckBoutiqueStockRequirement(ContestRequirement req)
    {
      int fullfillCount = _gameController.FurnitureService.FurnitureViewList.Count(x => x.FurnitureNew.OnSaleProductId > 0 && x.FurnitureNew.OnSaleQuantity > 0 && _isAllConditionMet(req, _userDataService.GetItem(_userDataService.GetProduct( x.FurnitureNew.OnSaleProductId).ItemId)));
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == - 1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    
    }
    #endregion
    /// <summary>
    /// Quantity rule shared by every Is...MeetRequirement method: a positive Quantity needs at
    /// least that many matches, Quantity -1 needs none at all, and 0 or any other negative value
    /// always fails. Example: Quantity 2 with 3 matches passes; Quantity -1 with 1 match fails.
    /// </summary>
    public bool IsMeetRequirement(ContestRequirement req, Dictionary<IAssetTag, int> assetQuantityDict)
    {
      int fullfillCount = 0;
      
      fullfillCount = _checkAssetTagFullfillCount(req, assetQuantityDict);
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == -1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Counts each dictionary independently with the same conditions and stores the sum in
    /// FullfillCount before applying the Quantity rule.
    /// </summary>
    public bool IsMeetRequirementMultiSource(ContestRequirement req, Dictionary<IAssetTag, int> assetQuantityDict1, Dictionary<IAssetTag, int> assetQuantityDict2)
    {
      int fullfillCount = 0;
      fullfillCount += _checkAssetTagFullfillCount(req, assetQuantityDict1);
      fullfillCount += _checkAssetTagFullfillCount(req, assetQuantityDict2);

      req.FullfillCount = fullfillCount;
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == -1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// With NeedUnique, assets are first deduplicated by SpecificId, keeping the first one seen;
    /// otherwise every element counts. Example: matching assets with SpecificIds 7, 7 and 9 give 2
    /// with NeedUnique and 3 without. FullfillCount is written before the Quantity rule, so callers
    /// can read it even when the check fails. Enumerating assetList here also runs any deferred
    /// lookups in the caller's query.
    /// </summary>
    public bool IsAssetMeetRequirement(ContestRequirement req, IEnumerable<IAssetTag> assetList)
    {
      int fullfillCount = 0;
      Dictionary<int,IAssetTag> specificDict = new Dictionary<int, IAssetTag>();
      if (req.NeedUnique)
      {
        foreach (IAssetTag asset in assetList)
        {
          if (!specificDict.ContainsKey(asset.SpecificId))
          {
            specificDict.Add(asset.SpecificId, asset);
          }
        }
        fullfillCount = specificDict.Count(x => _isAllConditionMet(req, x.Value));
      }
      else
      {
        fullfillCount = assetList.Count(x => _isAllConditionMet(req, x));
      }
      req.FullfillCount = fullfillCount;
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == -1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// A pose yields at most one match, so only Quantity 1 or -1 can pass. Quantity -1 passes when
    /// no pose is equipped or the pose fails the conditions.
    /// </summary>
    public bool IsPoseMeetRequirement(ContestRequirement req, Pose pose)
    {
      int fullfillCount = 0;

      if (pose != null && _isPoseAllConditionMet(req, pose))
      {
        fullfillCount = 1;
      }
      req.FullfillCount = fullfillCount;
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == -1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same logic as IsPoseMeetRequirement, applied to the equipped expression.
    /// </summary>
    public bool IsExpressionMeetRequirement(ContestRequirement req, Expression expression)
    {
      int fullfillCount = 0;

      if (expression != null && _isExpressionAllConditionMet(req, expression))
      {
        fullfillCount = 1;
      }
      req.FullfillCount = fullfillCount;
      if (req.Quantity > 0 && fullfillCount >= req.Quantity)
      {
        return true;
      }
      if (req.Quantity == -1 && fullfillCount == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Meta category filter. With only MetaCategoryId set, the asset must match it; with only
    /// MetaCategoryIdOr set, it must match that; with both set, it may match either; with both
    /// zero, the filter is skipped. Example: MetaCategoryId 3, MetaCategoryIdOr 5 and an asset in
    /// category 5 skip the first two tests because the other field is non-zero, then pass the third
    /// because the asset equals the Or value.
    /// </summary>
    private bool _isAllConditionMet(ContestRequirement req, IAssetTag asset)
    {
      bool allConditionMet = true;
      if (req.MetaCategoryId > 0 && asset.MetaCategoryId != req.MetaCategoryId && req.MetaCategoryIdOr == 0)
      {
        return false;
      }
      if (req.MetaCategoryIdOr > 0 && asset.MetaCategoryId != req.MetaCategoryIdOr && req.MetaCategoryId == 0)
      {
        return false;
      }
      if ((req.MetaCategoryId > 0 && asset.MetaCategoryId != req.MetaCategoryId) && (req.MetaCategoryIdOr > 0 && asset.MetaCategoryId != req.MetaCategoryIdOr))
      {
        return false;
      }

      // When reuse is disallowed, an asset already used passes only if its last submission was to
      // this requirement's contest, so an item already submitted to this same contest still
      // counts.
      if (!req.AllowReuse)
      {
        if (asset.IsUsedItem)
        {
          if (asset.LastSubmitedContestId != req.ContestId)
          {
            return false;
          }
        }
      }
      // Conditions are combined with AND, and each one is evaluated even after a failure. An empty
      // Conditions list leaves the result true.
      foreach (ContestRequirementContent cc in req.Conditions)
      {
        if (!_checkAssetTag(asset, cc))
        {
          allConditionMet = false;
        }
      }
      return allConditionMet;
    }

    /// <summary>
    /// Needs the user's unlock record for the pose; without one the pose never matches. Reuse is
    /// judged from the pose's IsUsedPose flag together with the unlock record's
    /// LastSubmitedContestId. Each condition goes to _checkPose, which compares only the unlock id,
    /// whatever the condition's label.
    /// </summary>
    private bool _isPoseAllConditionMet(ContestRequirement req, Pose pose)
    {
      UserUnlockItem uui = _userDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Pose), pose.UnlockId);
      if (uui == null)
      {
        return false;
      }

      bool allConditionMet = true;
     
      if (!req.AllowReuse)
      {
        if (pose.IsUsedPose)
        {
          if (uui.LastSubmitedContestId != req.ContestId)
          {
            return false;
          }
        }
      }
      foreach (ContestRequirementContent cc in req.Conditions)
      {
        if (!_checkPose(pose, cc))
        {
          allConditionMet = false;
        }
      }
      return allConditionMet;
    }

    /// <summary>
    /// Same steps as _isPoseAllConditionMet, using the expression unlock type and _checkExpression.
    /// </summary>
    private bool _isExpressionAllConditionMet(ContestRequirement req, Expression expression)
    {
      UserUnlockItem uui = _userDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Expression), expression.UnlockId);
      if (uui == null)
      {
        return false;
      }

      bool allConditionMet = true;

      if (!req.AllowReuse)
      {
        if (expression.IsUsedExpression)
        {
          if (uui.LastSubmitedContestId != req.ContestId)
          {
            return false;
          }
        }
      }
      foreach (ContestRequirementContent cc in req.Conditions)
      {
        if (!_checkExpression(expression, cc))
        {
          allConditionMet = false;
        }
      }
      return allConditionMet;
    }

    /// <summary>
    /// Counts the dictionary keys that pass every condition. Unlike _isAllConditionMet, it applies
    /// neither the meta category filter nor the reuse check. With NeedUnique, each matching key
    /// with a positive quantity adds 1; otherwise the quantities are summed. Example: matching keys
    /// with quantities 3 and 0 give 1 with NeedUnique and 3 without.
    /// </summary>
    private int _checkAssetTagFullfillCount(ContestRequirement req, Dictionary<IAssetTag, int> quantityDict)
    {
      int fullfillCount = 0;

      foreach (IAssetTag a in quantityDict.Keys)
      {
        bool alltrue = true;
        foreach (ContestRequirementContent cc in req.Conditions)
        {
          if (!_checkAssetTag(a, cc))
          {
            alltrue = false;
          }
        }
        if (alltrue)
        {
          if (req.NeedUnique)
          {
            if (quantityDict[a] > 0)
            {
              fullfillCount ++;
            }
          }
          else
          {
            fullfillCount += quantityDict[a];
          }
        }
      }
      return fullfillCount;
    }

    /// <summary>
    /// Evaluates one condition by its Label, compared case-sensitively; a null asset or an unlisted
    /// label fails. Most labels pass when the asset's field equals IntValue or IntValueOr, and each
    /// value is considered only when above zero, so a condition with both values 0 fails.
    /// </summary>
    private bool _checkAssetTag(IAssetTag asset, ContestRequirementContent condition)
    {

      bool passed = false;
      if (asset == null)
      {
        return passed;
      }

      switch (condition.Label)
      {
        case "Brand":
          if (condition.IntValue > 0 && condition.IntValue == asset.BrandId)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.BrandId)
          {
            passed = true;
          }
          break;

        case "Collection":
          if (condition.IntValue > 0 && condition.IntValue == asset.CollectionId)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.CollectionId)
          {
            passed = true;
          }
          break;

        case "Deal":
          if (condition.IntValue > 0 && condition.IntValue == asset.DealId)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.DealId)
          {
            passed = true;
          }
          break;

        case "SpecificItem":
          if (condition.IntValue > 0 && condition.IntValue == asset.SpecificId)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.SpecificId)
          {
            passed = true;
          }
          break;

        // Besides the id match, Furniture requires MetaCategoryId 3, FloorTile requires TypeId 9
        // and Wallpaper requires TypeId 10, so a matching id on an asset of another category or
        // type fails.
        case "Furniture":
          if (condition.IntValue > 0 && condition.IntValue == asset.SpecificId && asset.MetaCategoryId == 3)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.SpecificId && asset.MetaCategoryId == 3)
          {
            passed = true;
          }
          break;

        case "FloorTile":
          if (condition.IntValue > 0 && condition.IntValue == asset.SpecificId && asset.TypeId == 9)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.SpecificId && asset.TypeId == 9)
          {
            passed = true;
          }
          break;

        case "Wallpaper":
          if (condition.IntValue > 0 && condition.IntValue == asset.SpecificId && asset.TypeId == 10)
          {
            passed = true;
          }
          else if (condition.IntValueOr > 0 && condition.IntValueOr == asset.SpecificId && asset.TypeId == 10)
          {
            passed = true;
          }
          break;

        // Type also matches the asset's parent type when it has one. Example: IntValue 4 passes an
        // asset with TypeId 12 and ParentTypeId 4. The break inside the if leaves the switch once
        // IntValue matches, skipping the IntValueOr test.
        case "Type":
          if (condition.IntValue > 0)
          {
            if (condition.IntValue == asset.TypeId || (asset.ParentTypeId > 0 && condition.IntValue == asset.ParentTypeId))
            {
              passed = true;
              break;
            }
          }

          if (condition.IntValueOr > 0)
          {
            if (condition.IntValueOr == asset.TypeId || (asset.ParentTypeId > 0 && condition.IntValueOr == asset.ParentTypeId))
            {
              passed = true;
            }
          }
          break;

        // Color passes when either value equals any of the asset's three color tags.
        case "Color":
          if (condition.IntValue > 0)
          {
            if (condition.IntValue == asset.ColorTagId1 || condition.IntValue == asset.ColorTagId2 || condition.IntValue == asset.ColorTagId3)
            {
              passed = true;
              break;
            }
          }

          if (condition.IntValueOr > 0)
          {
            if (condition.IntValueOr == asset.ColorTagId1 || condition.IntValueOr == asset.ColorTagId2 || condition.IntValueOr == asset.ColorTagId3)
            {
              passed = true;
            }
          }
          break;
        // The label here is lower-case "feature", so a condition labelled "Feature" reaches no
        // case and fails. Any of the six feature tags can match.
        case "feature":
          if (condition.IntValue > 0)
          {
            if (condition.IntValue == asset.FeatureTagId1 || condition.IntValue == asset.FeatureTagId2 || condition.IntValue == asset.FeatureTagId3 || condition.IntValue == asset.FeatureTagId4 || condition.IntValue == asset.FeatureTagId5 || condition.IntValue == asset.FeatureTagId6)
            {
              passed = true;
              break;
            }
          }

          if (condition.IntValueOr > 0)
          {
            if (condition.IntValueOr == asset.FeatureTagId1 || condition.IntValueOr == asset.FeatureTagId2 || condition.IntValueOr == asset.FeatureTagId3 || condition.IntValueOr == asset.FeatureTagId4 || condition.IntValueOr == asset.FeatureTagId5 || condition.IntValueOr == asset.FeatureTagId6)
            {
              passed = true;
            }
          }
          break;

        // AwardItem ignores IntValue and IntValueOr; it passes exactly when the asset is flagged
        // as an award item.
        case "AwardItem":
          return asset.IsAwardItem;
      }

      return passed;
    }

    /// <summary>
    /// Matches by UnlockId alone, with the same IntValue/IntValueOr rule as _checkAssetTag; the
    /// condition's label is not read.
    /// </summary>
    private bool _checkPose(Pose pose, ContestRequirementContent condition)
    {
      bool passed = false;
      if (pose == null)
      {
        return passed;
      }

      if (condition.IntValue > 0 && condition.IntValue == pose.UnlockId)
      {
        passed = true;
      }
      else if (condition.IntValueOr > 0 && condition.IntValueOr == pose.UnlockId)
      {
        passed = true;
      }

      return passed;
    }

    /// <summary>
    /// Same matching as _checkPose, applied to an expression's UnlockId.
    /// </summary>
    private bool _checkExpression(Expression expression, ContestRequirementContent condition)
    {
      bool passed = false;
      if (expression == null)
      {
        return passed;
      }

      if (condition.IntValue > 0 && condition.IntValue == expression.UnlockId)
      {
        passed = true;
      }
      else if (condition.IntValueOr > 0 && condition.IntValueOr == expression.UnlockId)
      {
        passed = true;
      }

      return passed;
    }

    /// <summary>
    /// Resolved from the Mvx container on first access and cached, so an IMvxMessenger must be
    /// registered before any method that publishes runs.
    /// </summary>
    protected IMvxMessenger MvxMessenger
    {
      get
      {
        if (_mvxMessenger == null)
        {
          _mvxMessenger = Mvx.Resolve<IMvxMessenger>();
        }
        return _mvxMessenger;
      }
    }

    public bool HasActiveContest
    {
      get
      {
        return _activeContestId != 0;
      }
    }

    /// <summary>
    /// Reset to false by _initContestRequirement.
    /// </summary>
    public bool IsContestDummyTest { get; protected set; }

    /// <summary>
    /// Re-evaluates every loaded requirement and stores each outcome in IsMetRequirement;
    /// _initContestRequirement must first have created the dictionary. The switch key is the
    /// dictionary key, which _initContestRequirement takes from each requirement's RequirementType.
    /// Types not listed keep their stored result.
    /// </summary>
    protected void _checkAllRequirements()
    {
      foreach (string reqType in _activeContestRequirements.Keys)
      {
        foreach (ContestRequirement cr in _activeContestRequirements[reqType])
        {
          // While the dressup tab is open, only FashionDressStaff requirements are refreshed; the
          // others keep their previous IsMetRequirement.
          if (GameController.Instance.IsDressupTabOpen && cr.RequirementType != "FashionDressStaff")
          {
            continue;
          }
          switch (reqType)
          {
          
            case "FashionDressStaff":
              cr.IsMetRequirement = EvaluateFashionDressStaffRequirement(cr);
              break;

            case "BoutiqueDressStaff":
              cr.IsMetRequirement = EvaluateBoutiqueDressStaff(cr);
              break;
            case "BoutiqueStockItem":
              cr.IsMetRequirement = EvaluateBoutiqueStockItemRequirement(cr);
              break;
            case "BoutiqueMannequin":
              cr.IsMetRequirement = EvaluateBoutiqueMannequinWornItems(cr);
              break;
            // BoutiqueFurniture is routed by MetaCategoryId: 4 checks wallpapers and floor tiles
            // together, 3 and 5 check placed furniture, and any other value, including 0, accepts
            // either route. Because || short-circuits, furniture is evaluated only when the
            // wallpaper and floor tile check fails.
            case "BoutiqueFurniture":
              switch (cr.MetaCategoryId)
              {
                case 4:
                  cr.IsMetRequirement = EvaluateWallpaperAndFloorTile(cr);
                  break;

                case 3:
                  cr.IsMetRequirement = EvaluateFurniture(cr);
                  break;

                case 5:
                  cr.IsMetRequirement = EvaluateFurniture(cr);
                  break;

                default:
                  // check all three furniture types

                  cr.IsMetRequirement = EvaluateWallpaperAndFloorTile(cr) || EvaluateFurniture(cr);
                  // Logged whenever the default route is taken, whether or not the requirement is
                  // met.
                  Debug.LogError("Boutique Furniture Requirement but not Meta Category FOund");
                  break;

              }

              break;

          }
          
          
        }
      }
    }

    /// <summary>
    /// Resets the dummy flag, empties the requirement dictionary in place and replaces
    /// CurrentContestRequirements. Then, if the contest exists, it loads its requirement rows and
    /// each row's condition rows. Every requirement goes into both its RequirementType list and
    /// CurrentContestRequirements, so later results are visible to CanSubmit. A missing contest
    /// only logs an error, leaving both collections empty and _activeContestId as it was.
    /// </summary>
    protected void _initContestRequirement(int contestId)
    {
      IsContestDummyTest = false;
      if (_activeContestRequirements == null)
      {
        _activeContestRequirements = new Dictionary<string, List<ContestRequirement>>();
      }
      else
      {
        _activeContestRequirements.Clear();
      }

      CurrentContestRequirements = new List<ContestRequirement>();
      var contest = _userDataService.GetContest(contestId);
      if (contest != null)
      {
        _activeContestId = contestId;
        _activeContest = _userDataService.GetContest(_activeContestId);
        var requirements = _userDataService.Connection.Table<ContestRequirement>().Where(x => x.ContestId == contestId).ToList();
        foreach (ContestRequirement req in requirements)
        {
          List<ContestRequirementContent> contentReq = _userDataService.Connection.Table<ContestRequirementContent>().Where(x => x.ContestRequirementId == req.ContestRequirementId).ToList();
          // Conditions is rebuilt from the query result; every evaluator iterates it, and an empty
          // list means no condition can fail.
          req.Conditions = new List<ContestRequirementContent>();
          foreach (ContestRequirementContent content in contentReq)
          {
            req.Conditions.Add(content);
          }

          if (!_activeContestRequirements.ContainsKey(req.RequirementType))
          {
            _activeContestRequirements[req.RequirementType] = new List<ContestRequirement>();
          }
          _activeContestRequirements[req.RequirementType].Add(req);
          CurrentContestRequirements.Add(req);

        }
      }
      else
      {
        Debug.LogError("Error setting active contest req, contest not found");
      }
    }

    /// <summary>
    /// Loads a contest's requirements and their conditions the same way, without touching the
    /// active contest state or evaluating anything. An unknown contest gives an empty list.
    /// </summary>
    public List<ContestRequirement> findRequirementsByContestId(int contestId)
    {
      List<ContestRequirement> ret = new List<ContestRequirement>();
      var contest = _userDataService.GetContest(contestId);
      if (contest != null)
      {
        var requirements = _userDataService.Connection.Table<ContestRequirement>().Where(x => x.ContestId == contestId).ToList();
        foreach (ContestRequirement req in requirements)
        {
          List<ContestRequirementContent> contentReq = _userDataService.Connection.Table<ContestRequirementContent>().Where(x => x.ContestRequirementId == req.ContestRequirementId).ToList();
          req.Conditions = new List<ContestRequirementContent>();
          foreach (ContestRequirementContent content in contentReq)
          {
            req.Conditions.Add(content);
          }
          ret.Add(req);
        }
      }
      return ret;
    }

    #region public methods
    /// <summary>
    /// Does nothing, not even publish, when the contest is not found. Otherwise the order matters:
    /// the id is set, requirements are loaded, all are evaluated, and only then is the message
    /// published, so subscribers see fresh results. Only boutique contests are saved to preferences
    /// for ResumeActiveBoutiqueContest.
    /// </summary>
    public void SetActiveContest(int contestId)
    {

      Contest c = _userDataService.GetContest(contestId);
      if (c != null)
      {
        if (c.IsBoutiqueContest)
        {
          Preferences.Instance.SetInt(ACTIVE_BOUTIQUE_CONTEST_ID, contestId);
          Preferences.Instance.Save();
        }
        _activeContestId = contestId;
        _initContestRequirement(_activeContestId);
        _checkAllRequirements();
        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.SetActiveContest, ContestId = contestId});
      }
    }

    /// <summary>
    /// Setting the id to 0 turns every On...Changed handler into a no-op, and clearing
    /// CurrentContestRequirements makes CanSubmit return true. The grouped dictionary and the saved
    /// preference are left as they are, so GetActiveContestRequirements still returns the old
    /// requirements.
    /// </summary>
    public void RemoveActiveContest()
    {
      _activeContestId = 0;
      _activeContest = null;
      if (CurrentContestRequirements != null)
      {
        CurrentContestRequirements.Clear();
      }
      MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.RemoveActiveContest });
    }

    /// <summary>
    /// Refreshes BoutiqueFurniture requirements that can depend on walls: MetaCategoryId 0 or 4, or
    /// MetaCategoryIdOr 4. Wallpapers and floor tiles are tried first; furniture is tried only if
    /// they fail and MetaCategoryId is not 4. Example: MetaCategoryId 0 with no matching wall or
    /// floor falls back to EvaluateFurniture.
    /// </summary>
    public void OnWallChanged()
    {
      if (HasActiveContest)
      {
        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueFurniture");
        for (int i = 0; i < reqList.Count; i ++)
        {
          if (reqList[i].MetaCategoryId == 0 || reqList[i].MetaCategoryId == 4 || reqList[i].MetaCategoryIdOr == 4)
          {
            bool temp = GameController.Instance.ContestRequirementService.EvaluateWallpaperAndFloorTile(reqList[i]) || (reqList[i].MetaCategoryId != 4 && GameController.Instance.ContestRequirementService.EvaluateFurniture(reqList[i]));
            reqList[i].IsMetRequirement = temp;
          }
        }
        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnWallChanged });
      }
    }

    /// <summary>
    /// Uses the same selection and evaluation as OnWallChanged, but publishes OnFloorChanged.
    /// </summary>
    public void OnFloorChanged()
    {
      if (HasActiveContest)
      {
        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueFurniture");
        for (int i = 0; i < reqList.Count; i ++)
        {
          if (reqList[i].MetaCategoryId == 0 || reqList[i].MetaCategoryId == 4 || reqList[i].MetaCategoryIdOr == 4)
          {
            bool temp = GameController.Instance.ContestRequirementService.EvaluateWallpaperAndFloorTile(reqList[i]) || (reqList[i].MetaCategoryId != 4 && GameController.Instance.ContestRequirementService.EvaluateFurniture(reqList[i]));
            reqList[i].IsMetRequirement = temp;
             
          }
        }

        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnFloorChanged });
      }
    }

    /// <summary>
    /// Re-evaluates every BoutiqueStockItem requirement, then publishes OnStockChanged once.
    /// </summary>
    public void OnStockChanged()
    {
      if (HasActiveContest)
      {


        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueStockItem");
        for (int i = 0; i < reqList.Count; i ++)
        {
          bool  temp = GameController.Instance.ContestRequirementService.EvaluateBoutiqueStockItemRequirement(reqList[i]);
          reqList[i].IsMetRequirement = temp;

        }

        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnStockChanged });
      }
     
    }

    /// <summary>
    /// Refreshes both staff requirement groups before publishing a single OnStaffChanged message.
    /// </summary>
    public void OnStaffDressupChanged()
    {
      if (HasActiveContest)
      {
        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("FashionDressStaff");
        for (int i = 0; i < reqList.Count; i ++)
        {
          bool temp = GameController.Instance.ContestRequirementService.EvaluateFashionDressStaffRequirement(reqList[i]);
          reqList[i].IsMetRequirement = temp;
        }

         reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueDressStaff");
        for (int i = 0; i < reqList.Count; i ++)
        {
          bool temp = GameController.Instance.ContestRequirementService.EvaluateBoutiqueDressStaff(reqList[i]);
          reqList[i].IsMetRequirement = temp;
          
        }

        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnStaffChanged });
      }

    }

    /// <summary>
    /// Re-evaluates each BoutiqueMannequin requirement, then publishes OnMannequinChanged once.
    /// </summary>
    public void OnMannequinDressupChanged()
    {
      if (HasActiveContest)
      {
        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueMannequin");
        for (int i = 0; i < reqList.Count; i++)
        {
          bool temp = GameController.Instance.ContestRequirementService.EvaluateBoutiqueMannequinWornItems(reqList[i]);
          reqList[i].IsMetRequirement = temp;
        }

        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnMannequinChanged });
      }
    }

    /// <summary>
    /// MetaCategoryId 3 or 5 re-runs only the furniture check. With both meta category fields zero,
    /// the non-short-circuit | runs all three checks and passes if any of them passes. Other cases,
    /// such as MetaCategoryId 4 or a non-zero MetaCategoryIdOr on its own, keep their stored
    /// result.
    /// </summary>
    public void OnFurnitureChanged()
    {
      if (HasActiveContest)
      {
        var reqList = GameController.Instance.ContestRequirementService.GetActiveContestRequirements("BoutiqueFurniture");
        for (int i = 0; i < reqList.Count; i ++)
        {
          if (reqList[i].MetaCategoryId == 3 || reqList[i].MetaCategoryId == 5)
          {
            bool temp = GameController.Instance.ContestRequirementService.EvaluateFurniture(reqList[i]);
            reqList[i].IsMetRequirement = temp;
            
          }
          else if (reqList[i].MetaCategoryId  == 0 && reqList[i].MetaCategoryIdOr == 0)
          {
            bool temp = GameController.Instance.ContestRequirementService.EvaluateFurniture(reqList[i]) | GameController.Instance.ContestRequirementService.EvaluateFloorTile(reqList[i]) | GameController.Instance.ContestRequirementService.EvaluateWallpaper(reqList[i]);

            reqList[i].IsMetRequirement = temp;

          }
        }
        MvxMessenger.Publish(new ContestRequirementUpdateMessage(this) { UpdateType = ContestRequirementUpdateMessage.UpdateTypeEnum.OnFurnitureChanged });
      }
    }

    public bool IsMeetContestRequirement { get; set; }


    /// <summary>
    /// Submission is allowed when there is no requirement list, the list is empty, or every
    /// requirement's stored IsMetRequirement is true. It reads stored results and does not
    /// re-evaluate.
    /// </summary>
    internal bool CanSubmit()
    {
      if (CurrentContestRequirements == null)
      {
        return true;
      }
      if (CurrentContestRequirements.Count == 0)
      {
        return true;
      }
      return CurrentContestRequirements.Count(x => !x.IsMetRequirement) == 0;
    }
     
    /// <summary>
    /// False when no contest is active.
    /// </summary>
    public bool IsFashionContest
    {
      get
      {
        return _activeContest != null && _activeContest.IsFashionContest;
      }
    }

    /// <summary>
    /// False when no contest is active.
    /// </summary>
    public bool IsBoutiqueContest
    {
      get
      {
        return _activeContest != null && _activeContest.IsBoutiqueContest;
      }
    }

    #endregion

    /// <summary>
    /// Restores a saved boutique contest only when it appears in ContestService.GetEnterList(0) and
    /// has not been joined; in either other case, the saved id is reset to 0. A saved value of 0 or
    /// less does nothing.
    /// </summary>
    public void ResumeActiveBoutiqueContest()
    {
      int savedContestId = Preferences.Instance.GetInt(ACTIVE_BOUTIQUE_CONTEST_ID);
      if (savedContestId > 0)
      {
        if (GameController.Instance.ContestService.GetEnterList(0).Count(x => x.ContestId == savedContestId) > 0)
        {
          if (!GameController.Instance.ContestService.HasJoinContest(savedContestId))
          {
            SetActiveContest(savedContestId);
          }
          else
          {
            Preferences.Instance.SetInt(ACTIVE_BOUTIQUE_CONTEST_ID, 0);
            Preferences.Instance.Save();
          }
        }
        else
        {
          Preferences.Instance.SetInt(ACTIVE_BOUTIQUE_CONTEST_ID, 0);
          Preferences.Instance.Save();
        }
      }
    }

    /// <summary>
    /// Leaving a fashion contest simply clears the active contest, with the effects described on
    /// RemoveActiveContest.
    /// </summary>
    public void OnLeaveFashionContest()
    {
      RemoveActiveContest();
    }


  }
}
