using System;
using System.Collections.Generic;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Reads the layer list into memory only: Imported3dTextureLayerRenderQueue maps each layer id
    /// to its render queue, which CreateAppDb writes to the items drawn on that layer.
    /// </summary>
    public class AppLibrary3dLayerListImporter : CsvImporter
    {
        public IDictionary<int, int> Imported3dTextureLayerRenderQueue;

        public AppLibrary3dLayerListImporter(string csvFilename) : base(csvFilename)
        {
            Imported3dTextureLayerRenderQueue = new Dictionary<int, int>();
        }

        public override void Import()
        {
            IEnumerable<AppLibrary3dLayerListRecord> records = csvContext.Read<AppLibrary3dLayerListRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AppLibrary3dLayerListRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                Imported3dTextureLayerRenderQueue[ParseInt(record.AppLibrary3dLayerId)] = ParseInt(record.RenderQueue);
            }
        }
    }
}
