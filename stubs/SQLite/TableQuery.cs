// Stand-in for sqlite-net's table query (namespace SQLite): Table<T>() with Where and OrderBy.
// Each enumeration reads the table again; the predicates and keys run in memory on the rows read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SQLite
{
    public interface ITableQuery<T> : IEnumerable<T>
    {
        ITableQuery<T> Where(Expression<Func<T, bool>> predExpr);
        ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr);
    }

    public class TableQuery<T> : ITableQuery<T>
    {
        readonly SQLiteConnection _connection;
        readonly List<Func<IEnumerable<T>, IEnumerable<T>>> _steps;
        readonly List<string> _text;

        public TableQuery(SQLiteConnection conn)
            : this(conn, new List<Func<IEnumerable<T>, IEnumerable<T>>>(), new List<string>())
        {
        }

        TableQuery(SQLiteConnection conn, List<Func<IEnumerable<T>, IEnumerable<T>>> steps, List<string> text)
        {
            _connection = conn;
            _steps = steps;
            _text = text;
        }

        TableQuery<T> With(Func<IEnumerable<T>, IEnumerable<T>> step, string text)
        {
            var steps = new List<Func<IEnumerable<T>, IEnumerable<T>>>(_steps) { step };
            return new TableQuery<T>(_connection, steps, new List<string>(_text) { text });
        }

        public ITableQuery<T> Where(Expression<Func<T, bool>> predExpr)
        {
            var pred = predExpr.Compile();
            return With(rows => rows.Where(pred), " where " + predExpr.Body);
        }

        public ITableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr)
        {
            var key = orderExpr.Compile();
            // Each OrderBy re-sorts all the rows with LINQ's stable sort, so the last call sets
            // the primary order. sqlite-net adds each key to one order by clause, where the first
            // call stays primary.
            return With(rows => rows.OrderBy(key), " order by " + orderExpr.Body);
        }

        public IEnumerator<T> GetEnumerator()
        {
            IEnumerable<T> rows = _connection.ReadTable<T>();
            foreach (var step in _steps)
                rows = step(rows);
            return rows.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return "select * from \"" + _connection.GetMapping(typeof(T)).TableName + "\"" + string.Concat(_text);
        }
    }
}
