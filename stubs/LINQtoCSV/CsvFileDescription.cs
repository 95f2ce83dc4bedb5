// Stand-in for LINQtoCSV's CsvFileDescription: the reader settings CsvImporter sets.
namespace LINQtoCSV
{
    public class CsvFileDescription
    {
        /// <summary>Character between fields.</summary>
        public char SeparatorChar { get; set; }

        /// <summary>Only members marked [CsvColumn] are columns; otherwise every public property is.</summary>
        public bool EnforceCsvColumnAttribute { get; set; }

        /// <summary>The first line holds the header names that columns are matched by.</summary>
        public bool FirstLineHasColumnNames { get; set; }

        /// <summary>Fields beyond the header's count are dropped instead of failing the row.</summary>
        public bool IgnoreTooManyDataFieldsException { get; set; }

        /// <summary>The read throws once this many rows have failed.</summary>
        public int MaximumNbrExceptions { get; set; }

        public CsvFileDescription()
        {
            SeparatorChar = ',';
            FirstLineHasColumnNames = true;
            MaximumNbrExceptions = 100;
        }
    }
}
