/*
 * Modal panel that connects its buttons to the view model's leaderboard, achievement, sign-in/out
 * and close commands, and shows the sign-in or sign-out label according to IsSignedIn. After the
 * bindings are applied it weakly subscribes to the view model's Active property. On each change it
 * shows or hides the window background and starts a coroutine that calls DisplayGoogleFunction
 * after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Unity.Views;
using Cirrious.CrossCore.WeakSubscription;
using EvdaFen.MvvmCross.ViewModels;
using UnityEngine;

[MvxUnityView("Views/UI/GooglePanelView")]
public class GooglePanelView : BaseViewController<GooglePanelViewModel>, IMvxModalUnityView
{
    public UIButton LeaderboardButton;
    public UIButton AchievementButton;
    public UIButton SignInOutButton;
    public UIButton CloseButton;
    public UILabel SignInLabel;
    public UILabel SignOutLabel;
    public UISprite WindowBgLabel;

    protected override void ViewDidLoad()
    {
        base.ViewDidLoad();

        var set = this.CreateBindingSet<GooglePanelView, GooglePanelViewModel>();
        set.Bind(LeaderboardButton).To(cc => cc.ShowLeaderboardCommand);
        set.Bind(AchievementButton).To(cc => cc.ShowAchievementCommand);
        set.Bind(SignInOutButton).To(cc => cc.SignInOutCommand);
        set.Bind(CloseButton).To(cc => cc.CloseCommand);
        // The Not converter makes this label visible only while not signed in, the reverse of
        // SignOutLabel below, so just one of the two shows.
        set.Bind(SignInLabel.gameObject).For("active").To(cc => cc.IsSignedIn).WithConversion(Converters.Not, null);
        set.Bind(SignOutLabel.gameObject).For("active").To(cc => cc.IsSignedIn);
        set.Apply();
        
        AddDisposable(ViewModel.WeakSubscribe(() => ViewModel.Active, (s, e) =>
        {
            // This runs on every change of Active, including deactivation, so the delayed call
            // below is also started when the panel is hidden.
            WindowBgLabel.gameObject.SetActive(ViewModel.Active);

            StartCoroutine(_delayTriggerGoogleFunctions());
        }));
    }

    IEnumerator _delayTriggerGoogleFunctions()
    {
        // Two end-of-frame waits mean DisplayGoogleFunction runs only after two frames have
        // finished following the Active change.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        ViewModel.DisplayGoogleFunction();
    }
}
