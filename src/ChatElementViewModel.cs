using System;
using System.Windows.Input;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// One line of the club chat. Taps, likes and deletes are passed to the StatusBarViewModel that
/// made the element through the three events. IsSending is on while the player's own message waits
/// for its echo. Removed marks a deleted message, which stays in the list.
/// </summary>
public class ChatElementViewModel : BaseViewModel
{
    public delegate void OnClickDelegate(BaseViewModel bvm);

    public event OnClickDelegate OnChatClickEvent;

    public event OnClickDelegate OnChatLikeClickEvent;

    public event OnClickDelegate OnChatDeleteClickEvent;

    public StatusBarViewModel StatusBarViewModel;

    /// <summary>Runs once the element's view has been built.</summary>
    public Action OnCreatedAction = () => { };

    private ChatInfo _ChatInfo;

    private bool _Removed;

    private bool _IsSending;

    private ICommand _ShowSendingCommand;

    public ChatInfo ChatInfo
    {
        get { return _ChatInfo; }
        set
        {
            _ChatInfo = value;
            RaisePropertyChanged(() => ChatInfo);
        }
    }

    public bool Removed
    {
        get { return _Removed; }
        set
        {
            _Removed = value;
            RaisePropertyChanged(() => Removed);
        }
    }

    public bool IsSending
    {
        get { return _IsSending; }
        set
        {
            _IsSending = value;
            RaisePropertyChanged(() => IsSending);
        }
    }

    public ChatElementViewModel SetCreateAction(Action onCreated)
    {
        OnCreatedAction = onCreated;
        return this;
    }

    /// <summary>A tap on the line, its heart, its delete button: raised to the status bar.</summary>
    public ICommand ClickCommand
    {
        get { return new MvxCommand(() => { if (OnChatClickEvent != null) OnChatClickEvent(this); }); }
    }

    public ICommand LikeCommand
    {
        get { return new MvxCommand(() => { if (OnChatLikeClickEvent != null) OnChatLikeClickEvent(this); }); }
    }

    public ICommand DeleteCommand
    {
        get { return new MvxCommand(() => { if (OnChatDeleteClickEvent != null) OnChatDeleteClickEvent(this); }); }
    }

    public ICommand ShowSendingCommand
    {
        get { return _ShowSendingCommand ?? (_ShowSendingCommand = new MvxCommand<bool>(sending => IsSending = sending)); }
    }
}
