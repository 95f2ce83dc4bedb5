/*
 * Builds the main menu screen: on load it instantiates the menu bar prefab, creates five tab
 * controllers, and binds buttons, labels and panels to MainMenuViewModel through one binding set
 * that is applied after every binding is declared. Property changes on the view model and on
 * services reached through GameController come in through weak subscriptions, while quest,
 * camera-tap and tab-selection events use plain handlers that Dispose removes. Tab selection
 * decides which menu bar buttons are visible and how the status bar is layered. The shared
 * showTabs, AdsOfferIconReady and AdsVideoAvailable flags together decide whether the ads offer
 * button is shown, and other handlers size the boutique snapshot preview, pick its buttons by
 * snapshot mode and loop a wiggle on the ads offer icon.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.MvvmCross.Binding.Unity.Views;
using DG.Tweening;
using Gesture = RenraVex.Gesture;
using EvdaFen.Simulation;
using UIKit;
using UnityEngine;
using SellaZo.Binding.Converters;
using SellaZo.Models.DB;
using SellaZo.Services;

[MvxUnityView("Views/UI/VIPMainMenuView")]
public class MainMenuView : BaseTabBarViewController<MainMenuViewModel>
{
        /// <summary>
        /// Parent that ViewDidLoad moves the instantiated menu bar's TopRightMenuBar under; its
        /// anchors are recomputed on appear and after each tab change.
        /// </summary>
        public UIWidget MenuBarRoot;
        /// <summary>
        /// Prefab instantiated once per ViewDidLoad; only the copy in _menuBarInstance is used
        /// after that.
        /// </summary>
        public MenuBarContainer MenuBarContainerPrefabB;
        /// <summary>
        /// Menu bar copy this view owns; every menu handler reaches its buttons through it, and
        /// Dispose kills the tweens stored under its AdsOfferIcon id.
        /// </summary>
        MenuBarContainer _menuBarInstance;
        
        public SlotPanelView SlotPanel;
        public StatusBarView StatusBarView;
        public UILabel ToggleCheatLabel;
        public UIButton ToggleCheatButton;
        public UIButton BtnResetCrossPromo;
        /// <summary>
        /// Taken from GameController at load rather than set in the inspector, then its DataContext
        /// is bound to the view model's AskForAdvice.
        /// </summary>
        AskForAdviceView AskForAdviceView;
        ProfilePanelView ProfilePanelView;
        
        [Header("Snapshot boutique")]
        public UIPanel TakeBoutiqueSnapshotPanel;
        [Header("Snapshot boutique")]
        public UIPanel ShowBoutiqueSnapshotPreviewPanel;
        public UIButton TakeSnapshotBackButton;
        public UIButton TakeBoutiqueSnapshotButton;
        public UIButton SaveBoutiqueSnapshotButton;
        public UIButton CancelBoutiqueSnapshotButton;
        public UIButton ShareBoutiqueSnapshotButton;
        public UIButton OkBoutiqueSnapshotButton;
        /// <summary>
        /// Receives the snapshot texture; only its width changes, so its height stays as laid out.
        /// </summary>
        public UITexture SnapshotBoutiqueTexture;
        
        /// <summary>
        /// True while no tab is open, that is, when the last selection event carried a null view
        /// controller; it is set true before InitTab so handlers running before any selection see
        /// the bar as shown.
        /// </summary>
        bool showTabs;

        /// <summary>
        /// Last result of OnShowAdsOfferChanged: offer enabled and both its icon and reward image
        /// downloaded. It sets the button colour and the icon tween, not visibility.
        /// </summary>
        public bool ActiveAdsOfferButton;
        /// <summary>
        /// Cached copy of the view model's AdsOfferIconReady; one of the three flags ANDed to
        /// decide the ads offer button's visibility.
        /// </summary>
        public bool AdsOfferIconReady;
        /// <summary>
        /// Cached copy of RewardedVideoAvailble from the user data service; the third flag in the
        /// ads offer button rule.
        /// </summary>
        public bool AdsVideoAvailable;
        
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            
            // Recomputes the menu bar root's anchors once the view is shown, after the top-right
            // bar was moved under it during load.
            MenuBarRoot.UpdateAnchors();
        }
        

        protected override void ViewDidLoad()
        {
            base.ViewDidLoad();
            
            //UI
            var prefab = MenuBarContainerPrefabB.gameObject;
            // The prefab is instantiated before the null check below, so a load without a view
            // model still leaves this instance set, which Dispose relies on when it kills the icon
            // tweens.
            _menuBarInstance = ((Instantiate(prefab) as GameObject))
                .GetComponent<MenuBarContainer>();
            // Without a view model nothing is bound or subscribed; Dispose checks ViewModel for
            // null for this case.
            if (ViewModel == null)
            {
                return;
            }
            // Only the top-right bar is moved under MenuBarRoot; the scale and position reset
            // below act on the instance's own transform.
            _menuBarInstance.TopRightMenuBar.transform.parent = MenuBarRoot.transform;
            _menuBarInstance.transform.localScale = Vector3.one;
            _menuBarInstance.transform.localPosition = Vector3.zero;

  
            // Set before InitTab subscribes to tab selection and before the ads handlers below
            // read it.
            showTabs = true;
            InitTab();
            // Bindings declared on this set take effect only at set.Apply further down, so every
            // Bind call must come before it.
            var set = this.CreateBindingSet<MainMenuView, MainMenuViewModel>();
            // Two-way link between the tab bar's selected index and the view model; tab indices
            // follow the order in InitTab: 0 orders, 1 decorate, 2 dressup, 3 contest, 4
            // multi-boutiques.
            set.Bind(this).For(v => v.SelectedIndex).To(vm => vm.SelectedIndex);
            set.Bind(SlotPanel).For(v => v.DataContext).To(vm => vm.SlotPanel);

            set.Bind(TakeBoutiqueSnapshotButton).To(vm => vm.BoutiqueSnapshotCommand);
            set.Bind(TakeSnapshotBackButton).To(vm => vm.CancelTakeBoutiqueSnapshotPanelCommand);
            set.Bind(CancelBoutiqueSnapshotButton).To(vm => vm.OpenTakeBoutiqueSnapshotPanelCommand);
            set.Bind(SaveBoutiqueSnapshotButton).To(vm => vm.SaveBoutiqueSnapshotCommand);
            set.Bind(OkBoutiqueSnapshotButton).To(vm => vm.OkBoutiqueSnapshotCommand);
            set.Bind(ShareBoutiqueSnapshotButton).To(vm => vm.ShareBoutiqueSnapshotCommand);
            set.Bind(ShowBoutiqueSnapshotPreviewPanel.gameObject).For(v => v.active).To(vm => vm.ShowBoutiqueSnapshotPreview);
            set.Bind(TakeBoutiqueSnapshotPanel.gameObject).For(v => v.active).To(vm => vm.ShowTakeBoutiqueSnapShot);
            // Each weak subscription is handed to AddDisposable, so it ends with this view and
            // needs no removal in Dispose.
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.BoutiqueSnapshotTexture,
                OnBoutiqueSnapshotTextureChanged));
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.CurrentBoutiqueSnapshotMode,
                OnCurrentBoutiqueSnapshotModeChanged));


            // The shop floor's furniture popovers follow the furniture list.
            var furnitureList = new FurnitureListViewModel(ViewModel.UserDataService);
            // Init is called before the list is set as a DataContext, so the collection view gets
            // a list that is already set up.
            furnitureList.Init();
            var furnitureCollectionView = new GameObject("FurnitureCollectionView").AddComponent<FurnitureCollectionView>();
            // Parented with worldPositionStays false so the new object takes this view's local
            // space.
            furnitureCollectionView.transform.SetParent(transform, false);
            furnitureCollectionView.DataContext = furnitureList;
            // The customers' and staff's popovers and info views follow the character list.
            var characterList = new CharacterListViewModel(ViewModel.UserDataService);
            characterList.Init();
            var characterCollectionView = new GameObject("CharacterCollectionView").AddComponent<CharacterCollectionView>();
            characterCollectionView.transform.SetParent(transform, false);
            characterCollectionView.DataContext = characterList;

            AskForAdviceView = GameController.Instance.AskForAdviceViewObject;
            set.Bind(AskForAdviceView).For(v => v.DataContext).To(vm => vm.AskForAdvice);
            set.Bind(StatusBarView).For(v => v.DataContext).To(vm => vm.StatusBar);

            // The command parameter is the tab index: 0 opens orders, 1 decorate, 3 contest, 4 the
            // multi-boutiques map.
            set.Bind(_menuBarInstance.OrderButtonContainer.Button).To(vm => vm.TabCommand).CommandParameter(0);
            set.Bind(_menuBarInstance.OrderButtonContainer.AnimatedOrderButton).For(x => x.ReadyCount).To(vm => vm.SlotPanel.ReadySlotCount);
            // Shows the same ready-slot count that drives the animated button, formatted as text
            // with "{0}".
            set.Bind(_menuBarInstance.OrderButtonContainer.CatalogIndicatorLabel).To(vm => vm.SlotPanel.ReadySlotCount).WithConversion(Converters.StringFormat, "{0}");
            set.Bind(_menuBarInstance.ContestButtonContainer.AnimatedMapButton).For(x => x.ReadyCount).To(vm => vm.ReadyContestCount);
            set.Bind(_menuBarInstance.ContestButtonContainer.MapIndicatorLabel).To(vm => vm.ReadyContestCount).WithConversion(Converters.StringFormat, "{0}");
            // The reset button is hidden at load and never bound.
            BtnResetCrossPromo.gameObject.SetActive(false);
            set.Bind(ToggleCheatLabel.gameObject).To(vm => vm.UserDataService.UserData.IsCheating);
            set.Bind(ToggleCheatButton).To(vm => vm.ToggleCheatCommand);
            set.Bind(_menuBarInstance.DecorateButton).To(vm => vm.TabCommand).CommandParameter(1);
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.ShowMainMenuBar,
                (s, e) => OnShowMainMenuBarChanged()));
            set.Bind(_menuBarInstance.SettingsButton).To(vm => vm.ShowSettingsCommand);
            set.Bind(_menuBarInstance.AnimatedQuestButton.Button).To(vm => vm.ShowQuestCommand);
            set.Bind(_menuBarInstance.DressupButton).To(vm => vm.ShowDressupViewCommand);
            set.Bind(_menuBarInstance.AdsOfferButton).To(vm => vm.ShowAdsOfferPanelCommand);
            set.Bind(_menuBarInstance.AdsOfferIcon).To(vm => vm.AdsOfferIconTexture);
            set.Bind(_menuBarInstance.ContestButton).To(vm => vm.TabCommand).CommandParameter(3);
            // The unlock level passed to the converter is read once here, so the button turns on
            // when UserLevel reaches the level current at load; for a level of 5, levels 4 and 5
            // give hidden and shown.
            set.Bind(_menuBarInstance.ContestButton.gameObject).For("active").To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.GreaterThanOrEqualTo, ViewModel.UserDataService.ContestUnlockLevel);
            set.Bind(_menuBarInstance.MapButtonContainer.AnimatedMapButton).For(x => x.ReadyCount).To(vm => vm.MultiBoutiquesPanelViewModel.TotalReadyCount);
            set.Bind(_menuBarInstance.MapButtonContainer.MapIndicatorLabel).To(vm => vm.MultiBoutiquesPanelViewModel.TotalReadyCount).WithConversion(Converters.StringFormat, "{0}");
            set.Bind(_menuBarInstance.MapButtonContainer.Button).To(vm => vm.TabCommand).CommandParameter(4);
            set.Bind(_menuBarInstance.MapButtonContainer.gameObject).For("active").To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.GreaterThanOrEqualTo, ViewModel.UserDataService.MapUnlockLevel);
            //If can unlock Profile, active Profile button
            if (GameController.Instance.HasUnlockedProfile)
            {
                // Bound only when the profile is unlocked; otherwise the button is hidden once
                // below and never bound.
                set.Bind(_menuBarInstance.ProfileButton.gameObject).For("active").To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.GreaterThanOrEqualTo, GameController.Instance.ProfileUnlockLevel);
            }
            else
            {
                _menuBarInstance.ProfileButton.gameObject.SetActive(false);
            }
            set.Bind(_menuBarInstance.SpecialDealIndicatorView).For(x => x.DataContext).To(vm => vm.SpecialDealIndicatorViewModel);
            // The boost toggle shows the boost panel; each boost's button, from its unlock level,
            // opens the panel on that boost.
            set.Bind(_menuBarInstance.BoostToggle).To(vm => vm.EnableBoostToggle);
            // The boost panel is created as a controller for the boost view model, and only its
            // active state is bound to the toggle.
            var boostUpPanel = (UIViewController)this.CreateViewControllerFor(ViewModel.BoostUpPanelViewModel);
            set.Bind(boostUpPanel.gameObject).For("active").To(vm => vm.EnableBoostToggle);
            set.Bind(_menuBarInstance.TipsBoostButton.gameObject).For("active").To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.GreaterThanOrEqualTo, GameController.Instance.BoostTipsUnlockLevel);
            set.Bind(_menuBarInstance.SoldOutBoostButton.gameObject).For("active").To(vm => vm.UserDataService.UserData.UserLevel).WithConversion(Converters.GreaterThanOrEqualTo, GameController.Instance.BoostSoldOutUnlockLevel);
            // The mode is switched before the toggle is set, so the panel opens already showing
            // that boost.
            EventDelegate.Add(_menuBarInstance.TipsBoostButton.onClick, () => { ViewModel.BoostUpPanelViewModel.ChangeToTipsBoostMode(); ViewModel.EnableBoostToggle = true; });
            EventDelegate.Add(_menuBarInstance.SoldOutBoostButton.onClick, () => { ViewModel.BoostUpPanelViewModel.ChangeToSoldOutBoostMode(); ViewModel.EnableBoostToggle = true; });
            set.Bind(_menuBarInstance.ProfileButton).To(vm => vm.ShowProfileCommand);
            
            ViewModel.FacebookService.OnProfilePicChanged += OnProfilePicChanged;
            OnProfilePicChanged(ViewModel.FacebookService.ProfilePic);
            
            // The share button starts off; OnViewControllerSelected turns it on later when its
            // conditions hold.
            GameController.Instance.StatusBarViewModel.SetShareBoutiqueBtn(false);


            set.Apply();
            
            // Subscriptions made after Apply react only to later changes, so the handlers are also
            // called once further down to show current values.
            AddDisposable(
                GameController.Instance.QuestService.WeakSubscribe(() => GameController.Instance.QuestService.ShowNewQuestIndicator,
                    OnShowQuestState));

            AddDisposable(ViewModel.UserDataService.UserData.WeakSubscribe(
                () => ViewModel.UserDataService.UserData.UserLevel,
                OnLevelUp));

            
            AddDisposable(GameController.Instance.AdsOfferService.WeakSubscribe(
                () => GameController.Instance.AdsOfferService.EnabledAdsOffer,
                (s, e) => OnShowAdsOfferChanged()));
            
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.AdsOfferRemainingGameTime,
                (s, e) => OnAdsOfferTimeChanged()));
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.NextAdsOfferRemainingGameTime,
                (s, e) => OnAdsOfferTimeChanged()));
            
            AddDisposable(ViewModel.WeakSubscribe(
                () => ViewModel.AdsOfferIconReady,
                (s, e) => OnAdsOfferIconReadyChanged()));
            
            AddDisposable(GameController.Instance.UserDataService.WeakSubscribe(
                () => GameController.Instance.UserDataService.RewardedVideoAvailble,
                (s, e) => OnAdsRewardedVideoAvailbleChanged()));
            
            // Applies the current quest indicator and text, since the subscription above fires
            // only on change.
            OnShowQuestState(null, null);
            CameraController.Instance.Tap += OnCameraTap;
            // The view model's own load step runs after all bindings and subscriptions are in
            // place.
            ViewModel.ViewDidLoad();
            
            // The icon-ready handler runs first and reads AdsVideoAvailable before the next call
            // refreshes it; the video handler then re-evaluates the same three-flag rule with
            // fresh data.
            OnAdsOfferIconReadyChanged();
            OnAdsRewardedVideoAvailbleChanged();
            OnShowAdsOfferChanged();
            
            GameController.Instance.QuestService.OnQuestAdded += OnQuestChanged;
            GameController.Instance.QuestService.OnQuestCompleted += OnQuestChanged;
            // Called with null to set the time indicator at load; the handler ignores its
            // argument.
            OnQuestChanged(null);
        }

        private void OnBoutiqueSnapshotTextureChanged(object sender, PropertyChangedEventArgs e)
        {
            // Keeps a fixed display height of 613 and scales width by aspect. For example,
            // 1024×768 gives 1.333 × 613 ≈ 817. A cleared texture (after saving) leaves it.
            if (ViewModel.BoutiqueSnapshotTexture == null)
                return;
            float aspectRatio = (float)ViewModel.BoutiqueSnapshotTexture.width / (float)ViewModel.BoutiqueSnapshotTexture.height;
            float width = 613 * aspectRatio;
            // The cast truncates toward zero, so 817.33 becomes 817.
            SnapshotBoutiqueTexture.width = (int)width;
            SnapshotBoutiqueTexture.mainTexture = ViewModel.BoutiqueSnapshotTexture;
        }

        /// <summary>
        /// Quest mode shows only the Ok button. Every other mode shows Save, and Share only when
        /// the view model allows sharing and the mode is Normal.
        /// </summary>
        private void OnCurrentBoutiqueSnapshotModeChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ViewModel.CurrentBoutiqueSnapshotMode == MainMenuViewModel.BoutiqueSnapshotMode.Quest)
            {
                SaveBoutiqueSnapshotButton.gameObject.SetActive(false);
                OkBoutiqueSnapshotButton.gameObject.SetActive(true);
                ShareBoutiqueSnapshotButton.gameObject.SetActive(false);
            }
            else
            {
                SaveBoutiqueSnapshotButton.gameObject.SetActive(true);
                OkBoutiqueSnapshotButton.gameObject.SetActive(false);
                ShareBoutiqueSnapshotButton.gameObject.SetActive(ViewModel.ShowShareBoutiqueSnapshotButton && ViewModel.CurrentBoutiqueSnapshotMode == MainMenuViewModel.BoutiqueSnapshotMode.Normal);
            }
        }

        private void OnShowMainMenuBarChanged()
        {
            // Both this handler and OnViewControllerSelected set the top-right bar's visibility;
            // the last one to run decides.
            _menuBarInstance.TopRightMenuBar.gameObject.SetActive(ViewModel.ShowMainMenuBar);
        }

        private void OnQuestChanged(OmgQuest obj)
        {
            var questTimeLimit = GameController.Instance.QuestService.HasTimeLimitQuestUnderOneDay();
            // SetActive is called only when the indicator's state differs from the service's
            // answer.
            if (_menuBarInstance.AnimatedQuestButton.TimeImageIndicator.activeSelf != questTimeLimit)
            {
                _menuBarInstance.AnimatedQuestButton.TimeImageIndicator.SetActive(questTimeLimit);
            }
        }

        void BindOldUI(MvxFluentBindingDescriptionSet<MainMenuView,MainMenuViewModel> bindingSet)
        {
            bindingSet.Bind(_menuBarInstance.CoinConainer.CoinLabel).To(vm => vm.UserDataService.UserData.UserCoin);
            bindingSet.Bind(_menuBarInstance.GemConainer.GemLabel).To(vm => vm.UserDataService.UserData.UserGem);
            bindingSet.Bind(_menuBarInstance.XPContainer.LevelLabel).To(vm => vm.UserDataService.UserData.UserLevel);
            bindingSet.Bind(_menuBarInstance.XPContainer.XpLabel).To(vm => vm.XpBarLabelText);
            bindingSet.Bind(_menuBarInstance.XPContainer.XpProgressBar).For(x => x.fillAmount).To(vm => vm.XpBarProgress).OneWay();
            bindingSet.Bind(_menuBarInstance.XPContainer.XpDetailsBox.gameObject).For(v => v.active).To(vm => vm.ShowXpDetailsBox);
            bindingSet.Bind(_menuBarInstance.XPContainer.Button).To(vm => vm.GainXpCommand);
            bindingSet.Bind(_menuBarInstance.CoinConainer.Button).To(vm => vm.GainCoinsCommand);
            bindingSet.Bind(_menuBarInstance.GemConainer.Button).To(vm => vm.GainGemsCommand);
            bindingSet.Bind(_menuBarInstance.XPContainer.Button.gameObject).For("active").To(vm => vm.ShowXpContainer);
            bindingSet.Bind(_menuBarInstance.CoinConainer.Button.gameObject).For("active").To(vm => vm.ShowCoinGemContainer);
            bindingSet.Bind(_menuBarInstance.GemConainer.Button.gameObject).For("active").To(vm => vm.ShowCoinGemContainer);

        }

        private void OnProfilePicChanged(Texture2D tex)
        {
        }
        
        /// <summary>
        /// Copies the service's new-quest flag and state text onto the animated quest button;
        /// called once at load with null arguments and then on each flag change.
        /// </summary>
        private void OnShowQuestState(object sender, PropertyChangedEventArgs e)
        {
            _menuBarInstance.AnimatedQuestButton.Showing = GameController.Instance.QuestService.ShowNewQuestIndicator;
            _menuBarInstance.AnimatedQuestButton.LabelQuestState.text = GameController.Instance.QuestService.QuestStateText;
        }
        
        private void OnLevelUp(object sender, PropertyChangedEventArgs e)
        {
            // Any change to UserLevel refreshes the whole menu bar, so level-gated buttons are
            // redrawn.
            _menuBarInstance.RefreshUI();
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handlers added with += during load; the weak subscriptions are ended
            // through AddDisposable instead.
            ViewControllerSelected -= OnViewControllerSelected;
            CameraController.Instance.Tap -= OnCameraTap;
            GameController.Instance.QuestService.OnQuestAdded -= OnQuestChanged;
            GameController.Instance.QuestService.OnQuestCompleted -= OnQuestChanged;
            if (ViewModel != null)
            {
                ViewModel.FacebookService.OnProfilePicChanged -= OnProfilePicChanged;
            }
            if (_menuBarInstance != null)
            {
                // Stops the looping icon sequence, which is stored under the AdsOfferIcon id.
                DOTween.Kill(_menuBarInstance.AdsOfferIcon);
            }

            base.Dispose(disposing);
        }

        void InitTab()
        {
            // The call order fixes the tab indices used by TabCommand parameters and by
            // SelectedIndex checks.
            var ordersVC = CreateTabFor(ViewModel.OrderViewModel);
            var decorateVC = CreateTabFor(ViewModel.DecorateViewModel);
            var dressupVC = CreateTabFor(ViewModel.DressupViewModel);
            var contestVC = CreateTabFor(ViewModel.ContestViewModel);
            var multiBoutiquesVC = CreateTabFor(ViewModel.MultiBoutiquesPanelViewModel);

            ViewControllers = new List<UIViewController>(new[] { ordersVC, decorateVC, dressupVC, contestVC, multiBoutiquesVC });
            // Subscribed after the controllers are set; Dispose removes it.
            ViewControllerSelected += OnViewControllerSelected;
        }
        
        UIViewController CreateTabFor(IMvxViewModel viewModel)
        {
            // Each tab controller and its navigation wrapper start inactive and hidden, so no tab
            // shows until one is selected.
            var vc = this.CreateViewControllerFor(viewModel) as UIViewController;
            vc.gameObject.SetActive(false);
            vc.View.Hidden = true;

            var navigationController = UINavigationController.Create().InitWithRootViewController(vc);
            navigationController.gameObject.SetActive(false);
            navigationController.View.Hidden = true;

            // The navigation controller, not the view model's own controller, is what the tab bar
            // holds.
            return navigationController;
        }
        
        void OnAdsRewardedVideoAvailbleChanged()
        {
            AdsVideoAvailable = GameController.Instance.UserDataService.RewardedVideoAvailble;
            // With no rewarded video the ads button is hidden, whatever the other two flags say.
            if (AdsVideoAvailable == false)
            {
                if (_menuBarInstance.AdsOfferButton.gameObject.activeSelf)
                {
                    _menuBarInstance.AdsOfferButton.gameObject.SetActive(false);
                }
            }
            else
            {
                // When video becomes available the button is shown only if it was hidden and the
                // icon is ready and no tab is open.
                if (!_menuBarInstance.AdsOfferButton.gameObject.activeSelf)
                {
                    _menuBarInstance.AdsOfferButton.gameObject.SetActive(AdsOfferIconReady && showTabs && AdsVideoAvailable);
                }
            }
        }
        void OnAdsOfferIconReadyChanged()
        {
            AdsOfferIconReady = ViewModel.AdsOfferIconReady;
            // Only a ready icon changes visibility here; if the icon stops being ready, the button
            // keeps its current state.
            if (AdsOfferIconReady)
            {
                _menuBarInstance.AdsOfferButton.gameObject.SetActive(AdsOfferIconReady && showTabs && AdsVideoAvailable); 
            }
        }

        void OnAdsOfferTimeChanged()
        {
            if (ViewModel.ShowNextAdsOfferRemainingTime)
            {
                // The remaining time is divided by 10 and given an "s" suffix; a value of 250
                // shows as "25s". The next-offer time is used when ShowNextAdsOfferRemainingTime
                // is set.
                _menuBarInstance.AdsOfferTimerLabel.text = (ViewModel.NextAdsOfferRemainingGameTime / 10) + "s";
            }
            else
            {
                _menuBarInstance.AdsOfferTimerLabel.text = (ViewModel.AdsOfferRemainingGameTime / 10) + "s";    
            }
            
        }

        void OnShowAdsOfferChanged()
        {
            // The offer counts as active only when the service enables it and both downloads are
            // done; any missing part gives the inactive colour and no wiggle.
            ActiveAdsOfferButton = GameController.Instance.AdsOfferService.EnabledAdsOffer
                                   && GameController.Instance.AdsOfferService.IsIconDownloaded() 
                                   && GameController.Instance.AdsOfferService.IsRewardImageDownloaded();
            if (ActiveAdsOfferButton)
            {
                _menuBarInstance.AdsOfferBtnBackground.color = new Color(0.09019608f,0.6941177f,0.7725491f);
                
                // Rewinding and killing by id first keeps repeated calls from stacking more than
                // one looping sequence on the icon.
                DOTween.Rewind(_menuBarInstance.AdsOfferIcon);
                DOTween.Kill(_menuBarInstance.AdsOfferIcon);
                // One cycle resets the rotation, waits 1s, starts a 1s punch of 20 degrees on z
                // with 5 vibrations, waits 1.3s and resets again, so it repeats every 2.3s with
                // the punch running during the second wait.
                Sequence tween = DOTween.Sequence();
                tween.AppendCallback(() =>
                {
                    _menuBarInstance.AdsOfferIcon.transform.rotation = Quaternion.identity;
                });
                tween.AppendInterval(1f);
                tween.AppendCallback(() =>
                {
                    _menuBarInstance.AdsOfferIcon.transform.DOPunchRotation(new Vector3(0f, 0f, 20f), 1f, 5).SetEase(Ease.OutSine);
                });
                tween.AppendInterval(1.3f);
                tween.AppendCallback(() =>
                {
                    _menuBarInstance.AdsOfferIcon.transform.rotation = Quaternion.identity;
                });
                // The id lets later calls and Dispose find and kill this sequence; -1 loops it
                // without end.
                tween.SetId(_menuBarInstance.AdsOfferIcon).SetLoops(-1).Play();
            }
            else
            {
                _menuBarInstance.AdsOfferBtnBackground.color = new Color(0.5529412f,0.5529412f,0.5529412f);
                DOTween.Rewind(_menuBarInstance.AdsOfferIcon);
                DOTween.Kill(_menuBarInstance.AdsOfferIcon);
                // Rotation is reset after the kill so the icon is not left tilted mid-punch.
                _menuBarInstance.AdsOfferIcon.transform.rotation = Quaternion.identity;
            }
        }

        void OnViewControllerSelected(object sender, UITabBarSelectionEventArgs e)
        {
            // A null controller in the event means no tab is open, which shows the menu bar
            // buttons; selecting any tab hides them.
            showTabs = e.ViewController == null;
            _menuBarInstance.DressupButton.gameObject.SetActive(showTabs);
            _menuBarInstance.OrderButtonContainer.Button.gameObject.SetActive(showTabs);
            _menuBarInstance.DecorateButton.gameObject.SetActive(showTabs);
            _menuBarInstance.AdsOfferButton.gameObject.SetActive(AdsOfferIconReady && showTabs && AdsVideoAvailable);
            _menuBarInstance.AnimatedQuestButton.Button.gameObject.SetActive(showTabs);
            _menuBarInstance.SettingsButton.gameObject.SetActive(showTabs);
            // The level-gated buttons are touched only once unlocked, so closing a tab never shows
            // a locked button. These checks use fixed levels 5 and 7, apart from the bound unlock
            // levels.
            if (ShowContestButton)
            {
                _menuBarInstance.ContestButton.gameObject.SetActive(showTabs);    
            }
            if (ShowMapButton)
            {
                _menuBarInstance.MapButtonContainer.Button.gameObject.SetActive(showTabs);
            }
            if (ShowProfileButton)
            {
                _menuBarInstance.ProfileButton.gameObject.SetActive(showTabs);
            }
            _menuBarInstance.DressupButton.gameObject.SetActive(showTabs);
            // The top-right bar shows only when SelectedIndex is outside 0 to 3, for example 4 for
            // the multi-boutiques map.
            _menuBarInstance.TopRightMenuBar.gameObject.SetActive(SelectedIndex != 3
                                                                  && SelectedIndex != 2
                                                                  && SelectedIndex != 1
                                                                  && SelectedIndex != 0);
            _menuBarInstance.SpecialDealIndicatorView.OnCanShowChanged(showTabs);
            
            // The share button shows only when sharing is enabled, tab 1 (decorate) is selected
            // and the user has a club.
            if (ViewModel.VersionController.ShareBoutiqueEnabled)
            {
                GameController.Instance.StatusBarViewModel.SetShareBoutiqueBtn(SelectedIndex == 1 
                                                                               && ViewModel.ClubService.HasClub);    
            }
            else
            {
                GameController.Instance.StatusBarViewModel.SetShareBoutiqueBtn(false);
            }
            
            
            
            // With no tab open the status bar panel depth goes to -8 with the flag false; tabs 0
            // to 3 raise it to 13 with true, tab 4 closes status bar popups instead, and any other
            // index leaves it as it is.
            if (showTabs)
            {
                GameController.Instance.StatusBarViewModel.SetPanelDepth(-8, false);
            }
            else
            {
                switch (SelectedIndex)
                {
                    case 3:
                        GameController.Instance.StatusBarViewModel.SetPanelDepth(13, true);
                        break;
                    case 2:
                        GameController.Instance.StatusBarViewModel.SetPanelDepth(13, true);
                        break;
                    case 1:
                        GameController.Instance.StatusBarViewModel.SetPanelDepth(13, true);
                        break;
                    case 0:
                        GameController.Instance.StatusBarViewModel.SetPanelDepth(13, true);
                        break;
                    case 4:
                        GameController.Instance.StatusBarViewModel.CloseStatusBarPopups(true);
                        break;
                }
            }

            // Update the button constraints
            MenuBarRoot.UpdateAnchors();
            // Runs after every visibility change above, so the menu bar is redrawn with the new
            // button set.
            _menuBarInstance.RefreshUI();

        }

        void CreateSlotPanel()
      {
      }

        private void OnCameraTap(Gesture gesture)
    {
        // Every camera tap goes to the view model; the handler is added only after the null check
        // in ViewDidLoad and removed in Dispose.
        ViewModel.OnTapScreen();
    }
      
      public bool ShowContestButton
      {
          // Fixed threshold: level 5 or above counts as unlocked, so level 4 gives false.
          get { return ViewModel.UserDataService.UserData.UserLevel >= 5; }
      }
      
      public bool ShowMapButton
      {
          // Fixed threshold: level 7 or above counts as unlocked.
          get { return ViewModel.UserDataService.UserData.UserLevel >= 7; }
      }
      public bool ShowProfileButton
      {
          // Reads the profile unlock level on each call, unlike the bound version, which captures
          // it at load.
          get { return ViewModel.UserDataService.UserData.UserLevel >= GameController.Instance.ProfileUnlockLevel; }
      }

      void Update()
      {
          
      }
}
