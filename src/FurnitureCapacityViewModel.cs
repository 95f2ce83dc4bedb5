/*
 * Drives a capacity panel built from three element view models, for racks (id 1), tables (id 2)
 * and boutique expansion (id -1), of which Show makes at most one active. The constructor creates
 * the elements and hooks the rack and table elements' RefreshOccupied to the furniture service's
 * current rack and table values. It then calls Hide so the panel starts empty. Show and Hide both
 * pulse TriggerRefreshGrid so a bound view can lay itself out again.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;

public class FurnitureCapacityViewModel : BaseViewModel
{
	FurnitureCapacityElementViewModel _rackCapacityElementViewModel = null;
    public FurnitureCapacityElementViewModel RackCapacityElementViewModel
    {
        get
        {
            return _rackCapacityElementViewModel;
        }
        set
        {
            _rackCapacityElementViewModel = value;
            RaisePropertyChanged(() => RackCapacityElementViewModel);
        }
    }

    FurnitureCapacityElementViewModel _tableCapacityElementViewModel = null;
    public FurnitureCapacityElementViewModel TableCapacityElementViewModel
    {
        get
        {
            return _tableCapacityElementViewModel;
        }
        set
        {
            _tableCapacityElementViewModel = value;
            RaisePropertyChanged(() => TableCapacityElementViewModel);
        }
    }

    FurnitureCapacityElementViewModel _ExpandBoutiqueCapacityElementViewModel = null;
    public FurnitureCapacityElementViewModel ExpandBoutiqueCapacityElementViewModel
    {
        get
        {
            return _ExpandBoutiqueCapacityElementViewModel;
        }
        set
        {
            _ExpandBoutiqueCapacityElementViewModel = value;
            RaisePropertyChanged(() => ExpandBoutiqueCapacityElementViewModel);
        }
    }

    /// <summary>
    /// Acts as a pulse: the setter has no equality check, so every assignment of true, even a
    /// repeated one, raises PropertyChanged again.
    /// </summary>
    bool _TriggerRefreshGrid = false;
    public bool TriggerRefreshGrid
    {
        get
        {
            return _TriggerRefreshGrid;
        }
        set
        {
            _TriggerRefreshGrid = value;
            RaisePropertyChanged(() => TriggerRefreshGrid);
        }
    }
	
    public FurnitureCapacityViewModel(UserDataService userDataService) 
	{
        UserDataService = userDataService;

        RackCapacityElementViewModel = new FurnitureCapacityElementViewModel(1);
        TableCapacityElementViewModel = new FurnitureCapacityElementViewModel(2);
        ExpandBoutiqueCapacityElementViewModel = new FurnitureCapacityElementViewModel(-1);

        // Both subscriptions go through AddDisposable so they are released with this view model;
        // the expansion element is not subscribed to anything.
        AddDisposable(GameController.Instance.FurnitureService.WeakSubscribe(() => GameController.Instance.FurnitureService.CurrentRacksOnBoutique, RackCapacityElementViewModel.RefreshOccupied));
        AddDisposable(GameController.Instance.FurnitureService.WeakSubscribe(() => GameController.Instance.FurnitureService.CurrentTablesOnBoutique, TableCapacityElementViewModel.RefreshOccupied));

        // Must run after the three elements exist, since it writes the Active flag of each one.
        Hide();
    }

    public void OnLevelUp()
    {
    }

    /// <summary>
    /// Activates only the element whose id equals furnitureTypeId. Show(2) shows the table element,
    /// while the default 0 or an id such as 5 leaves all three inactive and passes false to the
    /// callback.
    /// </summary>
    public void Show(int furnitureTypeId = 0, Action<bool> callBack = null)
    {
        RackCapacityElementViewModel.Active = furnitureTypeId == 1;
        TableCapacityElementViewModel.Active = furnitureTypeId == 2;
        ExpandBoutiqueCapacityElementViewModel.Active = furnitureTypeId == -1;
        TriggerRefreshGrid = true;

        if (callBack != null)
        {
            callBack(RackCapacityElementViewModel.Active || TableCapacityElementViewModel.Active || ExpandBoutiqueCapacityElementViewModel.Active);
        }
    }

    public void Hide()
    {
        RackCapacityElementViewModel.Active = false;
        TableCapacityElementViewModel.Active = false;
        ExpandBoutiqueCapacityElementViewModel.Active = false;
        TriggerRefreshGrid = true;
    }

}
