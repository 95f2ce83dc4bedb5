/*
 * Backs a tile-placement panel by turning caller-supplied actions into bindable commands and by
 * exposing buy, cost and name values that the caller sets. The rotate and cancel buttons are shown
 * only when their actions were supplied. Each command is built once on first access and then
 * cached.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using UnityEngine;

public class TileApplierViewModel : BaseViewModel
{
    public IDecorationElement TileObject;

    private ICommand _applyCommand;
    private Action _apply;
    private ICommand _expandAllCommand;
    private Action _expandAll;
    private ICommand _cancelCommand;
    private Action _cancel;
    private ICommand _rotateCommand;
    private Action _rotate;
    private bool _UpdateInfo;
    private bool _isBuy;
    private int _totalCost;
    private string _tileName;

    public TileApplierViewModel(IDecorationElement tileObject, Action apply, Action cancel, Action rotate, Action expandAll)
    {
        TileObject = tileObject;
        _apply = apply;
        _cancel = cancel;
        _expandAll = expandAll;
        if(rotate != null)
            _rotate = rotate;

        // ShowRotateButton is computed from _rotate, so this notification is raised after the
        // action is stored and any reader sees the final value.
        RaisePropertyChanged(()=>ShowRotateButton);
    }

    public ICommand ApplyCommand {
        get {
            // The lambda reads _apply only when executed, so _apply must be non-null by then;
            // ExpandAllCommand works the same way with _expandAll.
            return _applyCommand ?? (_applyCommand = new MvxCommand(() =>
                                                                    {
                                                                        _apply();
                                                                    }));
        }
    }

    public ICommand ExpandAllCommand {
        get {
            return _expandAllCommand ?? (_expandAllCommand = new MvxCommand(() =>
                                                                    {
                                                                        _expandAll();
                                                                    }));
        }
    }

    public ICommand CancelCommand {
        get {
            // Unlike Apply, the stored _cancel delegate itself is handed to the command when the
            // command is first built; ShowCancelButton reports whether one was supplied.
            return _cancelCommand ?? (_cancelCommand = new MvxCommand(_cancel));
        }
    }

    public ICommand RotateCommand {
        get {
            return _rotateCommand ?? (_rotateCommand = new MvxCommand(_rotate));
        }
    }

    /// <summary>
    /// Raises a notification on every assignment, including a repeated identical value, so setting
    /// it again still signals a bound view.
    /// </summary>
    public bool UpdateInfo
    {
        get
        {
            return _UpdateInfo;
        }
        set
        {
            _UpdateInfo = value;
            RaisePropertyChanged(()=>UpdateInfo);
        }
    }

    public bool ShowRotateButton {
        get {
            return _rotate != null;
        }
    }

    public bool ShowCancelButton {
        get {
            return _cancel != null;
        }
    }

    public bool IsBuy {
        get {
            return _isBuy;
        }
        set {
            _isBuy = value;
            RaisePropertyChanged(()=>IsBuy);
        }
    }

    public int TotalCost {
        get {
            return _totalCost;
        }
        set {
            _totalCost = value;
            RaisePropertyChanged(()=>TotalCost);
        }
    }

    public string TileName {
        get {
            return _tileName;
        }
        set {
            _tileName = value;
            RaisePropertyChanged(()=>TileName);
        }
    }
}
