/*
 * Builds the contest requirement panel for the active contest. Init loads the contest from
 * UserDataService and fills the bound text, key cost and stop time. It then turns each current
 * requirement into a ContestRequirementElementViewModel, whose icon comes from the first condition
 * label found in a fixed priority list. Element clicks come back through OnRequirementGoClicked,
 * which may highlight a boutique, switch state, or record a _goParameter shortcut before closing.
 * Submitting checks keys and the dummy-test flag, then sets IsGoContest and closes. Dispose hands
 * _goParameter to the requester's callback and, when IsGoContest is set, enters the contest state
 * after base disposal.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using UnityEngine;

/// <summary>
/// Init must run before the commands or RefreshStatusMessage are used, because it loads _contest
/// and creates Collection.
/// </summary>
public class ContestRequirementPanelViewModel : BaseViewModel
{
    MvxSubscriptionToken _updateStatusToken;
    private string _texture;
    private string _title;
    private string _description;
    private bool _canSubmit;
    private bool _isShowDetails;
    private string _remainTime;
    private int _reqKeys;
    /// <summary>
    /// Only GoContest sets this flag; Dispose reads it to decide whether to switch to the contest
    /// state once the panel has closed.
    /// </summary>
    private bool IsGoContest = false;
    private string _ImageKeywords = string.Empty;
    /// <summary>
    /// Order matters: both icon building and the Go shortcut take the first label in this array
    /// that appears among a requirement's conditions, so earlier entries win. Labels are compared
    /// with ==, so matching is case-sensitive, and "feature" must stay lowercase.
    /// </summary>
    private string[] DressupRequirementGoPriority = new[]
    {
        "SpecificItem", "SpecificPose", "SpecificExpression", "AwardItem",
        "Brand", "Collection", "Deal", "Type", "Color", "feature"
    };
    /// <summary>
    /// Icon building uses this list only for "BoutiqueFurniture" requirements. In
    /// OnRequirementGoClicked it is used for requirement types that have no branch of their own.
    /// </summary>
    private string[] BoutiqueRequirementGoPriority = new[]
    {
        "Furniture", "Wallpaper", "FloorTile",
        "Brand", "Collection", "Deal", "Type", "Color", "feature"
    };
    /// <summary>
    /// Read only by OnRequirementGoClicked for "BoutiqueStockItem" requirements. Icon building for
    /// those requirements still uses the dressup list.
    /// </summary>
    private string[] BoutiqueStockRequirementGoPriority = new[]
    {
        "SpecificItem",
        "Brand", "Collection", "Deal", "Type", "Color", "feature"
    };

    public ContestRequirementPanelViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;
    }

    public ContestIndicatorPosition PositionType { get; set; }

    public string Texture
    {
        get { return _texture; }
        set
        {
            _texture = value;
            RaisePropertyChanged(() => Texture);
        }
    }

    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            RaisePropertyChanged(() => Title);
        }
    }

    public string Description
    {
        get { return _description; }
        set
        {
            _description = value;
            RaisePropertyChanged(() => Description);
        }
    }

    public bool CanSubmit
    {
        get { return _canSubmit; }
        set
        {
            _canSubmit = value;
            RaisePropertyChanged(() => CanSubmit);
        }
    }

    public bool IsShowDetails
    {
        get { return _isShowDetails; }
        set
        {
            _isShowDetails = value;
            RaisePropertyChanged(() => IsShowDetails);
        }
    }

    public string RemainTime
    {
        get { return _remainTime; }
        set
        {
            _remainTime = value;
            RaisePropertyChanged(() => RemainTime);
        }
    }

    public int ReqKeys
    {
        get { return _reqKeys; }
        set
        {
            _reqKeys = value;
            RaisePropertyChanged(() => ReqKeys);
        }
    }

    public string ImageKeywords
    {
        get { return _ImageKeywords; }
        set
        {
            _ImageKeywords = value;
            RaisePropertyChanged(() => ImageKeywords);
        }
    }

    /// <summary>
    /// Stays null until Init runs, and _setActiveContest replaces it with a new instance rather
    /// than clearing the old one.
    /// </summary>
    public ObservableCollection<ContestRequirementElementViewModel> Collection { get; private set; }

    /// <summary>
    /// PositionType is assigned first because _setActiveContest reads it when it computes
    /// CanSubmit.
    /// </summary>
    public void Init(Parameters param)
    {
        this.PositionType = param.Type;
        _setActiveContest();
    }

    /// <summary>
    /// Navigation is deferred: closing disposes the view model, and Dispose then calls
    /// GoToContestState after the requester's callback has run.
    /// </summary>
    void GoContest()
    {
        IsGoContest = true;
        DoClose();
    }

    /// <summary>
    /// A new command is built on each get. It reads _contest directly, so it needs a loaded
    /// contest, and it passes Duration 0 to the tip screen.
    /// </summary>
    public ICommand ShowWebSearch
    {
        get
        {
            return new MvxCommand(() =>
            {
                OmgGoogleAnalyticsService.Instance.LogChallengeEvent("View_Requirement_webview", _contest.Title);
                ShowViewModel<ContestTipViewModel>(new ContestTipViewModel.Parameters { Title = _contest.Title, TipImagePath = _contest.TipImagePath, Duration = 0 });
                return;
            });
        }
    }

    private ICommand _submitCommand;

    public ICommand SubmitCommand
    {
        // Created lazily on first access and cached, so bindings always receive the same instance.
        get { return _submitCommand ?? (_submitCommand = new MvxCommand(_submit)); }
    }

    /// <summary>
    /// Checks run in order. With no contest nothing happens. If keys are short, for example UserKey
    /// 2 against ReqKey 3, a redirect alert is shown. A dummy test gets a blocking alert. Only when
    /// every check passes does GoContest run.
    /// </summary>
    private void _submit()
    {
        if (_contest != null)
        {
            if (UserDataService.UserData.UserKey < _contest.ReqKey)
            {
                // The alert's callback is _goToContest, so accepting the redirect closes this
                // panel and navigates straight to the contest state.
                ShowAlert(AlertFactory.CreateContestKeyNotEnoughWithRedirectAlert(), _goToContest);
                return;
            }

            if (GameController.Instance.ContestRequirementService.IsContestDummyTest)
            {
                ShowAlert(AlertFactory.Create("Test Contest", "Cannot submit contest tests", false, "Okay"));
                return;
            }

            GoContest();
        }
    }

    private ICommand _goToContestCommand;

    public ICommand GoToContestCommand
    {
        get { return _goToContestCommand ?? (_goToContestCommand = new MvxCommand(_goToContest)); }
    }

    /// <summary>
    /// This route closes through CloseCommand and then navigates immediately. GoContest instead
    /// defers navigation to Dispose and passes true as the second argument.
    /// </summary>
    private void _goToContest()
    {
        CloseCommand.Execute(null);
        StateService.Instance.GoToContestState(Contest.ContestId);
    }

    /// <summary>
    /// Fills the bound fields only when the active contest exists, but the requirement elements are
    /// built even when it does not. For each requirement the icon is decided in stages: meta
    /// category first, then the first priority condition, then the boutique override or the generic
    /// fallback. Each later stage can overwrite an earlier one.
    /// </summary>
    private void _setActiveContest()
    {
        var activeContestID = GameController.Instance.ContestRequirementService.ActiveContestID;
        _contest = UserDataService.GetContest(activeContestID);
        if (_contest != null)
        {
            Title = _contest.Title;
            // A null keyword string is normalised to empty, so bindings never receive null.
            ImageKeywords = (!string.IsNullOrEmpty(_contest.ImageKeywords)) ? _contest.ImageKeywords : string.Empty;
            
            Description = _contest.Detail;
            ReqKeys = _contest.ReqKey;
            Texture = _contest.MoodboardIconPath;
            // _stopGameTime is an absolute game time, not a duration. For example, GameTime 500
            // plus 3600 remaining seconds gives 4100.
            _stopGameTime = UserDataService.GameTime + GameController.Instance.ContestService.GetContestEnterRemainingTimeSecs(_contest);
            // For cheating users the stop time is pushed 100000 seconds past the current game
            // time, overriding the real remaining time.
            if (UserDataService.UserData.IsCheating)
            {
                _stopGameTime = UserDataService.GameTime + 100000;
            }
        }

        Collection = new ObservableCollection<ContestRequirementElementViewModel>();
        var reqs = GameController.Instance.ContestRequirementService.CurrentContestRequirements;
        foreach (var item in reqs)
        {
            // imageType chooses how the element treats taskIconName. The preview element class
            // treats 0 as a texture path and any other value as an image name.
            int imageType = 0;
            string taskIconName = null;
            ColorTag colorTag = null;
            ContestRequirementContent goCondition = null;
            bool isBrandName = false;
            // MetaCategoryId takes precedence over MetaCategoryIdOr. Ids 1 to 6 take that meta
            // category's ImagePath, and any other id leaves taskIconName null. A matching
            // condition below can still replace this icon.
            if (item.MetaCategoryId > 0 || item.MetaCategoryIdOr > 0)
            {
                switch (item.MetaCategoryId > 0 ? item.MetaCategoryId : item.MetaCategoryIdOr)
                {
                    case 6:
                        taskIconName = UserDataService.GetMetaCategory(6).ImagePath;
                        break;
                    case 2:
                        taskIconName = UserDataService.GetMetaCategory(2).ImagePath;
                        break;
                    case 5:
                        taskIconName = UserDataService.GetMetaCategory(5).ImagePath;
                        break;
                    case 1:
                        taskIconName = UserDataService.GetMetaCategory(1).ImagePath;
                        break;
                    case 3:
                        taskIconName = UserDataService.GetMetaCategory(3).ImagePath;
                        break;
                    case 4:
                        taskIconName = UserDataService.GetMetaCategory(4).ImagePath;
                        break;
                }
            }

            // Every requirement type except "BoutiqueFurniture", including "BoutiqueStockItem",
            // resolves its icon through the dressup priority list.
            if (item.RequirementType != "BoutiqueFurniture")
            {
                string label = null;
                // Only one condition decides the icon. For example, if a requirement has both
                // Color and Brand conditions, Brand comes first in the list and wins.
                foreach (var priority in DressupRequirementGoPriority)
                {
                    label = priority;
                    goCondition = item.Conditions.Where(x => x.Label == label).FirstOrDefault();
                    if (goCondition != null)
                    {
                        // The primary IntValue is used when positive; otherwise the alternative
                        // IntValueOr id is looked up.
                        var goID = goCondition.IntValue > 0 ? goCondition.IntValue : goCondition.IntValueOr;

                        switch (label)
                        {
                            case "SpecificItem":
                                var itemC = UserDataService.GetItem(goID);
                                taskIconName = itemC.Thumbnail;
                                break;
                            case "SpecificPose":
                                var pose = UserDataService.GetPose(goID);
                                taskIconName = pose.GetThumbnail();
                                break;
                            case "SpecificExpression":
                                var expression = UserDataService.GetExpression(goID);
                                taskIconName = expression.Thumbnail;
                                break;
                            // AwardItem needs no lookup and always shows the fixed image name
                            // "show".
                            case "AwardItem":
                                imageType = 1;
                                taskIconName = "show";
                                break;
                            // Lookups that return null leave taskIconName as it was, so the meta
                            // category icon (or null) survives.
                            case "Brand":
                                var brand = UserDataService.GetBrand(goID);
                                if (brand != null)
                                {
                                    imageType = 0;
                                    taskIconName = brand.BrandImagePath;
                                    isBrandName = true;
                                }
                                break;
                            case "Collection":
                                var collection = GameController.Instance.MysteryService.GetMysterySetById(goID);
                                if (collection != null)
                                {
                                    taskIconName = collection.FullIconPath;
                                    imageType = 0;
                                }
                                break;
                            case "Deal":
                                var deal = UserDataService.GetSpecialDeal(goID);
                                if (deal != null)
                                {
                                    taskIconName = deal.GetThumbnail();
                                    imageType = 0;
                                }
                                break;
                            case "Type":
                                var category = UserDataService.GetCategory(goID);
                                if (category != null)
                                {
                                    imageType = 0;
                                    taskIconName = category.CategoryImagePath;
                                }
                                break;
                            case "Color":
                                var ct = UserDataService.GetColorTag(goID);
                                if (ct != null)
                                {
                                    // Ids 13 and 8 get their own sprite names, and only id 13
                                    // passes no colorTag, so its sprite is not tinted. Every other
                                    // id uses the generic "color_tag" sprite tinted by ct.
                                    if (goID == 13)
                                    {
                                        taskIconName = "multi_color";
                                        imageType = 1;
                                    }
                                    else if (goID == 8)
                                    {
                                        taskIconName = "color_white_tag";
                                        imageType = 1;
                                        colorTag = ct;
                                    }
                                    else
                                    {
                                        taskIconName = "color_tag";
                                        imageType = 1;
                                        colorTag = ct;
                                    }
                                }
                                break;
                            case "feature":
                                FeatureTag feature = UserDataService.GetFeatureTag(goID);
                                if (feature != null)
                                {
                                    taskIconName = feature.FeatureTagThumbnail;
                                }
                                break;
                        }
                        // Leaves the priority loop after the first label found, even when that
                        // label's lookup returned nothing.
                        break;
                    }
                }
            }
            else
            {
                string label = null;

                // Mirrors the dressup branch, but Brand resolves a manufacturer and Type resolves
                // a furniture type instead of an item category.
                foreach (var priority in BoutiqueRequirementGoPriority)
                {
                    label = priority;
                    goCondition = item.Conditions.Where(x => x.Label == label).FirstOrDefault();
                    if (goCondition != null)
                    {
                        var goID = goCondition.IntValue > 0 ? goCondition.IntValue : goCondition.IntValueOr;
                        switch (label)
                        {
                            case "Furniture":
                                var furniture = UserDataService.GetFurniture(goID);
                                if (furniture != null)
                                {
                                    taskIconName = furniture.GetThumbnail();
                                }
                                break;
                            case "Wallpaper":
                                var wallpaper = UserDataService.GetWallpaper(goID);
                                if (wallpaper != null)
                                {
                                    taskIconName = wallpaper.WallpaperThumbnail;
                                }
                                break;
                            case "FloorTile":
                                var floorTile = UserDataService.GetFloorTile(goID);
                                if (floorTile != null)
                                {
                                    taskIconName = floorTile.FloorTileThumbnail;
                                }
                                break;
                            case "Brand":
                                var brand = UserDataService.GetManufacturer(goID);
                                if (brand != null)
                                {
                                    taskIconName = brand.ManufacturerImagePath;
                                    imageType = 0;
                                    isBrandName = true;
                                }
                                break;
                            case "Collection":
                                var collection = GameController.Instance.MysteryService.GetMysterySetById(goID);
                                if (collection != null)
                                {
                                    taskIconName = collection.FullIconPath;
                                    imageType = 0;
                                }
                                break;
                            case "Deal":
                                var deal = UserDataService.GetSpecialDeal(goID);
                                if (deal != null)
                                {
                                    taskIconName = deal.GetThumbnail();
                                    imageType = 0;
                                }
                                break;
                            case "Type":
                                var ft = UserDataService.GetFurnitureType(goID);
                                if (ft != null)
                                {
                                    taskIconName = ft.FurnitureImagePath;
                                    imageType = 0;
                                }
                                break;
                            case "Color":
                                var ct = UserDataService.GetColorTag(goID);
                                if (ct != null)
                                {
                                    if (goID == 13)
                                    {
                                        taskIconName = "multi_color";
                                        imageType = 1;
                                    }
                                    else if (goID == 8)
                                    {
                                        taskIconName = "color_white_tag";
                                        imageType = 1;
                                        colorTag = ct;
                                    }
                                    else
                                    {
                                        taskIconName = "color_tag";
                                        imageType = 1;
                                        colorTag = ct;
                                    }
                                }
                                break;
                            case "feature":
                                FeatureTag feature = UserDataService.GetFeatureTag(goID);
                                if(feature != null)
                                {
                                    taskIconName = feature.FeatureTagThumbnail;
                                }
                                break;
                        }
                        break;
                    }
                }
            }

            // Because && binds tighter than ||, the requirement counts as local when BoutiqueId
            // matches the current boutique, when BoutiqueIdOr matches it, or when neither is set.
            // For anything else the icon becomes that boutique's icon, with BoutiqueId preferred.
            // For example, BoutiqueId 0, BoutiqueIdOr 4 and current boutique 2 give
            // "boutique_icon_4".
            if (!(item.BoutiqueId > 0 && GameController.Instance.CurrentBoutiqueId == item.BoutiqueId || item.BoutiqueIdOr > 0 && GameController.Instance.CurrentBoutiqueId == item.BoutiqueIdOr || (item.BoutiqueId == 0 && item.BoutiqueIdOr == 0)))
            {
                if (item.BoutiqueId > 0)
                {
                    taskIconName = "boutique_icon_"  + item.BoutiqueId;
                    imageType = 1;
                }
                else if (item.BoutiqueIdOr > 0)
                {
                    taskIconName = "boutique_icon_"  + item.BoutiqueIdOr;
                    imageType = 1;
                }
            }
            else if (taskIconName == null && imageType == 0 &&
            item.MetaCategoryId == 0 && item.MetaCategoryIdOr == 0 && item.Quantity != -1)
            {
                if (item.RequirementType == "BoutiqueStockItem")
                {
                    taskIconName = "category_shoes";
                }
                else
                {
                    taskIconName = "question_mark";
                }
                imageType = 1;
            }

            Collection.Add(new ContestRequirementElementViewModel(
                item,
                OnRequirementGoClicked,
                OnRequirementNotMetInfoClicked,
                true,
                taskIconName,
                imageType,
                colorTag,
                isBrandName
            ));
        }
        // Submission needs both the service's own check and a panel opened from the Boutique
        // position.
        CanSubmit = GameController.Instance.ContestRequirementService.CanSubmit() && PositionType == ContestIndicatorPosition.Boutique;
    }

    /// <summary>
    /// Asks every element to refresh its status; Collection is only available after Init.
    /// </summary>
    public void RefreshStatusMessage()
    {
        foreach (var item in Collection)
        {
            item.Update();
        }
    }

    #region Event
    /// <summary>
    /// The panel closes before the not-met panel opens, so the two panels are never shown together.
    /// </summary>
    protected void OnRequirementNotMetInfoClicked()
    {
        DoClose();
        GameController.Instance.ShowRequirementNotMetPanel();
    }

    /// <summary>
    /// Requirements tied to another boutique are handled first. Otherwise the requirement type
    /// decides whether a shortcut is stored in _goParameter for Dispose to pass back to the
    /// requester. Every path ends by closing the panel.
    /// </summary>
    protected void OnRequirementGoClicked(ContestRequirement req, bool boo)
    {
        // The shortcut is taken only when the requirement names a boutique that is not the current
        // one. If the current boutique matches either id, handling falls through to the type
        // checks below.
        if (req.BoutiqueId > 0 || req.BoutiqueIdOr > 0)
        {
            var deactivated = false;
            if (req.BoutiqueId > 0 && GameController.Instance.CurrentBoutiqueId == req.BoutiqueId)
            {
                deactivated = true;
            }
            if (req.BoutiqueIdOr > 0 && GameController.Instance.CurrentBoutiqueId == req.BoutiqueIdOr)
            {
                deactivated = true;
            }
            if (!deactivated)
            {
                Boutique b = null;
                // BoutiqueId is preferred over BoutiqueIdOr, matching the order used for the icon
                // override in _setActiveContest.
                if (req.BoutiqueId > 0)
                {
                    b = UserDataService.GetBoutique(req.BoutiqueId);
                }
                else
                {
                    b = UserDataService.GetBoutique(req.BoutiqueIdOr);
                }
                if (b != null)
                {
                    GameController.Instance.MainMenuViewModel.MultiBoutiquesPanelViewModel.HighlightBoutique(b);
                }
                else
                {
                    // Even when the boutique lookup fails, the wallpaper service is still
                    // cancelled and the panel still closes.
                    UnityEngine.Debug.LogError("Invalid boutique for shortcut");
                }
                GameController.Instance.WallpaperService.Cancel();
                DoClose();
                return;
            }

        }

        // A shortcut is recorded only when the dressup tab is open and at least one item is
        // required; in every case the panel then closes at the end.
        if (req.RequirementType == "FashionDressStaff")
        {
            if (GameController.Instance.IsDressupTabOpen && req.Quantity >= 1)
            {
                ContestRequirementContent goCondition = null;
                foreach (var priority in DressupRequirementGoPriority)
                {
                    goCondition = req.Conditions.Where(x => x.Label == priority).FirstOrDefault();
                    if (goCondition != null)
                    {
                        _goParameter = new ContestRequirementGoParameter
                        {
                            ShortcutCondition = goCondition,
                            Requirement = req,
                        };
                        break;
                    }
                }
            }
        }
        else if (req.RequirementType == "BoutiqueDressStaff" || req.RequirementType == "BoutiqueMannequin")
        {
            DoClose();
            StateService.Instance.GoToNormalState();
            return;
        }
        else if (req.RequirementType == "BoutiqueStockItem")
        {
            if (req.Quantity >= 1)
            {
                ContestRequirementContent goCondition = null;
                foreach (var priority in BoutiqueStockRequirementGoPriority)
                {
                    goCondition = req.Conditions.Where(x => x.Label == priority).FirstOrDefault();
                    if (goCondition != null)
                    {
                        _goParameter = new ContestRequirementGoParameter
                        {
                            ShortcutCondition = goCondition,
                            Requirement = req,
                        };
                        break;
                    }
                }
            }
            DoClose();
            return;
        }
        else if (req.Quantity >= 1)
        {
            ContestRequirementContent goCondition = null;
            foreach (var priority in BoutiqueRequirementGoPriority)
            {
                goCondition = req.Conditions.Where(x => x.Label == priority).FirstOrDefault();
                if (goCondition != null)
                {
                    _goParameter = new ContestRequirementGoParameter
                    {
                        ShortcutCondition = goCondition,
                        Requirement = req,
                    };
                    break;
                }
            }
        }
        // _goParameter may still be null here, and Dispose passes it to the callback regardless.
        DoClose();
    }

    #endregion

    public Contest Contest
    {
        get { return _contest;}
    }
    #region Countdown
    private bool _createdCountDown;
    /// <summary>
    /// Set by _setActiveContest as an absolute game time; the countdown below does not read it.
    /// </summary>
    private float _stopGameTime;

    /// <summary>
    /// While _contest is set, this coroutine refreshes RemainTime from the contest service once a
    /// second. _createdCountDown is true only while the loop is running.
    /// </summary>
    private IEnumerator CheckProcessCountDown()
    {
        _createdCountDown = true;
        while (_contest != null)
        {
            RemainTime = GameController.Instance.ContestService.GetContestEnterRemainingTime(_contest);
            yield return new ContinueAfterSeconds(1f);
        }
        _createdCountDown = false;
    }
    #endregion

    public class Parameters
    {
        public ContestIndicatorPosition Type { get; set; }
    }

    #region Pose
    /// <summary>
    /// Filled by OnRequirementGoClicked and passed to the requester's callback in Dispose.
    /// </summary>
    private ContestRequirementGoParameter _goParameter;
    private Contest _contest;
    #endregion

    #region Override

    /// <summary>
    /// Order matters. The callback receives _goParameter before base disposal, and the contest
    /// state switch happens last. Contest is read only when IsGoContest is set, and GoContest runs
    /// only when _contest is non-null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(_goParameter);
        }

        base.Dispose(disposing);

        if (IsGoContest)
        {
            StateService.Instance.GoToContestState(Contest.ContestId, true);
        }
    }
    #endregion
}
