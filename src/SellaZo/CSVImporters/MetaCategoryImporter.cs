using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates MetaCategory rows and keeps them by display name, the name the category and
    /// furniture type sheets use to point at them.
    /// </summary>
    public class MetaCategoryImporter : CsvImporter
    {
        public IDictionary<string, MetaCategory> ImportedMetaCategories;

        public MetaCategoryImporter(string csvFilename) : base(csvFilename)
        {
            ImportedMetaCategories = new Dictionary<string, MetaCategory>();
        }

        public override void Import()
        {
            IEnumerable<MetaCategoryRecord> records = csvContext.Read<MetaCategoryRecord>(CsvFilePath, this.csvFileDescription);
            foreach (MetaCategoryRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                MetaCategory metaCategory = new MetaCategory()
                {
                    MetaCategoryId = ParseInt(record.MetaCategoryId),
                    DisplayName = record.DisplayName,
                    SpriteName = record.SpriteName
                };

                metaCategory.Create();
                // Add throws on a repeated display name, after that row has been created.
                ImportedMetaCategories.Add(metaCategory.DisplayName, metaCategory);
            }
        }
    }
}
