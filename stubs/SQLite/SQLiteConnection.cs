// Stand-in for sqlite-net's SQLiteConnection (namespace SQLite), with sqlite-net's meanings, handing
// the work to Microsoft.Data.Sqlite. No pooling: after Close the file can be moved or deleted. Every
// call takes the connection's one lock (a transaction holds it throughout: RunInTransaction's, or one
// begun by BeginTransaction until its Commit or Rollback), so several threads may share a connection.
// `?` parameters are bound in order.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SQLite
{
    public class SQLiteConnection : ISQLiteConnection
    {
        readonly object _lock = new object();
        readonly Dictionary<Type, TableMapping> _mappings = new Dictionary<Type, TableMapping>();
        SqliteConnection _db;
        int _transactionDepth;
        bool _begun;

        public string DatabasePath { get; private set; }
        public bool StoreDateTimeAsTicks { get; private set; }
        /// <summary>
        /// TimeExecution is stored but nothing in this stub reads it, so no call is timed;
        /// sqlite-net times each Execute when it is set and writes out the elapsed milliseconds.
        /// </summary>
        public bool TimeExecution { get; set; }
        public bool Trace { get; set; }

        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
            : this(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
        {
            DatabasePath = databasePath;
            StoreDateTimeAsTicks = storeDateTimeAsTicks;
            // Only Create and ReadWrite are read from openFlags: Create gives ReadWriteCreate,
            // ReadWrite alone gives ReadWrite, and neither gives ReadOnly. FullMutex and any other
            // flag are dropped, whereas sqlite-net hands all the flags to sqlite3_open_v2.
            var mode = (openFlags & SQLiteOpenFlags.Create) != 0 ? SqliteOpenMode.ReadWriteCreate
                : (openFlags & SQLiteOpenFlags.ReadWrite) != 0 ? SqliteOpenMode.ReadWrite : SqliteOpenMode.ReadOnly;
            var builder = new SqliteConnectionStringBuilder { DataSource = databasePath, Mode = mode, Pooling = false };
            _db = new SqliteConnection(builder.ToString());
            _db.Open();
        }

        public IntPtr Handle
        {
            get { return _db == null || _db.Handle == null ? IntPtr.Zero : _db.Handle.DangerousGetHandle(); }
        }

        public bool IsInTransaction { get { return _transactionDepth > 0; } }

        public int TransactionDepth { get { return _transactionDepth; } }

        public IEnumerable<TableMapping> TableMappings
        {
            get { lock (_lock) return _mappings.Values.ToList(); }
        }

        #region Commands

        SqliteCommand NewCommand(string sql, object[] args)
        {
            if (_db == null)
                throw new InvalidOperationException("Connection is closed: " + DatabasePath);
            if (Trace)
                Console.WriteLine("Executing: " + sql);
            var cmd = _db.CreateCommand();
            cmd.CommandText = NumberParameters(sql);
            if (args != null)
                for (int i = 0; i < args.Length; i++)
                    cmd.Parameters.AddWithValue("?" + (i + 1), ToDb(args[i]));
            return cmd;
        }

        /// <summary>Gives each bare `?` outside quotes and comments its number (?1, ?2, ...).</summary>
        static string NumberParameters(string sql)
        {
            if (sql.IndexOf('?') < 0) return sql;
            var sb = new StringBuilder(sql.Length + 8);
            int n = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                char close = c == '\'' ? '\'' : c == '"' ? '"' : c == '`' ? '`' : c == '[' ? ']' : '\0';
                if (close != '\0')
                {
                    int end = sql.IndexOf(close, i + 1);
                    if (end < 0) end = sql.Length - 1;
                    sb.Append(sql, i, end - i + 1);
                    i = end;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int end = sql.IndexOf('\n', i);
                    if (end < 0) end = sql.Length - 1;
                    sb.Append(sql, i, end - i + 1);
                    i = end;
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? sql.Length - 1 : end + 1;
                    sb.Append(sql, i, end - i + 1);
                    i = end;
                }
                else if (c == '?' && !(i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                    sb.Append('?').Append(++n);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is DateTime)
            {
                var dt = (DateTime)value;
                return StoreDateTimeAsTicks ? (object)dt.Ticks : dt.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            }
            if (value is Enum) return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is float || value is decimal) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return value;
        }

        static object FromDb(object cell, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (cell == null || cell is DBNull)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            var inv = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return cell is double ? ((double)cell).ToString("R", inv) : Convert.ToString(cell, inv);
            if (type == typeof(DateTime))
            {
                var text = cell as string;
                return text != null ? DateTime.Parse(text, inv, DateTimeStyles.RoundtripKind) : new DateTime(Convert.ToInt64(cell, inv));
            }
            if (type == typeof(bool))
            {
                var text = cell as string;
                return text != null ? text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) : Convert.ToInt64(cell, inv) != 0;
            }
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(cell, inv));
            if (type == typeof(byte[])) return cell as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(cell, inv));
            return Convert.ChangeType(cell, type, inv);
        }

        /// <summary>A cell of a Query(string) row: INTEGER boxed as int when it fits (else long), REAL as double.</summary>
        static object Cell(object value)
        {
            if (value is DBNull) return null;
            if (value is long)
            {
                long l = (long)value;
                return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
            }
            return value;
        }

        public int Execute(string query, params object[] args)
        {
            lock (_lock)
                using (var cmd = NewCommand(query, args))
                    return cmd.ExecuteNonQuery();
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            lock (_lock)
                using (var cmd = NewCommand(query, args))
                    return (T)FromDb(cmd.ExecuteScalar(), typeof(T));
        }

        public ISQLiteCommand CreateCommand(string cmdText, params object[] ps)
        {
            // The arguments in ps are ignored, and the returned command only carries its text for
            // ToString. sqlite-net binds ps to a command that can then be executed.
            return new Command(cmdText);
        }

        class Command : ISQLiteCommand
        {
            readonly string _text;

            public Command(string text) { _text = text; }

            public override string ToString() { return _text; }
        }

        public List<object[]> Query(string query, params object[] args)
        {
            var rows = new List<object[]>();
            lock (_lock)
                using (var cmd = NewCommand(query, args))
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = Cell(reader.GetValue(i));
                        rows.Add(row);
                    }
            return rows;
        }

        public List<object> Query(ITableMapping map, string query, params object[] args)
        {
            var mapping = (TableMapping)map;
            var rows = new List<object>();
            lock (_lock)
                using (var cmd = NewCommand(query, args))
                using (var reader = cmd.ExecuteReader())
                {
                    var cols = new TableMapping.Column[reader.FieldCount];
                    for (int i = 0; i < cols.Length; i++)
                        cols[i] = mapping.FindColumn(reader.GetName(i));
                    while (reader.Read())
                    {
                        var obj = Activator.CreateInstance(mapping.MappedType, true);
                        for (int i = 0; i < cols.Length; i++)
                            if (cols[i] != null)
                                Fill(obj, cols[i], FromDb(reader.GetValue(i), cols[i].ColumnType));
                        rows.Add(obj);
                    }
                }
            return rows;
        }

        /// <summary>Writes one loaded value: through the IDataSetter setter of the property's type, else by reflection.</summary>
        static void Fill(object obj, TableMapping.Column col, object value)
        {
            var setter = obj as IDataSetter;
            var name = col.PropertyName;
            var t = col.ColumnType;
            if (setter == null) col.SetValue(obj, value);
            else if (t == typeof(int)) setter.SetInt(name, (int)value);
            else if (t == typeof(float)) setter.SetFloat(name, (float)value);
            else if (t == typeof(double)) setter.SetDouble(name, (double)value);
            else if (t == typeof(bool)) setter.SetBool(name, (bool)value);
            else if (t == typeof(string)) setter.SetString(name, (string)value);
            else if (t == typeof(DateTime)) setter.SetDateTime(name, (DateTime)value);
            else if (t == typeof(byte)) setter.SetByte(name, (byte)value);
            else if (t == typeof(sbyte)) setter.SetSByte(name, (sbyte)value);
            else if (t == typeof(short)) setter.SetInt16(name, (short)value);
            else if (t == typeof(ushort)) setter.SetUInt16(name, (ushort)value);
            else if (t == typeof(uint)) setter.SetUInt32(name, (uint)value);
            else if (t == typeof(long)) setter.SetLong(name, (long)value);
            else if (t == typeof(decimal)) setter.SetDecimal(name, (decimal)value);
            else if (t == typeof(byte[])) setter.SetByteArray(name, (byte[])value);
            else col.SetValue(obj, value);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return Query(GetMapping(typeof(T)), query, args).Cast<T>().ToList();
        }

        /// <summary>
        /// Runs the query at once and returns the full list, so every row is read, and the lock
        /// released, before the caller enumerates. sqlite-net's DeferredQuery reads each row only
        /// as the enumeration reaches it.
        /// </summary>
        public IEnumerable<object> DeferredQuery(ITableMapping map, string query, params object[] args)
        {
            return Query(map, query, args);
        }

        /// <summary>
        /// Also reads every row up front through Query&lt;T&gt;, unlike sqlite-net's lazy
        /// enumeration.
        /// </summary>
        public IEnumerable<T> DeferredQuery<T>(string query, params object[] args) where T : new()
        {
            return Query<T>(query, args);
        }

        internal List<T> ReadTable<T>()
        {
            var map = GetMapping(typeof(T));
            return Query(map, "select * from \"" + map.TableName + "\"").Cast<T>().ToList();
        }

        #endregion

        #region Mapping and tables

        /// <summary>The mapping of a table class, its columns in the order the table stores them.</summary>
        public TableMapping GetMapping(Type type)
        {
            lock (_lock)
            {
                TableMapping map;
                if (!_mappings.TryGetValue(type, out map))
                {
                    map = new TableMapping(type);
                    var physical = TableColumns(map.TableName);
                    if (physical.Count > 0)
                        map.Columns = map.Columns.OrderBy(c =>
                        {
                            int i = physical.FindIndex(p => string.Equals(p, c.Name, StringComparison.OrdinalIgnoreCase));
                            return i < 0 ? int.MaxValue : i;
                        }).ToArray();
                    _mappings[type] = map;
                }
                return map;
            }
        }

        public TableMapping GetMapping<T>()
        {
            return GetMapping(typeof(T));
        }

        ITableMapping ISQLiteConnection.GetMapping(Type type)
        {
            return GetMapping(type);
        }

        List<string> TableColumns(string tableName)
        {
            return Query("pragma table_info(\"" + tableName + "\")").Select(row => (string)row[1]).ToList();
        }

        string Declaration(TableMapping.Column col, bool withKey)
        {
            var t = col.ColumnType;
            string type;
            // Guid, which sqlite-net declares as varchar(36), is not in this list, so a Guid
            // column ends in the NotSupportedException below.
            if (t == typeof(int) || t == typeof(bool) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(short)
                || t == typeof(ushort) || t == typeof(uint) || t.IsEnum) type = "integer";
            else if (t == typeof(long)) type = "bigint";
            else if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) type = "float";
            else if (t == typeof(string)) type = "varchar";
            else if (t == typeof(DateTime)) type = StoreDateTimeAsTicks ? "bigint" : "datetime";
            else if (t == typeof(byte[])) type = "blob";
            else throw new NotSupportedException("Don't know about " + t);
            var decl = "\"" + col.Name + "\" " + type;
            if (withKey && col.IsPK) decl += " primary key";
            if (withKey && col.IsAutoInc) decl += " autoincrement";
            if (withKey && col.IsPK) decl += " not null";
            return decl;
        }

        /// <summary>Creates the table, or adds the columns it lacks; then its [Indexed] indexes.</summary>
        public int CreateTable<T>()
        {
            lock (_lock)
            {
                _mappings.Remove(typeof(T));
                var map = new TableMapping(typeof(T));
                var existing = TableColumns(map.TableName);
                int result = 0;
                if (existing.Count == 0)
                    result = Execute("create table if not exists \"" + map.TableName + "\"("
                        + string.Join(", ", map.Columns.Select(c => Declaration(c, true))) + ")");
                else
                    foreach (var col in map.Columns)
                        if (!existing.Any(e => string.Equals(e, col.Name, StringComparison.OrdinalIgnoreCase)))
                            Execute("alter table \"" + map.TableName + "\" add column " + Declaration(col, false));
                foreach (var col in map.Columns.Where(c => c.IsIndexed))
                    Execute("create index if not exists \"" + map.TableName + "_" + col.Name + "\" on \""
                        + map.TableName + "\"(\"" + col.Name + "\")");
                return result;
            }
        }

        public int DropTable<T>()
        {
            lock (_lock)
            {
                var map = GetMapping(typeof(T));
                _mappings.Remove(typeof(T));
                return Execute("drop table if exists \"" + map.TableName + "\"");
            }
        }

        #endregion

        #region Rows

        public int Insert(object obj)
        {
            return obj == null ? 0 : Insert(obj, "", obj.GetType());
        }

        public int Insert(object obj, string extra)
        {
            return obj == null ? 0 : Insert(obj, extra, obj.GetType());
        }

        public int Insert(object obj, Type objType)
        {
            return Insert(obj, "", objType);
        }

        /// <summary>
        /// Inserts a row; an AutoIncrement key is left to the database (unless extra is "OR REPLACE")
        /// and the new key is written back to the object.
        /// </summary>
        public int Insert(object obj, string extra, Type objType)
        {
            if (obj == null || objType == null) return 0;
            var map = GetMapping(objType);
            bool replacing = string.Equals(extra, "OR REPLACE", StringComparison.OrdinalIgnoreCase);
            var cols = map.Columns.Where(c => replacing || !c.IsAutoInc).ToArray();
            var sql = cols.Length == 0
                ? "insert " + extra + " into \"" + map.TableName + "\" default values"
                : "insert " + extra + " into \"" + map.TableName + "\"(" + string.Join(",", cols.Select(c => "\"" + c.Name + "\""))
                  + ") values (" + string.Join(",", cols.Select(c => "?")) + ")";
            lock (_lock)
            {
                int count = Execute(sql, cols.Select(c => c.GetValue(obj)).ToArray());
                if (map.AutoIncPK != null)
                    map.AutoIncPK.SetValue(obj, FromDb(ExecuteScalar<long>("select last_insert_rowid()"), map.AutoIncPK.ColumnType));
                return count;
            }
        }

        public int InsertAll(System.Collections.IEnumerable objects, bool beginTransaction = true)
        {
            int count = 0;
            Action insert = () => { foreach (var obj in objects) count += Insert(obj); };
            if (beginTransaction) RunInTransaction(insert); else insert();
            return count;
        }

        public int Update(object obj)
        {
            return obj == null ? 0 : Update(obj, obj.GetType());
        }

        /// <summary>Updates the row with the object's [PrimaryKey]; returns the number of rows changed.</summary>
        public int Update(object obj, Type objType)
        {
            if (obj == null || objType == null) return 0;
            var map = GetMapping(objType);
            if (map.PK == null)
                throw new NotSupportedException("Cannot update " + map.TableName + ": it has no PK");
            var cols = map.Columns.Where(c => !c.IsPK).ToArray();
            if (cols.Length == 0) cols = new[] { map.PK };
            var args = cols.Select(c => c.GetValue(obj)).Concat(new[] { map.PK.GetValue(obj) }).ToArray();
            return Execute("update \"" + map.TableName + "\" set " + string.Join(",", cols.Select(c => "\"" + c.Name + "\" = ?"))
                + " where \"" + map.PK.Name + "\" = ?", args);
        }

        public int Delete(object objectToDelete)
        {
            if (objectToDelete == null) return 0;
            var map = GetMapping(objectToDelete.GetType());
            return DeleteByKey(map, map.PK == null ? null : map.PK.GetValue(objectToDelete));
        }

        public int Delete<T>(object primaryKey)
        {
            return DeleteByKey(GetMapping(typeof(T)), primaryKey);
        }

        int DeleteByKey(TableMapping map, object key)
        {
            if (map.PK == null)
                throw new NotSupportedException("Cannot delete " + map.TableName + ": it has no PK");
            return Execute("delete from \"" + map.TableName + "\" where \"" + map.PK.Name + "\" = ?", key);
        }

        public int DeleteAll<T>()
        {
            return Execute("delete from \"" + GetMapping(typeof(T)).TableName + "\"");
        }

        public object Find(object pk, ITableMapping map)
        {
            var mapping = (TableMapping)map;
            if (mapping.PK == null)
                throw new NotSupportedException("Cannot find in " + mapping.TableName + ": it has no PK");
            return Query(mapping, "select * from \"" + mapping.TableName + "\" where \"" + mapping.PK.Name + "\" = ? limit 1", pk).FirstOrDefault();
        }

        public T Find<T>(object pk) where T : new()
        {
            var found = Find(pk, GetMapping(typeof(T)));
            return found == null ? default(T) : (T)found;
        }

        /// <summary>Like Find, but throws when no row has the key.</summary>
        public T Get<T>(object pk) where T : new()
        {
            var found = Find(pk, GetMapping(typeof(T)));
            if (found == null)
                throw new InvalidOperationException("No " + typeof(T).Name + " with key " + pk);
            return (T)found;
        }

        public ITableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this);
        }

        #endregion

        #region Transactions

        public void BeginTransaction()
        {
            System.Threading.Monitor.Enter(_lock);
            if (_transactionDepth != 0)
            {
                System.Threading.Monitor.Exit(_lock);
                throw new InvalidOperationException("Cannot begin a transaction while already in a transaction.");
            }
            Execute("begin transaction");
            _transactionDepth = 1;
            _begun = true;
        }

        /// <summary>Ends the transaction's hold of the lock that BeginTransaction took.</summary>
        void EndBegun()
        {
            if (!_begun) return;
            _begun = false;
            System.Threading.Monitor.Exit(_lock);
        }

        /// <summary>Commits the open transaction; does nothing when none is open.</summary>
        public void Commit()
        {
            lock (_lock)
            {
                if (_transactionDepth == 0) return;
                _transactionDepth = 0;
                Execute("commit");
                EndBegun();
            }
        }

        public void Rollback()
        {
            lock (_lock)
            {
                if (_transactionDepth == 0) return;
                _transactionDepth = 0;
                Execute("rollback");
                EndBegun();
            }
        }

        /// <summary>
        /// Runs action inside a savepoint: a top-level one is a transaction, a nested one can be undone
        /// alone. On an exception the savepoint's work is undone and the exception rethrown.
        /// </summary>
        public void RunInTransaction(Action action)
        {
            lock (_lock)
            {
                int depth = _transactionDepth;
                string name = "S" + depth;
                Execute("savepoint " + name);
                _transactionDepth = depth + 1;
                try
                {
                    action();
                }
                catch
                {
                    // Only this savepoint is rolled back and released, so the outer levels of a
                    // nested call keep their work. sqlite-net instead rolls back the whole
                    // transaction, not just the current savepoint, before rethrowing.
                    if (_transactionDepth > depth)
                    {
                        Execute("rollback to " + name);
                        Execute("release " + name);
                        _transactionDepth = depth;
                    }
                    throw;
                }
                if (_transactionDepth > depth)
                {
                    Execute("release " + name);
                    _transactionDepth = depth;
                }
            }
        }

        #endregion

        public void Close()
        {
            lock (_lock)
            {
                if (_db == null) return;
                _db.Close();
                _db.Dispose();
                _db = null;
                _transactionDepth = 0;
                EndBegun();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
