// Stand-in for sqlite-net's mapping attributes (namespace SQLite): Table, Column, PrimaryKey,
// AutoIncrement, Indexed and Ignore, as the game's table classes put them on their properties.
using System;

namespace SQLite
{
    /// <summary>Table name of a class; without it the class name is used.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }
        public TableAttribute(string name) { Name = name; }
    }

    /// <summary>Column name of a property; without it (or with no name) the property name is used.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public ColumnAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }

    /// <summary>CreateTable makes an index "table_column" on the column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute : Attribute { }

    /// <summary>The property is not a column.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute { }
}
