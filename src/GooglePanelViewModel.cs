/*
 * Backs a Google Play Games panel that tracks sign-in state and a pending screen request. The
 * leaderboard and achievement commands sign in first when needed, then hide the panel and record
 * the request in _state. DisplayGoogleFunction later opens the recorded screen. A
 * ResumeGameMessage re-reads the sign-in state, shows the panel again and clears the request,
 * which completes the cycle.
 */
using System;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using System.Windows.Input;
using UnityEngine;
using SellaZo.Services;

public class GooglePanelViewModel : BaseViewModel
{
    public enum GooglePanelState
    {
        None,
        Leaderboard,
        Achievement
    }

    public GooglePanelViewModel(UserDataService userDataService)
    {
        UserDataService = userDataService;

        // Read once here; afterwards it changes only through sign-in, sign-out or a resume.
        IsSignedIn = GameController.Instance.OmgGooglePlayGameServices.IsSignedIn();
        Subscribe<ResumeGameMessage>(ResumeGame);
        Active = true;

        OmgGoogleAnalyticsService.Instance.LogScreen("GooglePlay");
    }

    /// <summary>
    /// Pending request. None is the default and the value after a resume, and it makes
    /// DisplayGoogleFunction do nothing.
    /// </summary>
    GooglePanelState _state;

    bool _active;
    public bool Active
    {
        get
        {
            return _active;
        }
        set
        {
            _active = value;
            RaisePropertyChanged(() => Active);
        }
    }

    bool _isSignedIn;
    public bool IsSignedIn
    {
        get
        {
            return _isSignedIn;
        }
        set
        {
            _isSignedIn = value;
            RaisePropertyChanged(() => IsSignedIn);
        }
    }

    ICommand _showLeaderboardCommand;
    public ICommand ShowLeaderboardCommand
    {
        get
        {
            return _showLeaderboardCommand ??
                (_showLeaderboardCommand = new MvxCommand(() =>
                    {
                        if (IsSignedIn)
                        {
                            _showLeaderboard();
                        }
                        else
                        {
                            // The leaderboard is requested only if sign-in succeeds; on failure an
                            // alert appears and _state stays as it was.
                            _signIn(() =>
                                {
                                    _showLeaderboard();
                                });
                        }
                    }));
        }
    }

    ICommand _showAchievementCommand;
    public ICommand ShowAchievementCommand
    {
        get
        {
            return _showAchievementCommand ??
                (_showAchievementCommand = new MvxCommand(() =>
                    {
                        if (IsSignedIn)
                        {
                            _showAchievement();
                        }
                        else
                        {
                            _signIn(_showAchievement);
                        }
                    }));
        }
    }

    ICommand _signInOutCommand;
    public ICommand SignInOutCommand
    {
        get
        {
            return _signInOutCommand ??
                  (_signInOutCommand = new MvxCommand(() =>
                      {
                          // Toggles the session: signs out when signed in, otherwise starts a
                          // sign-in with no follow-up action.
                          if (IsSignedIn)
                          {
                              _signOut();
                          }
                          else
                          {
                              _signIn();
                          }
                      }));
        }
    }

    protected override bool DoClose()
    {
        return Close(this);
    }

    protected override void Dispose(bool disposing)
    {
        // Before disposal the requester's callback, when both the requester and its callback
        // exist, is called with null.
        if (RequestedBy != null && RequestedBy.CallBack != null)
        {
            RequestedBy.CallBack(null);
        }

        base.Dispose(disposing);
    }

    void _signIn(Action callback = null)
    {
        // On success the flag is set before the achievement check and the follow-up action run; on
        // failure only the alert is shown and the follow-up never runs.
        GameController.Instance.OmgGooglePlayGameServices.SignIn((st) => {
            IsSignedIn = true;
            GameController.Instance.OmgGooglePlayGameServices.CheckUnlockableAchievements();

            if(callback!=null)
                callback();
        }, (st) =>
        {
            ShowAlert(AlertFactory.CreateGooglePlayServicesFailLoginAlert());
        } );
    }

    void _signOut(Action callback = null)
    {
        GameController.Instance.OmgGooglePlayGameServices.SignOut();
        // The flag is cleared right after SignOut returns, without waiting for any result from the
        // service.
        IsSignedIn = false;

        ShowAlert(AlertFactory.CreateSignedOutAlert());
    }
    
    void _showLeaderboard()
    {
        // Hiding the panel and recording the request are the only effects; the screen itself opens
        // when DisplayGoogleFunction is called.
        Active = false;
        _state = GooglePanelState.Leaderboard;
    }

    void _showAchievement()
    {
        Active = false;
        _state = GooglePanelState.Achievement;
    }

    void ResumeGame(ResumeGameMessage message)
    {
        IsSignedIn =  GameController.Instance.OmgGooglePlayGameServices.IsSignedIn();
        Active = true;

        _state = GooglePanelState.None;
    }

    /// <summary>
    /// _state is not reset here, so repeated calls reopen the same screen until ResumeGame sets it
    /// back to None.
    /// </summary>
    public void DisplayGoogleFunction()
    {
        if (_state == GooglePanelState.Leaderboard)
            GameController.Instance.OmgGooglePlayGameServices.ShowLeaderboards();
        else if (_state == GooglePanelState.Achievement)
            GameController.Instance.OmgGooglePlayGameServices.ShowAchievements();
    }
}
