// The game's data access (EvdaFen.Data extension methods, UnitOfWork, table classes) on the SQLite stand-in.
using System;
using System.IO;
using System.Linq;
using EvdaFen.Data;
using SellaZo.Models.DB;
using SQLite;
using Xunit;

/// <summary>
/// Shares the collection because the tests set the static connection and unit of work that every
/// model call goes through.
/// </summary>
[Collection("PlayerLoop")]
public class DataTests : IDisposable
{
    /// <summary>
    /// A fresh database file per test, since xUnit builds one instance per test.
    /// </summary>
    readonly string path = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N") + ".db");
    readonly SQLiteConnection connection;

    public DataTests()
    {
        connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, storeDateTimeAsTicks: true);
        // Create, Save and Remove on models go through this static connection, so it must be set
        // before any test calls them.
        IDataAccessObjectExtensionMethods.Connection = connection;
    }

    public void Dispose()
    {
        // Cleared so that no later test's saves are queued in a unit of work left over from this
        // one.
        IDataAccessObjectExtensionMethods.UnitOfWork = null;
        IDataAccessObjectExtensionMethods.Connection = null;
        connection.Close();
        File.Delete(path);
    }

    /// <summary>
    /// Reads straight from the connection, so it sees only what has reached the database, not work
    /// still pending.
    /// </summary>
    UserConfig Read(string key)
    {
        return connection.Table<UserConfig>().Where(x => x.Key == key).FirstOrDefault();
    }

    [Fact]
    public void ModelIsCreatedSavedReadBackAndRemoved()
    {
        connection.CreateTable<UserConfig>();
        var first = new UserConfig { Key = "first", Value = "1" };
        var config = new UserConfig { Key = "coins", Value = "10" };
        first.Create();
        config.Create();
        // Ids are filled in by the insert and grow with each one.
        Assert.True(config.UserConfigId > first.UserConfigId && first.UserConfigId > 0);
        Assert.Equal(config.UserConfigId, (int)connection.Query("select user_config_id from user_config where key = ?", "coins")[0][0]);

        config.Value = "25";
        config.Save();
        Assert.Equal("25", Read("coins").Value);

        config.Remove();
        Assert.Null(Read("coins"));
        Assert.NotNull(Read("first"));
    }

    [Fact]
    public void SaveUnderUnitOfWorkWaitsForCommit()
    {
        connection.CreateTable<UserConfig>();
        var unitOfWork = new UnitOfWork { Connection = connection };
        IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
        var config = new UserConfig { Key = "gems", Value = "1" };
        config.Create(); // commits at once
        Assert.Equal("1", Read("gems").Value);

        config.Value = "2";
        config.Save();
        // Under a unit of work the save is held back, so the database still holds 1.
        Assert.Equal("1", Read("gems").Value);
        unitOfWork.Commit();
        Assert.Equal("2", Read("gems").Value);
        // Commit leaves no transaction open.
        Assert.False(connection.IsInTransaction);

        // Creating a row again while its delete is pending is refused, and the delete still goes through.
        config.Remove();
        Assert.Throws<InvalidOperationException>(() => unitOfWork.MarkNew(config));
        unitOfWork.Commit();
        Assert.Null(Read("gems"));
    }

    [Fact]
    public void UserDataReadBackKeepsItsDeviceId()
    {
        connection.CreateTable<UserData>();
        new UserData { DeviceId = "device-1", UserLevel = 3 }.Create();

        var read = connection.Table<UserData>().First();
        Assert.Equal(3, read.UserLevel);
        // DeviceId survives the round trip along with the level.
        Assert.Equal("device-1", read.DeviceId);
    }

    [Fact]
    public void MysterySetDurationReadsTheFractionAsPartOfAnHour()
    {
        // Duration is in hours, with the fraction read as part of an hour: 1.25 h is 75 min and
        // 1.5 h is 90 min, not 1 h 50 min.
        Assert.Equal(TimeSpan.FromMinutes(75), new MysterySet { Duration = 1.25f }.DurationTimeSpan);
        Assert.Equal(TimeSpan.FromMinutes(90), new MysterySet { Duration = 1.5f }.DurationTimeSpan);
    }
}
