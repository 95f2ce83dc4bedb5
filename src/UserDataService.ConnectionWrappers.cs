/*
 * Nested helpers of UserDataService for reward bookkeeping and database access. Reward gathers the
 * per-source coin, gem and experience amounts of one round and folds them into totals through
 * read-only properties. ProfilerConnection forwards every ISQLiteConnection call to a wrapped
 * connection, with two exceptions: RunInTransaction queues the callback in CallBackList, and
 * Table<T> can record which table was queried and from where, for ListAccess to dump to a text
 * file. FakeConnection has the same interface and the same queue, but answers queries with empty
 * lists, updates with 0 and most other calls with NotImplementedException.
 */
#pragma warning disable 168, 1591


using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using UnityEngine;
using EvdaFen;
using EvdaFen.Data;
using SellaZo.Models.DB;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using EvdaFen.IO;
using SQLite;

public partial class UserDataService : IDataAccessObject, INotifyPropertyChanged
{
    /// <summary>
    /// Value type, so copies are independent. Every field starts at 0, and each total property
    /// recomputes from the fields on every read, so there is no cached sum to keep in step.
    /// </summary>
    public struct Reward
    {
        public int OfflineCoinGain;
        public int StockXpGain;
        public int AssetCleanUpGemGain;
        public int AssetCleanUpCoinGain;
        public int AssetCleanUpXpGain;
        public int FurnitureCleanUpCoinGain;
        public int FurnitureCleanUpXpGain;
        public int BuyFurnitureCoinCost;
        public int BuyFurnitureGemCost;
        public int BuyFurnitureXpGain;
        public int ShopperAssistGemGain;
        public int ShopperAssistCoinGain;
        public int ShopperAssistXpGain;

        /// <summary>
        /// Coin spending comes only from buying furniture. Gains are counted separately in
        /// TotalCoinGain, and no property nets the two.
        /// </summary>
        public int TotalCoinCost
        {
            get
            {
                return BuyFurnitureCoinCost;
            }
        }

        public int TotalGemCost
        {
            get
            {
                return BuyFurnitureGemCost;
            }
        }

        /// <summary>
        /// Sums the four coin gain sources; for example 100 offline, 20 asset clean-up, 0 furniture
        /// clean-up and 5 shopper assist give 125.
        /// </summary>
        public int TotalCoinGain
        {
            get 
            {
                return OfflineCoinGain +
                        AssetCleanUpCoinGain +
                        FurnitureCleanUpCoinGain +
                        ShopperAssistCoinGain;
            }
        }

        /// <summary>
        /// The gem gain total sums AssetCleanUpGemGain and ShopperAssistGemGain.
        /// </summary>
        public int TotalGemGain
        {
            get
            {
                return AssetCleanUpGemGain +
                        ShopperAssistGemGain;
            }
        }

        /// <summary>
        /// Adds all five experience sources, including BuyFurnitureXpGain, so a purchase both costs
        /// currency in TotalCoinCost or TotalGemCost and adds experience here; for example 10 + 0 +
        /// 4 + 6 + 2 gives 22.
        /// </summary>
        public int TotalXpGain
        {
            get
            {
                return StockXpGain +
                        AssetCleanUpXpGain +
                        FurnitureCleanUpXpGain +
                        BuyFurnitureXpGain +
                        ShopperAssistXpGain;
            }
        }

        /// <summary>
        /// Auto-property flag carried alongside the amounts; none of the totals read it.
        /// </summary>
        public bool IsBonus
        {
            get; set;
        }
    }

    /// <summary>
    /// Decorator around another ISQLiteConnection: almost every member forwards straight to
    /// _connection, so its results and exceptions are those of the wrapped connection.
    /// </summary>
    private class ProfilerConnection : ISQLiteConnection
    {
        /// <summary>
        /// One recorded Table&lt;T&gt; call: the query's string form plus the call stack, captured
        /// with file and line information.
        /// </summary>
        public class Access
        {
            public string TableName = string.Empty;
            public System.Diagnostics.StackTrace Stack;
        }

        /// <summary>
        /// Gate for recording in Table&lt;T&gt;. It is false until StartLog is called, and StopLog
        /// turns it off again.
        /// </summary>
        private bool Log;

        private ISQLiteConnection _connection;
        /// <summary>
        /// Grows by one entry per Table&lt;T&gt; call while logging. It is private to this class
        /// and no member removes entries, so it accumulates across StartLog/StopLog cycles.
        /// </summary>
        private List<Access> TableAccess = new List<Access>();
        /// <summary>
        /// Callbacks handed to RunInTransaction, kept in call order.
        /// </summary>
        public List<Action> CallBackList = new List<Action>();

        public ProfilerConnection(ISQLiteConnection conn)
        {
            _connection = conn;
        }

        /// <summary>
        /// Does not call the callback or open a transaction; it only appends to CallBackList. The
        /// work happens when, and only if, whoever holds the list invokes it.
        /// </summary>
        public void RunInTransaction(Action callBack)
        {
            CallBackList.Add (callBack);
        }

        public string DatabasePath
        {
            get
            {
                return _connection.DatabasePath;
            }
        }

        public IntPtr Handle
        {
            get
            {
                return _connection.Handle;
            }
        }

        public bool IsInTransaction
        {
            get
            {
                return _connection.IsInTransaction;
            }
        }

        public bool StoreDateTimeAsTicks
        {
            get
            {
                return _connection.StoreDateTimeAsTicks;
            }
        }

        public bool TimeExecution
        {
            get
            {
                return _connection.TimeExecution;
            }
            set
            {
                _connection.TimeExecution = value;
            }
        }

        public bool Trace
        {
            get
            {
                return _connection.Trace;
            }
            set
            {
                _connection.Trace = value;
            }
        }

        public int TransactionDepth
        {
            get
            {
                return _connection.TransactionDepth;
            }
        }

        public void BeginTransaction()
        {
            _connection.BeginTransaction();
        }

        public void Close()
        {
            _connection.Close();
        }

        public void Commit()
        {
            _connection.Commit();
        }

        public ISQLiteCommand CreateCommand(string cmdText, params object[] ps)
        {
            return _connection.CreateCommand(cmdText, ps);
        }

        public int CreateTable<T>()
        {
            return _connection.CreateTable<T>();
        }

        public IEnumerable<object> DeferredQuery(ITableMapping map, string query, params object[] args)
        {
            return _connection.DeferredQuery(map, query, args);
        }

        public IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new()
        {
            return _connection.DeferredQuery<T>(query, args);
        }

        public int Delete(object objectToDelete)
        {
            return _connection.Delete(objectToDelete);
        }

        public int Delete<T>(object primaryKey)
        {
            return _connection.Delete<T>(primaryKey);
        }

        public int DeleteAll<T>()
        {
            return _connection.DeleteAll<T>();
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        public int DropTable<T>()
        {
            return _connection.DropTable<T>();
        }

        public int Execute(string query, params object[] args)
        {
            return _connection.Execute(query, args);
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            return _connection.ExecuteScalar<T>(query, args);
        }

        public object Find(object pk, ITableMapping map)
        {
            return _connection.Find(pk, map);
        }

        public T Find<T>(object pk) where T : new()
        {
            return _connection.Find<T>(pk);
        }

        public T Get<T>(object pk) where T : new()
        {
            return _connection.Get<T>(pk);
        }

        public ITableMapping GetMapping(Type type)
        {
            return _connection.GetMapping(type);
        }

        public int Insert(object obj)
        {
            return _connection.Insert(obj);
        }

        public int Insert(object obj, string extra)
        {
            return _connection.Insert(obj, extra);
        }

        public int Insert(object obj, Type objType)
        {
            return _connection.Insert(obj, objType);
        }

        public int Insert(object obj, string extra, Type objType)
        {
            return _connection.Insert(obj, extra, objType);
        }

        public int InsertAll(System.Collections.IEnumerable objects, bool beginTransaction = true)
        {
            return _connection.InsertAll(objects, beginTransaction);
        }

        public List<object[]> Query(string query, params object[] args)
        {
            return _connection.Query(query, args);
        }

        public List<object> Query(ITableMapping map, string query, params object[] args)
        {
            return _connection.Query(map, query, args);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return _connection.Query<T>(query, args);
        }

        public void Rollback()
        {
            _connection.Rollback();
        }

        /// <summary>
        /// Gets the query from the wrapped connection first, then builds the record. The
        /// StackTrace(true) is captured on every call, and Log only decides whether it is kept.
        /// Frame 0 of that trace is this method, which is why ListAccess starts at frame 1.
        /// </summary>
        public ITableQuery<T> Table<T>() where T : new()
        {
            var q = _connection.Table<T>();
            Access access = new Access();
            // TableName holds whatever the returned query's ToString yields, which need not be a
            // bare table name.
            access.TableName = q.ToString();
            access.Stack = new System.Diagnostics.StackTrace(true);
            if (Log)
            {
                TableAccess.Add(access);
            }
            return q;
        }

        public int Update(object obj)
        {
            return _connection.Update(obj);
        }

        public int Update(object obj, Type objType)
        {
            return _connection.Update(obj, objType);
        }

        /// <summary>
        /// Writes TableAccess.txt relative to the current working directory, one block per recorded
        /// access with a blank line on each side. Each block shows the caller of Table&lt;T&gt; and
        /// that caller's caller.
        /// </summary>
        public void ListAccess()
        {
            // File.OpenWrite does not truncate an existing file, so deleting first stops a longer
            // earlier dump from leaving stale bytes after the new text.
            if (File.Exists("TableAccess.txt"))
            {
                File.Delete("TableAccess.txt");
            }
            FileStream file = File.OpenWrite("TableAccess.txt");
            StreamWriter writer = new StreamWriter(file);
            for (int i = 0; i < TableAccess.Count; ++i)
            {
                writer.WriteLine();
                writer.WriteLine("Table Access:" + TableAccess[i].TableName);
                writer.WriteLine("Location:" + TableAccess[i].Stack.GetFrame(1).ToString());
                writer.WriteLine("Location:" + TableAccess[i].Stack.GetFrame(2).ToString());
                writer.WriteLine();
            }
            // The writer buffers text, so it must be flushed before the underlying stream is
            // closed; closing the FileStream alone does not empty the writer's buffer onto disk.
            writer.Flush();
            file.Close();
        }

        public void StartLog()
        {
            Log = true;
        }

        public void StopLog()
        {
            Log = false;
        }
    }

    /// <summary>
    /// Connection with the same interface that holds no database of its own. Queries return new
    /// empty lists, updates report 0 rows, Table&lt;T&gt; builds on the DatabaseManager connection
    /// and RunInTransaction queues. Every other member throws NotImplementedException, so code
    /// handed this connection must keep to those members.
    /// </summary>
    private class FakeConnection : ISQLiteConnection
    {
        /// <summary>
        /// Same queuing contract as ProfilerConnection.CallBackList: callbacks are stored, not run.
        /// </summary>
        public List<Action> CallBackList = new List<Action>();

        public FakeConnection()
        {
        }

        public void RunInTransaction(Action callBack)
        {
            CallBackList.Add (callBack);
        }

        public string DatabasePath
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IntPtr Handle
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool IsInTransaction
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool StoreDateTimeAsTicks
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool TimeExecution
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool Trace
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public int TransactionDepth
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void BeginTransaction()
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public void Commit()
        {
            throw new NotImplementedException();
        }

        public ISQLiteCommand CreateCommand(string cmdText, params object[] ps)
        {
            throw new NotImplementedException();
        }

        public int CreateTable<T>()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<object> DeferredQuery(ITableMapping map, string query, params object[] args)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new()
        {
            throw new NotImplementedException();
        }

        public int Delete(object objectToDelete)
        {
            throw new NotImplementedException();
        }

        public int Delete<T>(object primaryKey)
        {
            throw new NotImplementedException();
        }

        public int DeleteAll<T>()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public int DropTable<T>()
        {
            throw new NotImplementedException();
        }

        public int Execute(string query, params object[] args)
        {
            throw new NotImplementedException();
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            throw new NotImplementedException();
        }

        public object Find(object pk, ITableMapping map)
        {
            throw new NotImplementedException();
        }

        public T Find<T>(object pk) where T : new()
        {
            throw new NotImplementedException();
        }

        public T Get<T>(object pk) where T : new()
        {
            throw new NotImplementedException();
        }

        public ITableMapping GetMapping(Type type)
        {
            throw new NotImplementedException();
        }

        public int Insert(object obj)
        {
            throw new NotImplementedException();
        }

        public int Insert(object obj, string extra)
        {
            throw new NotImplementedException();
        }

        public int Insert(object obj, Type objType)
        {
            throw new NotImplementedException();
        }

        public int Insert(object obj, string extra, Type objType)
        {
            throw new NotImplementedException();
        }

        public int InsertAll(System.Collections.IEnumerable objects, bool beginTransaction = true)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each query overload returns a fresh empty list whatever the SQL or arguments, so readers
        /// see no rows rather than null.
        /// </summary>
        public List<object[]> Query(string query, params object[] args)
        {
            return new List<object[]>();
        }

        public List<object> Query(ITableMapping map, string query, params object[] args)
        {
            return new List<object>();
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return new List<T>();
        }

        public void Rollback()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Resolves DatabaseManager from the Mvx container on each call and casts its Connection to
        /// SQLiteConnection; the cast throws InvalidCastException if that connection is another
        /// ISQLiteConnection implementation. Table&lt;T&gt; therefore reads real data, even though
        /// the Query overloads return nothing.
        /// </summary>
        public ITableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>((SQLiteConnection)Mvx.Resolve<DatabaseManager>().Connection);
        }

        /// <summary>
        /// Both Update overloads report 0 rows changed without storing anything.
        /// </summary>
        public int Update(object obj)
        {
            return 0;
        }

        public int Update(object obj, Type objType)
        {
            return 0;
        }
    }
}
