// DatabaseManager's data jobs on the balancing sheets (Assets/Project/CSV) through the CSV importers.
// Each test runs in a fresh working folder holding a copy of the sheets, since the sheets, the
// saves (LocalData/...) and the exported files are all found relative to the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using UnityEngine;
using Xunit;

/// <summary>
/// The class shares the PlayerLoop collection, so xUnit runs it one test at a time alongside the
/// other classes there. That matters here because each test moves the process-wide working
/// directory.
/// </summary>
[Collection("PlayerLoop")]
public class CsvTests : IDisposable
{
    /// <summary>
    /// Walks up from the test binary's folder to the first ancestor that holds Assets/Project/CSV.
    /// It is computed once for all tests.
    /// </summary>
    static readonly string Root = FindRoot();
    /// <summary>
    /// Captured before the constructor moves to folder, so Dispose can move back.
    /// </summary>
    readonly string previousDirectory = Directory.GetCurrentDirectory();
    /// <summary>
    /// Each test instance gets a new GUID in "N" form (32 hex digits, no dashes), and xUnit builds
    /// one instance per test, so no two tests share sheets, databases or exported files.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "csv-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Collects each logged message; OnLog locks it because the threaded log event may fire on a
    /// thread other than the test's.
    /// </summary>
    readonly List<string> log = new List<string>();
    readonly DatabaseManager manager = new DatabaseManager();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Project", "CSV")))
            dir = dir.Parent;
        return dir.FullName;
    }

    public CsvTests()
    {
        // The real sheets, then the test's own versions of some of them (tests/Data/Csv).
        var sheets = Path.Combine(folder, "Assets", "Project", "CSV");
        Directory.CreateDirectory(sheets);
        // Order matters: the real sheets are copied first and the tests/Data/Csv ones second with
        // overwrite on, so a test sheet with the same file name replaces the real one.
        foreach (var source in new[] { Path.Combine(Root, "Assets", "Project", "CSV"), Path.Combine(Root, "tests", "Data", "Csv") })
            foreach (var file in Directory.GetFiles(source, "*.csv"))
                File.Copy(file, Path.Combine(sheets, Path.GetFileName(file)), true);
        // From here on, "app.db", "sql_update.sql" and the sheet paths resolve inside the
        // temporary folder.
        Directory.SetCurrentDirectory(folder);
        Application.logMessageReceivedThreaded += OnLog;
    }

    public void Dispose()
    {
        // The handler is removed and the old directory restored before the folder is deleted,
        // since the folder is the working directory until then.
        Application.logMessageReceivedThreaded -= OnLog;
        Directory.SetCurrentDirectory(previousDirectory);
        Directory.Delete(folder, true);
    }

    void OnLog(string condition, string stackTrace, LogType type) { lock (log) log.Add(condition); }

    /// <summary>
    /// Opens a fresh connection for each query and closes it on return, so no handle stays on the
    /// database file when Dispose deletes the folder.
    /// </summary>
    static List<object[]> Rows(string db, string sql, params object[] args)
    {
        using (var connection = new SQLiteConnection(db, false))
            return connection.Query(sql, args);
    }

    /// <summary>
    /// Returns the first column of the first row; a query with no rows fails here on the index.
    /// </summary>
    static object Scalar(string db, string sql, params object[] args) { return Rows(db, sql, args)[0][0]; }

    [Fact]
    public void CreateAppDbImportsEverySheetAndLinksTheRows()
    {
        manager.CreateAppDb("app.db");

        // Rows come from the sheets; a row not marked Y is left out (test Customers sheet).
        Assert.Equal(19L, Convert.ToInt64(Scalar("app.db", "select count(*) from product")));
        // Only two names come through from the test Customers sheet, in id order.
        Assert.Equal(new[] { "Ava", "Zoe" }, Rows("app.db", "select name from customer_name order by customer_name_id").Select(r => r[0].ToString()));
        // A quest links its tasks, its dialogs, its owner and its reward.
        Assert.Equal(new[] { "40011", "40012", "40013" }, Rows("app.db", "select task_id from task where quest_id = 4001 order by task_id").Select(r => r[0].ToString()));
        var quest = Rows("app.db", "select open_dialog_id, quest_owner_id, unlock_type, unlock_id from quest where quest_id = 4001")[0];
        // Values are compared as strings because the cells come back as objects whose types can
        // vary by column.
        Assert.Equal(new object[] { "4001", "1", "product", "2003" }, quest.Select(x => x.ToString()));
        Assert.Equal("4001", Scalar("app.db", "select unlock_quest_id from product where product_id = 2003").ToString());
        Assert.Equal("4002", Scalar("app.db", "select unlock_quest_id from character where character_id = 4").ToString());
        // CreateAppDb's own cross-links: item types, award items, layers and render queues.
        var sundress = Rows("app.db", "select item_type, meta_category_id, brand_id, conflict_layer_id_1, conflict_layer_id_2, render_queue from item where item_id = 1003")[0];
        // item_type joins every role the item plays, each followed by a comma, so the string ends
        // in one.
        Assert.Equal(new object[] { "Product,QuestReward,MysterySet,CharacterItem,", "1", "1", "12", "11", "3020" }, sundress.Select(x => x.ToString()));
        Assert.Equal("Product,MysterySetReward,", Scalar("app.db", "select item_type from item where item_id = 1401"));
        Assert.Equal("1", Scalar("app.db", "select deal_id from item where item_id = 1501").ToString());
        Assert.Equal("1", Scalar("app.db", "select is_award_item from item where item_id = 1301").ToString());
        Assert.Equal("1301", Scalar("app.db", "select reward_great_value from contest where contest_id = 30001").ToString());
        Assert.Equal(5L, Convert.ToInt64(Scalar("app.db", "select count(*) from boutique_default_furniture where boutique_id = 1")));
        // Exactly one version row must exist, whatever its value.
        Assert.Single(Rows("app.db", "select value from general_config where key = 'app_db_version'"));
        Assert.True(File.Exists("sql_update.sql"));
    }

    [Fact]
    public void CreateAppDbKeepsNothingWhenANumberCannotBeParsed()
    {
        // Replaces the Slots sheet with two rows; the second has "lots" as UnlockCoinCost, which
        // cannot be read as an integer.
        File.WriteAllText(Path.Combine("Assets", "Project", "CSV", "OMG Balancing - Slots.csv"),
            "Import,SlotId,BoutiqueId,UnlockCoinCost,UnlockGemCost,UnlockLevel\nY,1,1,0,0,1\nY,2,1,lots,0,1\n");

        manager.CreateAppDb("app.db");

        Assert.Contains(log, x => x.Contains("ParseInt failed: lots"));
        // A zero count in sqlite_master means no table at all is left, so the failed number aborts
        // the whole import, not just its row.
        Assert.Equal(0L, Convert.ToInt64(Scalar("app.db", "select count(*) from sqlite_master")));
    }

    [Fact]
    public void CreateAppDbKeepsNothingWhenADealNamesAnUnknownPose()
    {
        // Adds a deal content row of type pose with id 99, which the test treats as a pose the
        // sheets do not define. As in the test above, the whole database is expected to be left
        // empty.
        File.AppendAllText(Path.Combine("Assets", "Project", "CSV", "OMG Balancing - DealContents.csv"), "Y,1,specialdeal,pose,99,1\n");

        manager.CreateAppDb("app.db");

        Assert.Equal(0L, Convert.ToInt64(Scalar("app.db", "select count(*) from sqlite_master")));
    }

    [Fact]
    public void CreateAppDbReadsEmptyCellsAndWritesNoEmptyUpsertForATableWithoutRows()
    {
        // The only RewardDealSet row is marked N, so its table is created with no rows.
        File.WriteAllText(Path.Combine("Assets", "Project", "CSV", "OMG Balancing - RewardDealSet.csv"),
            "Import,RewardDealSetId,DisplayName,UnlockLevel,RewardDealSetOrder,RewardGem\nN,1,Party Set,2,1,5\n");
        var boutique = Path.Combine("Assets", "Project", "CSV", "OMG Balancing - Boutique.csv");
        // Fills the empty bundle-path cell after Shop01/floor_tile in the Boutique sheet, so the
        // value read back shows that the column is mapped.
        File.WriteAllText(boutique, File.ReadAllText(boutique).Replace("Shop01/floor_tile,,", "Shop01/floor_tile,Project/AssetBundles/Shop01/floor_bundle,"));
        var brand = Path.Combine("Assets", "Project", "CSV", "OMG Balancing - Brand.csv");
        // Blanks the cell after the Luxe brand's two 2s; the check below expects that empty cell
        // to read as 0 for can_dressup.
        File.WriteAllText(brand, File.ReadAllText(brand).Replace("Y,2,Luxe,brand_luxe,2,2,1,", "Y,2,Luxe,brand_luxe,2,2,,"));

        manager.CreateAppDb("app.db");

        Assert.Equal(0L, Convert.ToInt64(Scalar("app.db", "select count(*) from reward_deal_set")));
        // No REPLACE header is left without values after it.
        Assert.DoesNotMatch(@"VALUES \n(REPLACE|$)", File.ReadAllText("sql_update.sql"));
        Assert.Equal("Project/AssetBundles/Shop01/floor_bundle", Scalar("app.db", "select floor_tile_bundle_path from boutique where boutique_id = 1"));
        Assert.Equal("0", Scalar("app.db", "select can_dressup from brand where brand_id = 2").ToString());
    }

    [Fact]
    public void CreateUserDbMakesABlankSave()
    {
        manager.CreateUserDb("user.db");

        var user = Rows("user.db", "select user_id, user_level, user_coin, is_first_launch from user_data");
        // The blank save holds one user_data row: user 1 at level 1, with no coins and the
        // first-launch flag set.
        Assert.Equal(new object[] { "1", "1", "0", "1" }, Assert.Single(user).Select(x => x.ToString()));
        Assert.Equal(0L, Convert.ToInt64(Scalar("user.db", "select count(*) from user_quest")));
    }

    [Fact]
    public void CheckUserDBLeavesASoundSaveAndRebuildsADamagedOne()
    {
        // Both paths come from StoragePath; CheckUserDB, called without arguments, checks the save
        // at the first path and writes its crash copy at the second.
        var secure = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user.db");
        var crash = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user_crash.db");
        // The secure folder may not exist yet in a fresh working directory.
        Directory.CreateDirectory(Path.GetDirectoryName(secure));
        manager.CreateUserDb(secure);
        using (var connection = new SQLiteConnection(secure, false))
        {
            // A table with an automatic index (no sql of its own in sqlite_master).
            connection.Execute("create table tag (name text unique)");
            // Fills user_unlock_item so that its index has entries for the later edit to mismatch.
            for (int i = 0; i < 200; i++)
                connection.Execute("insert into user_unlock_item (unlock_type, unlock_id) values ('item', ?)", i);
        }

        manager.CheckUserDB();
        // A save that passes the check is left as it is, and no crash copy is made.
        Assert.False(File.Exists(crash));
        Assert.Equal("ok", Scalar(secure, "pragma integrity_check").ToString());

        // Point the index at another column: the rows stay readable, the index no longer matches.
        using (var connection = new SQLiteConnection(secure, false))
        {
            var index = connection.Query("select name, sql from sqlite_master where type = 'index' and tbl_name = 'user_unlock_item'")[0];
            // writable_schema lets sqlite_master be edited directly. The changed sql takes effect
            // for the next connection that reads the schema, so the entries already stored in the
            // index no longer match the column it now names.
            connection.Execute("pragma writable_schema = on");
            connection.Execute("update sqlite_master set sql = ? where name = ?", index[1].ToString().Replace("(\"unlock_type\")", "(\"unlock_id\")"), index[0]);
        }
        Assert.NotEqual("ok", Scalar(secure, "pragma integrity_check").ToString());

        manager.CheckUserDB();

        // The damaged file is kept as user_crash.db, and the rebuilt save passes the check with
        // all 200 rows and the user_data row intact.
        Assert.True(File.Exists(crash));
        Assert.Equal("ok", Scalar(secure, "pragma integrity_check").ToString());
        Assert.Equal(200L, Convert.ToInt64(Scalar(secure, "select count(*) from user_unlock_item")));
        Assert.Equal("1", Scalar(secure, "select user_level from user_data").ToString());
    }

    [Fact]
    public void GeneratingContestToolSqlWritesTheContestTables()
    {
        // Adds a VIP deal that holds floor tile 302, which the last check expects to see written
        // as a VIP bundle item.
        File.AppendAllText(Path.Combine("Assets", "Project", "CSV", "OMG Balancing - DealContents.csv"), "Y,1,vip,floortile,302,1\n");
        manager.CreateAppDb("app.db");
        using (var connection = new SQLiteConnection("app.db", false))
            connection.Execute("update contest_requirement set message = null, meta_category_id_or = null where contest_requirement_id = 1");

        manager.GeneratingContestToolSql("app.db");

        var sql = File.ReadAllText("sql_contest_tool_data.sql");
        Assert.Contains("REPLACE INTO contest_requirement (", sql);
        Assert.Contains("('1','20001','FashionDressStaff','1','0','1','0','0','0','','0','0',''),", sql);
        Assert.Contains("REPLACE INTO contest_requirement_content (", sql);
        Assert.Contains("'1301'", sql);
        // The VIP deal's floor tile is a VIP bundle item.
        Assert.Contains("('302','Marble Floor','1','2','0','0','1',", sql);
    }

    [Fact]
    public void ExportProductTimeWritesOneLinePerProduct()
    {
        manager.CreateAppDb("app.db");

        manager.ExportProductTime("app.db");

        var lines = File.ReadAllLines("ProductTime.txt");
        // Twenty lines: one header line plus one per product, and the first test counts 19
        // products.
        Assert.Equal(20, lines.Length);
        // lines[1] is the first product after the header, with its fields separated by tabs.
        Assert.Equal("2001\tCotton Tee\tTops\t1\t1\t60\t10\t30", lines[1]);
    }
}
