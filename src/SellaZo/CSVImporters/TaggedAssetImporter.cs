using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using UnityEngine;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// The lookups the furniture and wallpaper imports share: colour and feature names to tag ids
    /// (a blank cell skips the tag and an unknown name throws, as in the floor tile import) and a
    /// quest event name to its id (an unknown name stores 0 and is logged). The import runs through
    /// Import(SQLiteConnection), which loads the tags first.
    /// </summary>
    public abstract class TaggedAssetImporter : CsvImporter
    {
        private readonly string _idColumn;
        private readonly string _assetName;
        private readonly IDictionary<string, int> _importedQuestEvent;

        Dictionary<string, FeatureTag> _featureTagDict;
        Dictionary<string, ColorTag> _colorTagDict;

        protected TaggedAssetImporter(string csvFilename, string idColumn, string assetName, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            _idColumn = idColumn;
            _assetName = assetName;
            _importedQuestEvent = importedQuestEvent;
        }

        /// <summary>
        /// Does nothing. The import runs through Import(SQLiteConnection), which needs the
        /// connection for the tag lookups.
        /// </summary>
        public override void Import()
        { }

        protected void LoadTags(SQLiteConnection connection)
        {
            _featureTagDict = connection.Table<FeatureTag>().ToDictionary(x => x.DisplayName);
            _colorTagDict = connection.Table<ColorTag>().ToDictionary(x => x.DisplayName);
        }

        protected int ColorTagId(int id, string name)
        {
            if (name == null)
                return 0;
            if (!_colorTagDict.ContainsKey(name))
                throw new Exception(_idColumn + ": " + id + " - ColorTag does not exist: " + name);
            return _colorTagDict[name].ColorTagId;
        }

        protected int FeatureTagId(int id, string name)
        {
            if (name == null)
                return 0;
            if (!_featureTagDict.ContainsKey(name))
                throw new Exception(_idColumn + ": " + id + " - FeatureTag does not exist: " + name);
            return _featureTagDict[name].FeatureTagId;
        }

        protected int QuestEventId(int id, string questEventName)
        {
            string questEvent = string.IsNullOrEmpty(questEventName) ? null : questEventName.Trim();
            if (string.IsNullOrEmpty(questEvent))
                return 0;
            int questEventId = _importedQuestEvent.ContainsKey(questEvent) ? _importedQuestEvent[questEvent] : 0;
            if (questEventId == 0)
            {
                Debug.LogException(new Exception(string.Format("{0} id {1}, questEventName: {2} not Found, Please double check!", _assetName, id, questEvent)));
            }
            return questEventId;
        }
    }
}
