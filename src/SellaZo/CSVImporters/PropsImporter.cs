/*
 * Reads the props sheet and creates one Props row for each record marked Y. The display graphics
 * path and the four props resource paths are each copied as given and also passed through
 * BundleNameOf. BundleNameOf calls the base class's ParseBundleName for a filled path and yields
 * null for a missing or empty one. Meta category, category, parent category and brand ids are
 * parsed as numbers without checking them against other sheets.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Props rows. Each resource path also gives its bundle name through ParseBundleName;
    /// a blank path leaves both empty.
    /// </summary>
    public class PropsImporter : CsvImporter
    {
        public PropsImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<PropsRecord> records = csvContext.Read<PropsRecord>(CsvFilePath, this.csvFileDescription);
            foreach (PropsRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // Each type, path and bundle triple is independent. A row may fill slots 1 and 3
                // and leave slot 2 empty, and the empty slot then gets a null bundle name.
                Props props = new Props()
                {
                    PropsId = ParseInt(record.PropsId),
                    MetaCategoryId = ParseInt(record.MetaCategoryId),
                    CategoryId = ParseInt(record.CategoryId),
                    ParentCategoryId = ParseInt(record.ParentCategoryId),
                    BrandId = ParseInt(record.BrandId),
                    PropsName = record.PropsName,
                    DisplayGraphicsResourcePath = record.DisplayGraphicsResourcePath,
                    DisplayGraphicsBundleName = BundleNameOf(record.DisplayGraphicsResourcePath),
                    PropsType1 = record.PropsType1,
                    PropsResourcePath1 = record.PropsResourcePath1,
                    PropsBundleName1 = BundleNameOf(record.PropsResourcePath1),
                    PropsType2 = record.PropsType2,
                    PropsResourcePath2 = record.PropsResourcePath2,
                    PropsBundleName2 = BundleNameOf(record.PropsResourcePath2),
                    PropsType3 = record.PropsType3,
                    PropsResourcePath3 = record.PropsResourcePath3,
                    PropsBundleName3 = BundleNameOf(record.PropsResourcePath3),
                    PropsType4 = record.PropsType4,
                    PropsResourcePath4 = record.PropsResourcePath4,
                    PropsBundleName4 = BundleNameOf(record.PropsResourcePath4),
                    PropsColors = record.PropsColors
                };

                props.Create();
            }
        }

        /// <summary>
        /// Keeps blank paths away from ParseBundleName: null and "" both return null without
        /// calling it. Any other path, even one of spaces only, is passed on.
        /// </summary>
        private string BundleNameOf(string resourcePath)
        {
            return string.IsNullOrEmpty(resourcePath) ? null : ParseBundleName(resourcePath);
        }
    }
}
