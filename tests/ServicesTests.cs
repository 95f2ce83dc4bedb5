// The game's own services through the first commit's code that uses them: UserConfigService on
// the user database DatabaseManager makes, connects and migrates the preferences into.
using System;
using System.Collections;
using System.IO;
using Cirrious.CrossCore;
using EvdaFen.IO;
using Xunit;

[Collection("PlayerLoop")]
public class ServicesTests
{
    [Fact]
    public void UserConfigKeepsMigratedAndOwnValuesAcrossAReconnectOfTheUserDatabase()
    {
        var name = "svc" + Guid.NewGuid().ToString("N") + ".db";
        Directory.CreateDirectory(StoragePath.Instance.ApplicationStreamingAssetsPath);
        var shipped = StoragePath.Instance.GetApplicationStreamingAssetsPath(name);
        var manager = new DatabaseManager { Name = name };
        manager.CreateUserDb(shipped);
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

            config.SetFloat(UserConfigKey.TipsBoosterTime, 12.5f);
            config.SetInt(UserConfigKey.VIPContentLevel, 3);
            config.SetInt(UserConfigKey.VIPContentLevel, 4);
            config.SetArrayList(UserConfigKey.LastSaleItemList, new ArrayList { "7", "9" });
            manager.Disconnect();
            manager.Connect();

            Assert.Equal(12.5f, config.GetFloat(UserConfigKey.TipsBoosterTime));
            Assert.Equal(4, config.GetInt(UserConfigKey.VIPContentLevel));
            Assert.Equal(new ArrayList { "7", "9" }, config.GetArrayList(UserConfigKey.LastSaleItemList));
            Assert.True(config.GetBool(UserConfigKey.MusicOn));
            Assert.Equal(string.Empty, config.GetString(UserConfigKey.LastSaleItemDate, string.Empty));
        }
        finally
        {
            manager.Disconnect();
            Preferences.Instance.DeleteKey(UserConfigKey.MusicOn);
            Preferences.Instance.DeleteKey(UserConfigKey.first_version);
            File.Delete(shipped);
            File.Delete(StoragePath.Instance.GetSecureDocumentPath(name));
        }
    }
}
