using System;
using System.Collections.Generic;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Reads the template layer sheet into memory only: Imported3dTemplateLayerLayers lists, per
    /// template id, its layer ids in sheet order. CreateAppDb takes the first one as the item's
    /// render layer and, for items without texture layers, all of them as conflict layers.
    /// </summary>
    public class AppLibrary3dTemplateLayerImporter : CsvImporter
    {
        public IDictionary<int, List<int>> Imported3dTemplateLayerLayers;

        public AppLibrary3dTemplateLayerImporter(string csvFilename) : base(csvFilename)
        {
            Imported3dTemplateLayerLayers = new Dictionary<int, List<int>>();
        }

        public override void Import()
        {
            IEnumerable<AppLibrary3dTemplateLayerRecord> records = csvContext.Read<AppLibrary3dTemplateLayerRecord>(CsvFilePath, this.csvFileDescription);
            foreach (AppLibrary3dTemplateLayerRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                if (!Imported3dTemplateLayerLayers.ContainsKey(record.AppLibrary3dTemplateId))
                    Imported3dTemplateLayerLayers.Add(record.AppLibrary3dTemplateId, new List<int>());
                Imported3dTemplateLayerLayers[record.AppLibrary3dTemplateId].Add(record.AppLibrary3dLayerId);
            }
        }
    }
}
