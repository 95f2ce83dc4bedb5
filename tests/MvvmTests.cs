using System;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Unity.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using UnityEngine;
using Xunit;

// First-commit view models and views shown, bound and closed through the game's bases and the
// MVVM stand-in.
[Collection("PlayerLoop")]
public class MvvmTests
{
    static ContestTipView ShowTip(int duration, Action<object> onClose)
    {
        PlayerLoop.Reset();
        new GameObject("UI Root").AddComponent<UICamera>();
        new MvxUnitySetup().Initialize();
        var p = new ContestTipViewModel.Parameters { Title = "Dress for spring", TipImagePath = "Tips/Spring", Duration = duration };
        Assert.True(MvxViewPresenter.Current.Show(typeof(ContestTipViewModel), p, new MvxRequestedBy(onClose)));
        return UnityEngine.Object.FindObjectOfType<ContestTipView>();
    }

    static void Tap(Component button)
    {
        UICamera.Notify(button.gameObject, "OnClick", null);
    }

    [Fact]
    public void ShownTipFollowsItsViewModelAndATapClosesIt()
    {
        object closedWith = "open";
        var view = ShowTip(0, r => closedWith = r);

        Assert.Equal("Dress for spring", view.Title.text);
        Assert.Equal("Spring", view.TipImage.mainTexture.name); // the placeholder texture loaded from the path
        Assert.False(view.CounterLabel.gameObject.activeSelf);
        view.ViewModel.Title = "Dress for summer";
        Assert.Equal("Dress for summer", view.Title.text);

        Tap(view.CloseButton);
        PlayerLoop.RunFrame(0.02f);
        Assert.True(view == null);
        Assert.Null(closedWith);
    }

    [Fact]
    public void TimedTipCountsDownIgnoresTapsAndClosesItself()
    {
        int closed = 0;
        var view = ShowTip(2, r => closed++);
        Assert.Equal("3", view.CounterLabel.text);

        PlayerLoop.RunFrames(50, 0.02f);
        Assert.Equal("2", view.CounterLabel.text);
        Tap(view.CloseButton);
        PlayerLoop.RunFrame(0.02f);
        Assert.True(view != null);

        PlayerLoop.RunFrames(110, 0.02f);
        Assert.True(view == null);
        Assert.Equal(1, closed);
    }
}
