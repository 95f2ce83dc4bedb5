/*
 * Drives the special-deal indicator icon: it shows the top active deal's thumbnail and keeps its
 * remaining time updated, and it hides the icon when no deals are active. A weak subscription to
 * the deal service's ActiveDealCount and the Init call both go through _onActiveDealsChanged,
 * which loads the top deal and sets IsShow. A main-thread coroutine refreshes RemainingTime every
 * second until Dispose removes it. Tapping the icon queues the special-deal popup and switches to
 * the popup state.
 */
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using EvdaFen.Threading;
using Cirrious.MvvmCross.ViewModels;
using SellaZo.Services;
using Cirrious.MvvmCross.Plugins.Messenger;
using System.Collections;
using System;

public class SpecialDealIndicatorViewModel : BaseViewModel
{
	public SpecialDealIndicatorViewModel(UserDataService userDataService)
	{
		UserDataService = userDataService;
		// Keeps the returned task node so Dispose can remove it, because the coroutine loops
		// forever and never stops on its own.
		tickTimer = UIThreadDispatcher.Instance.EnqueueOnMainThread(_updateDealRemainingTime(1000));
		// Registered as a disposable so the subscription ends with this view model.
		AddDisposable(GameController.Instance.SpecialDealService.WeakSubscribe(() => GameController.Instance.SpecialDealService.ActiveDealCount, _onActiveDealsChanged));
	}

	UIThreadDispatcher.TaskNode tickTimer;

	public string SpecialDealIconTextureName
	{
		get
		{ return _specialDealTexture; }
		set
		{
			_specialDealTexture = value;
			RaisePropertyChanged(() => SpecialDealIconTextureName);
		}
	}

	/// <summary>
	/// Seconds until the current deal's stop time; it goes negative once that time has passed.
	/// </summary>
	public double RemainingTime
	{
		get
		{ return _remainingTime; }
		set
		{
			_remainingTime = value;
			RaisePropertyChanged(() => RemainingTime);
		}
	}

	public bool IsShow
	{
		get
		{ return _isShow; }
		set
		{
			_isShow = value;
			RaisePropertyChanged(() => IsShow);	
		}
	}

	public bool IsNuxDeal
	{
		get
		{ return _isNuxDeal; }
		set
		{
			_isNuxDeal = value;
			RaisePropertyChanged(() => IsNuxDeal);	
		}
	}

	public System.Windows.Input.ICommand ShowSpecialDealCommand
	{
		get 
		{ 
			return _showSpecialDealCommand ?? (_showSpecialDealCommand = new MvxCommand(() => {

				// move to current deal!
				GameController.Instance.QueuePopupService.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
				StateService.Instance.GoToPopupState();

			}));
		}
	}
	private string _specialDealTexture;
	private double _remainingTime;
	private bool _isShow;
	private bool _isNuxDeal;
	private OmgSpecialDeal _currentDeal;
	private System.Windows.Input.ICommand _showSpecialDealCommand;

	/// <summary>
	/// Asks the service to refresh its active deals before the base close runs.
	/// </summary>
	protected override bool DoClose ()
	{
		if (GameController.Instance.SpecialDealService != null)
		{
			GameController.Instance.SpecialDealService.UpdateActiveDeals();
		}
		return base.DoClose ();
	}

	public void Init()
	{
		_onActiveDealsChanged();
	}

	protected void _loadTopDeal()
	{
		// Only reached from _onActiveDealsChanged after ActiveDealCount was checked above zero, so
		// index 0 exists.
		_currentDeal = GameController.Instance.SpecialDealService.ActiveDeals[0];

		if (_currentDeal != null)
		{
			SpecialDealIconTextureName = _currentDeal.SpecialDealInfo.GetThumbnail();
			IsNuxDeal = _currentDeal.SpecialDealId == 1;
		}
		else
		{
			SpecialDealIconTextureName = string.Empty;
			IsNuxDeal = false;
		}

		// Does nothing while IsShow is false, which can happen on first load because the caller
		// sets IsShow afterwards; the next one-second tick fills in the time.
		_updateTime();

		if (_currentDeal == null)
		{
			return;
		}

		OmgGoogleAnalyticsService.Instance.LogSpecialDealWithLevel("ShowDealIcon", _currentDeal.SpecialDealId, UserDataService.UserData.UserLevel);

		// enqueue the "Shown" event if we haven't seen it yet.
		if (!GameController.Instance.SpecialDealService.ShowDealIconIdList.Contains(_currentDeal.SpecialDealId))
		{
			TenjinService.SendEvent("ShowDealIcon_" + _currentDeal.SpecialDealInfo.Sku);
			GameController.Instance.SpecialDealService.AddShowDealIconId(_currentDeal.SpecialDealId);
			GameController.Instance.SpecialDealService.SaveShowDealIconIdList();
		}
	}

	protected override void Dispose (bool disposing)
	{
		if (tickTimer != null && UIThreadDispatcher.Instantiated)
		{
			UIThreadDispatcher.Instance.RemoveTaskFromMainThread(tickTimer);
		}
		tickTimer = null;

		// Invokes the requester's callback with null when this view model is disposed.
		if (RequestedBy != null && RequestedBy.CallBack != null)
		{
			RequestedBy.CallBack(null);
		}

		base.Dispose (disposing);
	}

	private IEnumerator _updateDealRemainingTime(float milliseconds)
	{
		while(true)
		{
			_updateTime();

			// With 1000 passed in, 1000 × 0.001 gives a one-second wait between updates.
			yield return new ContinueAfterSeconds(milliseconds * 0.001f);
		}
	}

	private void _updateTime ()
	{
		if (_currentDeal != null && IsShow)
		{
			RemainingTime = (_currentDeal.UserSpecialDeal.StopDateTime - GameController.Instance.SpecialDealService.GetCurrentTime()).TotalSeconds;
		}
	}

	private void _onActiveDealsChanged(object sender = null, System.ComponentModel.PropertyChangedEventArgs e = null)
	{
		if (GameController.Instance.SpecialDealService.ActiveDealCount > 0)
		{
			_loadTopDeal();
			IsShow = true;
		}
		else
		{
			IsShow = false;
		}
	}

	public void OnCanShowChanged (bool canShow)
	{
		// Even when showing is allowed, the icon stays hidden unless at least one deal is active.
		IsShow = canShow && GameController.Instance.SpecialDealService.ActiveDealCount > 0;
	}
}
