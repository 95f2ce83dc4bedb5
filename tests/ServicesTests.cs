// The game's own services through the first commit's code that uses them: UserConfigService on
// the user database DatabaseManager makes, connects and migrates the preferences into; StateService
// from a panel's command to the main menu's message handler; the popup queue as its callers fill
// and MainMenuViewModel.DoPopup drains it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.Unity.Platform;
using EvdaFen.IO;
using SellaZo.Services;
using Xunit;

[Collection("PlayerLoop")]
public class ServicesTests
{
    [Fact]
    public void UserConfigKeepsMigratedAndOwnValuesAcrossAReconnectOfTheUserDatabase()
    {
        // A unique file name, so no existing database is picked up.
        var name = "svc" + Guid.NewGuid().ToString("N") + ".db";
        // The streaming-assets folder may not exist yet in the fresh data folder, and CreateUserDb
        // writes the database there.
        Directory.CreateDirectory(StoragePath.Instance.ApplicationStreamingAssetsPath);
        var shipped = StoragePath.Instance.GetApplicationStreamingAssetsPath(name);
        var manager = new DatabaseManager { Name = name };
        manager.CreateUserDb(shipped);
        // Preferences are set before connecting, so that TransferPlayerPreference has values to
        // move into the user database.
        Preferences.Instance.SetBool(UserConfigKey.MusicOn, true);
        Preferences.Instance.SetString(UserConfigKey.first_version, "2.40.1");
        Mvx.RegisterSingleton(manager);
        try
        {
            manager.Connect();
            manager.TransferPlayerPreference(manager.Connection);
            var config = UserConfigService.Instance;
            Assert.True(config.GetBool(UserConfigKey.MusicOn));
            Assert.Equal("2.40.1", config.GetString(UserConfigKey.first_version));

            // VIPContentLevel is written twice to check that a repeated write to one key reads
            // back as the last value, 4.
            config.SetFloat(UserConfigKey.TipsBoosterTime, 12.5f);
            config.SetInt(UserConfigKey.VIPContentLevel, 3);
            config.SetInt(UserConfigKey.VIPContentLevel, 4);
            config.SetArrayList(UserConfigKey.LastSaleItemList, new ArrayList { "7", "9" });
            // Reconnecting means the reads below go through a fresh connection to the same file.
            manager.Disconnect();
            manager.Connect();

            Assert.Equal(12.5f, config.GetFloat(UserConfigKey.TipsBoosterTime));
            Assert.Equal(4, config.GetInt(UserConfigKey.VIPContentLevel));
            Assert.Equal(new ArrayList { "7", "9" }, config.GetArrayList(UserConfigKey.LastSaleItemList));
            Assert.True(config.GetBool(UserConfigKey.MusicOn));
            // A key that was never set returns the default that is passed in.
            Assert.Equal(string.Empty, config.GetString(UserConfigKey.LastSaleItemDate, string.Empty));
        }
        finally
        {
            manager.Disconnect();
            // Preferences outlives this test, so the keys it set are removed again.
            Preferences.Instance.DeleteKey(UserConfigKey.MusicOn);
            Preferences.Instance.DeleteKey(UserConfigKey.first_version);
            File.Delete(shipped);
            File.Delete(StoragePath.Instance.GetSecureDocumentPath(name));
        }
    }

    [Fact]
    public void ClosingTheBoostPanelAsksTheSubscribedMainMenuForTheNormalState()
    {
        UnityEngine.PlayerLoop.Reset();
        new MvxUnitySetup().Initialize();
        var seen = new List<ChangeStateMessage>();
        // Disposing the subscription after Execute limits the collected messages to those sent by
        // the command. The single message found shows that delivery happened before the using
        // block ended.
        using (Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<ChangeStateMessage>(seen.Add))
        {
            new BoostUpPanelViewModel(null).CloseCommand.Execute(null);
        }
        // Exactly one message: sent by StateService.Instance, asking for MainState.Normal, with no
        // callback.
        var message = Assert.Single(seen);
        Assert.Equal(MainState.Normal, message.Param.State);
        Assert.Same(StateService.Instance, message.Sender);
        Assert.Null(message.CallBack);
    }

    [Fact]
    public void ADisposedBoostPanelNoLongerTakesTheBoostRewards()
    {
        // Init adds the panel to the BoostUpEvent handlers. After Dispose it must be gone,
        // otherwise the static event would keep the panel alive and keep calling it.
        var panel = new BoostUpPanelViewModel(null);
        panel.Init();
        Assert.Contains(panel, TestSetup.AdRewardListeners("BoostUpEvent"));
        panel.Dispose();
        Assert.DoesNotContain(panel, TestSetup.AdRewardListeners("BoostUpEvent"));
    }

    [Fact]
    public void QueuedPopupsComeOutOneAtATimeInQueueOrderWithTheFrontOnesFirst()
    {
        // Worked order: SpecialDeal, Levelup and SpecialDeal are queued, then ClubInfo goes to the
        // front, giving ClubInfo, SpecialDeal, Levelup, SpecialDeal. The duplicate is kept, as the
        // count of 4 shows.
        var queue = new QueuePopupService();
        queue.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
        queue.EnqueuePopupState(QueuePopupService.QueuePopupState.Levelup);
        queue.EnqueuePopupState(QueuePopupService.QueuePopupState.SpecialDeal);
        queue.EnqueuePopupStateAtFirst(QueuePopupService.QueuePopupState.ClubInfo);
        Assert.Equal(4, queue.QueueCount);
        Assert.True(queue.HaveLevelUpPopupInQueue());
        Assert.False(queue.HavQuestAutoStartPopupInQueue());

        Assert.Equal(QueuePopupService.QueuePopupState.ClubInfo, queue.DequeuePopupState());
        Assert.Equal(QueuePopupService.QueuePopupState.SpecialDeal, queue.DequeuePopupState());
        Assert.Equal(QueuePopupService.QueuePopupState.Levelup, queue.DequeuePopupState());
        // HaveLevelUpPopupInQueue only looks at entries still queued, so it turns false once
        // Levelup has been dequeued.
        Assert.False(queue.HaveLevelUpPopupInQueue());
        Assert.Equal(QueuePopupService.QueuePopupState.SpecialDeal, queue.DequeuePopupState());
        // Dequeuing from an empty queue returns Empty instead of throwing.
        Assert.Equal(QueuePopupService.QueuePopupState.Empty, queue.DequeuePopupState());
        Assert.Equal(0, queue.QueueCount);
    }
}
