// Stand-in for the connection interface of the game's sqlite-net copy (namespace SQLite): exactly
// the members that UserDataService's ProfilerConnection and FakeConnection implement. Also the
// command interface CreateCommand returns.
using System;
using System.Collections.Generic;

namespace SQLite
{
    public interface ISQLiteConnection : IDisposable
    {
        string DatabasePath { get; }
        IntPtr Handle { get; }
        bool IsInTransaction { get; }
        bool StoreDateTimeAsTicks { get; }
        bool TimeExecution { get; set; }
        bool Trace { get; set; }
        int TransactionDepth { get; }

        void BeginTransaction();
        void Commit();
        void Rollback();
        void Close();
        void RunInTransaction(Action action);

        ISQLiteCommand CreateCommand(string cmdText, params object[] ps);
        int CreateTable<T>();
        int DropTable<T>();
        int DeleteAll<T>();
        int Delete<T>(object primaryKey);
        int Delete(object objectToDelete);
        IEnumerable<object> DeferredQuery(ITableMapping map, string query, params object[] args);
        IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new();
        int Execute(string query, params object[] args);
        T ExecuteScalar<T>(string query, params object[] args);
        object Find(object pk, ITableMapping map);
        T Find<T>(object pk) where T : new();
        T Get<T>(object pk) where T : new();
        ITableMapping GetMapping(Type type);
        int Insert(object obj);
        int Insert(object obj, string extra);
        int Insert(object obj, Type objType);
        int Insert(object obj, string extra, Type objType);
        int InsertAll(System.Collections.IEnumerable objects, bool beginTransaction = true);
        List<object[]> Query(string query, params object[] args);
        List<object> Query(ITableMapping map, string query, params object[] args);
        List<T> Query<T>(string query, params object[] args) where T : new();
        ITableQuery<T> Table<T>() where T : new();
        int Update(object obj);
        int Update(object obj, Type objType);
    }

    public interface ISQLiteCommand { }
}
