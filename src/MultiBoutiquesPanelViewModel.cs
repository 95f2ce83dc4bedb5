/*
 * Builds the map panel of boutiques. MultiBoutiquesPanelViewModel turns the service's boutique
 * list into one MultiBoutiquesElementViewModel per currently available boutique, sorted by unlock
 * level. Each element works out its own lock state from the user level and the boutiques the user
 * owns, and refreshes itself when the level changes. Tapping an element calls back into the
 * panel's SelectedBoutique, which loads an owned boutique or first spends gems or coins to unlock
 * it. A 30-second repeating timer, marshalled onto the main thread, recounts ready orders per
 * element and in total. Init creates that timer and the list the count walks, and Dispose stops
 * the timer.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using System.Timers;

using Cirrious.CrossCore;
using Cirrious.CrossCore.WeakSubscription;

using Cirrious.MvvmCross.ViewModels;

using SellaZo.Models.DB;
using SellaZo.Services;
using System.Runtime.CompilerServices;

/// <summary>
/// One map entry for a single boutique; the lock flags and cost are recomputed by UpdateElement,
/// and selection is passed up through the callback supplied by the panel.
/// </summary>
public class MultiBoutiquesElementViewModel : BaseViewModel {

	/// <summary>
	/// Order matters: IsGemBoutique is set before UpdateElement because the cost depends on it, and
	/// the weak subscription reruns UpdateElement whenever UserLevel changes, so a level-up can
	/// unlock entries without a reload.
	/// </summary>
	public MultiBoutiquesElementViewModel(UserDataService userDataService, Boutique boutique, bool isCurrentBoutique, Action<Boutique> selectedCB){
		this.UserDataService = userDataService;
		this.Boutique = boutique;
		_selectedCB = selectedCB;
		this.IsCurrentBoutique = isCurrentBoutique;
		this.IsGemBoutique = boutique.UnlockGem > 0;
		this.AddDisposable (this.UserDataService.UserData.WeakSubscribe (() => this.UserDataService.UserData.UserLevel, this.OnUserLevelChanged));

		UpdateElement ();
		this.IsAnimated = false;
	}

	/// <summary>
	/// These three are filled only by UpdateElement and raise no change notification of their own.
	/// </summary>
	public string BoutiqueName { get { return _boutiqueName; } }
	public int BoutiqueLockLevel { get { return _boutiqueLockLevel; } }
	public int BoutiqueLockCost { get { return _boutiqueLockCost; } }

	/// <summary>
	/// True when either IsLevelLocked or IsBuyLocked is true; set together with them in
	/// UpdateElement.
	/// </summary>
	public bool IsLocked { 
		get { return _isLocked; } 
		set { this._isLocked = value; this.RaisePropertyChanged(() => this.IsLocked); }
	}
	public bool IsLevelLocked { 
		get { return _isLevelLocked; } 
		set { this._isLevelLocked = value; this.RaisePropertyChanged(() => this.IsLevelLocked); }
	}
	/// <summary>
	/// True only when the level requirement is met but the user owns no matching UserBoutique; it
	/// is kept false while level-locked, so the two flags never both hold.
	/// </summary>
	public bool IsBuyLocked { 
		get { return _isBuyLocked; } 
		set { this._isBuyLocked = value; this.RaisePropertyChanged(() => this.IsBuyLocked); }
	}

	/// <summary>
	/// Ready-order count for this boutique, written by the panel's CheckForReadyOrders and left
	/// untouched while the entry is locked.
	/// </summary>
	public int NotificationCount {
		get { return _notificationCount; }
		set { this._notificationCount = value; this.RaisePropertyChanged(() => this.NotificationCount); }
	}

	public bool IsCurrentBoutique {
		get { return _isCurrentBoutique; }
		set { this._isCurrentBoutique = value; this.RaisePropertyChanged(() => this.IsCurrentBoutique); }
	}

	/// <summary>
	/// Fixed at construction from UnlockGem &gt; 0; decides whether BoutiqueLockCost is a gem or a
	/// coin price.
	/// </summary>
	public bool IsGemBoutique {
		get { return _isGemItem; }
		set { this._isGemItem = value; this.RaisePropertyChanged(() => this.IsGemBoutique); }
	}

	/// <summary>
	/// Highlight flag set by the panel's HighlightBoutique and cleared by OnLeave or at
	/// construction.
	/// </summary>
	public bool IsAnimated {
		get { return _isAnimated; }
		set { this._isAnimated = value; this.RaisePropertyChanged(() => this.IsAnimated); }
	}
		
    private string _boutiqueName;
    private int _boutiqueLockLevel;
    private int _boutiqueLockCost;
    private bool _isLocked;
    private bool _isLevelLocked;
    private bool _isBuyLocked;
	private int _notificationCount;
	private bool _isCurrentBoutique;
	private bool _isGemItem;
	private bool _isAnimated;

	/// <summary>
	/// Public field without change notification; the panel matches entries to boutiques by its
	/// BoutiqueId.
	/// </summary>
	public Boutique Boutique;
	private Action<Boutique> _selectedCB;

	private void OnUserLevelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e){
		UpdateElement ();
	}

	/// <summary>
	/// Example: at user level 5 with UnlockLevel 8, IsLevelLocked and IsLocked are true and
	/// IsBuyLocked is false. At level 10 with no UserBoutique, IsBuyLocked and IsLocked are true.
	/// Once the boutique is owned, all three are false.
	/// </summary>
	private void UpdateElement(){

		if (this.Boutique == null) {
			return;
		}

		this._boutiqueName = this.Boutique.BoutiqueName;
		this._boutiqueLockLevel = this.Boutique.UnlockLevel;
		// UnlockGem 20 gives a cost of 20 gems; UnlockGem 0 falls back to UnlockCoin.
		this._boutiqueLockCost = (IsGemBoutique == false ? this.Boutique.UnlockCoin : this.Boutique.UnlockGem);

		this.IsLevelLocked = this.UserDataService.UserData.UserLevel < this._boutiqueLockLevel;

		if (!this.IsLevelLocked) {

			UserBoutique ub = this.UserDataService.GetUserBoutiqueByBoutiqueId(this.Boutique.BoutiqueId);
			this.IsBuyLocked = ub == null;
		} else {
			this.IsBuyLocked = false;
		}

		this.IsLocked = this.IsBuyLocked || this.IsLevelLocked;

		// BoutiqueIconName is computed from Boutique rather than stored, so its change is
		// announced here explicitly.
		this.RaisePropertyChanged(() => this.BoutiqueIconName);

	}
	/// <summary>
	/// Entry point for the panel to recompute lock state after an unlock or a download check.
	/// </summary>
	public void RefreshAfterBuy(){
		this.UpdateElement ();
	}


	#region Commands

	private ICommand _selectBoutiqueCommand;
	public ICommand SelectBoutiqueCommand { 
		get {
			// Created lazily once. The callback fires only for a non-current boutique that is
			// level-unlocked, or when IsCheating is set. A buy-locked entry still passes, and this
			// is how the panel's purchase path is reached.
			return _selectBoutiqueCommand ?? (_selectBoutiqueCommand = new MvxCommand(() => {
				
				if(_selectedCB != null && this.Boutique != null && this.IsCurrentBoutique == false){
					if(this.UserDataService.UserData.IsCheating || this.IsLevelLocked == false){
						this._selectedCB(this.Boutique);
					}
				}
			}));}	
	}

	#endregion


	/// <summary>
	/// BoutiqueId 3 gives boutique_icon_3; the name is empty without a boutique.
	/// </summary>
	public string BoutiqueIconName {
		get {
			return this.Boutique != null ? string.Format("boutique_icon_{0}", this.Boutique.BoutiqueId) : string.Empty;
		}
	}

	public string BoutiqueThumbnail {
		get {
			return this.Boutique != null ? this.Boutique.ShopThumbnailPath : string.Empty;
		}
	}

	protected override void Dispose (bool disposing){
		base.Dispose (disposing);
	}

}

/// <summary>
/// Owns the list of element view models, the ready-order timer, and the unlock-and-load flow
/// triggered by selecting an element.
/// </summary>
public class MultiBoutiquesPanelViewModel : BaseViewModel {

	private Timer checkOrderTimer;
	private bool hasEnteredMap;

	public MultiBoutiquesPanelViewModel (UserDataService userDataService){
		this.UserDataService = userDataService;
	}

	/// <summary>
	/// Must be called before use. Elapsed fires on a thread-pool thread, so each count is pushed
	/// onto the main thread before bindable properties change. The list is built before the first
	/// count because CheckForReadyOrders iterates it.
	/// </summary>
	public void Init(){
		this.checkOrderTimer = new Timer (30000);
		this.checkOrderTimer.AutoReset = true;
		this.checkOrderTimer.Elapsed += (sender, e) => this.InvokeOnMainThread(() => this.CheckForReadyOrders());
		this.checkOrderTimer.Start ();
		this.ReloadBoutiqueList ();
		this.CheckForReadyOrders ();
	}


	/// <summary>
	/// The optional parameters are ignored. An element's count is the slots in its boutique whose
	/// ReceiveTime has reached GameTime and which hold a product (ProductId &gt; 0). Example: if
	/// the current boutique has 2 ready and another has 3, the badges show 2 and 3 and
	/// TotalReadyCount is 3, because the current boutique is left out of the total.
	/// </summary>
	public void CheckForReadyOrders(object sender = null, ElapsedEventArgs e = null) {

		int total = 0;

		foreach (MultiBoutiquesElementViewModel element in this._boutiqueList) {

			// Locked entries are skipped, so their badge keeps its previous value and they add
			// nothing to the total.
			if (element.IsLocked) {
				continue;
			}

			// other areas than the current boutique
			int currentBoutiqueId = element.Boutique.BoutiqueId;

			int count = this.UserDataService.UserSlotList
				.Count(x => x.Slot.BoutiqueId == currentBoutiqueId 
					&& x.ReceiveTime <= this.UserDataService.GameTime 
					&& x.ProductId > 0);

			element.NotificationCount = count;

			if (currentBoutiqueId != GameController.Instance.CurrentBoutiqueId)
				total += count;
		}

		this.TotalReadyCount = total;
	}

	/// <summary>
	/// Records the map screen view and sets hasEnteredMap, which OnLeave and a successful load
	/// clear again.
	/// </summary>
	public void OnEnter(){
		this.hasEnteredMap = true;

		OmgGoogleAnalyticsService.Instance.LogScreen ("Map");
	}

	/// <summary>
	/// Only entries still flagged are reset, which avoids change notifications for the rest.
	/// </summary>
	public void OnLeave(){

		// reset animatio after animation stop
		if (this._boutiqueList != null) {
			foreach (MultiBoutiquesElementViewModel vm in this._boutiqueList) {
				if (vm.IsAnimated) {
					vm.IsAnimated = false;
				}
			}
		}

		this.hasEnteredMap = false;
	}


	/// <summary>
	/// Builds fresh element view models on every call and drops boutiques outside their available
	/// time. The whole collection is then replaced, so bindings see a single BoutiqueList change.
	/// The orderby on BoutiqueLockLevel is stable, so boutiques with equal levels keep the
	/// service's order. The counts are refreshed at the end so the new elements start with badges.
	/// </summary>
	public void ReloadBoutiqueList(){
		var all = new List<MultiBoutiquesElementViewModel> ();

		int currentBoutiqueId = GameController.Instance.CurrentBoutiqueId;

		var boutiqueInfoLog = string.Empty;

		foreach (Boutique boutique in this.UserDataService.BoutiqueList){
			
			// Collects the name, start and end time of every boutique, including skipped ones, for
			// the single log line below.
			boutiqueInfoLog += boutique.BoutiqueName + boutique.StartTime + " ::" + boutique.EndTime;

			// not time available
			if(GameController.Instance.IsBoutiqueAvailable(boutique) == false)
				continue;

			MultiBoutiquesElementViewModel vm = new MultiBoutiquesElementViewModel (this.UserDataService, boutique, boutique.BoutiqueId == currentBoutiqueId, SelectedBoutique);

			all.Add (vm);

		}

		GameController.Instance.Log ("ReloadBoutiqueList\n" + boutiqueInfoLog);

		this.BoutiqueList = new ObservableCollection<MultiBoutiquesElementViewModel>
															(
																from x in all 
																orderby x.BoutiqueLockLevel
																select x
															);

		this.CheckForReadyOrders();
	}



	#region Properies

	/// <summary>
	/// Setting this replaces the whole list; CheckForReadyOrders, OnLeave and HighlightBoutique
	/// read the backing field directly.
	/// </summary>
	public ObservableCollection<MultiBoutiquesElementViewModel> BoutiqueList {
		get {
			return this._boutiqueList;
		}
		set {
			this._boutiqueList = value;
			this.RaisePropertyChanged(() => this.BoutiqueList);
		}
	}

	public bool IsLoading {
		get {
			return this._isLoading;
		}
		set {
			this._isLoading = value;
			this.RaisePropertyChanged(() => this.IsLoading);
		}
	}

	public bool ShowLoadingBar {
		get {
			return this._showLoadingBar;
		}
		set {
			this._showLoadingBar = value;
			this.RaisePropertyChanged(() => this.ShowLoadingBar);
		}
	}

	public int LoadingProcess {
		get {
			return this._loadingProcess;
		}
		set {
			this._loadingProcess = value;
			this.RaisePropertyChanged(() => this.LoadingProcess);
		}
	}

	public string SplashImageName {
		get {
			return this._splashImageName;
		}
		set {
			this._splashImageName = value;
			this.RaisePropertyChanged(() => this.SplashImageName);
		}
	}

	public int TotalReadyCount {
		get {
			return this._totalReadyCount;
		}
		set {
			this._totalReadyCount = value;
			this.RaisePropertyChanged(() => this.TotalReadyCount);
		}
	}
	#endregion

	protected override bool DoClose(){
		return this.Close(this);
	}

	#region Private Members
	private bool _isLoading;

	private bool _showLoadingBar;
	private int _loadingProcess;
	private int _totalReadyCount;
	private string _splashImageName = string.Empty;

	private ObservableCollection<MultiBoutiquesElementViewModel> _boutiqueList;

	#endregion

	#region Commands

	private ICommand _backCommand;
	/// <summary>
	/// Leaves the map by returning to the normal state without a callback.
	/// </summary>
	public ICommand BackCommand { 
		get {
			return this._backCommand ?? (this._backCommand = new MvxCommand(() => {
				SellaZo.Services.StateService.Instance.GoToNormalState();
			}));}
	}

	#endregion



	/// <summary>
	/// Timer shutdown comes before base disposal, so no Elapsed callback is marshalled onto a view
	/// model being torn down.
	/// </summary>
	protected override void Dispose(bool disposing){
		// stop checking order
		this.checkOrderTimer.Stop ();
		this.checkOrderTimer.Close ();

		base.Dispose (disposing);
	}




	/////////////////////////////////////////////////////////
	// Select a Boutique (Map)
	/////////////////////////////////////////////////////////
	private void SelectedBoutique(Boutique boutique){
		// Selections are ignored while a shop load is running; a boutique above the user's level
		// also does nothing here.
		if (GameController.Instance.ShopLoading)
			return;

		if (this.UserDataService.UserData.UserLevel >= boutique.UnlockLevel) {
		
			// check unlocked ??
			UserBoutique userBoutique = this.UserDataService.GetUserBoutiqueByBoutiqueId (boutique.BoutiqueId);
			if (userBoutique == null) {

				// Gem-priced boutiques (UnlockGem > 0) are charged in gems, and all others in
				// UnlockCoin coins.
				if (boutique.UnlockGem > 0) {
					// Everything inside runs only if SpendCurrency reports success. The
					// UserBoutique is created before _loadBoutique, which would otherwise reject
					// the boutique as locked. A failed spend leaves the boutique locked and logs
					// nothing.
					GameController.Instance.SpendCurrency (CurrencyType.CURRENCY_GEM, boutique.UnlockGem, (bool success) => {
						if (success) {
							// create new boutique
							this.UserDataService.CreateUserBoutique(boutique.BoutiqueId);

							this.boutiqueUnlocked = true;

							Mvx.Resolve<SellaZo.Services.StatisticsService>().LogTransaction(
								StatisticsService.TransactionType.gems_out,
								StatisticsService.TransactionSubType.boutique_unlocked,
								StatisticsService.TransactionSubSubType.none,
								boutique.UnlockGem,
								boutique.BoutiqueId,
								boutique.BoutiqueName,
								0,
								string.Empty
							);

							TenjinService.SendEvent("Unlock_Boutique_" + boutique.BoutiqueNameShort, 1);
							OmgGoogleAnalyticsService.Instance.LogEvent("Progression",
								string.Format ("Unlock_Boutique_{0}", boutique.BoutiqueNameShort), 
								string.Format("Level {0}", this.UserDataService.UserData.UserLevel), 1);
							OmgGoogleAnalyticsService.Instance.LogEconomyGemOutEvent("UnlockBoutique", this.UserDataService.UserData.UserLevel, boutique.UnlockGem);
							OmgGoogleAnalyticsService.Instance.LogRetentionModel("UnlockMap");

							this._loadBoutique(boutique);
						} 
					}, TransactionPlace.BOUTIQUE);
				} else if (boutique.UnlockGem <= 0) {
					GameController.Instance.SpendCurrency (CurrencyType.CURRENCY_COIN, boutique.UnlockCoin, (bool success) => {
						if (success) {
							// create new boutique
							this.UserDataService.CreateUserBoutique(boutique.BoutiqueId);

							this.boutiqueUnlocked = true;

							Mvx.Resolve<SellaZo.Services.StatisticsService>().LogTransaction(
								StatisticsService.TransactionType.coins_out,
								StatisticsService.TransactionSubType.boutique_unlocked,
								StatisticsService.TransactionSubSubType.none,
								boutique.UnlockCoin,
								boutique.BoutiqueId,
								boutique.BoutiqueName,
								0,
								string.Empty
							);

							TenjinService.SendEvent("Unlock_Boutique", boutique.BoutiqueId);
							OmgGoogleAnalyticsService.Instance.LogEvent("Progression", 
								string.Format ("Unlock_Boutique_{0}", boutique.BoutiqueNameShort), 
								string.Format ("Level {0}", this.UserDataService.UserData.UserLevel), 1);
							OmgGoogleAnalyticsService.Instance.LogEconomyCoinOutEvent("UnlockBoutique", this.UserDataService.UserData.UserLevel, boutique.UnlockCoin);					
							OmgGoogleAnalyticsService.Instance.LogRetentionModel("UnlockMap");

							this._loadBoutique(boutique);
						}
					}, TransactionPlace.BOUTIQUE);
				}
			} else {
				// Already owned, so the boutique is loaded directly without a charge.
				this._loadBoutique(boutique);
			}
		} 
	}

	/// <summary>
	/// Returns true only when loading has been started. Ownership is checked again against
	/// UserBoutiqueList, so callers such as ReloadBoutique cannot open a boutique the user does not
	/// own; an alert is shown instead.
	/// </summary>
	private bool _loadBoutique(Boutique boutique){

		// check illegal request ??
		UserBoutique ub = this.UserDataService.UserBoutiqueList.FirstOrDefault(x => x.BoutiqueId == boutique.BoutiqueId);
		if (ub == null) {
			this.ShowAlert(AlertFactory.CreateBoutiqueLockedAlert(boutique.BoutiqueName));
			return false;
		}

		// check boutique downloaded
		if (boutique.IsObjectDownloaded == true) {
			this.hasEnteredMap = false;

			// Both collection views are told to switch to normal mode before the state change and
			// the loading panel.
			this.Publish(FurnitureCollectionViewChangeModeMessage.ChangeToNormalMode(this));
			this.Publish(CharacterCollectionViewChangeModeMessage.ChangeToNormalMode(this));

			// load
			StateService.Instance.GoToNormalState(() => {
				// if this is not done before loading then snapshot is not present for bg
				GameController.Instance.MainMenuViewModel.ShowFullScreenLoadingPanel(FullScreenLoadingPanelViewModel.LoadType.BOUTIQUE, boutique.BoutiqueId, null);
			});

			return true;
		} else {
			// Not downloaded yet: the user is alerted and the matching entry recomputes its state,
			// but nothing is loaded.
			this.ShowAlert(AlertFactory.CreateBoutiqueDownloadingAlert(boutique.BoutiqueName));

			// and show the download icon update
			MultiBoutiquesElementViewModel vm = BoutiqueList.Where(x => x.Boutique.BoutiqueId == boutique.BoutiqueId).FirstOrDefault();
			if (vm != null) {
				vm.RefreshAfterBuy();
			}

			return false;
		}
	}

	private bool boutiqueUnlocked = false;

	/// <summary>
	/// Reruns the same ownership and download checks as a map selection, this time for the current
	/// boutique; the boolean result is discarded.
	/// </summary>
	public void ReloadBoutique()
	{
		// selected tab to boutique tab
		GameController.Instance.MainMenuViewModel.TabCommand.Execute(4);

		// reloadPanel with current boutique !!
		this._loadBoutique(GameController.Instance.CurrentBoutique);
	}

	/// <summary>
	/// Marks the matching entry as animated. If the boutique was filtered out as unavailable, no
	/// entry matches and nothing is highlighted. The flag stays set until OnLeave clears it.
	/// </summary>
	public void HighlightBoutique(Boutique boutique){
		
		GameController.Instance.MainMenuViewModel.TabCommand.Execute(4);

		MultiBoutiquesElementViewModel vm = _boutiqueList.Where(x => x.Boutique.BoutiqueId == boutique.BoutiqueId).FirstOrDefault();
		if(vm != null)
			vm.IsAnimated = true;
	}
}
