/*
 * Drives a popup that shows a character's bundle download. StartLoadAvatarItems stores the finish
 * callback, moves the error handler onto the new character's BundleDownloadProgress and shows the
 * popup. The finish command runs that callback, detaches the handler and hides the popup. The show
 * and hide commands only toggle IsDownloading and leave the subscription alone. Bundle errors are
 * written as a four-line message through GameController.
 */
using Cirrious.MvvmCross.ViewModels;
using System;
using System.Windows.Input;
using UnityEngine;
using EvdaFen.WebService;
using SellaZo.Services;

public class DownloadProgressViewModel : BaseViewModel
{
    public Action OnDownLoadFinish;

    public DownloadProgressViewModel()
    {

    }

    private bool _IsDownloading;

    public bool IsDownloading
    {
        get
        {
            return _IsDownloading;
        }
        set
        {
            _IsDownloading = value;
            RaisePropertyChanged(() => IsDownloading);
        }
    }

    public DialogCharacter Character;

    public ICommand FinishDownlaodCommand
    {
        get
        {
            return new MvxCommand(DoFinishDownload);
        }
    }

    void DoFinishDownload()
    {
        // The callback runs before the handler is detached and the flag is cleared.
        if (OnDownLoadFinish != null)
        {
            OnDownLoadFinish();
        }

        DetachBundleError();
        IsDownloading = false;
    }

    private void DetachBundleError()
    {
        // Both the character and its progress object may be null, in which case there is nothing
        // to detach.
        if (Character != null && Character.BundleDownloadProgress != null)
        {
            Character.BundleDownloadProgress.OnError -= OnBundleError;
        }
    }

    public ICommand HideDownlaodCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                IsDownloading = false;
            });
        }
    }

    public ICommand ShowDownlaodCommand
    {
        get
        {
            return new MvxCommand(() =>
            {
                IsDownloading = true;
            });
        }
    }

    public void StartLoadAvatarItems(DialogCharacter character, Action onDownLoadFinish)
    {
        OnDownLoadFinish = onDownLoadFinish;
        // Detaching must happen before Character is replaced, because detach only reaches the
        // current character. Otherwise the old character's progress would keep logging errors
        // through this instance.
        DetachBundleError();
        Character = character;
        IsDownloading = true;

        // The character passed in must not be null. Without a progress object no error handler is
        // attached, but the popup is still shown.
        if (Character.BundleDownloadProgress != null)
        {
            Character.BundleDownloadProgress.OnError += OnBundleError;
        }
    }

    void OnBundleError(IStateAndProgress obj)
    {
        string logMsg = string.Empty;

        // Each field goes on its own line, for example "Error Type: …", then the message, progress
        // and state.
        logMsg += string.Format("Error Type: {0}\n", obj.ErrorType.ToString());
        logMsg += string.Format("Error Msge: {0}\n", obj.GetErrorMessage());
        logMsg += string.Format("Progress : {0}\n", obj.Progress.ToString());
        logMsg += string.Format("State : {0}\n", obj.State.ToString());

        GameController.Instance.LogError(logMsg);
    }
}
