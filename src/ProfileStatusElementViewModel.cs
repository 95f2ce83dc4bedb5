/*
 * Holds one profile status entry and a removed flag for binding; each setter raises a change
 * notification, and OnCreatedAction starts as a no-op so callers can invoke it without a null
 * check.
 */
using UnityEngine;
using SellaZo.Services;
using Cirrious.MvvmCross.ViewModels;

public class ProfileStatusElementViewModel : BaseViewModel
{
    private BaseProfileStatus _ProfileStatus;
    private bool _Removed;
    public System.Action OnCreatedAction;

    public ProfileStatusElementViewModel()
    {
        OnCreatedAction = () => {};
    }

    public BaseProfileStatus ProfileStatus
    {
        get { return _ProfileStatus; }
        set { _ProfileStatus = value; RaisePropertyChanged(() => ProfileStatus); }
    }

    public bool Removed
    {
        get { return _Removed; }
        set { _Removed = value; RaisePropertyChanged(() => Removed); }
    }
}
