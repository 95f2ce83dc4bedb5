using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Plugins.UserInteraction;
using Cirrious.MvvmCross.ViewModels;

/// <summary>
/// Base of the game's view models. UserDataService defaults to the registered service. CloseCommand runs DoClose, which closes the view model's view; closing disposes the
/// view model, and Dispose releases what AddDisposable and Subscribe collected. Messages arrive on
/// the main thread. ShowAlert shows an AlertView and runs confirm or cancel with the player's answer.
/// </summary>
public abstract class BaseViewModel : MvxViewModel, IDisposable
{
    private readonly List<IDisposable> _disposables = new List<IDisposable>();
    private readonly List<MvxSubscriptionToken> _tokens = new List<MvxSubscriptionToken>();
    private UserDataService _userDataService;
    private ICommand _closeCommand;

    public UserDataService UserDataService
    {
        get
        {
            if (_userDataService == null)
            {
                Mvx.TryResolve(out _userDataService);
            }
            return _userDataService;
        }
        set
        {
            _userDataService = value;
            RaisePropertyChanged(() => UserDataService);
        }
    }

    /// <summary>
    /// The view model that made this one (a list's element points to its list).
    /// </summary>
    public BaseViewModel Parent { get; set; }

    public ICommand CloseCommand
    {
        get { return _closeCommand ?? (_closeCommand = new MvxCommand(() => DoClose())); }
    }

    protected virtual bool DoClose()
    {
        return Close(this);
    }

    /// <summary>
    /// Raises the change with both values; handlers read them from PropertyChangedExtendedEventArgs.
    /// </summary>
    public void RaisePropertyChanged<T>(Expression<Func<T>> property, T oldValue, T newValue)
    {
        RaisePropertyChanged(new PropertyChangedExtendedEventArgs<T>(MvxPropertyName.Of(property), oldValue, newValue));
    }

    protected void AddDisposable(IDisposable disposable)
    {
        if (disposable != null)
        {
            _disposables.Add(disposable);
        }
    }

    protected MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, string tag = null) where TMessage : MvxMessage
    {
        var token = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread(deliveryAction, tag);
        _tokens.Add(token);
        return token;
    }

    protected void Unsubscribe(MvxSubscriptionToken token)
    {
        if (token == null)
        {
            return;
        }
        _tokens.Remove(token);
        token.Dispose();
    }

    protected void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
    {
        Mvx.Resolve<IMvxMessenger>().Publish(message);
    }

    public void ShowAlert(Alert alert, Action confirm = null, Action cancel = null)
    {
        Mvx.Resolve<IMvxUserInteraction>().ShowAlert<AlertView>(alert, answered =>
        {
            if (answered.Confirmed)
            {
                if (confirm != null) confirm();
            }
            else if (cancel != null)
            {
                cancel();
            }
        });
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
        {
            return;
        }
        foreach (var token in _tokens.ToArray())
        {
            token.Dispose();
        }
        _tokens.Clear();
        foreach (var disposable in _disposables.ToArray())
        {
            disposable.Dispose();
        }
        _disposables.Clear();
    }

    public class PropertyChangedExtendedEventArgs<T> : PropertyChangedEventArgs
    {
        public PropertyChangedExtendedEventArgs(string propertyName, T oldValue, T newValue) : base(propertyName)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }
}
