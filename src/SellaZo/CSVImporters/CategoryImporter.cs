/*
 * Creates a Category database row for each CSV row whose Import column is Y, in any case. Each
 * category is linked to a meta category looked up by name in the dictionary passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    public class CategoryImporter : CsvImporter
    {
        /// <summary>
        /// Meta categories keyed by the name used in the CSV MetaCategory column; supplied by the
        /// caller and only read here.
        /// </summary>
        IDictionary<string, MetaCategory> ImportedMetaCategories;

        public CategoryImporter(string csvFilename, IDictionary<string, MetaCategory> importedMetaCategories) : base(csvFilename)
        {
            ImportedMetaCategories = importedMetaCategories;
        }

        public override void Import()
        {
            IEnumerable<CategoryRecord> records = csvContext.Read<CategoryRecord>(CsvFilePath, this.csvFileDescription);
            foreach (CategoryRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // OnlyForYou and CanDressup are true for any positive number, so 0 or a negative
                // value means false.
                Category category = new Category()
                {
                    CategoryId = ParseInt(record.CategoryId),
                    DisplayName = record.DisplayName,
                    SpriteName = record.SpriteName,
                    Order = ParseInt(record.Order),
                    OnlyForYou = ParseInt(record.OnlyForYou) > 0,
                    CanDressup = ParseInt(record.CanDressup) > 0,
                    UnlockLevel = ParseInt(record.UnlockLevel),
                    ParentCategoryId = ParseInt(record.ParentCategoryId),
                    DressupUnlockLevel = ParseInt(record.DressupUnlockLevel),
                    UITabGroup = ParseInt(record.UITabGroup)
                };

                // A null or unknown MetaCategory name leaves MetaCategoryId at its default, with
                // nothing logged. The null check keeps a null name out of the dictionary lookup.
                if (record.MetaCategory != null && ImportedMetaCategories.ContainsKey(record.MetaCategory))
                {
                    category.MetaCategoryId = ImportedMetaCategories[record.MetaCategory].MetaCategoryId;
                }

                category.Create();
            }
        }
    }
}
