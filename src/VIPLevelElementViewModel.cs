/*
 * Represents one VIP level entry: selecting an unlocked level passes its config to the supplied
 * click action, while selecting a locked one sets GotoHighestUnlocked on the main thread. Each
 * read of SelectCommand or LockAlertCommand builds a new command rather than reusing one.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using UnityEngine;

public class VIPLevelElementViewModel : BaseViewModel
{
    public VIPLevelConfig VIPLevelConfig;

    public Action<VIPLevelConfig> OnClickAction = ((config) => {});
	public VIPLevelElementViewModel(VIPLevelConfig vipLevelConfig, Action<VIPLevelConfig> onClickAction)
	{
        VIPLevelConfig = vipLevelConfig;
        OnClickAction = onClickAction;
    }

    private bool _GotoHighestUnlocked;
    public bool GotoHighestUnlocked
    {
        get
        {
            return _GotoHighestUnlocked;
        }
        set
        {
            _GotoHighestUnlocked = value;
            RaisePropertyChanged(()=> GotoHighestUnlocked);
        }
    }

    public ICommand SelectCommand
    {
        get
        {
            return new MvxCommand(DoSelect);
        }
    }

    void DoSelect()
    {
        if (!VIPLevelConfig.Unlocked)
        {
            // The flag is set through the main-thread dispatcher queue rather than directly, so it
            // may not yet be set when DoSelect returns.
            UIThreadDispatcher.Instance.EnqueueOnMainThread(() =>
            {
                GotoHighestUnlocked = true;
            });
        }
        else
        {
            OnClickAction(VIPLevelConfig);
        }
    }

    public ICommand LockAlertCommand
    {
        get
        {
            return new MvxCommand(DoLockAlert);
        }
    }

    void DoLockAlert()
    {
        ShowAlert(AlertFactory.CreateVIPLockedAlert(VIPLevelConfig.DisplayName));
    }

    private bool _onScroll;
    public bool OnScroll
    {
        get
        {
            return _onScroll;
        }
        set
        {
            _onScroll = value;
            RaisePropertyChanged(()=>OnScroll);
        }
    }

    /// <summary>
    /// Each call flips OnScroll and raises a notification, so a view reacts to the change itself
    /// rather than to a particular value.
    /// </summary>
    public void Scroll()
    {
        OnScroll = !OnScroll;
    }

}
