/*
 * Mirrors the furniture service's list as FurnitureViewModel items and tracks the collection view
 * mode, writing each mode back to the service. Init must run before use: it sets Normal mode,
 * builds List, writes a time-log line, and subscribes to list changes, mode-change messages and
 * the service's CanDoNormalAction. Mode-change messages swap the mode and selection, and disposal
 * sets the service's mode to None.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Cirrious.CrossCore.WeakSubscription;
using SellaZo.Models.DB;
using SellaZo.Services;
using UnityEngine;

public class FurnitureListViewModel : BaseViewModel
{
    private FurnitureCollectionViewMode _Mode;

    private FurnitureViewModel _SelectedItem;

    /// <summary>
    /// Set from the most recent mode-change message; null until one arrives.
    /// </summary>
    public UserSlot UserSlot { get; private set; }

    public IEnumerable<OmgFurniture> EmptyFurnitures { get; private set; }

    public FurnitureCollectionViewMode Mode
    {
        get
        {
            return this._Mode;
        }
        // CanDoNormalAction is raised too, because it depends on Mode.
        private set
        {
            this._Mode = value;
            base.RaisePropertyChanged<FurnitureCollectionViewMode>(() => this.Mode);
            base.RaisePropertyChanged<bool>(() => this.CanDoNormalAction);
        }
    }

    public FurnitureViewModel SelectedItem
    {
        get
        {
            return this._SelectedItem;
        }
        set
        {
            this._SelectedItem = value;
            base.RaisePropertyChanged<FurnitureViewModel>(() => this.SelectedItem);
        }
    }

    public ObservableCollection<FurnitureViewModel> List { get; private set; }

    /// <summary>
    /// Stores only the service; List stays null until Init runs.
    /// </summary>
    public FurnitureListViewModel(UserDataService userDataService)
    {
        base.UserDataService = userDataService;
    }

    public void Init()
    {
        this.Mode = FurnitureCollectionViewMode.Normal;
        GameController.Instance.FurnitureService.FurnitureCollectionViewMode = this.Mode;
        // A snapshot of the current list; later additions and removals arrive through
        // OnUserFurnitureCollectionChanged.
        this.List = new ObservableCollection<FurnitureViewModel>((from x in GameController.Instance.FurnitureService.FurnitureList
                                                                  select new FurnitureViewModel(this, x)));
        // One comma-joined line tagged Furniture, holding wall-clock time, unbiased time and its
        // offset, and several game-time values.
        AppDelegate.TimeLog.LogToTransactionFile(string.Join(",", new string[]
        {
            "Furniture",
            DateTime.Now.ToString(),
            UnbiasedTime.Instance.Now(false).ToString(),
            UnbiasedTime.Instance.timeOffset.ToString(),
            EvdaFen.GameTime.Time.ToString(),
            EvdaFen.GameTime.ElapsedOfflineGameTime.ToString(),
            EvdaFen.GameTime.CurrentGameTime.ToString(),
            EvdaFen.GameTime.StartGameServerTime.AddSeconds((double)EvdaFen.GameTime.TimeSinceReturn).ToString(),
            EvdaFen.GameTime.Calculated.ToString()
        }), true);
        // Weak subscriptions are registered as disposables, so they end when this view model is
        // disposed.
        base.AddDisposable(GameController.Instance.FurnitureService.FurnitureList.WeakSubscribe(new EventHandler<NotifyCollectionChangedEventArgs>(this.OnUserFurnitureCollectionChanged)));
        base.Subscribe<FurnitureCollectionViewChangeModeMessage>(new Action<FurnitureCollectionViewChangeModeMessage>(this.OnChangeMode), null);
        base.AddDisposable(GameController.Instance.FurnitureService.WeakSubscribe(() => GameController.Instance.FurnitureService.CanDoNormalAction, new EventHandler<PropertyChangedEventArgs>(this.OnCanDoNormalActionChange)));
    }

    private void OnCanDoNormalActionChange(object sender, PropertyChangedEventArgs e)
    {
        base.RaisePropertyChanged<bool>(() => this.CanDoNormalAction);
    }

    public bool CanDoNormalAction
    {
        get
        {
            // True only in Normal or Stock mode and only while the service allows normal actions.
            return (this.Mode == FurnitureCollectionViewMode.Normal || this.Mode == FurnitureCollectionViewMode.Stock) && GameController.Instance.FurnitureService.CanDoNormalAction;
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Set before base disposal, so the service never keeps a mode from a disposed list.
        GameController.Instance.FurnitureService.FurnitureCollectionViewMode = FurnitureCollectionViewMode.None;
        base.Dispose(disposing);
    }

    /// <summary>
    /// Clears the selection first, then takes the slot and empty furnitures from the message. The
    /// previous mode is kept so that a change from Build to Normal removes all placeholders; Move
    /// and Build select the item wrapping message.Furniture, or null if none matches.
    /// </summary>
    private void OnChangeMode(FurnitureCollectionViewChangeModeMessage message)
    {
        this.SelectedItem = null;
        this.UserSlot = message.UserSlot;
        this.EmptyFurnitures = message.EmptyFurnitures;
        FurnitureCollectionViewMode mode = this.Mode;
        this.Mode = message.ChangeTo;
        GameController.Instance.FurnitureService.FurnitureCollectionViewMode = this.Mode;
        switch (this.Mode)
        {
            case FurnitureCollectionViewMode.Normal:
                if (mode == FurnitureCollectionViewMode.Build)
                {
                    GameController.Instance.FurnitureService.RemoveAllPlaceHolder();
                }
                break;
            case FurnitureCollectionViewMode.Move:
                this.SelectedItem = this.List.FirstOrDefault((FurnitureViewModel x) => x.FurnitureNew == message.Furniture);
                break;
            case FurnitureCollectionViewMode.Build:
                this.SelectedItem = (
                                        from x in this.List
                                        where x.FurnitureNew == message.Furniture
                                        select x).FirstOrDefault<FurnitureViewModel>();
                break;
        }
    }

    protected void OnUserFurnitureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // List changes are applied on the main thread.
        base.InvokeOnMainThread(delegate
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.List.AddRange(from OmgFurniture x in e.NewItems
                                       select new FurnitureViewModel(this, x));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (OmgFurniture userFurniture in e.OldItems)
                    {
                        // First throws if no item wraps the removed furniture.
                        this.List.Remove(this.List.First((FurnitureViewModel x) => x.FurnitureNew == userFurniture));
                    }
                    break;
                default:
                    // Only Add and Remove are handled; any other action, such as Reset or Replace,
                    // throws.
                    throw new NotImplementedException(e.Action.ToString());
            }
        });
    }
}
