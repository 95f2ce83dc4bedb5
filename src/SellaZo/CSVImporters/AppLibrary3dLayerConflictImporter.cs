/*
 * Reads the layer conflict sheet and creates one AppLibrary3DLayerConflict per row marked for
 * import, storing the conflict's id and its two layer ids.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates AppLibrary3DLayerConflict rows: pairs of layers that cannot be worn together.
    /// </summary>
    public class AppLibrary3dLayerConflictImporter : CsvImporter
    {
        public AppLibrary3dLayerConflictImporter(string csvFilename) : base(csvFilename) { }

        public override void Import()
        {
            IEnumerable<AppLibrary3dLayerConflictRecord> records = csvContext.Read<AppLibrary3dLayerConflictRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AppLibrary3dLayerConflictRecord record in records)
            {
                // Rows whose Import cell is null, or is not Y after ToUpper, are skipped.
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // The ids are taken from the record as they are, without ParseInt, so their type
                // comes straight from the record class.
                AppLibrary3DLayerConflict conflict = new AppLibrary3DLayerConflict()
                {
                    AppLibrary3DLayerConflictId = record.AppLibrary3dLayerConflictId,
                    AppLibrary3DLayer1Id = record.AppLibrary3dLayer1Id,
                    AppLibrary3DLayer2Id = record.AppLibrary3dLayer2Id
                };

                conflict.Create();
            }
        }
    }
}
