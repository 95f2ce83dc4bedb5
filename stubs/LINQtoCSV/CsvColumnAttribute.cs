// Stand-in for LINQtoCSV's CsvColumnAttribute: marks a record property as a sheet column, with
// the header Name it is read from and whether a blank cell is allowed (CanBeNull).
using System;

namespace LINQtoCSV
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CsvColumnAttribute : Attribute
    {
        public string Name { get; set; }
        public bool CanBeNull { get; set; }

        public CsvColumnAttribute()
        {
            CanBeNull = true;
        }
    }
}
