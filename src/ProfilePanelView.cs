/*
 * Profile modal view that binds its widgets to ProfilePanelViewModel, then reacts to view-model
 * property changes by refreshing labels, toggles and portfolio containers. ViewDidLoad sets up the
 * bindings, click listeners and weak subscriptions, then calls several handlers once so the UI
 * matches the current view-model state. The main toggles switch between the profile page and the
 * portfolio page. The portfolio-type toggles load one challenge category and pick either the list
 * or a category-specific empty message. Name and description editing share one Input, routed by
 * _CurrentEditType. lastClicked and _CurrentFacebookToggle carry state between handler calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Unity.Views;
using Cirrious.MvvmCross.Unity.Views;
using DG.Tweening;
using EvdaFen.MvvmCross.ViewModels;
using EvdaFen.MvvmCross.Views;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using SellaZo.ViewModels;
using UIKit;
using UnityEngine;

[MvxUnityView("Views/UI/ProfilePanelView")]
public class ProfilePanelView : BaseNetworkViewController<ProfilePanelViewModel>, IMvxModalUnityView
{
    /// <summary>
    /// Tells OnEditFinished which view-model command receives the shared Input's text.
    /// </summary>
    public enum EditType
    {
        NAME,
        DESCRIPTION
    }

    public GameObject SelfContainer;
    public UICollectionView ProfileStatusList;
    public UICollectionView PorfolioList;

    public UIButton CloseButton;
    public UIButton ConnectFacebookButton;
    public UIButton UserNameEditButton;
    public UIButton UserDescriptionEditButton;
    public UIButton ContactPanelButton;
    public UIButton CloseContactPanelButton;
    public UIButton ContactEditButton;
    public UIButton ProfileOptionButton;
    public UIButton DisconnectFacebookButton;
    public GameObject ProfileOptionEnabler;

    public GameObject FBContainer;
    public GameObject FBConnectedToggle;
    public GameObject FBDisconnectedToggle;

    public UILabel UserNameLabel;
    public UILabel UserDescriptionLabel;
    public UILabel YOULabel;
    public UILabel UserLevelLabel;
    public UILabel ContactInfoLabel;
    public UILabel ContactDescriptionLabel;
    public UILabel IDLabel;
    public UILabel StatusLabel;

    public UIInput Input;
    public UIInput ContactInput;

    public UITexture ProfilePic;

    public UIPanel ContactInfoPanel;

    /// <summary>
    /// Whichever of the two Facebook toggles is currently shown; null until the first
    /// OnConnectedFacebookChanged call.
    /// </summary>
    private GameObject _CurrentFacebookToggle;
    /// <summary>
    /// Kept as a field so OnEditFinished can remove the exact delegate instance that StartEdit
    /// added.
    /// </summary>
    private EventDelegate OnEditFinishedDelegate;

    public DownloadProgressView DownloadProgress;
    public GameObject DownloadProgressPosition;

    public UITable ProfileStatusTable;

    public GameObject DownloadNewVersionMsg;

    [Header("Porfolio")]
    public ToggleManager MainToggles;
    public ToggleManager PorfolioContainerToggles;
    public ToggleManager PorfolioTypeToggles;

    public PageContainer PageContainer;

    public SelectedPorfolioContainer PorfolioLandscape;
    public SelectedPorfolioContainer PorfolioPortrait;

    public UIGrid HasPorfolioGrid;

    [Header("VIP")]
    public GameObject VIPContainer;

    public UILabel VIPLevel;

    /// <summary>
    /// Set by the name or description edit handler before StartEdit, and read when the edit is
    /// submitted.
    /// </summary>
    private EditType _CurrentEditType;

    /// <summary>
    /// Name of the last portfolio category handled. It starts empty so the first category click
    /// always runs, and a repeat click on the same category is ignored.
    /// </summary>
    private string lastClicked = string.Empty;

    /// <summary>
    /// Containers whose download event already has the saved-alert handler attached.
    /// </summary>
    private readonly HashSet<SelectedPorfolioContainer> _downloadSubscribedContainers = new HashSet<SelectedPorfolioContainer>();

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<ProfilePanelView, ProfilePanelViewModel>();
        {
            // Each collection view gets its source before the binding, so the bound list's items
            // are fed into that view.
            var statusDatasource = new MvxCollectionViewSource(ProfileStatusList);
            ProfileStatusList.Source = statusDatasource;

            set.Bind(statusDatasource).To(vm => vm.ProfileStatusList);

            var porfolioDatasource = new MvxCollectionViewSource(PorfolioList);
            PorfolioList.Source = porfolioDatasource;

            set.Bind(porfolioDatasource).To(vm => vm.PortfolioElementList);

            set.Bind(CloseButton).To(vm => vm.CloseCommand);
            set.Bind(ConnectFacebookButton).To(vm => vm.ConnectFacebookCommand);
    
            set.Bind(DisconnectFacebookButton).To(vm => vm.DisconnectFacebookCommand);
            // The progress view is instantiated from a Resources prefab, then parented under
            // DownloadProgressPosition with zero local position and unit scale. This keeps it at
            // that anchor at its own size, whatever the parent's transform.
            DownloadProgress = (UnityEngine.Object.Instantiate(Resources.Load("Views/UI/DownloadProgressView")) as GameObject).GetComponent<DownloadProgressView>();
                       
            set.Bind(DownloadProgress).For(s => s.DataContext).To(vm => vm.ProgressViewModel);
            DownloadProgress.transform.SetParent(DownloadProgressPosition.transform);
            DownloadProgress.TargetGO = DownloadProgressPosition;
            DownloadProgress.transform.localPosition = Vector3.zero;
            DownloadProgress.transform.localScale = Vector3.one;

            // The VIP container is active only while VIPTitle is not empty, so players without a
            // title see no VIP badge.
            set.Bind(VIPContainer).For("active").To(vm => vm.VIPTitle).WithConversion(Converters.NotEqualTo, string.Empty);
            set.Bind(VIPLevel).To(vm => vm.VIPTitle);
        }

        UIEventListener.Get(ProfileOptionButton.gameObject).onClick += OnProfileOptionButtonClicked;

        UIEventListener.Get(UserNameEditButton.gameObject).onClick += OnUserNameEditButtonClicked;
        UIEventListener.Get(UserDescriptionEditButton.gameObject).onClick += OnUserDescriptionEditButtonClicked;
        UIEventListener.Get(ContactEditButton.gameObject).onClick += OnContactEditButtonChanged;

        UIEventListener.Get(ContactPanelButton.gameObject).onClick += OnContactPanelButtonChanged;
        UIEventListener.Get(CloseContactPanelButton.gameObject).onClick += OnCloseContactPanelButtonChanged;

        // Apply runs after every Bind in the set, so all bindings take effect together.
        set.Apply();

        // Registering each weak subscription through AddDisposable ties its lifetime to the view.
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ConnectedFacebook, (s, e) => OnConnectedFacebookChanged()));
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.UserProfile, (s, e) => OnUserProfileChanged()));
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.IsProfileStatusCreated, (s, e) => OnIsProfileStatusCreatedChanged()));
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Enabled, (s, e) => OnEnabledChanged()));
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.ShowDownloadNewVersionMsg, (s, e) => OnShowDownloadNewVersionMsgChanged()));
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.SelectedPortfolio, (s, e) => OnSelectedPortfolioChanged()));

        ViewModel.FacebookService.OnProfilePicChanged += OnProfilePicChanged;

        // These direct calls sync the UI with values the view model already holds, since the
        // subscriptions fire only on later changes.
        OnConnectedFacebookChanged();

        MainToggles.OnToggleButtonClick = OnMainToggleClicked;

        PorfolioTypeToggles.OnToggleButtonClick = OnPorfolioToggleClicked;
        PorfolioContainerToggles.OnToggleEnabled = OnPorfolioContainerEnabled;


        OnShowDownloadNewVersionMsgChanged();
        // The main toggles stay hidden until OnLoadStatusChanged sees SUCCESS.
        MainToggles.gameObject.SetActive(false);
        OnSelectedPortfolioChanged();
    
    }

    /// <summary>
    /// A null selection closes both containers. Otherwise the container is chosen by IsLandscape
    /// and filled with the entry's title, rank, score, URL and contest.
    /// </summary>
    private void OnSelectedPortfolioChanged()
    {
        if (null == ViewModel.SelectedPortfolio)
        {
            PorfolioLandscape.Close();
            PorfolioPortrait.Close();
            return;
        }

        SelectedPorfolioContainer target;
        if (ViewModel.SelectedPortfolio.IsLandscape)
        {
            target = PorfolioLandscape;
        }
        else
        {
            target = PorfolioPortrait;
        }

        var rank = 0;

        var rankString = "Awaiting result";
        var scoreString = string.Empty;

        // Example: Rank "3" with Score 87 gives "Rank 3" and "Score 87%". A Rank of "0", an empty
        // one or a non-numeric one keeps "Awaiting result" with an empty score.
        if (Int32.TryParse(ViewModel.SelectedPortfolio.Rank, out rank) && rank > 0)
        {
            rankString = string.Format("Rank {0}", ViewModel.SelectedPortfolio.Rank);
            scoreString = string.Format("Score {0}%", ViewModel.SelectedPortfolio.Score);
        }

        target.Init(ViewModel.SelectedPortfolio.Title,
            rankString, scoreString,
            ViewModel.SelectedPortfolio.URL,
            ViewModel.SelectedPortfolio.Contest);

        // Subscribes to the container's download event. The handler ignores its argument and only
        // shows the portfolio-saved alert.
        if (_downloadSubscribedContainers.Add(target))
        {
            target.OnDownloadClicked += selectedPortfolio =>
            {
                ViewModel.ShowAlert(AlertFactory.CreatePortfolioSavedAlert(), null, null);
            };
        }
    }

    private void OnShowDownloadNewVersionMsgChanged()
    {
        DownloadNewVersionMsg.SetActive(ViewModel.ShowDownloadNewVersionMsg);
    }

    /// <summary>
    /// Shows or hides the whole panel. When showing, it raises the view's NGUI depth by 1000 so it
    /// draws above other UI. Bit 1 of the returned mask triggers panel-depth normalization and bit
    /// 2 triggers widget-depth normalization.
    /// </summary>
    private void OnEnabledChanged()
    {
        SelfContainer.SetActive(ViewModel.Enabled);
        if (ViewModel.Enabled)
        {
            var mask = 0;

            mask |= NGUITools.AdjustDepth(View.gameObject, 1000);

            if ((mask & 1) != 0)
            {
                NGUITools.NormalizePanelDepths();
            }
            if ((mask & 2) != 0)
            {
                NGUITools.NormalizeWidgetDepths();
            }
        }
    }

    /// <summary>
    /// Profile re-runs ViewModel.Init with its stored Parameter and turns the dialog camera on
    /// unless a download is in progress. Portfolio detaches SecondInit from
    /// DynamoDBService.OnProfileChanged when the view model asks for it, hides the download view,
    /// turns the camera off and selects the Dress category.
    /// </summary>
    private void OnMainToggleClicked(UIButton button)
    {
        var toggle = MainToggles.GetToggleItem(button);

        switch (toggle.Name)
        {
            case "Profile":
                ViewModel.Init(ViewModel.Parameter);

                if (!ViewModel.ProgressViewModel.IsDownloading)
                {
                    GameController.Instance.TurnOnDialogCamera();
                }
                break;
            case "Portfolio":
                if (ViewModel.NeedRemoveProfileChanged)
                {
                    DynamoDBService.OnProfileChanged -= ViewModel.SecondInit;
                }

                ViewModel.ProgressViewModel.HideDownlaodCommand.Execute(null);

                GameController.Instance.TurnOffDialogCamera();
                PorfolioTypeToggles.OnClick("Dress");
                break;
        }
    }

    /// <summary>
    /// For every category the command runs first, so PorfolioList holds that category's entries
    /// before PageContainer.Init and the count check read it. An empty list shows that category's
    /// empty-state toggle, and any entries show HasPorfolio.
    /// </summary>
    private void OnPorfolioToggleClicked(UIButton button)
    {
        var toggle = PorfolioTypeToggles.GetToggleItem(button);
        if (lastClicked == toggle.Name) return;

        switch (toggle.Name)
        {
            case "Dress":
                ViewModel.PortfolioDressupCommand.Execute(null);
                PageContainer.Init(ViewModel.PorfolioList, ViewModel.UpdatePortfolioElement);
                PorfolioContainerToggles.SetOn(ViewModel.PorfolioList.Count == 0 ? "NoFashion" : "HasPorfolio");
                break;
            case "Shop":
                ViewModel.PortfolioBoutiqueCommand.Execute(null);
                PageContainer.Init(ViewModel.PorfolioList, ViewModel.UpdatePortfolioElement);
                PorfolioContainerToggles.SetOn(ViewModel.PorfolioList.Count == 0 ? "NoBoutique" : "HasPorfolio");
                break;
            case "Makeup":
                ViewModel.PortfolioMakeupCommand.Execute(null);
                PageContainer.Init(ViewModel.PorfolioList, ViewModel.UpdatePortfolioElement);
                PorfolioContainerToggles.SetOn(ViewModel.PorfolioList.Count == 0 ? "NoMakeup" : "HasPorfolio");
                break;
            case "Daily":
                ViewModel.PortfolioDailyCommand.Execute(null);
                PageContainer.Init(ViewModel.PorfolioList, ViewModel.UpdatePortfolioElement);
                PorfolioContainerToggles.SetOn(ViewModel.PorfolioList.Count == 0 ? "NoDaily" : "HasPorfolio");
                break;
        }
        lastClicked = toggle.Name;
    }

    /// <summary>
    /// HasPorfolio re-lays out the grid. Each empty state sets its message from whether the profile
    /// is the player's own and how their level compares with ContestUnlockLevel. For example, the
    /// owner at level 5 with an unlock level of 9 gets the level message, while another player's
    /// profile always gets the "no entries" text.
    /// </summary>
    private void OnPorfolioContainerEnabled(ToggleItem toggleItem)
    {
        switch (toggleItem.Name)
        {
            case "HasPorfolio":
                HasPorfolioGrid.Reposition();
                break;
            case "NoFashion":
                if (ViewModel.IsMe)
                {
                    if (GameController.Instance.UserDataService.UserData.UserLevel >= GameController.Instance.UserDataService.ContestUnlockLevel)
                    {
                        toggleItem.Label.text = "No Challenge results yet. Come join in!";
                    }
                    else
                    {
                        toggleItem.Label.text = string.Format("Challenges will be available from level {0}.", GameController.Instance.UserDataService.ContestUnlockLevel);
                    }
                }
                else
                {
                    toggleItem.Label.text = "No challenge entries yet.";
                }
                break;
            case "NoBoutique":
                if (ViewModel.IsMe)
                {
                    if (GameController.Instance.UserDataService.UserData.UserLevel >= GameController.Instance.UserDataService.ContestUnlockLevel)
                    {
                        toggleItem.Label.text = "No Challenge results yet. Come join in!";
                    }
                    else
                    {
                        toggleItem.Label.text = string.Format("Challenges will be available from level {0}.", GameController.Instance.UserDataService.ContestUnlockLevel);
                    }
                }
                else
                {
                    toggleItem.Label.text = "No challenge entries yet.";
                }
                break;
            case "NoMakeup":
                if (ViewModel.IsMe)
                {
                    if (GameController.Instance.UserDataService.UserData.UserLevel >= GameController.Instance.UserDataService.ContestUnlockLevel)
                    {
                        toggleItem.Label.text = "No Challenge results yet. Come join in!";
                    }
                    else
                    {
                        toggleItem.Label.text = string.Format("Challenges will be available from level {0}.", GameController.Instance.UserDataService.ContestUnlockLevel);
                    }
                }
                else
                {
                    toggleItem.Label.text = "No challenge entries yet.";
                }
                break;
            case "NoDaily":
                if (ViewModel.IsMe)
                {
                    if (GameController.Instance.UserDataService.UserData.UserLevel >= GameController.Instance.UserDataService.ContestUnlockLevel)
                    {
                        toggleItem.Label.text = "No Challenge results yet. Come join in!";
                    }
                    else
                    {
                        toggleItem.Label.text = string.Format("Challenges will be available from level {0}.", GameController.Instance.UserDataService.ContestUnlockLevel);
                    }
                }
                else
                {
                    toggleItem.Label.text = "No challenge entries yet.";
                }
                break;
        }
    }

    /// <summary>
    /// Asks the NGUI table to lay out the status rows again once the view model reports they exist.
    /// </summary>
    private void OnIsProfileStatusCreatedChanged()
    {
        ProfileStatusTable.repositionNow = true;
    }

    /// <summary>
    /// Closing hides the panel and clears the view-model flag, so the two stay in step.
    /// </summary>
    private void OnCloseContactPanelButtonChanged(GameObject go)
    {
        ContactInfoPanel.gameObject.SetActive(false);
        ViewModel.IsContactInfoEnabled = false;
    }

    /// <summary>
    /// Opening shows the panel and sets the same flag.
    /// </summary>
    private void OnContactPanelButtonChanged(GameObject go)
    {
        ContactInfoPanel.gameObject.SetActive(true);
        ViewModel.IsContactInfoEnabled = true;
    }

    /// <summary>
    /// Reconfigures ContactInput on each click. A fresh onSubmit list drops any handler left by an
    /// earlier click, so one submit runs the command once. The initial value comes from
    /// DynamoDBService.MyUserProfile, not ViewModel.UserProfile.
    /// </summary>
    private void OnContactEditButtonChanged(GameObject go)
    {
        ContactInput.selectAllTextOnFocus = true;
        ContactInput.isSelected = true;
        ContactInput.onSubmit = new List<EventDelegate>();
        ContactInput.characterLimit = DynamoDBService.MAX_CONTACT_INFO_LIMIT;
        ContactInput.onValidate = FilterService.RemoveEmoji;
        ContactInput.value = DynamoDBService.MyUserProfile.contact_info;
        ContactInput.defaultText = "Enter your contact (optional)";
        // On submit the input is deselected, the command is run with the typed text, and the label
        // is refreshed from the view model's profile.
        ContactInput.onSubmit.Add(new EventDelegate(() =>
        {
            ContactInput.isSelected = false;
            ViewModel.EditContactInfoFinishCommand.Execute(ContactInput.value);
            ContactInfoLabel.text = ViewModel.UserProfile.contact_info;
        }));
    }

    /// <summary>
    /// Returns with no UI change while no profile is loaded. The picture is cleared first, so an
    /// earlier profile's texture is not left on screen. Other players' profiles show their online
    /// status and have the contact and description edit controls hidden.
    /// </summary>
    private void OnUserProfileChanged()
    {
        if (null == ViewModel.UserProfile)
        {
            return;
        }

        ProfilePic.mainTexture = null;
        ContactInfoLabel.text = ViewModel.UserProfile.contact_info;
        IDLabel.text = ViewModel.UserProfile.user_id;
        StatusLabel.text = string.Empty;
        if (ViewModel.IsMe)
        {
            // The owner's picture is requested when a Facebook user is known but has no picture
            // yet, and it arrives later through OnProfilePicChanged. Otherwise the current
            // picture, possibly null, is applied at once.
            if (null != ViewModel.FacebookService.Me && null == ViewModel.FacebookService.ProfilePic)
            {
                ViewModel.FacebookService.GetProfilePic();
            }
            else
            {
                OnProfilePicChanged(ViewModel.FacebookService.ProfilePic);
            }

            ContactPanelButton.gameObject.SetActive(true);
            ContactEditButton.gameObject.SetActive(true);
            ContactDescriptionLabel.gameObject.SetActive(true);
        }
        else
        {
            ContactDescriptionLabel.gameObject.SetActive(false);
            ContactEditButton.gameObject.SetActive(false);

            StatusLabel.text = ViewModel.UserProfile.OnlineStatus;
        }

        UserNameLabel.text = ViewModel.UserProfile.user_display_name;
        UserDescriptionLabel.text = ViewModel.UserProfile.status_message;
        UserLevelLabel.text = ViewModel.UserProfile.user_level;

        // The "you" label and the name and description edit buttons appear only on the player's
        // own profile.
        YOULabel.gameObject.SetActive(ViewModel.IsMe);
        UserNameEditButton.gameObject.SetActive(ViewModel.IsMe);
        UserDescriptionEditButton.gameObject.SetActive(ViewModel.IsMe);
    }

    /// <summary>
    /// Replays the current load status, so a profile that loaded before the view appeared still
    /// fills the labels. The contact panel always starts closed.
    /// </summary>
    public override void ViewWillAppear(bool animated)
    {
        base.ViewWillAppear(animated);

        OnLoadStatusChanged(ViewModel.LoadStatus);
            ContactInfoPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only SUCCESS fills the profile fields and reveals the main toggles.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Removes the handler added in ViewDidLoad.
        if (ViewModel != null)
        {
            ViewModel.FacebookService.OnProfilePicChanged -= OnProfilePicChanged;
        }

        base.Dispose(disposing);
    }

    protected override void OnLoadStatusChanged(LoadingStatus status)
    {
        base.OnLoadStatusChanged(status);

        if (LoadingStatus.SUCCESS == status)
        {
            OnUserProfileChanged();
            MainToggles.gameObject.SetActive(true);
        }
    }

    public override void ViewDidAppear(bool animated)
    {
        base.ViewDidAppear(animated);
        // The depth update goes through the main-thread dispatcher queue instead of running
        // inline.
        UIThreadDispatcher.Instance.EnqueueOnMainThread(() => { DownloadProgress.UpdatePanelDepth(); });
    }

    /// <summary>
    /// Only the owner's picture is shown, and it is also passed on through UpdateProfilePicCommand.
    /// For other players the texture stays null, as OnUserProfileChanged left it.
    /// </summary>
    private void OnProfilePicChanged(Texture2D tex)
    {
        if (ViewModel.IsMe)
        {
            ProfilePic.mainTexture = tex;
            ViewModel.UpdateProfilePicCommand.Execute(null);
        }
    }

    /// <summary>
    /// Fills the shared Input with the current name and the name length limit, and marks the edit
    /// as NAME.
    /// </summary>
    private void OnUserNameEditButtonClicked(GameObject go)
    {
        _CurrentEditType = EditType.NAME;
        Input.value = UserNameLabel.text;
        Input.characterLimit = DynamoDBService.MAX_NAME_LIMIT;
        Input.defaultText = "Enter a user name";
        Input.onValidate = FilterService.RemoveEmoji;
        StartEdit();
    }

    /// <summary>
    /// Same as the name edit but with the status-message text, limit and placeholder, and marks the
    /// edit as DESCRIPTION.
    /// </summary>
    private void OnUserDescriptionEditButtonClicked(GameObject go)
    {
        _CurrentEditType = EditType.DESCRIPTION;
        Input.value = UserDescriptionLabel.text;
        Input.characterLimit = DynamoDBService.MAX_STATUS_MSG_LIMIT;
        Input.defaultText = "Enter a status message";
        Input.onValidate = FilterService.RemoveEmoji;
        StartEdit();
    }

    /// <summary>
    /// Clearing onSubmit before adding the new delegate leaves exactly one submit handler, even if
    /// an earlier edit was never submitted. Selecting the input comes last, so it gains focus
    /// already configured.
    /// </summary>
    private void StartEdit()
    {
        OnEditFinishedDelegate = new EventDelegate(() => { OnEditFinished(); });
        Input.selectAllTextOnFocus = true;
        Input.onSubmit.Clear();
        Input.onSubmit.Add(OnEditFinishedDelegate);
        Input.isSelected = true;
    }

    /// <summary>
    /// Removing the delegate means a later submit does nothing until the next edit button click.
    /// The stored edit type picks the name or description command.
    /// </summary>
    private void OnEditFinished()
    {
        Input.onSubmit.Remove(OnEditFinishedDelegate);

        switch (_CurrentEditType)
        {
            case EditType.NAME:
                ViewModel.EditNameFinishCommand.Execute(Input.value);
                break;
            case EditType.DESCRIPTION:
                ViewModel.EditDescriptionFinishCommand.Execute(Input.value);
                break;
        }
    }

    /// <summary>
    /// Hides the previously shown toggle, or both toggles on the first call, and then shows the one
    /// matching ConnectedFacebook. Exactly one toggle is visible afterwards.
    /// </summary>
    private void OnConnectedFacebookChanged()
    {
        if (null == _CurrentFacebookToggle)
        {
            FBConnectedToggle.SetActive(false);
            FBDisconnectedToggle.SetActive(false);
        }
        else
        {
            _CurrentFacebookToggle.SetActive(false);
        }

        if (ViewModel.ConnectedFacebook)
        {
            _CurrentFacebookToggle = FBConnectedToggle;
        }
        else
        {
            _CurrentFacebookToggle = FBDisconnectedToggle;
        }
        _CurrentFacebookToggle.SetActive(true);
    }

    /// <summary>
    /// Opens or closes the options popup with a 0.3-second scale tween. A running tween with the
    /// enabler as its id is killed first, so a second click reverses from the current scale. For
    /// example, a click during opening at scale 0.5 finds the enabler still active and shrinks it
    /// from 0.5 to 0.
    /// </summary>
    private void OnProfileOptionButtonClicked(GameObject go)
    {
        if (DOTween.IsTweening(ProfileOptionEnabler))
        {
            DOTween.Kill(ProfileOptionEnabler);
        }

        float scaleTo = 0f;

        if (!ProfileOptionEnabler.activeSelf)
        {
            ProfileOptionEnabler.SetActive(true);
            ProfileOptionEnabler.transform.localScale = Vector3.zero;
            scaleTo = 1f;
        }

        ProfileOptionEnabler.transform.DOScale(scaleTo,0.3f).OnComplete(() => 
            {
                // scaleTo is captured by the callback, so only the closing tween deactivates the
                // enabler when it completes.
                if (scaleTo == 0f)
                {
                    ProfileOptionEnabler.SetActive(false);
                }
            }).SetId(ProfileOptionEnabler);
    }
}
