/*
 * Builds one preview element per requirement of the active contest, each with a thumbnail name
 * chosen from that requirement's conditions. Init stores the position type and calls
 * _setActiveContest. That method makes sure a contest is active, loads it from UserDataService and
 * walks ContestRequirementService.CurrentContestRequirements. For each requirement a priority list
 * picks the first condition label present and turns its id into a texture name; a boutique check
 * may then replace that name with a placeholder or a boutique icon. RefreshStatusMessage later
 * asks each built element to update itself, so Init must run first.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using SellaZo.Services.Stats;
using SellaZo.Models.DB;
using UnityEngine;
using SellaZo.Models;

public class ContestRequirementPreviewPanelViewModel : BaseViewModel
{
	public ContestRequirementPreviewPanelViewModel(UserDataService userDataService) { this.UserDataService = userDataService; }

	#region Fields

	private MvxSubscriptionToken _updateStatusToken;
	private Contest _contest;
	private bool _createdCountDown;
	private float _stopGameTime;

    /// <summary>
    /// Search order for every requirement type other than BoutiqueFurniture. The first label here
    /// that has a matching condition decides the image, so "SpecificItem" outranks "Brand", which
    /// outranks "Color", and so on. Labels are compared exactly, including the lowercase "feature".
    /// </summary>
    private string[] DressupRequirementGoPriority = 
    {
        "SpecificItem",
        "AwardItem",
        "Brand",
        "Collection",
        "Deal",
        "Type",
        "Color",
        "feature",
    };
    /// <summary>
    /// Search order used only when RequirementType is "BoutiqueFurniture". Furniture, wallpaper and
    /// floor tile ids win over the brand, collection, deal, type, color and feature labels.
    /// </summary>
    private string[] BoutiqueRequirementGoPriority = 
    {
        "Furniture",
        "Wallpaper",
        "FloorTile",
        "Brand",
        "Collection",
        "Deal",
        "Type",
        "Color",
        "feature",
    };
    private string[] BoutiqueStockRequirementGoPriority = 
    {
        "SpecificItem",
        "Brand",
        "Collection",
        "Deal",
        "Type",
        "Color",
        "feature",
    };
    #endregion //fields

    #region Properties

    /// <summary>
    /// Navigation parameters, read once by Init.
    /// </summary>
    public class Parameters
	{
		public ContestIndicatorPosition Type { get; set; }
	}

	/// <summary>
	/// Copied from Parameters.Type in Init; nothing else in this class reads it.
	/// </summary>
	public ContestIndicatorPosition PositionType { get; set; }

    /// <summary>
    /// Holds one element per requirement, in the order CurrentContestRequirements yields them. It
    /// is null until Init runs, and every _setActiveContest call replaces it with a new collection.
    /// </summary>
    public ObservableCollection<ContestRequirementPreviewElementViewModel> Collection { get; private set; }
    #endregion

    #region View Communication
    public void Init(ContestRequirementPreviewPanelViewModel.Parameters param)
    {
        PositionType = param.Type;
        // Builds Collection synchronously, so RefreshStatusMessage can be called once Init
        // returns.
        _setActiveContest();
    }

    void _setActiveContest()
    {
        // When ActiveContestID is 0, a fixed contest id is made active so that the lookup below
        // works with a nonzero id.
        if (GameController.Instance.ContestRequirementService.ActiveContestID == 0)
        {
            GameController.Instance.ContestRequirementService.SetActiveContest(20244);
        }

        int contestId = GameController.Instance.ContestRequirementService.ActiveContestID;
        // May be null when the user data holds no contest with this id; the Contest getter then
        // returns null.
        _contest = this.UserDataService.GetContest(contestId);
        if (_contest != null)
        {
            Debug.Log("_contest != null");
        } 
        Collection = new ObservableCollection<ContestRequirementPreviewElementViewModel>();
        // Requirements come from the service rather than from _contest, so the list is still built
        // when _contest is null.
        var contestRequirements = GameController.Instance.ContestRequirementService.CurrentContestRequirements;
        foreach (var req in contestRequirements)
        {
            #region Requirement Image
            // These outputs are reset for each requirement, so one requirement's image cannot leak
            // into the next. image_type stays 0 for paths read from data objects and becomes 1 for
            // the fixed texture names set in this method. ctag carries a color tag only for color
            // conditions, and isBrand marks a brand or manufacturer image.
            int image_type = 0;
            string textureName = null;
            ColorTag ctag = null;
            bool isBrand = false;
            ContestRequirementContent content = null;
            if (req.RequirementType != "BoutiqueFurniture")
            {
                #region Not BoutiqueFurniture
                string label = null;
                // Walks the labels in priority order; each pass looks for the first condition
                // whose Label equals the current label.
                for (int i = 0; i < DressupRequirementGoPriority.Length; i++)
                {
                    label = DressupRequirementGoPriority[i];

                    content = req.Conditions
                        .Where(x => x.Label == label)
                        .FirstOrDefault();

                    if (content != null)
                    {
                        // Uses IntValue when it is positive, otherwise IntValueOr. For example,
                        // IntValue 0 with IntValueOr 42 gives 42, while IntValue 7 gives 7
                        // whatever IntValueOr holds.
                        int value = content.IntValue <= 0 ? content.IntValueOr : content.IntValue;
                        switch (label)
                        {
                            case "SpecificItem":
                                var item_SpecificItem = this.UserDataService.GetItem(value);
                                if (item_SpecificItem != null)
                                {
                                    textureName = item_SpecificItem.Thumbnail;
                                }
                                break;
                            case "SpecificPose":
                                var item_Pose = this.UserDataService.GetPose(value);
                                textureName = item_Pose.Thumbnail;
                                break;
                            case "SpecificExpression":
                                var item_Expression = this.UserDataService.GetExpression(value);
                                textureName = item_Expression.Thumbnail;
                                break;
                            // Needs no lookup: any AwardItem condition shows the fixed "show"
                            // texture.
                            case "AwardItem":
                                image_type = 1;
                                textureName = "show";
                                break;
                            // Sets isBrand only when the brand exists, so a missing brand leaves
                            // both textureName and isBrand at their defaults.
                            case "Brand":
                                var brand = this.UserDataService.GetBrand(value);
                                if (brand != null)
                                {
                                    image_type = 0;
                                    textureName = brand.BrandImagePath;
                                    isBrand = true;
                                }
                                break;
                            case "Collection":
                                var mysterySetInfo = GameController.Instance.MysteryService.GetMysterySetById(value);
                                if (mysterySetInfo != null)
                                {
                                    image_type = 0;
                                    textureName = mysterySetInfo.FullIconPath;
                                }
                                break;
                            case "Deal":
                                var specialDealInfo = this.UserDataService.GetSpecialDeal(value);
                                if (specialDealInfo != null)
                                {
                                    image_type = 0;
                                    textureName = specialDealInfo.GetDealImage();
                                }
                                break;
                            case "Type":
                                var Category = this.UserDataService.GetCategory(value);
                                if (Category != null)
                                {
                                    image_type = 0;
                                    textureName = Category.CategoryImagePath;
                                }
                                break;
                            // Id 13 gets the fixed "multi_color" texture and no tag. Id 8 keeps
                            // the looked-up tag in ctag with the "color_white_tag" texture, and
                            // every other id keeps its tag with the generic "color_tag" texture.
                            // Nothing is set when the color tag is not found.
                            case "Color":
                                var colorTag = this.UserDataService.GetColorTag(value);
                                if (colorTag != null)
                                {
                                    if (value == 13)
                                    {
                                        textureName = "multi_color";
                                        image_type = 1;
                                    }
                                    else if (value == 8)
                                    {
                                        textureName = "color_white_tag";
                                        image_type = 1;
                                        ctag = colorTag;
                                    }
                                    else
                                    {
                                        textureName = "color_tag";
                                        image_type = 1;
                                        ctag = colorTag;
                                    }
                                }
                                break;
                            case "feature":
                                var featureTag = this.UserDataService.GetFeatureTag(value);
                                if (featureTag != null)
                                {
                                    textureName = featureTag.FeatureTagThumbnail;
                                }
                                break;
                        }
                        // Ends the priority loop at the first label that had a condition, even
                        // when its lookup returned null. Lower-priority labels are then never
                        // tried, and textureName stays null for the fallback below.
                        break;
                    }
                }
                #endregion // Not BoutiqueFurniture
            }
            else
            {
                #region BoutiqueFurniture
                string label = null;
                // Same first-match search as above, but over the furniture list and with lookups
                // for furniture-specific data.
                for (int i = 0; i < BoutiqueRequirementGoPriority.Length; i++)
                {
                    label = BoutiqueRequirementGoPriority[i];

                    content = req.Conditions
                        .Where(x => x.Label == label)
                        .FirstOrDefault();

                    if (content != null)
                    {
                        int value = content.IntValue <= 0 ? content.IntValueOr : content.IntValue;
                        switch (label)
                        {
                            case "Furniture":
                                var item_Furniture = this.UserDataService.GetFurniture(value);
                                if (item_Furniture != null)
                                {
                                    textureName = item_Furniture.GetThumbnail();
                                }
                                break;
                            case "Wallpaper":
                                var wallpaper = this.UserDataService.GetWallpaper(value);
                                if (wallpaper != null)
                                {
                                    textureName = wallpaper.WallpaperThumbnail;
                                }
                                break;
                            case "FloorTile":
                                var floorTile = this.UserDataService.GetFloorTile(value);
                                if (floorTile != null)
                                {
                                    textureName = floorTile.FloorTileThumbnail;
                                }
                                break;
                            case "Brand":
                                // In furniture requirements, "Brand" ids are read as
                                // manufacturers, and a found manufacturer also sets isBrand.
                                var manufacturer = this.UserDataService.GetManufacturer(value);
                                if (manufacturer != null)
                                {
                                    textureName = manufacturer.ManufacturerImagePath;
                                    image_type = 0;
                                    isBrand = true;
                                }
                                break;
                            case "Collection":
                                var mysterySetInfo = GameController.Instance.MysteryService.GetMysterySetById(value);
                                if (mysterySetInfo != null)
                                {
                                    image_type = 0;
                                    textureName = mysterySetInfo.FullIconPath;
                                }
                                break;
                            case "Deal":
                                var specialDealInfo = this.UserDataService.GetSpecialDeal(value);
                                if (specialDealInfo != null)
                                {
                                    image_type = 0;
                                    textureName = specialDealInfo.GetDealImage();
                                }
                                break;
                            case "Type":
                                // Here "Type" ids resolve to furniture types rather than item
                                // categories.
                                var furnitureType = this.UserDataService.GetFurnitureType(value);
                                if (furnitureType != null)
                                {
                                    textureName = furnitureType.FurnitureImagePath;
                                    image_type = 0;
                                }
                                break;
                            // Same color-id rules as in the branch above.
                            case "Color":
                                var colorTag = this.UserDataService.GetColorTag(value);
                                if (colorTag != null)
                                {
                                    if (value == 13)
                                    {
                                        textureName = "multi_color";
                                        image_type = 1;
                                    }
                                    else if (value == 8)
                                    {
                                        textureName = "color_white_tag";
                                        image_type = 1;
                                        ctag = colorTag;
                                    }
                                    else
                                    {
                                        textureName = "color_tag";
                                        image_type = 1;
                                        ctag = colorTag;
                                    }
                                }
                                break;
                            case "feature":
                                var featureTag = this.UserDataService.GetFeatureTag(value);
                                if (featureTag != null)
                                {
                                    textureName = featureTag.FeatureTagThumbnail;
                                }
                                break;
                        }
                        break;
                    }

                }
                #endregion //BoutiqueFurniture
            }

            // True when the requirement names the current boutique through BoutiqueId or the
            // alternative BoutiqueIdOr, or when it names no boutique because both are 0. Example:
            // BoutiqueId 0, BoutiqueIdOr 4 and CurrentBoutiqueId 4 match, while BoutiqueId 3 with
            // CurrentBoutiqueId 5 does not.
            if ((req.BoutiqueId > 0 && GameController.Instance.CurrentBoutiqueId == req.BoutiqueId) || (req.BoutiqueIdOr > 0 && GameController.Instance.CurrentBoutiqueId == req.BoutiqueIdOr) || (req.BoutiqueId == 0 && req.BoutiqueIdOr == 0))
            {
                // A placeholder is used only when the search produced no image, neither meta
                // category field is set, and Quantity is not -1. Otherwise textureName can stay
                // null.
                if (textureName == null && image_type == 0 && req.MetaCategoryId == 0 && req.MetaCategoryIdOr == 0 && req.Quantity != -1)
                {
                    if (req.RequirementType == "BoutiqueStockItem")
                    {
                        // BoutiqueStockItem requirements get the "category_shoes" image; all other
                        // types get the question mark.
                        textureName = "category_shoes";
                    }
                    else
                    {
                        textureName = "question_mark";
                    }
                    image_type = 1;
                }
            }
            else
            {
                // For a requirement tied to another boutique, the boutique icon replaces any image
                // found above. BoutiqueId takes precedence over BoutiqueIdOr; for example,
                // BoutiqueId 3 gives "boutique_icon_3".
                if (req.BoutiqueId > 0)
                {
                    textureName = "boutique_icon_" + req.BoutiqueId;
                    image_type = 1;
                }
                else if (req.BoutiqueIdOr > 0)
                {
                    textureName = "boutique_icon_" + req.BoutiqueIdOr;
                    image_type = 1;
                }
            }
            #endregion //Requirement Image

            // Elements are added in requirement order, each with the image data settled above.
            Collection.Add(new ContestRequirementPreviewElementViewModel(req, true, textureName, image_type, ctag, isBrand));
            Debug.Log("isBrand: " + isBrand);
        }
    }

    /// <summary>
    /// Asks each element built by _setActiveContest to update itself. Collection is null before
    /// Init, so calling this earlier throws.
    /// </summary>
    public void RefreshStatusMessage()
    {
        foreach (var item in Collection)
        {
            item.Update();
        }
    }

    /// <summary>
    /// The contest loaded in _setActiveContest; null before Init or when the lookup found none.
    /// </summary>
    public Contest Contest
    {
        get
        {
            return _contest;
        }
    }

    #endregion

    #region Protected and Private Methods

    protected override void Dispose(bool disposing)
    {
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            base.Dispose(disposing);
        }
    }
    #endregion //Methods
}
