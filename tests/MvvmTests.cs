/*
 * Shows view models through MvxViewPresenter and checks the views that come up. Bound labels and
 * toggles follow their view models in both directions, a tap reaches a button through
 * UICamera.Notify, and closing runs the requester's callback. Each test resets PlayerLoop and
 * initializes MvxUnitySetup before showing anything, so objects and Mvx registrations from an
 * earlier test are not seen. The PlayerLoop collection keeps xUnit from running these tests in
 * parallel with other classes that drive the same loop.
 */
using System;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Unity.Platform;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using EvdaFen.IO;
using UnityEngine;
using Xunit;

// First-commit view models and views shown, bound and closed through the game's bases and the
// MVVM stand-in.
[Collection("PlayerLoop")]
public class MvvmTests
{
    /// <summary>
    /// Builds a fresh scene with a UICamera, shows the contest tip for the given duration with
    /// onClose as the close callback, and returns the single ContestTipView found in the scene.
    /// Show is asserted to succeed before the lookup.
    /// </summary>
    static ContestTipView ShowTip(int duration, Action<object> onClose)
    {
        PlayerLoop.Reset();
        new GameObject("UI Root").AddComponent<UICamera>();
        new MvxUnitySetup().Initialize();
        var p = new ContestTipViewModel.Parameters { Title = "Dress for spring", TipImagePath = "Tips/Spring", Duration = duration };
        Assert.True(MvxViewPresenter.Current.Show(typeof(ContestTipViewModel), p, new MvxRequestedBy(onClose)));
        return UnityEngine.Object.FindObjectOfType<ContestTipView>();
    }

    /// <summary>
    /// Sends OnClick straight to the button's game object, with no input or raycast involved.
    /// </summary>
    static void Tap(Component button)
    {
        UICamera.Notify(button.gameObject, "OnClick", null);
    }

    [Fact]
    public void ShownTipFollowsItsViewModelAndATapClosesIt()
    {
        // Starts non-null, so the later null check proves the callback ran and passed null, rather
        // than never running.
        object closedWith = "open";
        // Duration 0 gives an untimed tip: its counter is hidden and a tap closes it.
        var view = ShowTip(0, r => closedWith = r);

        Assert.Equal("Dress for spring", view.Title.text);
        Assert.Equal("Spring", view.TipImage.mainTexture.name); // the placeholder texture loaded from the path
        Assert.False(view.CounterLabel.gameObject.activeSelf);
        // The label changes with no frame run in between, so the binding updates the view
        // synchronously.
        view.ViewModel.Title = "Dress for summer";
        Assert.Equal("Dress for summer", view.Title.text);

        Tap(view.CloseButton);
        // The frame lets the close take effect; Unity's overloaded == then reports the destroyed
        // view as null.
        PlayerLoop.RunFrame(0.02f);
        Assert.True(view == null);
        Assert.Null(closedWith);
    }

    [Fact]
    public void TimedTipCountsDownIgnoresTapsAndClosesItself()
    {
        int closed = 0;
        // Duration 2 starts the counter at "3".
        var view = ShowTip(2, r => closed++);
        Assert.Equal("3", view.CounterLabel.text);

        // 50 frames of 0.02 s make one second, taking the counter from 3 to 2.
        TestSetup.RunFrames(50, 0.02f);
        Assert.Equal("2", view.CounterLabel.text);
        Tap(view.CloseButton);
        PlayerLoop.RunFrame(0.02f);
        // While the tip is counting down, a tap does not close it.
        Assert.True(view != null);

        // 110 more frames bring the total to 3.2 s, after which the tip has closed itself; closed
        // is exactly 1, so the callback ran once.
        TestSetup.RunFrames(110, 0.02f);
        Assert.True(view == null);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void SettingsTogglesWriteTheirViewModelsSettingsAndFollowThem()
    {
        // A unique name keeps this database apart from other runs. The manager is registered in
        // Mvx so that UserConfigService works on it.
        var name = "mvvm" + Guid.NewGuid().ToString("N") + ".db";
        var manager = new DatabaseManager { Name = name };
        manager.CreateUserDb(StoragePath.Instance.GetSecureDocumentPath(name));
        manager.Connect();
        Mvx.RegisterSingleton(manager);
        try
        {
            PlayerLoop.Reset();
            new MvxUnitySetup().Initialize();
            Assert.True(MvxViewPresenter.Current.Show(typeof(SettingsViewModel), null, new MvxRequestedBy()));
            var view = UnityEngine.Object.FindObjectOfType<SettingsView>();
            Assert.True(view.MusicToggle.value);

            // Setting the toggles writes through to the view model. GetInt is given a default of
            // 1, so reading 0 proves the music setting was actually stored.
            view.MusicToggle.value = false;
            view.RemoveFurnitureWithStockToggle.value = true;
            Assert.False(view.ViewModel.MusicOn);
            Assert.True(view.ViewModel.RemoveFurnitureWithStock);
            Assert.Equal(0, UserConfigService.Instance.GetInt(UserConfigKey.MusicOn, 1));

            // The other direction: a view model change moves its toggle.
            view.ViewModel.SoundOn = false;
            Assert.False(view.SoundToggle.value);
        }
        finally
        {
            // The connection is closed before the file is deleted.
            manager.Disconnect();
            File.Delete(StoragePath.Instance.GetSecureDocumentPath(name));
        }
    }

    [Fact]
    public void GooglePanelHearsTheResumeMessageUntilItIsDisposed()
    {
        PlayerLoop.Reset();
        new MvxUnitySetup().Initialize();
        GameController.Instance = new GameObject("GameController").AddComponent<GameController>();
        GameController.Instance.OmgGooglePlayGameServices = new SellaZo.Services.OmgGooglePlayGameServices(null, null);
        var panel = new GooglePanelViewModel(null);
        int heard = 0;
        panel.PropertyChanged += (s, e) => { if (e.PropertyName == "Active") heard++; };

        Mvx.Resolve<IMvxMessenger>().Publish(new ResumeGameMessage(this));
        Assert.Equal(1, heard);
        panel.Dispose();
        Mvx.Resolve<IMvxMessenger>().Publish(new ResumeGameMessage(this));
        Assert.Equal(1, heard);
    }
}
