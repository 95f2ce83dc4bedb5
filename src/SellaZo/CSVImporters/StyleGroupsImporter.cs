/*
 * Reads the style group sheet and creates one StyleGroup per row marked for import, copying the
 * title, URL and four country columns as text.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates StyleGroup rows. GameBrowser is true for any positive number.
    /// </summary>
    public class StyleGroupsImporter : CsvImporter
    {
        public StyleGroupsImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<StyleGroupRecord> records = csvContext.Read<StyleGroupRecord>(CsvFilePath, this.csvFileDescription);
            foreach (StyleGroupRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // GameBrowser becomes a flag through ParseInt: 1 or 2 give true, while 0 or a
                // negative number give false.
                StyleGroup styleGroup = new StyleGroup()
                {
                    StyleGroupId = ParseInt(record.StyleGroupId),
                    GameBrowser = ParseInt(record.GameBrowser) > 0,
                    Title = record.Title,
                    Url = record.Url,
                    Country1 = record.Country1,
                    Country2 = record.Country2,
                    Country3 = record.Country3,
                    Country4 = record.Country4
                };

                styleGroup.Create();
            }
        }
    }
}
