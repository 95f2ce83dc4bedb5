/*
 * Keeps the game's SQLite files. It opens connections with an in-memory journal and checks the
 * player's user.db at start, rebuilding it row by row into a fresh file when SQLite reports
 * damage. It also creates or upgrades the user tables and copies stored preferences into
 * UserConfig once. CreateAppDb builds the content database from the balancing CSV importers, then
 * links items, products, looks, deals, contests and sets inside one transaction.
 * GeneratingContestToolSql reads such a content database and writes a text file of batched REPLACE
 * INTO statements for the contest tool's tables. Methods that run importers or model Create/Save
 * calls point the static IDataAccessObjectExtensionMethods.Connection at their own connection and
 * restore the previous one afterwards, while the sws stopwatches time these long runs by tag.
 */
using System;
using System.Collections.Generic;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.Diagnostics;
using UnityEngine;
using EvdaFen.IO;
using SellaZo.Models;
using SellaZo.Models.DB;
using System.Linq;
using SQLite;
using System.Text;
using System.Diagnostics;
using Debug=UnityEngine.Debug;
using SellaZo.CSVImporters;

public class DatabaseManager : SQLiteDatabaseManager
{
    private ISQLiteConnection _Connection;
    /// <summary>
    /// Collects, across calls, the text that each _exportQuery call appends when it ends. Nothing
    /// in this class clears it, so it keeps growing for the lifetime of the instance.
    /// </summary>
    string Query = string.Empty;
    /// <summary>
    /// Receives one complete INSERT statement per batch of up to 500 rows from _exportQuery. It is
    /// never cleared here, so exporting the same table twice adds its batches twice.
    /// </summary>
    List<string> _Results = new List<string>();

    /// <summary>
    /// Named stopwatches for StartProfile, LogProfile and EndProfile. Once a tag is added it keeps
    /// the same Stopwatch instance, and restarting the tag reuses that instance. The dictionary is
    /// public, so other code can read or change timings directly.
    /// </summary>
    public Dictionary<string, Stopwatch> sws = new Dictionary<string, Stopwatch>();

    public DatabaseManager()
        : base()
    {
    }


    /// <summary>
    /// Opens the connection for the base manager. ReadWrite with Create makes the file when it is
    /// missing, and FullMutex opens SQLite in serialized mode, so one connection may be used from
    /// several threads. storeDateTimeAsTicks true makes sqlite-net write DateTime values it binds
    /// as tick counts rather than text.
    /// </summary>
    protected override ISQLiteConnection CreateConnection(string path)
    {
        SQLite.SQLiteOpenFlags flags = new SQLiteOpenFlags();
        flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
        var conn = new SQLiteConnection(path, flags, storeDateTimeAsTicks: true);

        List<object[]> Result = null;

        Result = conn.Query("PRAGMA journal_mode;");
        Result = conn.Query("PRAGMA journal_mode = MEMORY;");
        Result = conn.Query("PRAGMA temp_store = MEMORY;");

        return conn;
    }

    public void CheckUserDB()
    {
        SQLite.SQLiteOpenFlags flags = new SQLiteOpenFlags();
        flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex;
        string userDbFilePath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user.db");

        if (System.IO.File.Exists(userDbFilePath))
        {
            // Result is reused for every query that follows. IndexList and TableList hold the
            // schema rows to rebuild and are filled only on the repair path.
            List<object[]> Result = null;
            List<object[]> IndexList = new List<object[]>();
            List<object[]> TableList = new List<object[]>();

            // conn stays null until the constructor succeeds, which the catch block checks before
            // closing it. isChecked turns true only once integrity_check has returned, and it
            // splits the catch into two cases: before that point the file is moved aside, after it
            // the files are left as they are. isOk turns true as soon as any cell of the check
            // reads "ok".
            SQLiteConnection conn = null;
            bool isChecked = false;
            bool isOk = false;
            try
            {
            conn = new SQLiteConnection(userDbFilePath, flags, storeDateTimeAsTicks: true);

            Result = conn.Query("PRAGMA journal_mode;");
            Result = conn.Query("PRAGMA journal_mode = MEMORY;");
            Result = conn.Query("PRAGMA temp_store = MEMORY;");
            EvdaFenCrashReporter.StaticLogBreadCrumbs("User DB setup done");

            // integrity_check answers with a single row holding "ok" when it finds nothing wrong,
            // and otherwise with one text row per problem. Every query in this method returns its
            // rows as object arrays of column values.
            Result = conn.Query("PRAGMA integrity_check;");
            isChecked = true;

                StringBuilder sb = new StringBuilder();
                // Every cell is logged on its own line with an IC: prefix, and isOk is set when
                // any cell equals "ok" exactly. Example: a single row "ok" gives the text "IC:ok"
                // and the file is kept. Two rows such as "row 12 missing from index x" and "wrong
                // # of entries" give two IC: lines, leave isOk false and start the repair.
                for (int i = 0; i < Result.Count; i++)
                {
                    for (int j = 0; j < Result[i].Length; j++)
                    {
                        sb.Append("IC:" + Result[i][j].ToString());
                        sb.Append("\n");

                        if (Result[i][j].ToString() == "ok")
                        {
                            isOk = true;
                        }
                    }
                }

                // The breadcrumb carries every line of the check, so a crash report shows exactly
                // what SQLite listed.
                EvdaFenCrashReporter.StaticLogBreadCrumbs("User:IntegrityCheck:\n" + sb.ToString());

                if (!isOk)
                {

                    // The damage is recorded as a breadcrumb, a sent event and a Unity error
                    // before any repair step runs. It stays recorded even if the repair itself
                    // then fails.
                    EvdaFenCrashReporter.StaticLogBreadCrumbs("User DB Error");
                    EvdaFenCrashReporter.StaticLogSendEvent("User DB Error");
                    Debug.LogError("user db checked and it has problem");
                    // Reads every schema object from both the main and the temp schema. By
                    // position the columns are 0 type, 1 name, 2 sql (the CREATE statement) and 3
                    // tbl_name. UNION also removes duplicate rows. Views and triggers fall into
                    // neither list below, so the clone gets neither.
                    Result = conn.Query("SELECT type,name,sql,tbl_name FROM sqlite_master UNION SELECT type,name,sql,tbl_name FROM sqlite_temp_master;");
                    for (int i = 0; i < Result.Count; i++)
                    {
                        object[] table = Result[i];
                        // An automatic index (UNIQUE, non-integer primary key) has no sql: its
                        // table's CREATE statement makes it again.
                        if (table[0].ToString() == "index" && table[2] != null)
                        {
                            IndexList.Add(table);
                        }
                        else if (table[0].ToString() == "table" && table[3].ToString() != "sqlite_sequence")
                        {
                            TableList.Add(table);
                        }
                    }

                    // Removes any clone left by an earlier attempt. File.Delete does nothing when
                    // the file is absent.
                    string cloneDbFilePath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user-clone.db");
                    System.IO.File.Delete(cloneDbFilePath);

                    // The clone is opened with storeDateTimeAsTicks false, unlike the source. All
                    // rows below are written as literal SQL text with no bound parameters, so this
                    // setting does not affect what lands in the clone.
                    var cloneConnection = new SQLiteConnection(cloneDbFilePath, flags, storeDateTimeAsTicks: false);

                    // The schema goes first, in its own transaction: all tables, then all indexes,
                    // because an index's CREATE statement needs its table to exist. The statements
                    // are the text SQLite kept in sqlite_master, so the clone gets the same
                    // columns, types and constraints.
                    cloneConnection.BeginTransaction();

                    for (int i = 0; i < TableList.Count; i++)
                    {
                        cloneConnection.Execute(TableList[i][2].ToString());
                    }
                    for (int i = 0; i < IndexList.Count; i++)
                    {
                        cloneConnection.Execute(IndexList[i][2].ToString());
                    }
                    cloneConnection.Commit();

                    List<object[]> recordQuery = null;
                    // sw times the row copy and the file swap. It is stopped and logged only at
                    // the end of a repair that got that far.
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // All row copies share this one transaction, committed after the last table,
                    // so the clone is written in one commit instead of one per batch.
                    cloneConnection.BeginTransaction();
                    for (int i = 0; i < TableList.Count; i++)
                    {

                        List<string> columnsNameList = new List<string>();


                        bool hasDateTimeKind = false;
                        string infoQuery = string.Format("PRAGMA table_info({0});", TableList[i][3]);
                        Result = conn.Query(infoQuery);

                        StringBuilder insertInto = new StringBuilder();
                        // INSERT OR REPLACE lets a later row whose primary or unique key is
                        // already in the clone replace the earlier one, instead of stopping the
                        // copy with a constraint error.
                        insertInto.AppendFormat("INSERT OR REPLACE INTO {0} (", TableList[i][3]);
                        for (int j = 0; j < Result.Count; j++)
                        {
                            insertInto.Append(Result[j][1].ToString());
                            columnsNameList.Add(Result[j][1].ToString());
                            // The match is a case-sensitive substring test. signout_time and
                            // update_datetime count, and so does any name that merely contains the
                            // letters, such as updated. A name spelled with a capital T in Time
                            // does not count.
                            if (Result[j][1].ToString().Contains("time") || Result[j][1].ToString().Contains("date"))
                            {
                                hasDateTimeKind = true;
                            }

                            // A comma goes between names but not after the last. Example: columns
                            // id, name and signout_time give INSERT OR REPLACE INTO UserData
                            // (id,name,signout_time) VALUES .
                            if (j != Result.Count - 1)
                                insertInto.Append(",");
                        }

                        insertInto.Append(") VALUES ");

                        // Without date-like columns a plain SELECT * is used. It returns columns
                        // in the table's declared order, the same order table_info listed, so the
                        // values line up with the INSERT list.
                        string recordQueryString = string.Format("SELECT * from {0};", TableList[i][3]);
                        // With any date or time column, the SELECT names every column and wraps
                        // the date-like ones in CAST AS TEXT, so they come back as text (an
                        // integer tick count becomes its digits) and are written to the clone as
                        // text. Same example: SELECT id,name,cast(signout_time as text) as
                        // signout_time from UserData.
                        if (hasDateTimeKind)
                        {
                            recordQueryString = "SELECT ";

                            foreach (var col in columnsNameList)
                            {
                                if (col.Contains("time") || col.Contains("date"))
                                {
                                    recordQueryString += string.Format("cast({0} as text) as {0},", col);
                                }
                                else
                                {
                                    recordQueryString += string.Format("{0},", col);
                                }
                            }
                            // Drops the comma left after the last column before the FROM clause is
                            // added.
                            recordQueryString = recordQueryString.Remove(recordQueryString.Length - 1);
                            recordQueryString += " ";


                            recordQueryString += string.Format("from {0}", TableList[i][3]);
                        }

                        Debug.Log(recordQueryString);
                        // Reading a damaged table can itself throw. The exception then leaves
                        // through the outer catch with isChecked already true, so no file is moved
                        // and user.db stays as it was.
                        recordQuery = conn.Query(recordQueryString);
                        Debug.Log("Num recovered rows!!!:" + recordQuery.Count);

                        if (recordQuery.Count > 0)
                        {
                            StringBuilder sqlCommand = new StringBuilder();
                            StringBuilder recordBuilder = new StringBuilder();
                            // Rows go out in multi-row INSERT statements of 500 rows. At each
                            // multiple of 500 other than 0, the rows gathered so far are executed
                            // and the builder is cleared, and the remainder is executed after the
                            // loop. Example with 1203 rows: rows 0-499 run at j=500, rows 500-999
                            // at j=1000, and rows 1000-1202 after the loop.
                            for (int j = 0; j < recordQuery.Count; j++)
                            {
                                if (j % 500 == 0 && j != 0)
                                {
                                    sqlCommand.Length = 0;
                                    sqlCommand.Append(insertInto);
                                    sqlCommand.Append(recordBuilder);

                                    cloneConnection.Execute(sqlCommand.ToString());

                                    recordBuilder.Length = 0;
                                }


                                // The first row of each statement gets no leading comma, since its
                                // builder has just been cleared or was never used.
                                if (j == 0 || j % 500 == 0)
                                {

                                }
                                else
                                {
                                    recordBuilder.Append(",");
                                }

                                object[] cols = recordQuery[j];

                                recordBuilder.Append("(");

                                // Every value is written as a quoted text literal with single
                                // quotes doubled, so it's becomes 'it''s'. A null cell appends
                                // nothing and turns into '' rather than NULL. SQLite's column
                                // affinity stores a literal such as '42' as an integer again in an
                                // INTEGER column.
                                for (int k = 0; k < cols.Length; k++)
                                {
                                    recordBuilder.Append("\'");
                                    if (cols[k] != null)
                                    {
                                        cols[k] = cols[k].ToString().Replace("'", "''");
                                    }
                                    recordBuilder.Append(cols[k]);
                                    recordBuilder.Append("\'");
                                    if (k != cols.Length - 1)
                                        recordBuilder.Append(",");
                                }

                                recordBuilder.Append(")");


                            }

                            
                            // Flushes the last partial batch. The loop only flushes on reaching
                            // the next multiple of 500, so the final rows, up to 500 of them, are
                            // written only here.
                            sqlCommand.Length = 0;
                            sqlCommand.Append(insertInto);
                            sqlCommand.Append(recordBuilder);

                            cloneConnection.Execute(sqlCommand.ToString());

                        }
                    }

                    // Both connections are closed before the files are moved below, so SQLite no
                    // longer holds either file open.
                    cloneConnection.Commit();
                    cloneConnection.Close();
                    conn.Close();

                    string backupName = string.Empty;
                    try
                    {
                        // Keeps the damaged file as user_crash.db. File.Move throws when that name
                        // is already taken, for example by an earlier repair. The failure is only
                        // logged, and the steps below still run.
                        userDbFilePath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user.db");
                        backupName = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user_crash.db");
                        System.IO.File.Move(userDbFilePath, backupName);
                    }
                    catch (Exception e)
                    {
                        EvdaFenCrashReporter.StaticLogBreadCrumbs("Exception renaming broken user db");
                        EvdaFenCrashReporter.StaticLogSendEvent("Exception renaming broken user db");
                    }

                    {
                        string clonedDbPath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user-clone.db");

                        EvdaFenCrashReporter.StaticLogBreadCrumbs("Deleting old user db");
                        // If the move succeeded, user.db no longer exists and File.Delete does
                        // nothing. If it failed, this removes the damaged file. Either way the
                        // clone then takes the name user.db.
                        System.IO.File.Delete(userDbFilePath);

                        EvdaFenCrashReporter.StaticLogBreadCrumbs("Copying fixed user db");
                        System.IO.File.Move(clonedDbPath, userDbFilePath);

                        // The logged time covers the row copy and the file swap, not the integrity
                        // check or the schema copy.
                        sw.Stop();
                        Debug.Log("Time:" + sw.ElapsedMilliseconds);
                        EvdaFenCrashReporter.StaticLogBreadCrumbs("Done Fixing user db");
                    }


                }
                else
                {
                    // A healthy file is closed here and otherwise left untouched.
                    conn.Close();
                }


            }
            catch (Exception e)
            {
                // Any failure in the check or the repair is logged. The method returns normally,
                // so the caller cannot tell whether a repair failed.
                EvdaFenCrashReporter.StaticLogBreadCrumbs("Exception while fixing user db");
                Debug.Log("Something happened!!!");
                Debug.Log(e.Message);
                // A save SQLite cannot read at all has no rows to copy: like a repaired one it is
                // kept as user_crash.db, and the start then makes a new user.db.
                if (!isChecked)
                {
                    if (conn != null)
                        conn.Close();
                    string backupName = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user_crash.db");
                    // Any user_crash.db from before is deleted first so that the move cannot fail
                    // on an existing target. That older copy is lost.
                    System.IO.File.Delete(backupName);
                    System.IO.File.Move(userDbFilePath, backupName);
                }
            }

            // This is logged whether the file was healthy, rebuilt or failed, but not when user.db
            // is absent.
            EvdaFenCrashReporter.StaticLogBreadCrumbs("Check User Db Done");
        }
    }

    /// <summary>
    /// Turns one table into INSERT statements of up to 500 rows each and stores them in _Results.
    /// Column names come from the sqlite-net mapping in its declared order, while rows come from
    /// SELECT * in the table's own order, so the two orders must match for values to land in the
    /// right columns. An empty table returns an empty string and adds nothing to _Results or Query.
    /// </summary>
    private string _exportQuery(TableMapping mapping, SQLiteConnection connection)
    {

        string columns = string.Empty;

        foreach (var col in mapping.Columns)
        {
            columns += col.Name;

            // Compares each column object by reference with the array's last element, so a comma
            // follows every name but the last.
            if (col != mapping.Columns[mapping.Columns.Length - 1])
                columns += ",";
        }

        string insertInto = string.Format("INSERT INTO {0} ({1}) VALUES ", mapping.TableName, columns);

        List<object[]> Result = connection.Query(string.Format("SELECT * from {0}", mapping.TableName));
        if (Result.Count == 0)
            return string.Empty;

        // records counts from 1, so it passes limit right after the 500th row of a batch. Example:
        // 1200 rows give three entries in _Results, holding 500, 500 and 200 rows.
        int records = 1;
        int limit = 500;

        foreach (var row in Result)
        {
            string record = string.Empty;

            for (int i = 0; i < row.Length; i++)
            {
                var col = row[i];
                string value = string.Empty;

                // Null and empty values both become ''. Any other value is its ToString text with
                // single quotes doubled.
                if (col == null || col.ToString().Length == 0)
                {
                    value = string.Empty;
                }
                else
                {
                    value = col.ToString().Replace("'", "''");
                }

                record = record + "'" + value + "'";

                if (i != row.Length - 1)
                    record += ",";
            }

            // The row that is the final element, found by reference comparison, ends in ";" and
            // every other row ends in ",".
            insertInto += string.Format("({0}){1}", record, row == Result[Result.Count - 1] ? ";" : ",");
            records++;

            if (records > limit || row == Result[Result.Count - 1])
            {
                // Replaces the trailing separator with ";", so each stored statement ends in
                // exactly one semicolon whether the batch closed on the size limit or on the last
                // row. A fresh header then starts the next batch.
                insertInto = insertInto.Remove(insertInto.Length - 1);
                insertInto += ";";

                _Results.Add(insertInto);

                records = 1;

                insertInto = string.Format("INSERT INTO {0} ({1}) VALUES ", mapping.TableName, columns);
            }
        }

        Query += insertInto;

        return insertInto;
    }

    /// <summary>
    /// Runs CreateTable for each user model inside one transaction, so either every change is kept
    /// or none is. In sqlite-net, CreateTable creates a missing table and adds columns that a model
    /// has but the table lacks. It does not drop or change existing columns. The full list runs on
    /// every call.
    /// </summary>
    public override void Upgrade(IList<int> previousVersion)
    {
        var connection = this.Connection;


        connection.RunInTransaction(() =>
        {
            connection.CreateTable<SellaZo.Models.DB.UserCharacter>();
            connection.CreateTable<SellaZo.Models.DB.UserCharacterWornItem>();
            connection.CreateTable<SellaZo.Models.DB.UserData>();
            connection.CreateTable<SellaZo.Models.DB.UserFurniture>();
            connection.CreateTable<SellaZo.Models.DB.UserFurnitureInventory>();
            connection.CreateTable<SellaZo.Models.DB.UserSlot>();
            connection.CreateTable<SellaZo.Models.DB.UserProduct>();
            connection.CreateTable<SellaZo.Models.DB.UserQuest>();
            connection.CreateTable<SellaZo.Models.DB.UserTask>();
            connection.CreateTable<SellaZo.Models.DB.UserBoutique>();
            connection.CreateTable<SellaZo.Models.DB.UserWallpaperInventory>();
            connection.CreateTable<SellaZo.Models.DB.UserFloorTileInventory>();
            connection.CreateTable<SellaZo.Models.DB.UserUnlockItem>();
            connection.CreateTable<SellaZo.Models.DB.UserUnlockCharacter>();
            connection.CreateTable<SellaZo.Models.DB.UserContest>();
            connection.CreateTable<SellaZo.Models.DB.UserMannequinWornItem>();
            connection.CreateTable<SellaZo.Models.DB.UserCharacterEquipped>();
            connection.CreateTable<SellaZo.Models.DB.UserSpecialDeal>();
            connection.CreateTable<SellaZo.Models.DB.UserConfig>();
            connection.CreateTable<SellaZo.Models.DB.UserVIPRewardItem>();
            // These two models are not in CreateUserDb's list, so a user db made there has these
            // tables only after this method has run on it.
            connection.CreateTable<SellaZo.Models.DB.UserMysteryBox>();
            connection.CreateTable<SellaZo.Models.DB.UserMysterySet>();


        });
    }

    /// <summary>
    /// Copies listed preference values into UserConfig rows, once per database. A UserConfig row
    /// with the marker key records that the copy has happened. Without that row, each listed key
    /// that Preferences holds is inserted with its GetString value, keys it lacks are skipped, and
    /// the marker is written last with value "1". The method opens no transaction itself, so the
    /// caller decides whether the inserts and the marker commit together.
    /// </summary>
    public void TransferPlayerPreference(ISQLiteConnection connection)
    {
        var initKey = "init_key_2_36_0";
        // sqlite-net turns this Where into SQL, so only a row with the marker key is read, not the
        // whole table.
        var initMarker = connection.Table<SellaZo.Models.DB.UserConfig>().Where(x => x.Key == initKey).FirstOrDefault();

        if (initMarker == null)
        {
            // Each UserConfigKey constant serves both as the Preferences key and as the UserConfig
            // key, so a value keeps its name when it moves. A key added to this list is copied
            // only on databases that do not yet have the marker.
            var playerPrefKeys = new List<string>
            {
                UserConfigKey.MusicOn,
                UserConfigKey.SfxOn,
                UserConfigKey.Device_ID,
                UserConfigKey.LastPlayDate,
                UserConfigKey.unlock_owned_floortile_2_32,
                UserConfigKey.CLUB_ID,
                UserConfigKey.first_version,
                UserConfigKey.userId,
                UserConfigKey.DaysPlayed,
                UserConfigKey.first_install_date,
                UserConfigKey.GlobalVideoLimitTody,
                UserConfigKey.unlock_owned_wallpaper_2_32,
                UserConfigKey.unlock_owned_furniture_1_19,
                UserConfigKey.CurrentBundleLevel,
                UserConfigKey.IsScheduleAllStockNotication,
                UserConfigKey.confirm_gem_look_purchases,
                UserConfigKey.confirm_order_unlock,
                UserConfigKey.IsScheduleChallengeResultNotication,
                UserConfigKey.confirm_gem_slot_purchase,
                UserConfigKey.confirm_quick_sell,
                UserConfigKey.user_sell_earn_history_max,
                UserConfigKey.user_sell_earn_monthly_max,
                UserConfigKey.user_sell_earn_monthly_day,
                UserConfigKey.TotalSessionTime,
                UserConfigKey.TotalYouDressup,
                UserConfigKey.DidCamZoomOut,
                UserConfigKey.UnuseSoldOutBoosterTime,
                UserConfigKey.TotalShowGreat,
                UserConfigKey.TotalBoughtSlot,
                UserConfigKey.RackTablesBought,
                UserConfigKey.FashionChallengesWins,
                UserConfigKey.CoinIapBalance,
                UserConfigKey.FurniMoved,
                UserConfigKey.BoutiqueChallengesWins,
                UserConfigKey.IsAskedNotication,
                UserConfigKey.TotalShowsEntered,
                UserConfigKey.PerferenceMigrated,
                UserConfigKey.GemIapBalance,
                UserConfigKey.TotalProfitGem,
                UserConfigKey.TotalVotingSessions,
                UserConfigKey.RecoloredTotal,
                UserConfigKey.user_boutique_offline,
                UserConfigKey.ABTestGroup,
                UserConfigKey.DidCamZoomIn,
                UserConfigKey.TotalMannequinDressup,
                UserConfigKey.user_sell_earn_history_date,
                UserConfigKey.user_sell_earn_monthly_date,
                UserConfigKey.CoinActionSequence,
                UserConfigKey.TotalOrderCount,
                UserConfigKey.TotalOtherStaffDressup,
                UserConfigKey.OtherFurniBought,
                UserConfigKey.TotalRackTablesCapacity,
                UserConfigKey.TipsBoosterTime,
                UserConfigKey.IsAllowNotification,
                UserConfigKey.TotalDiskFullPopups,
                UserConfigKey.WallpaperPainted,
                UserConfigKey.SoldOutBoosterTime,
                UserConfigKey.packetzoom_enabled,
                UserConfigKey.TotalDressupPreviewed,
                UserConfigKey.GemActionSequence,
                UserConfigKey.AIBuyTipsRevenue,
                UserConfigKey.TotalShowGood,
                UserConfigKey.TilePainted,
                UserConfigKey.CoinPurchaseSequence,
                UserConfigKey.contest_requirement_active_boutique_contest_id,
                UserConfigKey.TotalProfitCoins,
                UserConfigKey.TotalUserFinishedQuests,
                UserConfigKey.user_last_login_date,
                UserConfigKey.TotalShowsCollected,
                UserConfigKey.DidCamRotate,
                UserConfigKey.TotalItemsDesigned,
                UserConfigKey.RotateFurniTotal,
                UserConfigKey.AISalesRevenue,
                UserConfigKey.GemPurchaseSequence,
                UserConfigKey.TransactionSequence,
                UserConfigKey.PutbackTotal,
                UserConfigKey.IsScheduleFirstStockNotication,
                UserConfigKey.IsScheduleChallengeStartNotication,
                UserConfigKey.local_notification,
                UserConfigKey.CoinsTobeAddedToRegister,
                UserConfigKey.GooglePlayGameExplicitlySignOut,
                UserConfigKey.Received_IAP_OrderId,
                UserConfigKey.facebookId,
                UserConfigKey.NoFurnitureToSellNotify,
                UserConfigKey.RemoveFurnitureWithStock,
            };

            // Every value is read with GetString and stored as text in Value, whatever kind of
            // value the key held.
            foreach(var key in playerPrefKeys)
            {
                if(Preferences.Instance.HasKey(key))
                {
                    var config = new UserConfig();
                    config.Key = key;
                    config.Value = Preferences.Instance.GetString(key);

                    connection.Insert(config);
                }
            }

            // The marker goes in only after the loop, so it exists only once every listed insert
            // has returned.
            var initConfig = new UserConfig();
            initConfig.Key = initKey;
            initConfig.Value = "1";
            connection.Insert(initConfig);
        }
    }

    /// <summary>
    /// Opens the database at path with storeDateTimeAsTicks false. Inside a transaction it hands
    /// ProductTimeExport the connection, the output name ProductTime.txt and every Product keyed by
    /// ProductId. ToDictionary throws if two products share an id. That exception, and any other,
    /// is caught and logged, and the using block closes the connection either way.
    /// </summary>
    public void ExportProductTime(string path)
    {
        Debug.LogWarning(path);
        using (var connection = new SQLiteConnection(path, false))
        {
            try
            {
                connection.RunInTransaction(() =>
                {
                    // Logs the tables that sqlite-net has mappings for on this connection at this
                    // point.
                    Debug.LogWarning(string.Join("\n", connection.TableMappings.Select(x => x.TableName).ToArray()));
                    var products = connection.Table<Product>().ToDictionary(x => x.ProductId);

                    var producTimeExport = new ProductTimeExport(connection, "ProductTime.txt", products);
                    producTimeExport.Export();
                });

            }
            catch (Exception e)
            {
                Debug.LogError((e));
            }
        }
    }

    /// <summary>
    /// Starts or restarts the stopwatch for tag. A new tag keeps the stopwatch made by StartNew,
    /// which is already running, so the Start call after Add changes nothing. A known tag keeps its
    /// old Stopwatch, which Reset stops and zeroes before Start, and the newly made one is dropped.
    /// Example: StartProfile("a") at 0 ms, StartProfile("a") again at 40 ms and LogProfile at 50 ms
    /// report 10 ms.
    /// </summary>
    public void StartProfile(string tag)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();

        if (!sws.ContainsKey(tag))
        {
            sws.Add(tag, sw);
            sw.Start();
        }
        else
        {
            sws[tag].Reset();
            sws[tag].Start();
        }
    }

    /// <summary>
    /// Logs the time since the tag's last start without stopping it, so one run can log several
    /// checkpoints. Unknown tags are ignored. TotalMilliseconds keeps fractions, giving output such
    /// as 12.5ms.
    /// </summary>
    public void LogProfile(string tag, string checkPointName)
    {
        if (sws.ContainsKey(tag))
        {
            Debug.Log(tag + " Time: " + sws[tag].Elapsed.TotalMilliseconds + "ms at checkPoint: " + checkPointName);
        }
    }

    /// <summary>
    /// Logs the final time and then stops the watch. Elapsed keeps that value, so a later
    /// LogProfile on the same tag repeats it until StartProfile resets the watch. Unknown tags are
    /// ignored.
    /// </summary>
    public void EndProfile(string tag)
    {
        if (sws.ContainsKey(tag))
        {
            Debug.Log(tag + " Time: " + sws[tag].Elapsed.TotalMilliseconds + "ms");
            sws[tag].Stop();
        }
    }


    /// <summary>
    /// Builds the content database at path from the balancing CSV files. It creates every table,
    /// runs the importers in dependency order and stamps an app_db_version. It then links rows
    /// across tables and seeds the default boutique furniture. Everything runs in one
    /// RunInTransaction, which in sqlite-net commits when the action returns and rolls back and
    /// rethrows when it throws, so any uncaught error leaves no imported data. That error is only
    /// logged, and the caller gets no result either way.
    /// </summary>
    public void CreateAppDb(string path)
    {
        Debug.Log("Path is : " + path);
        using (var connection = new SQLiteConnection(path, false))
        {
            // Points the static IDataAccessObjectExtensionMethods.Connection at this database
            // while the import runs and keeps the previous value to restore after the try. The
            // catch below swallows every exception, so the restore is always reached.
            var connectionContext = IDataAccessObjectExtensionMethods.Connection;
            IDataAccessObjectExtensionMethods.Connection = connection;

            try
            {
                connection.RunInTransaction(() =>
                {
                    // StartProfile and EndProfile bracket the whole import under the tag
                    // CreateTable. EndProfile is reached only when nothing threw.
                    StartProfile("CreateTable");
                    Debug.Log("run transaction start");

                    // Tables are created inside the same transaction as the imports, so a failed
                    // import also rolls back the table creation.
                    connection.CreateTable<SellaZo.Models.DB.Animation>();
                    connection.CreateTable<SellaZo.Models.DB.Item>();
                    connection.CreateTable<SellaZo.Models.DB.ProductBehaviour>();
                    connection.CreateTable<SellaZo.Models.DB.Product>();
                    connection.CreateTable<SellaZo.Models.DB.Props>();
                    connection.CreateTable<SellaZo.Models.DB.StyleTag>();
                    connection.CreateTable<SellaZo.Models.DB.Boutique>();
                    connection.CreateTable<SellaZo.Models.DB.Character>();
                    connection.CreateTable<SellaZo.Models.DB.CharacterItem>();
                    connection.CreateTable<SellaZo.Models.DB.CustomerName>();
                    connection.CreateTable<SellaZo.Models.DB.FurnitureType>();
                    connection.CreateTable<SellaZo.Models.DB.Furniture>();
                    connection.CreateTable<SellaZo.Models.DB.Manufacturer>();
                    connection.CreateTable<SellaZo.Models.DB.FurnitureColor>();
                    connection.CreateTable<SellaZo.Models.DB.LevelConfig>();
                    connection.CreateTable<SellaZo.Models.DB.Brand>();
                    connection.CreateTable<SellaZo.Models.DB.Category>();
                    connection.CreateTable<SellaZo.Models.DB.FurnitureLevelLimit>();
                    connection.CreateTable<SellaZo.Models.DB.Slot>();
                    connection.CreateTable<SellaZo.Models.DB.Slide>();
                    connection.CreateTable<SellaZo.Models.DB.Slideshow>();
                    connection.CreateTable<SellaZo.Models.DB.SlideBG>();
                    connection.CreateTable<SellaZo.Models.DB.Task>();
                    connection.CreateTable<SellaZo.Models.DB.Quest>();
                    connection.CreateTable<SellaZo.Models.DB.QuestPrerequisite>();
                    connection.CreateTable<SellaZo.Models.DB.RushSlot>();
                    connection.CreateTable<SellaZo.Models.DB.FloorTile>();
                    connection.CreateTable<SellaZo.Models.DB.Wallpaper>();
                    connection.CreateTable<SellaZo.Models.DB.YouCustomization>();
                    connection.CreateTable<SellaZo.Models.DB.QuickSell>();
                    connection.CreateTable<SellaZo.Models.DB.Contest>();
                    connection.CreateTable<SellaZo.Models.DB.MannequinSetting>();
                    connection.CreateTable<SellaZo.Models.DB.Pose>();
                    connection.CreateTable<SellaZo.Models.DB.Expression>();
                    connection.CreateTable<SellaZo.Models.DB.BoutiqueDefaultFurniture>();
                    connection.CreateTable<SellaZo.Models.DB.TestAsset>();
                    connection.CreateTable<SellaZo.Models.DB.SpecialDeal>();
                    connection.CreateTable<SellaZo.Models.DB.SpecialDealContent>();
                    connection.CreateTable<SellaZo.Models.DB.Iap>();
                    connection.CreateTable<SellaZo.Models.DB.Achievement>();
                    connection.CreateTable<SellaZo.Models.DB.GeneralConfig>();
                    connection.CreateTable<SellaZo.Models.DB.VIPLevelConfig>();
                    connection.CreateTable<SellaZo.Models.DB.MetaCategory>();
                    connection.CreateTable<SellaZo.Models.DB.ColorTag>();
                    connection.CreateTable<SellaZo.Models.DB.FeatureTag>();
                    connection.CreateTable<SellaZo.Models.DB.ContestRequirement>();
                    connection.CreateTable<SellaZo.Models.DB.ContestRequirementContent>();
                    connection.CreateTable<SellaZo.Models.DB.EventNotification>();

                    connection.CreateTable<AppLibrary3DLayerConflict>();
                    connection.CreateTable<ExpandBoutique>();
                    connection.CreateTable<MysteryBoxRewardType>();
                    connection.CreateTable<MysterySet>();
                    connection.CreateTable<MysterySetContent>();
                    connection.CreateTable<CountryBundleLevel>();
                    connection.CreateTable<AdsOfferType>();
                    connection.CreateTable<AdsOfferContent>();
                    connection.CreateTable<StyleGroup>();
                    connection.CreateTable<GlobalGroup>();
                    connection.CreateTable<Occasions>();
                    connection.CreateTable<QuestEvent>();

                    connection.CreateTable<RewardDealSet>();
                    connection.CreateTable<RewardDealSetContent>();

                    // Importers are ordered by what they hand each other: later constructors take
                    // lists or dictionaries filled by earlier Import calls. For instance,
                    // FurnitureTypeImporter needs ImportedMetaCategories, and AssetImporter needs
                    // ImportedFurnitureTypes and importedQuestEvent. Each importer must stay after
                    // every importer whose results it is given.
                    new AdsOfferTypeImporter("OMG Balancing - AdsOfferType.csv").Import();
                    new AdsOfferContentImporter("OMG Balancing - AdsOfferContent.csv").Import();

                    new StyleGroupsImporter("OMG Balancing - StyleGroups.csv").Import();
                    new GlobalGroupsImporter("OMG Balancing - GlobalGroups.csv").Import();
                    new MysteryBoxRewardTypeImporter("OMG Balancing - MysteryBoxRewardType.csv").Import();

                    //================= Metadata =================

                    var colorTagImporter = new ColorTagImporter("OMG Balancing - Color.csv");
                    colorTagImporter.Import();

                    var featureTagImporter = new FeatureTagImporter("OMG Balancing - Feature.csv");
                    featureTagImporter.Import();

                    var metaCatImporter = new MetaCategoryImporter("OMG Balancing - MetaCat.csv");
                    metaCatImporter.Import();

                    // ItemImporter runs before the look importer, which is later given its
                    // ImportedAssetId and ImportedJsonId.
                    var itemImporter = new ItemImporter("Item - OMG - Item.csv");
                    itemImporter.Import();

                    new PropsImporter("OMG Balancing - Props.csv").Import();

                    // Quest events are imported early because the asset, furniture, tile,
                    // wallpaper, look, pose, expression and quest importers all take
                    // importedQuestEvent.
                    var questEventImporter = new QuestEventImporter("Quests++ OMG - QuestEvent.csv");
                    questEventImporter.Import();

                    // Receives the meta categories only after metaCatImporter.Import has filled
                    // them. CategoryImporter further down takes the same dictionary.
                    var furnitureTypeImporter = new FurnitureTypeImporter("OMG Balancing - FurniType.csv", metaCatImporter.ImportedMetaCategories);
                    furnitureTypeImporter.Import();

                    new ProductBehaviourImporter("OMG Balancing - Product Behaviour.csv", furnitureTypeImporter.ImportedFurnitureTypes).Import();

                    // AssetImporter gets the connection directly. Its ImportedProducts,
                    // DailyItemCount and ExpireProduct are read again much later by the mystery
                    // set, deal and bundling steps.
                    var assetImporter = new AssetImporter("Product - OMG - Product.csv", furnitureTypeImporter.ImportedFurnitureTypes, questEventImporter.importedQuestEvent);
                    assetImporter.Import(connection);

                    var brandImporter = new BrandImporter("OMG Balancing - Brand.csv");
                    brandImporter.Import();
                    // The brand list taken here is handed to GenerateBundlingTable at the very
                    // end.
                    List<ContestBrand> contestBrandList = brandImporter.getList();
                    new CategoryImporter("OMG Balancing - Category.csv", metaCatImporter.ImportedMetaCategories).Import();
                    new LevelConfigImporter("OMG Balancing - Level.csv").Import();
                    new VIPLevelConfigImporter("OMG Balancing - VIP.csv").Import();
                    new SlotImporter("OMG Balancing - Slots.csv").Import();
                    new BoutiqueImporter("OMG Balancing - Boutique.csv").Import();
                    new ExpandBoutiqueImporter("OMG Balancing - ExpandBoutique.csv").Import();


                    // Uses both the furniture types and their display-name-to-name dictionary from
                    // FurnitureTypeImporter, plus the quest events.
                    var furnitureImporter = new FurnitureImporter("OMG Balancing - Furni.csv", furnitureTypeImporter.ImportedFurnitureTypes, furnitureTypeImporter.DisplayNameToNameDictionary, questEventImporter.importedQuestEvent);
                    furnitureImporter.Import(connection);

                    new ManufacturerImporter("OMG Balancing - Manufacturer.csv").Import();

                    var characterImporter = new CharacterImporter("Quests++ OMG - Character.csv");
                    characterImporter.Import();

                    // Outfits depend on ImportedCharacters. The same dictionary is later given to
                    // the slideshow and quest importers.
                    new CharacterOutfitImporter("Quests++ OMG - Outfits.csv", characterImporter.ImportedCharacters).Import();
                    new CustomerNameImporter("OMG Balancing - Customers.csv").Import();
                    new RushSlotImporter("OMG Balancing - Rush.csv").Import();

                    var tileImporter = new FloorTileImporter("OMG Balancing - Tile.csv", questEventImporter.importedQuestEvent);
                    tileImporter.Import(connection);

                    var wallpaperImporter = new WallpaperImporter("OMG Balancing - Wall.csv", questEventImporter.importedQuestEvent);
                    wallpaperImporter.Import(connection);

                    var youCustomizationImporter = new YouCustomizationImporter("OMG Balancing - Look.csv", questEventImporter.importedQuestEvent, itemImporter.ImportedAssetId, itemImporter.ImportedJsonId);
                    youCustomizationImporter.Import(connection);

                    var dailyItemCountDict = assetImporter.DailyItemCount.ToDictionary(pair => pair.Key, pair => pair.Value + (!youCustomizationImporter.DailyItemCount.ContainsKey(pair.Key) ? 0 : youCustomizationImporter.DailyItemCount[pair.Key]));
                    var expireMealTime = string.Empty;

                    // Mystery sets and their contents resolve references against the products and
                    // looks imported above, so both importers must come after those two.
                    new MysterySetImporter("OMG Balancing - MysterySet.csv", assetImporter.ImportedProducts, youCustomizationImporter.ImportedYouCustomizations).Import();
                    new MysterySetContentImporter("OMG Balancing - MysterySetContent.csv", assetImporter.ImportedProducts, youCustomizationImporter.ImportedYouCustomizations).Import();

                    var poseImporter = new PoseImporter("OMG Balancing - Pose.csv", questEventImporter.importedQuestEvent);
                    poseImporter.Import();

                    var expressionImporter = new ExpressionImporter("OMG Balancing - Expression.csv", questEventImporter.importedQuestEvent);
                    expressionImporter.Import();

                    var occasionsImporter = new OccasionsImporter("Quests++ OMG - Occasions.csv");
                    occasionsImporter.Import();


                    var animationImporter = new AnimationImporter("OMG Balancing - Animation.csv");
                    animationImporter.Import();

                    var countryBundleLevelImporter = new CountryBundleLevelImporter("OMG Balancing - CountryBundleLevel.csv");
                    countryBundleLevelImporter.Import();

                    new IapImporter("OMG Balancing - IAP.csv").Import();

                    var specialDealImporter = new SpecialDealImporter("OMG Balancing - Deals.csv");
                    specialDealImporter.Import();

                    // Deal contents refer to products and looks. RewardDealSetImporter then needs
                    // the deals that SpecialDealImporter filled just before.
                    new SpecialDealContentImporter("OMG Balancing - DealContents.csv", assetImporter.ImportedProducts, youCustomizationImporter.ImportedYouCustomizations).Import();
                    
                    new RewardDealSetImporter("OMG Balancing - RewardDealSet.csv", specialDealImporter.ImportedDeals).Import();
                    new RewardDealSetContentImporter("OMG Balancing - RewardDealSetContent.csv", assetImporter.ImportedProducts, youCustomizationImporter.ImportedYouCustomizations).Import();

                    var slideBgImporter = new SlideBGImporter("Quests++ OMG - DialogBG.csv");
                    slideBgImporter.Import();

                    // Slideshows need characters, animation ids and dialog backgrounds, tasks need
                    // slideshows, and quests need nearly every earlier result, so the quest import
                    // stays near the end.
                    var slideshowImporter = new SlideshowImporter("Quests++ OMG - Dialog.csv", characterImporter.ImportedCharacters, animationImporter.ImportedAnimationIds, slideBgImporter.SlideBGList);
                    slideshowImporter.Import();

                    var taskImporter = new TaskImporter("Quests++ OMG - Task.csv", slideshowImporter.ImportedSlideshow);
                    taskImporter.Import();

                    var questImporter = new QuestImporter("Quests++ OMG - Quest.csv", characterImporter.ImportedCharacters, taskImporter.ImportedTasks, slideshowImporter.ImportedSlideshow, furnitureImporter.ImportedFurnitures,
                        assetImporter.ImportedProducts, wallpaperImporter.ImportedWallpapers, tileImporter.ImportedFloorTiles, youCustomizationImporter.ImportedYouCustomizations,
                        poseImporter.ImportedPoses, expressionImporter.ImportedExpressions, occasionsImporter.ImportedOccasions, questEventImporter.importedQuestEvent);
                    questImporter.Import();

                    // Runs after the quest import because it is given QuestDict, which only
                    // QuestImporter fills.
                    characterImporter.InsertQuestID(questImporter.QuestDict);

                    new QuickSellImporter("OMG Balancing - QuickSell.csv").Import();
                    // The archived challenge file is imported before the current one. Each goes
                    // through ContestImporter and then through ContestRequirementImporter's Import
                    // and Update, with the same connection.
                    new ContestImporter("OMG Challenges - archive - Challenges.csv").Import(connection);
                    var ciRequirement = new ContestRequirementImporter("OMG Challenges - archive - Challenges.csv");
                    ciRequirement.Import(connection);
                    ciRequirement.Update(connection);

                    new ContestImporter("OMG Challenges - Challenges.csv").Import(connection);
                    var ciRequirementCurrent = new ContestRequirementImporter("OMG Challenges - Challenges.csv");
                    ciRequirementCurrent.Import(connection);
                    ciRequirementCurrent.Update(connection);

                    var contestRewardItemTagImporter = new ContestRewardItemTagImporter("OMG Challenges - AwardTags.csv");
                    contestRewardItemTagImporter.Import(connection);

                    new MannequinSettingImporter("OMG Balancing - Mannequin.csv").Import();

                    new TestAssetImporter("OMG Balancing - Art Team - Asset Test.csv").Import();

                    new AchievementImporter("OMG Balancing - Achievements.csv").Import();

                    new GeneralConfigImporter("OMG Balancing - GeneralConfig.csv").Import();

                    // GeneralConfigImporter runs a second time on a different file, so config keys
                    // from both files land in the same table.
                    new GeneralConfigImporter("OMG Balancing - MysteryBoxConfig.csv").Import();

                    new EventNotificationImporter("OMG Balancing - EventNotification.csv").Import();

                    new AppLibrary3dLayerConflictImporter("OMG Balancing 2 - AppLibrary3DLayerConflicts.csv").Import();
                    // These three importers are kept in variables because their dictionaries drive
                    // the render layer pass over items below.
                    var applibrary3dTextureLayerImporter = new AppLibrary3dTextureLayerImporter("OMG Balancing 2 - AppLibrary3dTextureLayer.csv");
                    applibrary3dTextureLayerImporter.Import();
                    var applibrary3dTemplateLayerImporter = new AppLibrary3dTemplateLayerImporter("OMG Balancing 2 - AppLibrary3dTemplateLayer.csv");
                    applibrary3dTemplateLayerImporter.Import();
                    var applibrary3dLayerListImporter = new AppLibrary3dLayerListImporter("OMG Balancing 2 - AppLibrary3dLayerList.csv");
                    applibrary3dLayerListImporter.Import();


                    //============= app version ================
                    System.DateTime epoch = new System.DateTime(1970, 1, 1, 0,0,0, System.DateTimeKind.Local);
                    // app_db_version is the last three digits of the whole seconds since the Unix
                    // epoch, counted on the local clock. Example: 123456789 seconds gives "789".
                    // The value comes round again every 1000 seconds.
                    System.TimeSpan diff = System.DateTime.Now - epoch;
                    var tmpDbVersion = ((int)diff.TotalSeconds).ToString();
                    var dbVersion = tmpDbVersion.Substring(tmpDbVersion.Length - 3);

                    var configDBVersion = new GeneralConfig
                    {
                        Key = "app_db_version",
                        Value = dbVersion
                    };
                    configDBVersion.Create();

                    Debug.Log("app db version : " + dbVersion);



                    //============== relationships ===========
                    IDictionary<int, Category> categoryList = connection.Table<Category>().ToDictionary(x => x.CategoryId);
                    // Lookup tables keyed by id, loaded after every import has saved; ToDictionary
                    // throws on a duplicate id, which aborts the whole transaction. The Item
                    // objects in itemList are the ones every pass below changes and saves, so each
                    // pass appends to ItemType what earlier passes left. Example: an item sold as
                    // a product with a quest unlock and also given as a contest reward gets
                    // Product,QuestReward,ContestReward, appended to its imported value.
                    IDictionary<int, Brand> brandList = connection.Table<Brand>().ToDictionary(x => x.BrandId);
                    IDictionary<int, Item> itemList = connection.Table<Item>().ToDictionary(x => x.ItemId);
                    IDictionary<int, Props> propList = connection.Table<Props>().ToDictionary(x => x.PropsId);
                    IDictionary<int, Furniture> furnitureList = connection.Table<Furniture>().ToDictionary(x => x.FurnitureId);
                    IDictionary<int, Wallpaper> wallpaperList = connection.Table<Wallpaper>().ToDictionary(x => x.WallpaperId);
                    IDictionary<int, FloorTile> floorTileList = connection.Table<FloorTile>().ToDictionary(x => x.FloorTileId);
                    IDictionary<int, Pose> poseList = connection.Table<Pose>().ToDictionary(x => x.PoseId);
                    IDictionary<int, Expression> expressionList = connection.Table<Expression>().ToDictionary(x => x.ExpressionId);
                    IDictionary<int, MysterySetContent> mysterySetContentList = connection.Table<MysterySetContent>().ToDictionary(x => x.MysterySetContentId);
                    IDictionary<int, SpecialDealContent> specialDealContentList = connection.Table<SpecialDealContent>().ToDictionary(x => x.SpecialDealContentId);
                    
                    // Table<Product>() is a lazy sqlite-net query. It runs when the product pass
                    // enumerates it, after the item pass has saved.
                    var productList = connection.Table<Product>();

                    var exceptRenderQueueCategory = new List<int>();
                    // Render layer pass, one item at a time. Texture layers take precedence for
                    // the four conflict layer ids, and template layers fill them only when the
                    // item has no texture entry. The first template layer is the key into the
                    // layer list's render queue map, and without a template entry that key stays
                    // 0. Ids past a list's length keep their imported values. Example: texture
                    // layers [7,3] and template layers [12,5] give ConflictLayerId1 7 and
                    // ConflictLayerId2 3, and RenderQueue becomes the map's value for 12.
                    foreach (var item in itemList.Values)
                    {

                        var renderQueue = 0;
                        bool textureDataExists = false;

                        if (applibrary3dTextureLayerImporter.Imported3dTextureLayers.ContainsKey(item.AppLibrary3DTextureId))
                        {
                            textureDataExists = true;
                            var renderLayers = applibrary3dTextureLayerImporter.Imported3dTextureLayers[item.AppLibrary3DTextureId];
                            if(renderLayers.Count > 0)
                            {
                                item.ConflictLayerId1 = renderLayers[0];
                            }
                            if (renderLayers.Count > 1)
                            {
                                item.ConflictLayerId2 = renderLayers[1];
                            }
                            if (renderLayers.Count > 2)
                            {
                                item.ConflictLayerId3 = renderLayers[2];
                            }
                            if (renderLayers.Count > 3)
                            {
                                item.ConflictLayerId4 = renderLayers[3];
                            }
                        }


                        if (applibrary3dTemplateLayerImporter.Imported3dTemplateLayerLayers.ContainsKey(item.AppLibrary3DTemplateId))
                        {
                            var templateLayers = applibrary3dTemplateLayerImporter.Imported3dTemplateLayerLayers[item.AppLibrary3DTemplateId];
                            if( templateLayers.Count > 0)
                            {
                                renderQueue = templateLayers[0];
                            }

                            // Template layers stand in for the conflict ids only when no texture
                            // entry was found. The render queue key comes from the template either
                            // way.
                            if (!textureDataExists)
                            {
                                if (templateLayers.Count > 0)
                                {
                                    item.ConflictLayerId1 = templateLayers[0];
                                }
                                if (templateLayers.Count > 1)
                                {
                                    item.ConflictLayerId2 = templateLayers[1];
                                }
                                if (templateLayers.Count > 2)
                                {
                                    item.ConflictLayerId3 = templateLayers[2];
                                }
                                if (templateLayers.Count > 3)
                                {
                                    item.ConflictLayerId4 = templateLayers[3];
                                }
                            }
                        }



                        int renderQueueVal = 0;
                        // When the key has no entry, RenderQueue keeps its imported value and the
                        // item's category is added, once, to the list logged after the loop.
                        bool success = applibrary3dLayerListImporter.Imported3dTextureLayerRenderQueue.TryGetValue(renderQueue, out renderQueueVal);

                        if (success)
                        {
                            item.RenderQueue = renderQueueVal;
                        }
                        else
                        {
                            if(!exceptRenderQueueCategory.Contains(item.CategoryId))
                            {
                                exceptRenderQueueCategory.Add(item.CategoryId);
                            }
                        }

                        
                        // Every item is saved in this pass, whether or not anything changed.
                        item.Save();
                    }

                    Debug.LogWarning("Cat: " + string.Join(",",exceptRenderQueueCategory.Select(i=>i.ToString()).ToArray() )+ " have no render queue. Please check");

                    // Product pass. A product with an ItemId tags its item Product, (and also
                    // QuestReward, when UnlockQuestId is above 0) and takes the item's category.
                    // ItemId wins when both ItemId and PropsId are set. A product with only a
                    // PropsId takes the prop's category. A missing item or prop throws
                    // KeyNotFoundException, which the per-product catch logs before moving on to
                    // the next product.
                    foreach (var product in productList)
                    {

                        try
                        {
                            if (product.ItemId != 0)
                            {
                                var item = itemList[product.ItemId];

                                item.ItemType += "Product,";
                                if (product.UnlockQuestId > 0)
                                {
                                    item.ItemType += "QuestReward,";
                                }
                                item.Save();
                                product.CategoryId = item.CategoryId;
                                product.Save();

                                // Items with AssetType json stop here. For all others, category
                                // data and brand are spread to every item sharing the
                                // AppLibrary3DAssetId, the item itself included.
                                if (item.AssetType == "json")
                                    continue;

                                // ToList scans all items once for each product. When a sibling's
                                // category is missing, a warning is logged and its meta and parent
                                // category ids stay as they were, but it still gets the product's
                                // BrandId and is saved. A parent category id of 0 or less leaves
                                // ParentCategoryId untouched.
                                foreach (var sameItem in itemList.Values.Where(x => x.AppLibrary3DAssetId == item.AppLibrary3DAssetId).ToList())
                                {
                                    try
                                    {
                                        item = sameItem;
                                        Category category = categoryList[item.CategoryId];
                                        item.MetaCategoryId = category.MetaCategoryId;
                                        if (category.ParentCategoryId > 0)
                                            item.ParentCategoryId = category.ParentCategoryId;
                                    }
                                    catch (Exception)
                                    {
                                        Debug.LogWarning("Category not ready:" + item.CategoryId + ":: item id : " + item.ItemId);
                                    }
                                    item.BrandId = product.BrandId;

                                    item.Save();
                                }
                            }
                            else if (product.PropsId != 0)
                            {
                                var props = propList[product.PropsId];
                                product.CategoryId = props.CategoryId;
                                product.Save();
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogError("product: " + product.ProductId + " itemId:" + product.ItemId + " PropsId:" + product.PropsId + " have problem");
                            Debug.LogException(e);
                        }
                    }

                    // Look pass, the same idea as the product pass without the brand. Items are
                    // tagged Look, plus QuestReward, when UnlockQuestId is above 0. The sibling
                    // spread runs only when AppLibrary3DAssetId is above 0, because otherwise
                    // every item with asset id 0 would match; in that case the item alone gets its
                    // category data. A missing item or category ends the current look through the
                    // outer catch, and siblings not yet reached stay unchanged.
                    var youCustomizations = connection.Table<YouCustomization>();
                    foreach (var you in youCustomizations)
                    {
                        try
                        {
                            var item = itemList[you.ItemId];
                            item.ItemType += "Look,";
                            if (you.UnlockQuestId > 0)
                            {
                                item.ItemType += "QuestReward,";
                            }
                            item.Save();

                            if (item.AppLibrary3DAssetId > 0)
                            {

                                foreach (var sameItem in itemList.Values.Where(x => x.AppLibrary3DAssetId == item.AppLibrary3DAssetId))
                                {
                                    item = sameItem;
                                    Category category = categoryList[item.CategoryId];
                                    item.MetaCategoryId = category.MetaCategoryId;
                                    if (category.ParentCategoryId > 0)
                                        item.ParentCategoryId = category.ParentCategoryId;
                                    item.Save();

                                }
                            }
                            else
                            {
                                Category category = categoryList[item.CategoryId];
                                item.MetaCategoryId = category.MetaCategoryId;
                                if (category.ParentCategoryId > 0)
                                    item.ParentCategoryId = category.ParentCategoryId;
                                item.Save();

                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("item id:" + you.ItemId);
                            Debug.LogException(e);
                        }
                    }

                    // Mystery set contents set their target's CollectionId to the set id, chosen
                    // by an exact, case-sensitive ContentTypeName. Only the item case uses
                    // TryGetValue and skips unknown ids, and only items also get the MysterySet,
                    // tag. For prop, furniture, wallpaper and floor_tile, an unknown id throws
                    // KeyNotFoundException, which nothing here catches, so RunInTransaction rolls
                    // back the whole import. Any other type name is ignored.
                    foreach (var mysterySetContentIndex in mysterySetContentList)
                    {
                        var mysterySetContent = mysterySetContentIndex.Value;
                        if (mysterySetContent.ContentTypeName.Equals("item"))
                        {
                            Item item;
                            if (itemList.TryGetValue(mysterySetContent.ContentId, out item))
                            {
                                if (item != null)
                                {
                                    item.ItemType += "MysterySet,";
                                    item.CollectionId = mysterySetContent.MysterySetId;
                                    item.Save();
                                }
                            }
                        }
                        else if (mysterySetContent.ContentTypeName.Equals("prop"))
                        {
                            var prop = propList[mysterySetContent.ContentId];
                            if (prop != null)
                            {
                                prop.CollectionId = mysterySetContent.MysterySetId;
                                prop.Save();
                            }
                        }
                        else if (mysterySetContent.ContentTypeName.Equals("furniture"))
                        {
                            var furniture = furnitureList[mysterySetContent.ContentId];
                            if (furniture != null)
                            {
                                furniture.CollectionId = mysterySetContent.MysterySetId;
                                furniture.Save();
                            }
                        }
                        else if (mysterySetContent.ContentTypeName.Equals("wallpaper"))
                        {
                            var wallpaper = wallpaperList[mysterySetContent.ContentId];
                            if (wallpaper != null)
                            {
                                wallpaper.CollectionId = mysterySetContent.MysterySetId;
                                wallpaper.Save();
                            }
                        }
                        else if (mysterySetContent.ContentTypeName.Equals("floor_tile"))
                        {
                            var floorTile = floorTileList[mysterySetContent.ContentId];
                            if (floorTile != null)
                            {
                                floorTile.CollectionId = mysterySetContent.MysterySetId;
                                floorTile.Save();
                            }
                        }
                    }


                    // Deal contents do two things. Any content whose unlock target is a known item
                    // appends its ContentTypeName and a comma to that item's ItemType, for example
                    // specialdeal,. Then, only when ContentTypeName is specialdeal, the target
                    // chosen by UnlockType gets DealId set to ContentDealId.
                    foreach (var specialDealContentIndex in specialDealContentList)
                    {
                        var specialDealContent = specialDealContentIndex.Value;
                        if(specialDealContent.UnlockType.Equals("item") && itemList.ContainsKey(specialDealContent.UnlockId ))
                        {

                            var item = itemList[specialDealContent.UnlockId];
                            item.ItemType += string.Format("{0},", specialDealContent.ContentTypeName);
                            item.Save();
                        }

                        if (specialDealContent.ContentTypeName.Equals("specialdeal"))
                        {
                            // A failure here is logged with the deal and unlock ids and rethrown,
                            // so one bad reference rolls back the whole import rather than being
                            // skipped.
                            try
                            {
                                if (specialDealContent.UnlockType.Equals("item"))
                                {
                                    var item = itemList[specialDealContent.UnlockId];
                                    if (item != null)
                                    {
                                        item.DealId = specialDealContent.ContentDealId;
                                        item.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("prop"))
                                {
                                    var prop = propList[specialDealContent.UnlockId];
                                    if (prop != null)
                                    {
                                        prop.DealId = specialDealContent.ContentDealId;
                                        prop.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("furniture"))
                                {
                                    var furniture = furnitureList[specialDealContent.UnlockId];
                                    if (furniture != null)
                                    {
                                        furniture.DealId = specialDealContent.ContentDealId;
                                        furniture.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("wallpaper"))
                                {
                                    var wallpaper = wallpaperList[specialDealContent.UnlockId];
                                    if (wallpaper != null)
                                    {
                                        wallpaper.DealId = specialDealContent.ContentDealId;
                                        wallpaper.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("floor_tile"))
                                {
                                    var floorTile = floorTileList[specialDealContent.UnlockId];
                                    if (floorTile != null)
                                    {
                                        floorTile.DealId = specialDealContent.ContentDealId;
                                        floorTile.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("pose"))
                                {
                                    var pose = poseList[specialDealContent.UnlockId];
                                    if (pose != null)
                                    {
                                        pose.DealId = specialDealContent.ContentDealId;
                                        pose.Save();
                                    }
                                }
                                else if (specialDealContent.UnlockType.Equals("expression"))
                                {
                                    var expression = expressionList[specialDealContent.UnlockId];
                                    if (expression != null)
                                    {
                                        expression.DealId = specialDealContent.ContentDealId;
                                        expression.Save();
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("ContentDealId: " + specialDealContent.ContentDealId + "unlock id: " + specialDealContent.UnlockId);
                                Debug.LogException(e);
                                throw;
                            }


                        }
                    }

                    // Contest pass. Each contest's RewardGreatValue has to be a known item id,
                    // whatever its reward type; otherwise the thrown exception rolls back the
                    // whole import. Every item sharing the reward item's AppLibrary3DAssetId, the
                    // item itself included, is tagged ContestReward, marked IsAwardItem and given
                    // its category data.
                    var contests = connection.Table<Contest>();
                    foreach (var contest in contests)
                    {
                        if (!itemList.ContainsKey(contest.RewardGreatValue))
                            throw new Exception("contest : " + contest.ContestId + " " + contest.Title + " Item ID not FOUND: " + contest.RewardGreatValue);

                        var containItem = itemList[contest.RewardGreatValue];
                        foreach (var item in itemList.Where(x => x.Value.AppLibrary3DAssetId == containItem.AppLibrary3DAssetId).ToList())
                        {
                            var newItem = item.Value;
                            newItem.ItemType += "ContestReward,";
                            newItem.IsAwardItem = true;

                            // A missing category is reported twice, as an error here and again as
                            // a warning when the lookup below throws. The item is still saved with
                            // its tag and flag.
                            if (!categoryList.ContainsKey(newItem.CategoryId))
                            {
                                Debug.LogError(string.Format("category id not in list -> item id : {0} , category id : {1} ", newItem.ItemId, newItem.CategoryId));
                            }

                            try
                            {
                                Category category = categoryList[newItem.CategoryId];
                                newItem.MetaCategoryId = category.MetaCategoryId;
                                if(category.ParentCategoryId > 0)
                                    newItem.ParentCategoryId = category.ParentCategoryId;
                            }
                            catch (Exception)
                            {
                                Debug.LogWarning("Category not ready:" + newItem.CategoryId);
                            }
                            newItem.Save();
                        }
                    }

                    // Mystery sets whose reward is a known item tag that item MysterySetReward,.
                    // Other reward types and unknown ids are passed over.
                    var mysterySets = connection.Table<MysterySet>();
                    foreach (var mysterySet in mysterySets)
                    {
                        if (mysterySet.RewardContentTypeName.Equals("item") && itemList.ContainsKey(mysterySet.RewardContentId))
                        {
                            var item = itemList[mysterySet.RewardContentId];
                            item.ItemType += "MysterySetReward,";
                            item.Save();
                        }
                    }


                    //support bundling with item_type using key rewardDealSetContent remove
                    var rewardDealSetContents = connection.Table<RewardDealSetContent>();
                    // Only item contents whose id is known get the RewardDealSetContent, tag.
                    foreach (var rewardDealSetContent in rewardDealSetContents)
                    {
                        if (rewardDealSetContent.ContentTypeName.Equals("item") && itemList.ContainsKey(rewardDealSetContent.ContentId))
                        {
                            var item = itemList[rewardDealSetContent.ContentId];
                            item.ItemType += "RewardDealSetContent,";
                            item.Save();
                        }
                    }


                    // Items listed for characters get the CharacterItem, tag, and unknown ids are
                    // skipped.
                    var characterItems = connection.Table<CharacterItem>();
                    foreach (var characterItem in characterItems)
                    {
                        if (itemList.ContainsKey(characterItem.ItemId))
                        {
                            var item = itemList[characterItem.ItemId];
                            item.ItemType += "CharacterItem,";
                            item.Save();
                        }
                    }

                    // Seeds the starting layout of boutique 1 with five placements, the plant used
                    // twice. Each furniture is found by its exact FurnitureName and uses the first
                    // FurnitureColor row for it. First throws when a name or color is missing. The
                    // catch logs it and the import continues. All four name lookups come before
                    // any Create, so a missing name creates nothing, while a missing color keeps
                    // the placements already created and skips the rest.
                    try
                    {
                        var Rack16Id = connection.Table<Furniture>().Where(x => x.FurnitureName == "Rack16").First().FurnitureId;
                        var Register4Id = connection.Table<Furniture>().Where(x => x.FurnitureName == "Register4").First().FurnitureId;
                        var Deco1PlantId = connection.Table<Furniture>().Where(x => x.FurnitureName == "Deco1Plant").First().FurnitureId;
                        var Fitting1 = connection.Table<Furniture>().Where(x => x.FurnitureName == "Fitting1").First().FurnitureId;

                        var boutiqueFurni = new BoutiqueDefaultFurniture();
                        boutiqueFurni.BoutiqueId = 1;
                        boutiqueFurni.FurnitureId = Rack16Id;
                        boutiqueFurni.PositionX = 1.5f;
                        boutiqueFurni.PositionZ = 3.5f;
                        boutiqueFurni.RotationY = 90;
                        boutiqueFurni.FurnitureColorId = connection.Table<FurnitureColor>().Where(x => x.FurnitureId == Rack16Id).First().FurnitureColorId;
                        boutiqueFurni.Create();

                        boutiqueFurni = new BoutiqueDefaultFurniture();
                        boutiqueFurni.BoutiqueId = 1;
                        boutiqueFurni.FurnitureId = Register4Id;
                        boutiqueFurni.PositionX = 5.5f;
                        boutiqueFurni.PositionZ = 3.5f;
                        boutiqueFurni.RotationY = 450;
                        boutiqueFurni.FurnitureColorId = connection.Table<FurnitureColor>().Where(x => x.FurnitureId == Register4Id).First().FurnitureColorId;
                        boutiqueFurni.Create();

                        boutiqueFurni = new BoutiqueDefaultFurniture();
                        boutiqueFurni.BoutiqueId = 1;
                        boutiqueFurni.FurnitureId = Deco1PlantId;
                        boutiqueFurni.PositionX = 1.5f;
                        boutiqueFurni.PositionZ = 1.5f;
                        boutiqueFurni.RotationY = 0;
                        boutiqueFurni.FurnitureColorId = connection.Table<FurnitureColor>().Where(x => x.FurnitureId == Deco1PlantId).First().FurnitureColorId;
                        boutiqueFurni.Create();

                        boutiqueFurni = new BoutiqueDefaultFurniture();
                        boutiqueFurni.BoutiqueId = 1;
                        boutiqueFurni.FurnitureId = Fitting1;
                        boutiqueFurni.PositionX = 1.5f;
                        boutiqueFurni.PositionZ = 7.5f;
                        boutiqueFurni.RotationY = 450;
                        boutiqueFurni.FurnitureColorId = connection.Table<FurnitureColor>().Where(x => x.FurnitureId == Fitting1).First().FurnitureColorId;
                        boutiqueFurni.Create();

                        boutiqueFurni = new BoutiqueDefaultFurniture();
                        boutiqueFurni.BoutiqueId = 1;
                        boutiqueFurni.FurnitureId = Deco1PlantId;
                        boutiqueFurni.PositionX = 6.5f;
                        boutiqueFurni.PositionZ = 2.5f;
                        boutiqueFurni.RotationY = 0;
                        boutiqueFurni.FurnitureColorId = connection.Table<FurnitureColor>().Where(x => x.FurnitureId == Deco1PlantId).First().FurnitureColorId;
                        boutiqueFurni.Create();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error: Create Initial furniture failed");
                        Debug.LogException(e);
                    }

                    // Runs last, after every pass above has saved, so whatever it reads through
                    // connection already carries the tags and links set above. It also gets the
                    // brand list and the expiring products and look items collected by two of the
                    // importers.
                    var balancingExporter = new BalancingExporter();
                    balancingExporter.GenerateBundlingTable(connection, contestBrandList, assetImporter.ExpireProduct, youCustomizationImporter.ExpireLookItem);
                    Debug.Log("import end");
                    // Logs the total import time under CreateTable. An earlier throw skips this
                    // call, and the stopwatch is left running.
                    EndProfile("CreateTable");
                });

            }
            catch (Exception e)
            {
                // Logs what RunInTransaction rethrew after rolling back. Nothing reaches the
                // caller.
                Debug.LogException(e);
            }

            IDataAccessObjectExtensionMethods.Connection = connectionContext;

            Debug.Log("CREATE DB END");
        }
    }

    /// <summary>
    /// Creates the user tables in the database at path and inserts the starting UserData row, all
    /// in one transaction. The starting row has UserId 1, level 1, zero coins, gems, XP, VIP points
    /// and VIP level, IsFirstLaunch true, SignOutTime set to now and PreviousVersion set to the
    /// running app version. An exception is logged and the transaction rolls back, so the file can
    /// be left without these tables. The method itself does not throw from that part.
    /// </summary>
    public void CreateUserDb(string path)
    {
        if(System.IO.File.Exists(path))
        {
            var fileInfo = new System.IO.FileInfo(path);
        }
        else
        {
            try
            {
                System.IO.TextWriter tw = new System.IO.StreamWriter(path+".txt");
                tw.WriteLine("Blahs!!!");
                tw.Close();

                var fileInfo = new System.IO.FileInfo(path + ".txt");
            }
            catch(Exception e)
            {
                Debug.LogError("Unable to create file at that path!!!");
            }
        }

        // This connection is not in a using block. It is closed explicitly after the catch, which
        // every path reaches because exceptions are swallowed.
        var connection = new SQLiteConnection(path, false);
        var connectionContext = IDataAccessObjectExtensionMethods.Connection;
        // As in CreateAppDb, the static connection points at this database while the row is
        // created and is restored at the end.
        IDataAccessObjectExtensionMethods.Connection = connection;

        try
        {
            connection.RunInTransaction(() =>
            {
                // These are the same user tables as in Upgrade, without the mystery box and
                // mystery set ones.
                connection.CreateTable<SellaZo.Models.DB.UserCharacter>();
                connection.CreateTable<SellaZo.Models.DB.UserCharacterWornItem>();
                connection.CreateTable<SellaZo.Models.DB.UserData>();
                connection.CreateTable<SellaZo.Models.DB.UserFurniture>();
                connection.CreateTable<SellaZo.Models.DB.UserFurnitureInventory>();
                connection.CreateTable<SellaZo.Models.DB.UserSlot>();
                connection.CreateTable<SellaZo.Models.DB.UserProduct>();
                connection.CreateTable<SellaZo.Models.DB.UserQuest>();
                connection.CreateTable<SellaZo.Models.DB.UserTask>();
                connection.CreateTable<SellaZo.Models.DB.UserBoutique>();
                connection.CreateTable<SellaZo.Models.DB.UserWallpaperInventory>();
                connection.CreateTable<SellaZo.Models.DB.UserFloorTileInventory>();
                connection.CreateTable<SellaZo.Models.DB.UserUnlockItem>();
                connection.CreateTable<SellaZo.Models.DB.UserUnlockCharacter>();
                connection.CreateTable<SellaZo.Models.DB.UserContest>();
                connection.CreateTable<SellaZo.Models.DB.UserMannequinWornItem>();
                connection.CreateTable<SellaZo.Models.DB.UserCharacterEquipped>();
                connection.CreateTable<SellaZo.Models.DB.UserSpecialDeal>();
				connection.CreateTable<SellaZo.Models.DB.UserConfig>();
                connection.CreateTable<SellaZo.Models.DB.UserVIPRewardItem>();

                // Creating the row inside the transaction means a failure here also rolls back the
                // tables.
                var _userData = new UserData();
                _userData.UserId = 1;
                _userData.GameTime = 0;
                _userData.SignOutTime = DateTime.Now;
                _userData.UserVIP_Level = 0;
                _userData.UserVIP_Pt = 0;
                _userData.UserCoin = 0;
                _userData.UserGem = 0;
                _userData.UserLevel = 1;
                _userData.UserXp = 0;
                _userData.IsFirstLaunch = true;
                _userData.PreviousVersion = ApplicationDetails.CurrentDetails.ApplicationVersion;
                _userData.SuccessfulAssistCount = 0;
                _userData.Create();

            });

        }
        catch (Exception e)
        {
            // By this point the transaction has been rolled back. Only the message and the
            // exception are logged.
            Debug.LogError("Some kind of exception happened while creating db:" + e.Message);
                Debug.LogException(e);
        }
        

        // The connection is closed and the static connection restored whether or not the
        // transaction succeeded.
        connection.Close();
        var fileInfo2 = new System.IO.FileInfo(path);
        IDataAccessObjectExtensionMethods.Connection = connectionContext;
    }

    /// <summary>
    /// Removes user.db and playerPrefs.db from the secure document path, each only if present. It
    /// closes no connection, so any connection that callers hold on these files must be closed
    /// first.
    /// </summary>
    public void DeleteUserDb()
    {
        string userDbPath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("user.db");

        if (System.IO.File.Exists(userDbPath))
        {
            System.IO.File.Delete(userDbPath);
        }

        var playerPrefsPath = EvdaFen.IO.StoragePath.Instance.GetSecureDocumentPath("playerPrefs.db");
        if (System.IO.File.Exists(playerPrefsPath))
        {
            System.IO.File.Delete(playerPrefsPath);
        }
    }

    //GEnerate SQL for CT
    public void GeneratingContestToolSql(string path)
    {

        // Reads the content database at path and writes sql_contest_tool_data.sql in three parts.
        // First come the item, furniture, color, wallpaper, floor tile, brand, manufacturer and
        // props rows from _exportItemDataForContestQuery, then full dumps of ContestRequirement
        // and of ContestRequirementContent. The file name is relative, so File.WriteAllText puts
        // it in the process's current directory and overwrites any earlier file. Exceptions are
        // only logged with Debug.Log, and one thrown before the write leaves any earlier file
        // unchanged.
        using (var connection = new SQLiteConnection(path, false))
        {

            // The static connection is swapped as in CreateAppDb for the length of the export.
            var connectionContext = IDataAccessObjectExtensionMethods.Connection;
            IDataAccessObjectExtensionMethods.Connection = connection;

            try
            {
                connection.RunInTransaction(() =>
                {
                    UnityEngine.Debug.Log("Start generating contest_tool_data.sql");
                    var sql = new StringBuilder();

                    // Only getList is called here, with no Import, unlike in CreateAppDb. The list
                    // feeds the brand part of the export.
                    var brandImporter = new BrandImporter("OMG Balancing - Brand.csv");
                    List<ContestBrand> contestBrandList = brandImporter.getList();

                    sql.Append(this._exportItemDataForContestQuery(contestBrandList, connection));
                    // GetMapping supplies sqlite-net's table name and column list for the model,
                    // which the dump uses for its REPLACE header.
                    sql.Append(this._exportQueryToContestToolsSql(connection.GetMapping<ContestRequirement>(), connection));
                    sql.Append(this._exportQueryToContestToolsSql(connection.GetMapping<ContestRequirementContent>(), connection));

                    System.IO.File.WriteAllText("sql_contest_tool_data.sql", sql.ToString());
                    UnityEngine.Debug.Log("finish generating contest_tool_data.sql");
                });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.ToString());
            }
            IDataAccessObjectExtensionMethods.Connection = connectionContext;
        }
    }

    /// <summary>
    /// Dumps a whole table as REPLACE INTO statements, with the column list from the sqlite-net
    /// mapping and the rows from SELECT *. A column named order is wrapped in backticks because
    /// ORDER is an SQL keyword. An empty table returns an empty string with no header.
    /// </summary>
    private string _exportQueryToContestToolsSql(TableMapping mapping, SQLiteConnection connection)
    {
        string columns = string.Empty;

        var sql = new StringBuilder();
        foreach (var col in mapping.Columns)
        {
            var columnName = col.Name.Equals("order") ? string.Format("`{0}`", col.Name) : col.Name;
            columns += columnName;

            if (col != mapping.Columns[mapping.Columns.Length - 1])
                columns += ",";
        }

        // records counts the rows written with a trailing comma. Once it has passed limit, the
        // next row closes the statement with a semicolon, records goes back to 0 without counting
        // that row, and a new header follows unless this was the last row. Each statement
        // therefore holds 502 rows. Example: 1200 rows give statements of 502, 502 and 196 rows,
        // the last one closed by the ternary below.
        int limit = 500;
        int records = 0;
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", mapping.TableName, columns));
        List<object[]> queryResults = connection.Query(string.Format("SELECT * from {0}", mapping.TableName));
        if (queryResults.Count == 0)
            return string.Empty;
        foreach (var row in queryResults)
        {
            string record = string.Empty;

            for (int i = 0; i < row.Length; i++)
            {
                var col = row[i];
                string value = string.Empty;

                // Null and empty cells both become ''.
                if (col == null || col.ToString().Length == 0)
                {
                    value = string.Empty;
                }
                else
                {
                    // A backslash directly before a quote gets a space put between them, and then
                    // every quote is doubled. Example: a\'b becomes a\ 'b and then a\ ''b. An odd
                    // run of trailing backslashes gets one more, so it cannot escape the closing quote.
                    value = col.ToString().Replace("\\'", "\\ '");


                    value = value.Replace("'", "''");
                    if ((value.Length - value.TrimEnd('\\').Length) % 2 == 1) value += "\\";
                }

                record = record + "'" + value + "'";

                if (i != row.Length - 1)
                    record += ",";
            }

            if (records > limit)
            {
                records = 0;
                sql.Append(string.Format("({0}){1}\n", record, ";\n"));
                if (row != queryResults[queryResults.Count - 1])
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", mapping.TableName, columns));
                }
                continue;

            }



            // The row that is the final element, matched by reference, ends the statement with a
            // semicolon. Every other row ends with a comma and counts toward the batch.
            sql.Append(string.Format("({0}){1}\n", record, row == queryResults[queryResults.Count - 1] ? ";\n" : ","));
            records++;
        }
        return sql.ToString();
    }

    /// <summary>
    /// One contest_item output row, every field held as text ready to be quoted. The constructor's
    /// defaults are what gets written for fields no step fills. Flags start at "0", and is_active
    /// stays "0" unless a product, look, contest reward or vip deal row sets it to "1".
    /// </summary>
    public class ContestItem
    {
        public string item_id;
        public string item_name;
        public string vip_level;
        public string unlock_level;
        public string brand_id;
        public string collection_id;
        public string deal_id;
        public string is_vip_shop_item;
        public string is_vip_bundle_item;
        public string is_quest_item;
        public string is_award_item;
        public string meta_category_id;
        public string category_id;
        public string is_hidden;
        public string coin_cost;
        public string gem_cost;
        public string color_tag_id_1;
        public string color_tag_id_2;
        public string color_tag_id_3;
        public string feature_tag_id_1;
        public string feature_tag_id_2;
        public string feature_tag_id_3;
        public string feature_tag_id_4;
        public string feature_tag_id_5;
        public string feature_tag_id_6;
        public string app_library_3d_asset_id;
        public string app_library_json_asset_id;
        public string is_active;
        public ContestItem()
        {
            this.item_id = string.Empty;
            this.item_name = string.Empty;
            this.vip_level = "0";
            this.unlock_level = string.Empty;
            this.brand_id = string.Empty;
            this.collection_id = string.Empty;
            this.deal_id = string.Empty;
            this.is_vip_shop_item = "0";
            this.is_vip_bundle_item = "0";
            this.is_quest_item = "0";
            this.is_award_item = string.Empty;
            this.is_hidden = string.Empty;
            this.meta_category_id = string.Empty;
            this.category_id = string.Empty;
            this.coin_cost = string.Empty;
            this.gem_cost = string.Empty;
            this.color_tag_id_1 = string.Empty;
            this.color_tag_id_2 = string.Empty;
            this.color_tag_id_3 = string.Empty;
            this.feature_tag_id_1 = string.Empty;
            this.feature_tag_id_2 = string.Empty;
            this.feature_tag_id_3 = string.Empty;
            this.feature_tag_id_4 = string.Empty;
            this.feature_tag_id_5 = string.Empty;
            this.feature_tag_id_6 = string.Empty;
            this.app_library_3d_asset_id = string.Empty;
            this.app_library_json_asset_id = string.Empty;
            this.is_active = "0";
        }
    }
    /// <summary>
    /// One contest_props row, made only for products with a props id above 0 and keyed by product
    /// id. Unlike ContestItem, the app library asset ids start as "0" rather than empty, so a prop
    /// with no linked item writes "0" for them.
    /// </summary>
    public class ContestProps
    {
        public string product_id;
        public string item_id;
        public string props_id;
        public string item_name;
        public string vip_level;
        public string unlock_level;
        public string brand_id;
        public string collection_id;
        public string deal_id;
        public string is_vip_shop_item;
        public string is_vip_bundle_item;
        public string is_quest_item;
        public string is_award_item;
        public string meta_category_id;
        public string category_id;
        public string is_hidden;
        public string coin_cost;
        public string gem_cost;
        public string color_tag_id_1;
        public string color_tag_id_2;
        public string color_tag_id_3;
        public string feature_tag_id_1;
        public string feature_tag_id_2;
        public string feature_tag_id_3;
        public string feature_tag_id_4;
        public string feature_tag_id_5;
        public string feature_tag_id_6;
        public string app_library_3d_asset_id;
        public string app_library_json_asset_id;
        public string is_active;
        public ContestProps()
        {
            this.props_id = string.Empty;
            this.item_id = string.Empty;
            this.product_id = string.Empty;
            this.item_name = string.Empty;
            this.vip_level = "0";
            this.unlock_level = string.Empty;
            this.brand_id = string.Empty;
            this.collection_id = string.Empty;
            this.deal_id = string.Empty;
            this.is_vip_shop_item = "0";
            this.is_vip_bundle_item = "0";
            this.is_quest_item = "0";
            this.is_award_item = "0";
            this.is_hidden = string.Empty;
            this.meta_category_id = string.Empty;
            this.category_id = string.Empty;
            this.coin_cost = string.Empty;
            this.gem_cost = string.Empty;
            this.color_tag_id_1 = string.Empty;
            this.color_tag_id_2 = string.Empty;
            this.color_tag_id_3 = string.Empty;
            this.feature_tag_id_1 = string.Empty;
            this.feature_tag_id_2 = string.Empty;
            this.feature_tag_id_3 = string.Empty;
            this.feature_tag_id_4 = string.Empty;
            this.feature_tag_id_5 = string.Empty;
            this.feature_tag_id_6 = string.Empty;
            this.app_library_3d_asset_id = "0";
            this.app_library_json_asset_id = "0";
            this.is_active = "0";
        }
    }
    /// <summary>
    /// One contest_furniture row. is_active starts at "1", so every furniture row is written as
    /// active. The quest flags become "1" only when the matching id column read from the database
    /// is above 0.
    /// </summary>
    public class ContestFurniture
    {
        public string furniture_id;
        public string boutique_id;
        public string furniture_name;
        public string display_name;
        public string vip_level;
        public string unlock_level;
        public string manufacturer_id;
        public string collection_id;
        public string deal_id;
        public string is_vip_bundle_item;
        public string is_quest_item;
        public string is_quest_event_item;
        public string meta_category_id;
        public string furniture_type_id;
        public string is_hidden;
        public string coin_cost;
        public string gem_cost;
        public string is_active;
        public ContestFurniture()
        {
            this.furniture_id = string.Empty;
            this.boutique_id = string.Empty;
            this.furniture_name = string.Empty;
            this.display_name = string.Empty;
            this.vip_level = "0";
            this.unlock_level = string.Empty;
            this.manufacturer_id = string.Empty;
            this.collection_id = string.Empty;
            this.deal_id = string.Empty;
            this.is_vip_bundle_item = "0";
            this.is_quest_item = "0";
            this.is_quest_event_item = "0";
            this.is_hidden = string.Empty;
            this.meta_category_id = string.Empty;
            this.furniture_type_id = string.Empty;
            this.coin_cost = string.Empty;
            this.gem_cost = string.Empty;
            this.is_active = "1";
        }
    }
    /// <summary>
    /// One contest_furniture_color_feature row per furniture color, holding that color's tag ids.
    /// Every field starts empty and is filled from the database.
    /// </summary>
    public class ContestFurnitureColorFeature
    {
        public string furniture_color_id;
        public string furniture_id;
        public string color_tag_id_1;
        public string color_tag_id_2;
        public string color_tag_id_3;
        public string feature_tag_id_1;
        public string feature_tag_id_2;
        public string feature_tag_id_3;
        public string feature_tag_id_4;
        public string feature_tag_id_5;
        public string feature_tag_id_6;
        public ContestFurnitureColorFeature()
        {
            this.furniture_color_id = string.Empty;
            this.furniture_id = string.Empty;
            this.color_tag_id_1 = string.Empty;
            this.color_tag_id_2 = string.Empty;
            this.color_tag_id_3 = string.Empty;
            this.feature_tag_id_1 = string.Empty;
            this.feature_tag_id_2 = string.Empty;
            this.feature_tag_id_3 = string.Empty;
            this.feature_tag_id_4 = string.Empty;
            this.feature_tag_id_5 = string.Empty;
            this.feature_tag_id_6 = string.Empty;
        }
    }
    /// <summary>
    /// One contest_wallpaper row. meta_category_id is set to the same "4" again when rows are read.
    /// furniture_type_id is never read from the database, so its default is what gets written.
    /// </summary>
    public class ContestWallpaper
    {
        public string wallpaper_id;
        public string boutique_id;
        public string display_name;
        public string vip_level;
        public string unlock_level;
        public string collection_id;
        public string deal_id;
        public string is_vip_bundle_item;
        public string is_quest_item;
        public string is_quest_event_item;
        public string meta_category_id;
        public string furniture_type_id;
        public string is_hidden;
        public string coin_cost;
        public string gem_cost;
        public string color_tag_id_1;
        public string color_tag_id_2;
        public string color_tag_id_3;
        public string feature_tag_id_1;
        public string feature_tag_id_2;
        public string feature_tag_id_3;
        public string feature_tag_id_4;
        public string feature_tag_id_5;
        public string feature_tag_id_6;
        public string is_active;
        public ContestWallpaper()
        {
            this.wallpaper_id = string.Empty;
            this.boutique_id = string.Empty;
            this.display_name = string.Empty;
            this.vip_level = "0";
            this.unlock_level = string.Empty;
            this.collection_id = string.Empty;
            this.deal_id = string.Empty;
            this.is_vip_bundle_item = "0";
            this.is_quest_item = "0";
            this.is_quest_event_item = "0";
            this.is_hidden = string.Empty;
            this.meta_category_id = "4";
            this.furniture_type_id = "10";
            this.coin_cost = string.Empty;
            this.gem_cost = string.Empty;
            this.color_tag_id_1 = string.Empty;
            this.color_tag_id_2 = string.Empty;
            this.color_tag_id_3 = string.Empty;
            this.feature_tag_id_1 = string.Empty;
            this.feature_tag_id_2 = string.Empty;
            this.feature_tag_id_3 = string.Empty;
            this.feature_tag_id_4 = string.Empty;
            this.feature_tag_id_5 = string.Empty;
            this.feature_tag_id_6 = string.Empty;
            this.is_active = "1";
        }
    }
    /// <summary>
    /// One contest_floor_tile row, the same shape as ContestWallpaper plus thumbnail_id. Its
    /// furniture_type_id likewise comes only from the constructor, as "9".
    /// </summary>
    public class ContestFloorTile
    {
        public string floor_tile_id;
        public string boutique_id;
        public string display_name;
        public string vip_level;
        public string unlock_level;
        public string collection_id;
        public string deal_id;
        public string is_vip_bundle_item;
        public string is_quest_item;
        public string is_quest_event_item;
        public string meta_category_id;
        public string furniture_type_id;
        public string is_hidden;
        public string coin_cost;
        public string gem_cost;
        public string color_tag_id_1;
        public string color_tag_id_2;
        public string color_tag_id_3;
        public string feature_tag_id_1;
        public string feature_tag_id_2;
        public string feature_tag_id_3;
        public string feature_tag_id_4;
        public string feature_tag_id_5;
        public string feature_tag_id_6;
        public string thumbnail_id;
        public string is_active;
        public ContestFloorTile()
        {
            this.floor_tile_id = string.Empty;
            this.boutique_id = string.Empty;
            this.display_name = string.Empty;
            this.vip_level = "0";
            this.unlock_level = string.Empty;
            this.collection_id = string.Empty;
            this.deal_id = string.Empty;
            this.is_vip_bundle_item = "0";
            this.is_quest_item = "0";
            this.is_quest_event_item = "0";
            this.is_hidden = string.Empty;
            this.meta_category_id = "4";
            this.furniture_type_id = "9";
            this.coin_cost = string.Empty;
            this.gem_cost = string.Empty;
            this.color_tag_id_1 = string.Empty;
            this.color_tag_id_2 = string.Empty;
            this.color_tag_id_3 = string.Empty;
            this.feature_tag_id_1 = string.Empty;
            this.feature_tag_id_2 = string.Empty;
            this.feature_tag_id_3 = string.Empty;
            this.feature_tag_id_4 = string.Empty;
            this.feature_tag_id_5 = string.Empty;
            this.feature_tag_id_6 = string.Empty;
            this.thumbnail_id = string.Empty;
            this.is_active = "1";
        }
    }




    /// <summary>
    /// Builds in-memory rows for the contest tables from several content tables, then writes them
    /// out as REPLACE INTO text. Reading follows a fixed order, and a later step overwrites fields
    /// set by an earlier one: items, furniture, wallpapers and floor tiles first, then products,
    /// props, looks, contest rewards and vip deal contents. Columns are read by position, so each
    /// SELECT list and the indices below must change together. Ids are string keys, so "12" and
    /// "012" are different entries.
    /// </summary>
    private string _exportItemDataForContestQuery(List<ContestBrand> contestBrandList, SQLiteConnection connection)
    {
        var sql = new StringBuilder();

        //Item
        var cItemList = new Dictionary<string, ContestItem>();

        //Props
        var cPropsList = new Dictionary<string, ContestProps>();

        //Furniture
        var cFurnitureList = new Dictionary<string, ContestFurniture>();

        //FurnitureColor 
        var cFurnitureColorList = new Dictionary<string, ContestFurnitureColorFeature>();

        //Wallpaper
        var cWallpaperList = new Dictionary<string, ContestWallpaper>();

        //FloorTile
        var cFloorTileList = new Dictionary<string, ContestFloorTile>();

        //log export record
        int limit = 500;
        // limit and records drive the batching of every multi-row export below. Each statement
        // holds limit + 2 rows, that is 502, and each batched table starts its count at 0.
        int records = 0;

        //Item
        var itemQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "item_id,meta_category_id,category_id,brand_id,collection_id,deal_id,is_award_item,color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2,feature_tag_id_3,feature_tag_id_4,feature_tag_id_5,feature_tag_id_6,app_library_3d_asset_id,app_library_json_asset_id", connection.GetMapping<Item>().TableName));
        // Item rows start here. Name, costs, levels and flags are filled later from products,
        // looks, contests and deals. An item that none of those reach keeps the constructor's
        // defaults, including is_active "0". Dictionary.Add throws if an id appears twice.
        foreach (var row in itemQueryResult)
        {
            var item = new ContestItem();
            item.item_id = row[0].ToString();
            item.meta_category_id = row[1].ToString();
            item.category_id = row[2].ToString();
            item.brand_id = row[3].ToString();
            item.collection_id = row[4].ToString();
            item.deal_id = row[5].ToString();
            item.is_award_item = row[6].ToString();
            item.color_tag_id_1 = row[7].ToString();
            item.color_tag_id_2 = row[8].ToString();
            item.color_tag_id_3 = row[9].ToString();
            item.feature_tag_id_1 = row[10].ToString();
            item.feature_tag_id_2 = row[11].ToString();
            item.feature_tag_id_3 = row[12].ToString();
            item.feature_tag_id_4 = row[13].ToString();
            item.feature_tag_id_5 = row[14].ToString();
            item.feature_tag_id_6 = row[15].ToString();
            item.app_library_3d_asset_id = row[16].ToString();
            item.app_library_json_asset_id = row[17].ToString();
            cItemList.Add(item.item_id, item);
        }

        //Furniture
        var furnitureQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "furniture_id,quest_event_id,display_name,manufacturer_id,collection_id,deal_id,furniture_type_id,coin_cost,gem_cost,unlock_level,unlock_quest_id,boutique_id,is_hidden,quest_event_id,furniture_name", connection.GetMapping<Furniture>().TableName));
        foreach (var row in furnitureQueryResult)
        {
            var furn = new ContestFurniture();
            furn.furniture_id = row[0].ToString();
            // quest_event_id is selected twice, at positions 1 and 13, and both set the same flag.
            // int.Parse needs each of these id columns to read as an integer.
            if (int.Parse(row[1].ToString()) > 0)
            {
                furn.is_quest_event_item = "1";
            }
            furn.display_name = row[2].ToString();
            furn.manufacturer_id = row[3].ToString();
            furn.collection_id = row[4].ToString();
            furn.deal_id = row[5].ToString();
            furn.furniture_type_id = row[6].ToString();
            furn.coin_cost = row[7].ToString();
            furn.gem_cost = row[8].ToString();
            furn.unlock_level = row[9].ToString();
            // An unlock_quest_id above 0 marks the furniture as a quest item.
            if (int.Parse(row[10].ToString()) > 0)
            {
                furn.is_quest_item = "1";
            }
            furn.boutique_id = row[11].ToString();
            furn.is_hidden = row[12].ToString();
            if (int.Parse(row[13].ToString()) > 0)
            {
                furn.is_quest_event_item = "1";
            }
            furn.furniture_name = row[14].ToString();
            cFurnitureList.Add(furn.furniture_id, furn);
        }

        //Wallpaper
        var wallpaperQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "wallpaper_id,quest_event_id,display_name,collection_id,deal_id,coin_cost,gem_cost,unlock_level,unlock_quest_id,boutique_id,is_hidden,color_tag_id_1,color_tag_id_2,color_tag_id_3,feature_tag_id_1, feature_tag_id_2, feature_tag_id_3, feature_tag_id_4,feature_tag_id_5,feature_tag_id_6", connection.GetMapping<Wallpaper>().TableName));
        foreach (var row in wallpaperQueryResult)
        {
            var wall = new ContestWallpaper();
            wall.wallpaper_id = row[0].ToString();
            if (int.Parse(row[1].ToString()) > 0)
            {
                wall.is_quest_event_item = "1";
            }
            wall.display_name = row[2].ToString();
            wall.collection_id = row[3].ToString();
            wall.deal_id = row[4].ToString();
            wall.coin_cost = row[5].ToString();
            wall.gem_cost = row[6].ToString();
            wall.unlock_level = row[7].ToString();
            if (int.Parse(row[8].ToString()) > 0)
            {
                wall.is_quest_item = "1";
            }
            wall.boutique_id = row[9].ToString();
            // Wallpapers and floor tiles get meta_category_id "4" here, and their queries do not
            // select a meta category of their own.
            wall.meta_category_id = "4";
            wall.is_hidden = row[10].ToString();
            wall.color_tag_id_1 = row[11].ToString();
            wall.color_tag_id_2 = row[12].ToString();
            wall.color_tag_id_3 = row[13].ToString();
            wall.feature_tag_id_1 = row[14].ToString();
            wall.feature_tag_id_2 = row[15].ToString();
            wall.feature_tag_id_3 = row[16].ToString();
            wall.feature_tag_id_4 = row[17].ToString();
            wall.feature_tag_id_5 = row[18].ToString();
            wall.feature_tag_id_6 = row[19].ToString();
            cWallpaperList.Add(wall.wallpaper_id, wall);
        }

        //FloorTile
        var floortileQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "floor_tile_id,quest_event_id,display_name,collection_id,deal_id,coin_cost,gem_cost,unlock_level,unlock_quest_id,boutique_id,is_hidden,color_tag_id_1,color_tag_id_2,color_tag_id_3,feature_tag_id_1, feature_tag_id_2, feature_tag_id_3, feature_tag_id_4,feature_tag_id_5,feature_tag_id_6,thumbnail_id", connection.GetMapping<FloorTile>().TableName));
        foreach (var row in floortileQueryResult)
        {
            var tile = new ContestFloorTile();
            tile.floor_tile_id = row[0].ToString();
            if (int.Parse(row[1].ToString()) > 0)
            {
                tile.is_quest_event_item = "1";
            }
            tile.display_name = row[2].ToString();
            tile.collection_id = row[3].ToString();
            tile.deal_id = row[4].ToString();
            tile.coin_cost = row[5].ToString();
            tile.gem_cost = row[6].ToString();
            tile.unlock_level = row[7].ToString();
            if (int.Parse(row[8].ToString()) > 0)
            {
                tile.is_quest_item = "1";
            }
            tile.boutique_id = row[9].ToString();
            tile.meta_category_id = "4";
            tile.is_hidden = row[10].ToString();
            tile.color_tag_id_1 = row[11].ToString();
            tile.color_tag_id_2 = row[12].ToString();
            tile.color_tag_id_3 = row[13].ToString();
            tile.feature_tag_id_1 = row[14].ToString();
            tile.feature_tag_id_2 = row[15].ToString();
            tile.feature_tag_id_3 = row[16].ToString();
            tile.feature_tag_id_4 = row[17].ToString();
            tile.feature_tag_id_5 = row[18].ToString();
            tile.feature_tag_id_6 = row[19].ToString();
            tile.thumbnail_id = row[20].ToString();
            cFloorTileList.Add(tile.floor_tile_id, tile);
        }

        //product mark is_vip_bundle_item
        //product mark item_id/props_id
        //special deal content mark is_vip_bundle_item and vip_level
        var productQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "item_id,name,is_hidden,design_cost,gem_design_cost, unlock_level, min_vip_level, unlock_quest_id, props_id,product_id", connection.GetMapping<Product>().TableName));
        // Product columns by position: 0 item_id, 1 name, 2 is_hidden, 3 design_cost, 4
        // gem_design_cost, 5 unlock_level, 6 min_vip_level, 7 unlock_quest_id, 8 props_id, 9
        // product_id. The design costs become the coin and gem costs. TryParse leaves 0 for text
        // that is not a number, so such a props id counts as no props.
        foreach (var row in productQueryResult)
        {
            int propsId;
            int.TryParse(row[8].ToString(), out propsId);
            if (propsId > 0)
            {


                // A product with props becomes a ContestProps keyed by product id. A min_vip_level
                // above 0 marks it a VIP shop item, and an unlock_quest_id above 0 marks it a
                // quest item. When it also names a known item, the prop takes that item's asset
                // ids, and the item takes the prop's name, levels, costs and flags.
                ContestProps prop = new ContestProps();
                prop.item_id = row[0].ToString();
                prop.product_id = row[9].ToString();
                prop.props_id = row[8].ToString();
                prop.item_name = row[1].ToString();
                prop.is_hidden = row[2].ToString();
                prop.coin_cost = row[3].ToString();
                prop.gem_cost = row[4].ToString();
                prop.unlock_level = row[5].ToString();
                prop.vip_level = row[6].ToString();
                if (int.Parse(row[6].ToString()) > 0)
                {
                    prop.is_vip_shop_item = "1";
                }
                prop.is_active = "1";
                if (int.Parse(row[7].ToString()) > 0)
                {
                    prop.is_quest_item = "1";
                }
                int itemId;
                int.TryParse(row[0].ToString(), out itemId);
                if (itemId > 0 && cItemList.ContainsKey(row[0].ToString()))
                {
                    ContestItem item = null;
                    cItemList.TryGetValue(row[0].ToString(), out item);
                    prop.app_library_3d_asset_id = item.app_library_3d_asset_id;
                    prop.app_library_json_asset_id = item.app_library_json_asset_id;
                    item.item_name = prop.item_name;
                    item.is_hidden = prop.is_hidden;
                    item.unlock_level = prop.unlock_level;
                    item.vip_level = prop.vip_level;
                    // is_vip_bundle_item is copied while the prop still holds its default "0". The
                    // vip deal step further down is what can set it to "1" on the item.
                    item.is_vip_bundle_item = prop.is_vip_bundle_item;
                    item.is_vip_shop_item = prop.is_vip_shop_item;
                    item.is_quest_item = prop.is_quest_item;
                    item.gem_cost = prop.gem_cost;
                    item.coin_cost = prop.coin_cost;
                    item.is_active = prop.is_active;
                }
                cPropsList.Add(prop.product_id, prop);
            }
            else
            {
                // Without props, the product's values go straight onto its item when the item id
                // parses above 0 and is known. Unknown ids are skipped.
                int itemId;
                int.TryParse(row[0].ToString(), out itemId);
                if (itemId > 0 && cItemList.ContainsKey(row[0].ToString()))
                {
                    ContestItem item = null;
                    cItemList.TryGetValue(row[0].ToString(), out item);
                    item.item_name = row[1].ToString();
                    item.is_hidden = row[2].ToString();
                    item.coin_cost = row[3].ToString();
                    item.gem_cost = row[4].ToString();
                    item.unlock_level = row[5].ToString();
                    item.vip_level = row[6].ToString();
                    if (int.Parse(row[6].ToString()) > 0)
                    {
                        item.is_vip_shop_item = "1";
                    }
                    item.is_active = "1";
                    if (int.Parse(row[7].ToString()) > 0)
                    {
                        item.is_quest_item = "1";
                    }
                }
            }
        }

        //Props
        var propsQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "props_id,meta_category_id,category_id,brand_id,collection_id,deal_id,color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2,feature_tag_id_3,feature_tag_id_4,feature_tag_id_5,feature_tag_id_6", connection.GetMapping<Props>().TableName));
        // Runs after the product pass, the only place ContestProps entries are made. For each
        // props row, every entry with the same props_id gets the category, brand, collection, deal
        // and tag ids, so several products built on one prop all receive them. The inner loop
        // walks all props entries for every row.
        foreach (var row in propsQueryResult)
        {
            foreach (var item in cPropsList)
            {
                if (item.Value.props_id.Equals(row[0].ToString()))
                {
                    item.Value.meta_category_id = row[1].ToString();
                    item.Value.category_id = row[2].ToString();
                    item.Value.brand_id = row[3].ToString();
                    item.Value.collection_id = row[4].ToString();
                    item.Value.deal_id = row[5].ToString();
                    item.Value.color_tag_id_1 = row[6].ToString();
                    item.Value.color_tag_id_2 = row[7].ToString();
                    item.Value.color_tag_id_3 = row[8].ToString();
                    item.Value.feature_tag_id_1 = row[9].ToString();
                    item.Value.feature_tag_id_2 = row[10].ToString();
                    item.Value.feature_tag_id_3 = row[11].ToString();
                    item.Value.feature_tag_id_4 = row[12].ToString();
                    item.Value.feature_tag_id_5 = row[13].ToString();
                    item.Value.feature_tag_id_6 = row[14].ToString();
                }
            }

        }

        //YouCustomization
        var youCustomizationQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "item_id,name,is_hidden,coin_cost,gem_cost,unlock_level, min_vip_level, unlock_quest_id", connection.GetMapping<YouCustomization>().TableName));
        // Looks fill items the same way as plain products and run after them, so an item reached
        // by both ends up with the look's name, costs and levels.
        foreach (var row in youCustomizationQueryResult)
        {
            if (cItemList.ContainsKey(row[0].ToString()))
            {
                ContestItem item = null;
                cItemList.TryGetValue(row[0].ToString(), out item);
                item.item_name = row[1].ToString();
                item.is_hidden = row[2].ToString();
                item.coin_cost = row[3].ToString();
                item.gem_cost = row[4].ToString();
                item.unlock_level = row[5].ToString();
                item.vip_level = row[6].ToString();
                if (int.Parse(row[6].ToString()) > 0)
                {
                    item.is_vip_shop_item = "1";
                }
                item.is_active = "1";
                if (int.Parse(row[7].ToString()) > 0)
                {
                    item.is_quest_item = "1";
                }
            }
        }

        //Contest
        var contestQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "reward_great_type, reward_great_value, reward_item_name, contest_id", connection.GetMapping<Contest>().TableName));
        // dcr holds the row being processed so that the catch can name its contest_id at index 3.
        // Only reward type item with a known id changes anything: the item's name becomes
        // reward_item_name and it is marked active. An exception stops the remaining contests and
        // is logged.
        var dcr = new object[3];
        try
        {
            foreach (var row in contestQueryResult)
            {
                dcr = row;
                if (row[0].ToString().Equals("item") && cItemList.ContainsKey(row[1].ToString()))
                {
                    ContestItem item = null;
                    cItemList.TryGetValue(row[1].ToString(), out item);
                    item.item_name = row[2].ToString();
                    item.is_active = "1";
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError(string.Format("contest at {0} have error", dcr[3]));
            UnityEngine.Debug.LogException(e);
        }

        //SpecialDealContent
        var dealQueryResult = connection.Query(string.Format("SELECT {0} from {1} ", "content_type, unlock_type, unlock_id, special_deal_id", connection.GetMapping<SpecialDealContent>().TableName));
        // Only content_type vip changes rows. For an item, furniture, wallpaper or floor tile
        // named by unlock_type and unlock_id, vip_level is set from the special_deal_id column,
        // and the row is marked a VIP bundle item and active. The four checks are separate, but
        // unlock_type can equal at most one of them.
        foreach (var row in dealQueryResult)
        {
            if (row[0].ToString().Equals("vip"))
            {
                if (row[1].ToString().Equals("item") && cItemList.ContainsKey(row[2].ToString()))
                {
                    ContestItem item = null;
                    cItemList.TryGetValue(row[2].ToString(), out item);
                    item.vip_level = row[3].ToString();
                    item.is_vip_bundle_item = "1";
                    item.is_active = "1";
                }
                if (row[1].ToString().Equals("furniture") && cFurnitureList.ContainsKey(row[2].ToString()))
                {
                    ContestFurniture furn = null;
                    cFurnitureList.TryGetValue(row[2].ToString(), out furn);
                    furn.vip_level = row[3].ToString();
                    furn.is_vip_bundle_item = "1";
                    furn.is_active = "1";
                }
                if (row[1].ToString().Equals("wallpaper") && cWallpaperList.ContainsKey(row[2].ToString()))
                {
                    ContestWallpaper wall = null;
                    cWallpaperList.TryGetValue(row[2].ToString(), out wall);
                    wall.vip_level = row[3].ToString();
                    wall.is_vip_bundle_item = "1";
                    wall.is_active = "1";
                }
                if (row[1].ToString().Equals("floor_tile") && cFloorTileList.ContainsKey(row[2].ToString()))
                {
                    ContestFloorTile tile = null;
                    cFloorTileList.TryGetValue(row[2].ToString(), out tile);
                    tile.vip_level = row[3].ToString();
                    tile.is_vip_bundle_item = "1";
                    tile.is_active = "1";
                }
            }
        }

        //export ContestItem
        string keys = "item_id, display_name,vip_level, unlock_level, brand_id, collection_id, deal_id, is_vip_shop_item, is_vip_bundle_item, is_quest_item, is_award_item, meta_category_id, category_id, is_hidden, coin_cost, gem_cost, color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2, feature_tag_id_3,feature_tag_id_4,feature_tag_id_5, feature_tag_id_6,app_library_3d_asset_id,app_library_json_asset_id,is_active,creation_datetime, update_datetime";
        // The contest_item columns are listed in the order of the values appended below.
        // display_name gets item_name, and creation_datetime and update_datetime are written as
        // empty strings. The escaping writes back into the ContestItem objects, so they hold
        // escaped text after this loop.
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_item", keys));
        foreach (var item in cItemList)
        {
            var entree = item.Value;

            // Each field goes through the same two replacements as in
            // _exportQueryToContestToolsSql. is_active is left as it is, since it only ever holds
            // "0" or "1".
            entree.item_id = entree.item_id.Replace("\\'", "\\ '");
            entree.item_id = entree.item_id.Replace("'", "''");

            entree.vip_level = entree.vip_level.Replace("\\'", "\\ '");
            entree.vip_level = entree.vip_level.Replace("'", "''");

            entree.unlock_level = entree.unlock_level.Replace("\\'", "\\ '");
            entree.unlock_level = entree.unlock_level.Replace("'", "''");

            entree.item_name = entree.item_name.Replace("\\'", "\\ '");
            entree.item_name = entree.item_name.Replace("'", "''");

            entree.meta_category_id = entree.meta_category_id.Replace("\\'", "\\ '");
            entree.meta_category_id = entree.meta_category_id.Replace("'", "''");

            entree.category_id = entree.category_id.Replace("\\'", "\\ '");
            entree.category_id = entree.category_id.Replace("'", "''");

            entree.brand_id = entree.brand_id.Replace("\\'", "\\ '");
            entree.brand_id = entree.brand_id.Replace("'", "''");

            entree.collection_id = entree.collection_id.Replace("\\'", "\\ '");
            entree.collection_id = entree.collection_id.Replace("'", "''");

            entree.deal_id = entree.deal_id.Replace("\\'", "\\ '");
            entree.deal_id = entree.deal_id.Replace("'", "''");

            entree.is_vip_shop_item = entree.is_vip_shop_item.Replace("\\'", "\\ '");
            entree.is_vip_shop_item = entree.is_vip_shop_item.Replace("'", "''");

            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("\\'", "\\ '");
            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("'", "''");

            entree.is_quest_item = entree.is_quest_item.Replace("\\'", "\\ '");
            entree.is_quest_item = entree.is_quest_item.Replace("'", "''");

            entree.is_award_item = entree.is_award_item.Replace("\\'", "\\ '");
            entree.is_award_item = entree.is_award_item.Replace("'", "''");

            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("\\'", "\\ '");
            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("'", "''");

            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("\\'", "\\ '");
            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("'", "''");

            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("\\'", "\\ '");
            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("\\'", "\\ '");
            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("'", "''");

            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("\\'", "\\ '");
            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("'", "''");

            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("\\'", "\\ '");
            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("'", "''");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("\\'", "\\ '");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("'", "''");

            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("\\'", "\\ '");
            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("'", "''");

            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("\\'", "\\ '");
            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("'", "''");

            entree.app_library_3d_asset_id = entree.app_library_3d_asset_id.Replace("\\'", "\\ '");
            entree.app_library_3d_asset_id = entree.app_library_3d_asset_id.Replace("'", "''");

            entree.app_library_json_asset_id = entree.app_library_json_asset_id.Replace("\\'", "\\ '");
            entree.app_library_json_asset_id = entree.app_library_json_asset_id.Replace("'", "''");

            entree.is_hidden = entree.is_hidden.Replace("\\'", "\\ '");
            entree.is_hidden = entree.is_hidden.Replace("'", "''");

            entree.coin_cost = entree.coin_cost.Replace("\\'", "\\ '");
            entree.coin_cost = entree.coin_cost.Replace("'", "''");

            entree.gem_cost = entree.gem_cost.Replace("\\'", "\\ '");
            entree.gem_cost = entree.gem_cost.Replace("'", "''");

            sql.Append("('" + entree.item_id + "','" + entree.item_name + "','" + entree.vip_level + "','" + entree.unlock_level + "','" + entree.brand_id + "','" + entree.collection_id + "','");
            sql.Append(entree.deal_id + "','" + entree.is_vip_shop_item + "','" + entree.is_vip_bundle_item + "','" + entree.is_quest_item + "','" + entree.is_award_item + "','" + entree.meta_category_id + "','" + entree.category_id + "','");
            sql.Append(entree.is_hidden + "','" + entree.coin_cost + "','" + entree.gem_cost + "','" + entree.color_tag_id_1 + "','");
            sql.Append(entree.color_tag_id_2 + "','" + entree.color_tag_id_3 + "','" + entree.feature_tag_id_1 + "','" + entree.feature_tag_id_2 + "','");
            sql.Append(entree.feature_tag_id_3 + "','" + entree.feature_tag_id_4 + "','" + entree.feature_tag_id_5 + "','" + entree.feature_tag_id_6 + "','" + entree.app_library_3d_asset_id + "','" + entree.app_library_json_asset_id + "','" + entree.is_active + "','','')");
            // Batching works as in _exportQueryToContestToolsSql, except that the last entry is
            // found with Equals against Last(). KeyValuePair compares key and value, and the keys
            // are unique, so only the final entry matches. Last() on a Dictionary walks every
            // entry, so this check costs a full pass per row.
            if (records > limit || item.Equals(cItemList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                // After the final entry no new header is added, so the chain of statements ends
                // with its semicolon.
                if (!item.Equals(cItemList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_item", keys));
                }
                continue;
            }

            records++;
            sql.Append(",\n");
        }

        //export Furnitrue
        records = 0;
        // Color rows are read after items but before the furniture export, because each one sets
        // its furniture's meta_category_id from the color row. When a furniture has several
        // colors, the color read last wins. Furniture that no color names keeps an empty
        // meta_category_id.
        foreach (var furnitureColorQueryData in connection.Query(string.Format("SELECT {0} from {1} ", "furniture_color_id,furniture_id,color_tag_id_1,color_tag_id_2,color_tag_id_3,feature_tag_id_1, feature_tag_id_2, feature_tag_id_3, feature_tag_id_4,feature_tag_id_5,feature_tag_id_6,meta_category_id", connection.GetMapping<FurnitureColor>().TableName)))
        {
            var colorFeature = new ContestFurnitureColorFeature();
            colorFeature.furniture_color_id = furnitureColorQueryData[0].ToString();
            colorFeature.furniture_id = furnitureColorQueryData[1].ToString();
            colorFeature.color_tag_id_1 = furnitureColorQueryData[2].ToString();
            colorFeature.color_tag_id_2 = furnitureColorQueryData[3].ToString();
            colorFeature.color_tag_id_3 = furnitureColorQueryData[4].ToString();
            colorFeature.feature_tag_id_1 = furnitureColorQueryData[5].ToString();
            colorFeature.feature_tag_id_2 = furnitureColorQueryData[6].ToString();
            colorFeature.feature_tag_id_3 = furnitureColorQueryData[7].ToString();
            colorFeature.feature_tag_id_4 = furnitureColorQueryData[8].ToString();
            colorFeature.feature_tag_id_5 = furnitureColorQueryData[9].ToString();
            colorFeature.feature_tag_id_6 = furnitureColorQueryData[10].ToString();
            for (int f = 0; f < cFurnitureList.Count; f++)
            {
                if (cFurnitureList.ContainsKey(furnitureColorQueryData[1].ToString()))
                {
                    ContestFurniture furn = null;
                    cFurnitureList.TryGetValue(furnitureColorQueryData[1].ToString(), out furn);
                    furn.meta_category_id = furnitureColorQueryData[11].ToString();
                }
            }
            // Keyed by furniture_color_id. Dictionary.Add throws if the query returns the same id
            // twice.
            cFurnitureColorList.Add(colorFeature.furniture_color_id, colorFeature);
        }

        // reset records
        records = 0;
        // Columns for contest_furniture, batched like contest_item. is_active is not escaped, as
        // it holds only "0" or "1".
        keys = "furniture_id, display_name,vip_level, unlock_level, manufacturer_id, collection_id, deal_id, is_vip_bundle_item, is_quest_item, is_quest_event_item, meta_category_id, furniture_type_id, is_hidden, coin_cost, gem_cost, boutique_id,furniture_name,is_active,creation_datetime, update_datetime";
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_furniture", keys));
        foreach (var furnitureList in cFurnitureList)
        {

            var entree = furnitureList.Value;

            entree.furniture_id = entree.furniture_id.Replace("\\'", "\\ '");
            entree.furniture_id = entree.furniture_id.Replace("'", "''");

            entree.vip_level = entree.vip_level.Replace("\\'", "\\ '");
            entree.vip_level = entree.vip_level.Replace("'", "''");

            entree.unlock_level = entree.unlock_level.Replace("\\'", "\\ '");
            entree.unlock_level = entree.unlock_level.Replace("'", "''");

            entree.furniture_name = entree.furniture_name.Replace("\\'", "\\ '");
            entree.furniture_name = entree.furniture_name.Replace("'", "''");

            entree.display_name = entree.display_name.Replace("\\'", "\\ '");
            entree.display_name = entree.display_name.Replace("'", "''");

            entree.meta_category_id = entree.meta_category_id.Replace("\\'", "\\ '");
            entree.meta_category_id = entree.meta_category_id.Replace("'", "''");

            entree.furniture_type_id = entree.furniture_type_id.Replace("\\'", "\\ '");
            entree.furniture_type_id = entree.furniture_type_id.Replace("'", "''");

            entree.manufacturer_id = entree.manufacturer_id.Replace("\\'", "\\ '");
            entree.manufacturer_id = entree.manufacturer_id.Replace("'", "''");

            entree.collection_id = entree.collection_id.Replace("\\'", "\\ '");
            entree.collection_id = entree.collection_id.Replace("'", "''");

            entree.deal_id = entree.deal_id.Replace("\\'", "\\ '");
            entree.deal_id = entree.deal_id.Replace("'", "''");

            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("\\'", "\\ '");
            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("'", "''");

            entree.is_quest_item = entree.is_quest_item.Replace("\\'", "\\ '");
            entree.is_quest_item = entree.is_quest_item.Replace("'", "''");

            entree.is_quest_event_item = entree.is_quest_event_item.Replace("\\'", "\\ '");
            entree.is_quest_event_item = entree.is_quest_event_item.Replace("'", "''");

            entree.is_hidden = entree.is_hidden.Replace("\\'", "\\ '");
            entree.is_hidden = entree.is_hidden.Replace("'", "''");

            entree.coin_cost = entree.coin_cost.Replace("\\'", "\\ '");
            entree.coin_cost = entree.coin_cost.Replace("'", "''");

            entree.gem_cost = entree.gem_cost.Replace("\\'", "\\ '");
            entree.gem_cost = entree.gem_cost.Replace("'", "''");

            entree.boutique_id = entree.boutique_id.Replace("\\'", "\\ '");
            entree.boutique_id = entree.boutique_id.Replace("'", "''");

            // Values follow the key order above, with boutique_id and then furniture_name just
            // before is_active.
            sql.Append("('" + entree.furniture_id + "','" + entree.display_name + "','" + entree.vip_level + "','" + entree.unlock_level + "','" + entree.manufacturer_id + "','" + entree.collection_id + "','");
            sql.Append(entree.deal_id + "','" + entree.is_vip_bundle_item + "','" + entree.is_quest_item + "','" + entree.is_quest_event_item + "','" + entree.meta_category_id + "','" + entree.furniture_type_id + "','");
            sql.Append(entree.is_hidden + "','" + entree.coin_cost + "','" + entree.gem_cost + "','" + entree.boutique_id + "','" + entree.furniture_name + "','" + entree.is_active + "','','')");
            if (records > limit || furnitureList.Equals(cFurnitureList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                if (!furnitureList.Equals(cFurnitureList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_furniture", keys));
                }
                continue;
            }
            records++;
            sql.Append(",\n");
        }

        //export FurnitrueColor
        records = 0;
        // The color feature table has no name, flag or cost columns. It holds only ids and tag
        // ids, plus the two empty datetime columns.
        keys = "furniture_color_id, furniture_id, color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2, feature_tag_id_3,feature_tag_id_4,feature_tag_id_5, feature_tag_id_6,creation_datetime, update_datetime";
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_furniture_color_feature", keys));
        foreach (var colorFeatureList in cFurnitureColorList)
        {
            var entree = colorFeatureList.Value;

            entree.furniture_color_id = entree.furniture_color_id.Replace("\\'", "\\ '");
            entree.furniture_color_id = entree.furniture_color_id.Replace("'", "''");

            entree.furniture_id = entree.furniture_id.Replace("\\'", "\\ '");
            entree.furniture_id = entree.furniture_id.Replace("'", "''");

            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("\\'", "\\ '");
            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("'", "''");

            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("\\'", "\\ '");
            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("'", "''");

            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("\\'", "\\ '");
            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("\\'", "\\ '");
            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("'", "''");

            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("\\'", "\\ '");
            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("'", "''");

            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("\\'", "\\ '");
            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("\\'", "\\ '");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("'", "''");

            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("\\'", "\\ '");
            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("'", "''");

            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("\\'", "\\ '");
            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("'", "''");

            sql.Append("('" + entree.furniture_color_id + "','" + entree.furniture_id + "','" + entree.color_tag_id_1 + "','");
            sql.Append(entree.color_tag_id_2 + "','" + entree.color_tag_id_3 + "','" + entree.feature_tag_id_1 + "','" + entree.feature_tag_id_2 + "','");
            sql.Append(entree.feature_tag_id_3 + "','" + entree.feature_tag_id_4 + "','" + entree.feature_tag_id_5 + "','" + entree.feature_tag_id_6 + "','','')");
            if (records > limit || colorFeatureList.Equals(cFurnitureColorList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                if (!colorFeatureList.Equals(cFurnitureColorList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_furniture_color_feature", keys));
                }
                continue;
            }
            records++;
            sql.Append(",\n");
        }


        //export Wallpaper
        records = 0;
        // contest_wallpaper writes furniture_type_id from the constructor default and
        // meta_category_id as set when rows were read. boutique_id comes just before is_active.
        keys = "wallpaper_id, display_name,vip_level, unlock_level, collection_id, deal_id, is_vip_bundle_item, is_quest_item, is_quest_event_item, meta_category_id, furniture_type_id, is_hidden, coin_cost, gem_cost, color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2, feature_tag_id_3,feature_tag_id_4,feature_tag_id_5, feature_tag_id_6,boutique_id,is_active,creation_datetime, update_datetime";
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_wallpaper", keys));
        foreach (var wallpaperList in cWallpaperList)
        {
            var entree = wallpaperList.Value;

            entree.wallpaper_id = entree.wallpaper_id.Replace("\\'", "\\ '");
            entree.wallpaper_id = entree.wallpaper_id.Replace("'", "''");

            entree.vip_level = entree.vip_level.Replace("\\'", "\\ '");
            entree.vip_level = entree.vip_level.Replace("'", "''");

            entree.unlock_level = entree.unlock_level.Replace("\\'", "\\ '");
            entree.unlock_level = entree.unlock_level.Replace("'", "''");

            entree.display_name = entree.display_name.Replace("\\'", "\\ '");
            entree.display_name = entree.display_name.Replace("'", "''");

            entree.meta_category_id = entree.meta_category_id.Replace("\\'", "\\ '");
            entree.meta_category_id = entree.meta_category_id.Replace("'", "''");

            entree.furniture_type_id = entree.furniture_type_id.Replace("\\'", "\\ '");
            entree.furniture_type_id = entree.furniture_type_id.Replace("'", "''");

            entree.collection_id = entree.collection_id.Replace("\\'", "\\ '");
            entree.collection_id = entree.collection_id.Replace("'", "''");

            entree.deal_id = entree.deal_id.Replace("\\'", "\\ '");
            entree.deal_id = entree.deal_id.Replace("'", "''");

            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("\\'", "\\ '");
            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("'", "''");

            entree.is_quest_item = entree.is_quest_item.Replace("\\'", "\\ '");
            entree.is_quest_item = entree.is_quest_item.Replace("'", "''");

            entree.is_quest_event_item = entree.is_quest_event_item.Replace("\\'", "\\ '");
            entree.is_quest_event_item = entree.is_quest_event_item.Replace("'", "''");

            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("\\'", "\\ '");
            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("'", "''");

            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("\\'", "\\ '");
            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("'", "''");

            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("\\'", "\\ '");
            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("\\'", "\\ '");
            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("'", "''");

            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("\\'", "\\ '");
            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("'", "''");

            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("\\'", "\\ '");
            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("\\'", "\\ '");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("'", "''");

            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("\\'", "\\ '");
            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("'", "''");

            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("\\'", "\\ '");
            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("'", "''");

            entree.is_hidden = entree.is_hidden.Replace("\\'", "\\ '");
            entree.is_hidden = entree.is_hidden.Replace("'", "''");

            entree.coin_cost = entree.coin_cost.Replace("\\'", "\\ '");
            entree.coin_cost = entree.coin_cost.Replace("'", "''");

            entree.gem_cost = entree.gem_cost.Replace("\\'", "\\ '");
            entree.gem_cost = entree.gem_cost.Replace("'", "''");

            entree.boutique_id = entree.boutique_id.Replace("\\'", "\\ '");
            entree.boutique_id = entree.boutique_id.Replace("'", "''");

            sql.Append("('" + entree.wallpaper_id + "','" + entree.display_name + "','" + entree.vip_level + "','" + entree.unlock_level + "','" + entree.collection_id + "','");
            sql.Append(entree.deal_id + "','" + entree.is_vip_bundle_item + "','" + entree.is_quest_item + "','" + entree.is_quest_event_item + "','" + entree.meta_category_id + "','" + entree.furniture_type_id + "','");
            sql.Append(entree.is_hidden + "','" + entree.coin_cost + "','" + entree.gem_cost + "','" + entree.color_tag_id_1 + "','");
            sql.Append(entree.color_tag_id_2 + "','" + entree.color_tag_id_3 + "','" + entree.feature_tag_id_1 + "','" + entree.feature_tag_id_2 + "','");
            sql.Append(entree.feature_tag_id_3 + "','" + entree.feature_tag_id_4 + "','" + entree.feature_tag_id_5 + "','" + entree.feature_tag_id_6 + "','" + entree.boutique_id + "','" + entree.is_active + "','','')");
            if (records > limit || wallpaperList.Equals(cWallpaperList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                if (!wallpaperList.Equals(cWallpaperList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_wallpaper", keys));
                }
                continue;
            }
            records++;
            sql.Append(",\n");





        }


        //export FloorTile
        records = 0;
        // Floor tiles add thumbnail_id between boutique_id and is_active. Otherwise the columns
        // match contest_wallpaper.
        keys = "floor_tile_id, display_name,vip_level, unlock_level, collection_id, deal_id, is_vip_bundle_item, is_quest_item, is_quest_event_item, meta_category_id, furniture_type_id, is_hidden, coin_cost, gem_cost, color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2, feature_tag_id_3,feature_tag_id_4,feature_tag_id_5, feature_tag_id_6,boutique_id,thumbnail_id,is_active,creation_datetime, update_datetime";
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_floor_tile", keys));
        foreach (var floorTileList in cFloorTileList)
        {
            var entree = floorTileList.Value;

            entree.floor_tile_id = entree.floor_tile_id.Replace("\\'", "\\ '");
            entree.floor_tile_id = entree.floor_tile_id.Replace("'", "''");

            entree.vip_level = entree.vip_level.Replace("\\'", "\\ '");
            entree.vip_level = entree.vip_level.Replace("'", "''");

            entree.unlock_level = entree.unlock_level.Replace("\\'", "\\ '");
            entree.unlock_level = entree.unlock_level.Replace("'", "''");

            entree.display_name = entree.display_name.Replace("\\'", "\\ '");
            entree.display_name = entree.display_name.Replace("'", "''");

            entree.meta_category_id = entree.meta_category_id.Replace("\\'", "\\ '");
            entree.meta_category_id = entree.meta_category_id.Replace("'", "''");

            entree.furniture_type_id = entree.furniture_type_id.Replace("\\'", "\\ '");
            entree.furniture_type_id = entree.furniture_type_id.Replace("'", "''");

            entree.collection_id = entree.collection_id.Replace("\\'", "\\ '");
            entree.collection_id = entree.collection_id.Replace("'", "''");

            entree.deal_id = entree.deal_id.Replace("\\'", "\\ '");
            entree.deal_id = entree.deal_id.Replace("'", "''");

            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("\\'", "\\ '");
            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("'", "''");

            entree.is_quest_item = entree.is_quest_item.Replace("\\'", "\\ '");
            entree.is_quest_item = entree.is_quest_item.Replace("'", "''");

            entree.is_quest_event_item = entree.is_quest_event_item.Replace("\\'", "\\ '");
            entree.is_quest_event_item = entree.is_quest_event_item.Replace("'", "''");

            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("\\'", "\\ '");
            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("'", "''");

            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("\\'", "\\ '");
            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("'", "''");

            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("\\'", "\\ '");
            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("\\'", "\\ '");
            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("'", "''");

            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("\\'", "\\ '");
            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("'", "''");

            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("\\'", "\\ '");
            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("'", "''");

            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("\\'", "\\ '");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("'", "''");

            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("\\'", "\\ '");
            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("'", "''");

            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("\\'", "\\ '");
            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("'", "''");

            entree.is_hidden = entree.is_hidden.Replace("\\'", "\\ '");
            entree.is_hidden = entree.is_hidden.Replace("'", "''");

            entree.coin_cost = entree.coin_cost.Replace("\\'", "\\ '");
            entree.coin_cost = entree.coin_cost.Replace("'", "''");

            entree.gem_cost = entree.gem_cost.Replace("\\'", "\\ '");
            entree.gem_cost = entree.gem_cost.Replace("'", "''");

            entree.boutique_id = entree.boutique_id.Replace("\\'", "\\ '");
            entree.boutique_id = entree.boutique_id.Replace("'", "''");

            entree.thumbnail_id = entree.thumbnail_id.Replace("\\'", "\\ '");
            entree.thumbnail_id = entree.thumbnail_id.Replace("'", "''");

            sql.Append("('" + entree.floor_tile_id + "','" + entree.display_name + "','" + entree.vip_level + "','" + entree.unlock_level + "','" + entree.collection_id + "','");
            sql.Append(entree.deal_id + "','" + entree.is_vip_bundle_item + "','" + entree.is_quest_item + "','" + entree.is_quest_event_item + "','" + entree.meta_category_id + "','" + entree.furniture_type_id + "','");
            sql.Append(entree.is_hidden + "','" + entree.coin_cost + "','" + entree.gem_cost + "','" + entree.color_tag_id_1 + "','");
            sql.Append(entree.color_tag_id_2 + "','" + entree.color_tag_id_3 + "','" + entree.feature_tag_id_1 + "','" + entree.feature_tag_id_2 + "','");
            sql.Append(entree.feature_tag_id_3 + "','" + entree.feature_tag_id_4 + "','" + entree.feature_tag_id_5 + "','" + entree.feature_tag_id_6 + "','" + entree.boutique_id + "','" + entree.thumbnail_id + "','" + entree.is_active + "','','')");
            if (records > limit || floorTileList.Equals(cFloorTileList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                if (!floorTileList.Equals(cFloorTileList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_floor_tile", keys));
                }
                continue;
            }
            records++;
            sql.Append(",\n");
        }

        //export brand
        keys = "brand_id, display_name, classification";
        // Brands come from contestBrandList, not from this database, and go out as one unbatched
        // statement, with the last brand matched by reference. A null classification is written as
        // ''. The escaping writes back into the ContestBrand objects of the list passed in, so the
        // caller sees doubled quotes in them afterwards.
        sql.Append(string.Format("\nREPLACE INTO {0} ({1}) VALUES \n", "contest_brand", keys));
        foreach (var contestBrand in contestBrandList)
        {
            contestBrand.displayName = contestBrand.displayName.Replace("\\'", "\\ '");
            contestBrand.displayName = contestBrand.displayName.Replace("'", "''");

            if (contestBrand.classification != null)
            {
                contestBrand.classification = contestBrand.classification.Replace("\\'", "\\ '");
                contestBrand.classification = contestBrand.classification.Replace("'", "''");
            }

            sql.Append("('" + contestBrand.brand_id + "','" + contestBrand.displayName + "','" + (contestBrand.classification != null ? contestBrand.classification : string.Empty) + "')");
            if (contestBrand == contestBrandList.Last())
            {
                sql.Append(";\n\n");
            }
            else
            {
                sql.Append(",\n");
            }

        }

        //export manufacturer
        keys = "manufacturer_id, sprite_name, display_name,unlock_level";
        // Manufacturers are read straight from the database into one unbatched statement for the
        // manufacturer table, with each value escaped in a single chained call. The last row is
        // matched by reference against queryResult.Last().
        var queryResult = connection.Query(string.Format("SELECT {0} from {1} ", keys, connection.GetMapping<Manufacturer>().TableName));
        sql.Append(string.Format("\nREPLACE INTO {0} ({1}) VALUES \n", "manufacturer", keys));
        foreach (var manuminfo in queryResult)
        {
            var entree0 = manuminfo[0].ToString().Replace("\\'", "\\ '").Replace("'", "''");
            var entree1 = manuminfo[1].ToString().Replace("\\'", "\\ '").Replace("'", "''");
            var entree2 = manuminfo[2].ToString().Replace("\\'", "\\ '").Replace("'", "''");
            var entree3 = manuminfo[3].ToString().Replace("\\'", "\\ '").Replace("'", "''");

            sql.Append("('" + entree0 + "','" + entree1 + "','" + entree2 + "','" + entree3 + "')");
            if (manuminfo == queryResult.Last())
            {
                sql.Append(";\n\n");
            }
            else
            {
                sql.Append(",\n");
            }
        }

        //export props
        records = 0;
        // Props rows are written last and batched like contest_item. display_name again gets
        // item_name, and props_id and item_id come after the tag ids.
        keys = "product_id, display_name,vip_level, unlock_level, brand_id, collection_id, deal_id, is_vip_shop_item, is_vip_bundle_item, is_quest_item, is_award_item, meta_category_id, category_id, is_hidden, coin_cost, gem_cost, color_tag_id_1, color_tag_id_2, color_tag_id_3, feature_tag_id_1, feature_tag_id_2, feature_tag_id_3,feature_tag_id_4,feature_tag_id_5, feature_tag_id_6,props_id, item_id,app_library_3d_asset_id,app_library_json_asset_id,is_active,creation_datetime, update_datetime";
        sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES \n", "contest_props", keys));

        foreach (var item in cPropsList)
        {
            var entree = item.Value;

            entree.product_id = entree.product_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.item_id = entree.item_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.props_id = entree.props_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.item_name = entree.item_name.Replace("\\'", "\\ '").Replace("'", "''");
            entree.vip_level = entree.vip_level.Replace("\\'", "\\ '").Replace("'", "''");
            entree.unlock_level = entree.unlock_level.Replace("\\'", "\\ '").Replace("'", "''");
            entree.meta_category_id = entree.meta_category_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.category_id = entree.category_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.coin_cost = entree.coin_cost.Replace("\\'", "\\ '").Replace("'", "''");
            entree.gem_cost = entree.gem_cost.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_hidden = entree.is_hidden.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_award_item = entree.is_award_item.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_quest_item = entree.is_quest_item.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_vip_bundle_item = entree.is_vip_bundle_item.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_vip_shop_item = entree.is_vip_shop_item.Replace("\\'", "\\ '").Replace("'", "''");
            entree.is_active = entree.is_active.Replace("\\'", "\\ '").Replace("'", "''");
            entree.brand_id = entree.brand_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.collection_id = entree.collection_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.deal_id = entree.deal_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.color_tag_id_1 = entree.color_tag_id_1.Replace("\\'", "\\ '").Replace("'", "''");
            entree.color_tag_id_2 = entree.color_tag_id_2.Replace("\\'", "\\ '").Replace("'", "''");
            entree.color_tag_id_3 = entree.color_tag_id_3.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_1 = entree.feature_tag_id_1.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_2 = entree.feature_tag_id_2.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_3 = entree.feature_tag_id_3.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_4 = entree.feature_tag_id_4.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_5 = entree.feature_tag_id_5.Replace("\\'", "\\ '").Replace("'", "''");
            entree.feature_tag_id_6 = entree.feature_tag_id_6.Replace("\\'", "\\ '").Replace("'", "''");
            entree.app_library_3d_asset_id = entree.app_library_3d_asset_id.Replace("\\'", "\\ '").Replace("'", "''");
            entree.app_library_json_asset_id = entree.app_library_json_asset_id.Replace("\\'", "\\ '").Replace("'", "''");

            sql.Append("('" + entree.product_id + "','" + entree.item_name + "','" + entree.vip_level + "','" + entree.unlock_level + "','" + entree.brand_id + "','" + entree.collection_id + "','");
            sql.Append(entree.deal_id + "','" + entree.is_vip_shop_item + "','" + entree.is_vip_bundle_item + "','" + entree.is_quest_item + "','" + entree.is_award_item + "','" + entree.meta_category_id + "','" + entree.category_id + "','");
            sql.Append(entree.is_hidden + "','" + entree.coin_cost + "','" + entree.gem_cost + "','" + entree.color_tag_id_1 + "','");
            sql.Append(entree.color_tag_id_2 + "','" + entree.color_tag_id_3 + "','" + entree.feature_tag_id_1 + "','" + entree.feature_tag_id_2 + "','");
            sql.Append(entree.feature_tag_id_3 + "','" + entree.feature_tag_id_4 + "','" + entree.feature_tag_id_5 + "','" + entree.feature_tag_id_6 + "','" + entree.props_id + "','" + entree.item_id + "','" + entree.app_library_3d_asset_id + "','" + entree.app_library_json_asset_id + "','" + entree.is_active + "','','')");
            if (records > limit || item.Equals(cPropsList.Last()))
            {
                records = 0;
                sql.Append(";\n\n");
                if (!item.Equals(cPropsList.Last()))
                {
                    sql.Append(string.Format("REPLACE INTO {0} ({1}) VALUES\n", "contest_props", keys));
                }
                continue;
            }
            records++;
            sql.Append(",\n");
        }

        // Returns every part joined in the order written: contest_item, contest_furniture,
        // contest_furniture_color_feature, contest_wallpaper, contest_floor_tile, contest_brand,
        // manufacturer, contest_props.
        return sql.ToString();
    }
}
