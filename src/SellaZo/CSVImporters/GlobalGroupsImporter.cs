/*
 * Reads the global group sheet and creates one GlobalGroup per row marked for import, parsing the
 * id and browser flag and copying the title, url and four country cells as text.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates GlobalGroup rows. GameBrowser is true for any positive number.
    /// </summary>
    public class GlobalGroupsImporter : CsvImporter
    {
        public GlobalGroupsImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<GlobalGroupRecord> records = csvContext.Read<GlobalGroupRecord>(CsvFilePath, this.csvFileDescription);
            foreach (GlobalGroupRecord record in records)
            {
                // A null Import cell is checked before ToUpper; any value other than Y, in either
                // case, skips the row.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // For example, a GameBrowser cell of "2" gives true and "0" gives false.
                GlobalGroup globalGroup = new GlobalGroup()
                {
                    GlobalGroupId = ParseInt(record.GlobalGroupId),
                    GameBrowser = ParseInt(record.GameBrowser) > 0,
                    Title = record.Title,
                    Url = record.Url,
                    Country1 = record.Country1,
                    Country2 = record.Country2,
                    Country3 = record.Country3,
                    Country4 = record.Country4
                };

                globalGroup.Create();
            }
        }
    }
}
