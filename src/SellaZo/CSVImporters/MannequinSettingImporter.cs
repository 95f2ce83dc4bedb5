/*
 * Reads the mannequin sheet and builds a MannequinSetting for each row marked Y, from the
 * furniture id, list type, definition type and definition id, then creates it straight away.
 * ListType and DefinitionType are copied as raw text, and no lookup checks them against other
 * sheets.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates MannequinSetting rows: what a mannequin furniture may show, by list and definition
    /// type. Ids are given by the table.
    /// </summary>
    public class MannequinSettingImporter : CsvImporter
    {
        public MannequinSettingImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<MannequinSettingRecord> records = csvContext.Read<MannequinSettingRecord>(CsvFilePath, this.csvFileDescription);
            foreach (MannequinSettingRecord record in records)
            {
                // A null or non-Y Import cell skips the row, and the comparison ignores case.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                MannequinSetting setting = new MannequinSetting()
                {
                    FurnitureId = ParseInt(record.FurnitureId),
                    ListType = record.ListType,
                    DefinitionType = record.DefinitionType,
                    DefinitionId = ParseInt(record.DefinitionId)
                };

                setting.Create();
            }
        }
    }
}
