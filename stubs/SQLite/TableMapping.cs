// Stand-in for sqlite-net's TableMapping (namespace SQLite): how a table class maps to its table.
// Columns are the public instance properties with a public getter and setter and no [Ignore]; the
// connection orders them as the table in its database stores them (new columns come last).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SQLite
{
    /// <summary>
    /// Maps a table class to its name and columns, taken from its public read-write properties and
    /// their attributes.
    /// </summary>
    public interface ITableMapping { }

    public class TableMapping : ITableMapping
    {
        public Type MappedType { get; private set; }
        public string TableName { get; private set; }
        public Column[] Columns { get; internal set; }
        public Column PK { get; private set; }
        public Column AutoIncPK { get; private set; }

        /// <summary>
        /// Takes no creation flags, unlike sqlite-net, where they can make a property named Id an
        /// implicit primary key.
        /// </summary>
        internal TableMapping(Type type)
        {
            MappedType = type;
            var table = type.GetCustomAttribute<TableAttribute>(true);
            TableName = table != null && !string.IsNullOrEmpty(table.Name) ? table.Name : type.Name;
            var names = new HashSet<string>();
            var columns = new List<Column>();
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).OrderBy(p => p.DeclaringType == type ? 0 : 1).ThenBy(p => p.MetadataToken))
            {
                if (p.GetGetMethod() == null || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0) continue;
                if (p.IsDefined(typeof(IgnoreAttribute), true) || !names.Add(p.Name)) continue;
                columns.Add(new Column(p));
            }
            Columns = columns.ToArray();
            PK = Columns.FirstOrDefault(c => c.IsPK);
            AutoIncPK = PK != null && PK.IsAutoInc ? PK : null;
        }

        public Column FindColumn(string columnName)
        {
            return Columns.FirstOrDefault(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase));
        }

        public class Column
        {
            readonly PropertyInfo _prop;

            public string Name { get; private set; }
            public string PropertyName { get { return _prop.Name; } }
            public Type ColumnType { get; private set; }
            public bool IsPK { get; private set; }
            public bool IsAutoInc { get; private set; }
            public bool IsIndexed { get; private set; }

            internal Column(PropertyInfo prop)
            {
                _prop = prop;
                var col = prop.GetCustomAttribute<ColumnAttribute>(true);
                Name = col != null && !string.IsNullOrEmpty(col.Name) ? col.Name : prop.Name;
                ColumnType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                IsPK = prop.IsDefined(typeof(PrimaryKeyAttribute), true);
                IsAutoInc = prop.IsDefined(typeof(AutoIncrementAttribute), true);
                IsIndexed = prop.IsDefined(typeof(IndexedAttribute), true);
            }

            public object GetValue(object obj) { return _prop.GetValue(obj, null); }

            public void SetValue(object obj, object value) { _prop.SetValue(obj, value, null); }
        }
    }
}
