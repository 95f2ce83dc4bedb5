/*
 * Reads the dialog background sheet, creates one SlideBG per row marked for import and appends
 * each to SlideBGList in sheet order. SlideshowImporter receives this list and searches it by
 * DisplayName, so this import must run first.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates the dialog background (SlideBG) rows and lists them for the dialog import, which
    /// finds them by DisplayName.
    /// </summary>
    public class SlideBGImporter : CsvImporter
    {
        /// <summary>
        /// Holds the created rows. When two share a DisplayName, the slideshow import uses the
        /// earlier one because it searches with FirstOrDefault.
        /// </summary>
        public List<SlideBG> SlideBGList;

        public SlideBGImporter(string csvFilename) : base(csvFilename)
        {
            SlideBGList = new List<SlideBG>();
        }

        public override void Import()
        {
            IEnumerable<SlideBGRecord> records = csvContext.Read<SlideBGRecord>(CsvFilePath, this.csvFileDescription);
            foreach (SlideBGRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                SlideBG slideBG = new SlideBG()
                {
                    SlideBGId = ParseInt(record.SlideBGId),
                    Level = ParseInt(record.Level),
                    DisplayName = record.DisplayName,
                    Gradient = ParseInt(record.Gradient)
                };

                slideBG.Create();
                SlideBGList.Add(slideBG);
            }
        }
    }
}
