using System;
using System.Collections.Generic;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Reads the texture layer sheet into memory only: Imported3dTextureLayers lists, per texture
    /// id, its layer ids in sheet order. CreateAppDb copies them to the items' conflict layers.
    /// </summary>
    public class AppLibrary3dTextureLayerImporter : CsvImporter
    {
        public IDictionary<int, List<int>> Imported3dTextureLayers;

        public AppLibrary3dTextureLayerImporter(string csvFilename) : base(csvFilename)
        {
            Imported3dTextureLayers = new Dictionary<int, List<int>>();
        }

        public override void Import()
        {
            IEnumerable<AppLibrary3dTextureLayerRecord> records = csvContext.Read<AppLibrary3dTextureLayerRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AppLibrary3dTextureLayerRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                if (!Imported3dTextureLayers.ContainsKey(record.AppLibrary3dTextureId))
                    Imported3dTextureLayers.Add(record.AppLibrary3dTextureId, new List<int>());
                Imported3dTextureLayers[record.AppLibrary3dTextureId].Add(record.AppLibrary3dLayerId);
            }
        }
    }
}
