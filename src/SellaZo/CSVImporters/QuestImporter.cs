/*
 * Builds each quest from the quest sheet and needs every sheet it points at imported first, since
 * the constructor receives their lookup dictionaries. For every row marked Y it fills the scalar
 * fields, resolves dialog and character names to ids, links the unlock reward and resolves the
 * quest event. It then calls Create and records the quest in QuestDict. After that, the quest's id
 * is written onto each listed task, taken from the task dictionary, and the task is saved. A
 * prerequisite row is created with an id from a counter local to the Import call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvdaFen.Data;
using SellaZo.Models.DB;

namespace SellaZo.CSVImporters
{
    /// <summary>
    /// Creates Quest rows and links everything a quest names:
    /// - Task1..Task5 hold task ids; each task gets this quest's id and is saved.
    /// - OpenDialog and CloseDialog hold dialog codes, QuestOwner and Shopper character names.
    /// - PrerequisiteQuest holds a quest id, stored as a "quest" QuestPrerequisite row.
    /// - UnlockType (product, look, furniture, wallpaper, floortile, pose, expression, occasion)
    ///   and UnlockId name the reward by its own sheet's id. The reward gets this quest as its
    ///   UnlockQuestId, and the quest stores it as an unlock type and id ("item" for products and
    ///   looks).
    /// An unknown task, dialog, character or reward throws; an unknown quest event stores 0 and is
    /// logged. QuestDict keeps the quests by id.
    /// </summary>
    public class QuestImporter : CsvImporter
    {
        /// <summary>
        /// Character names to ids, used for both QuestOwner and Shopper.
        /// </summary>
        private IDictionary<string, int> ImportedCharacters;
        private IDictionary<int, Task> ImportedTasks;
        /// <summary>
        /// Dialog codes to ids, used for both OpenDialog and CloseDialog.
        /// </summary>
        private IDictionary<string, int> ImportedSlideshow;
        private IDictionary<int, Furniture> ImportedFurnitures;
        private IDictionary<int, Product> ImportedProducts;
        private IDictionary<int, Wallpaper> ImportedWallpapers;
        private IDictionary<int, FloorTile> ImportedFloorTiles;
        private IDictionary<int, YouCustomization> ImportedYouCustomizations;
        private IDictionary<int, Pose> ImportedPoses;
        private IDictionary<int, Expression> ImportedExpressions;
        private IDictionary<int, Occasions> ImportedOccasions;
        /// <summary>
        /// Quest event names to ids. Lookups use the trimmed cell text.
        /// </summary>
        private IDictionary<string, int> ImportedQuestEvent;

        /// <summary>
        /// Empty until Import runs, then it holds each created quest by QuestId.
        /// </summary>
        public IDictionary<int, Quest> QuestDict;

        /// <summary>
        /// Every dictionary is stored as given, and Import reads them while it processes each row.
        /// Task, dialog, character, reward and quest event data must therefore be imported before
        /// Import is called.
        /// </summary>
        public QuestImporter(string csvFilename, IDictionary<string, int> importedCharacters, IDictionary<int, Task> importedTasks, IDictionary<string, int> importedSlideshow,
            IDictionary<int, Furniture> importedFurnitures, IDictionary<int, Product> importedProducts, IDictionary<int, Wallpaper> importedWallpapers,
            IDictionary<int, FloorTile> importedFloorTiles, IDictionary<int, YouCustomization> importedYouCustomizations, IDictionary<int, Pose> importedPoses,
            IDictionary<int, Expression> importedExpressions, IDictionary<int, Occasions> importedOccasions, IDictionary<string, int> importedQuestEvent) : base(csvFilename)
        {
            ImportedCharacters = importedCharacters;
            ImportedTasks = importedTasks;
            ImportedSlideshow = importedSlideshow;
            ImportedFurnitures = importedFurnitures;
            ImportedProducts = importedProducts;
            ImportedWallpapers = importedWallpapers;
            ImportedFloorTiles = importedFloorTiles;
            ImportedYouCustomizations = importedYouCustomizations;
            ImportedPoses = importedPoses;
            ImportedExpressions = importedExpressions;
            ImportedOccasions = importedOccasions;
            ImportedQuestEvent = importedQuestEvent;
            QuestDict = new Dictionary<int, Quest>();
        }

        public override void Import()
        {
            // Prerequisite ids are numbered here, not by the table. They restart at 1 on every
            // Import call and rise by one only for rows that have a PrerequisiteQuest. For
            // example, prerequisites on the 1st and 4th kept quests get ids 1 and 2.
            int prerequisiteId = 1;
            IEnumerable<QuestRecord> records = csvContext.Read<QuestRecord>(CsvFilePath, this.csvFileDescription);
            foreach (QuestRecord record in records)
            {
                if (record.Import == null || record.Import.ToUpper() != "Y")
                    continue;

                // Parsed once, so the same id is used for the quest, error messages, task links,
                // QuestDict and the prerequisite row.
                int questId = ParseInt(record.QuestId);
                Quest quest = new Quest()
                {
                    QuestId = questId,
                    Code = record.Code,
                    RequiredLevel = ParseInt(record.RequiredLevel),
                    MinVipLevel = ParseInt(record.MinVipLevel),
                    MaxVipLevel = ParseInt(record.MaxVipLevel),
                    MinDays = ParseInt(record.MinDays),
                    MaxDays = ParseInt(record.MaxDays),
                    RewardGem = ParseInt(record.RewardGem),
                    RewardCoin = ParseInt(record.RewardCoin),
                    RewardTickets = ParseInt(record.RewardTickets),
                    RewardXp = ParseInt(record.RewardXp),
                    Title = record.Title,
                    Description = record.Description,
                    Hashtags = record.Hashtags,
                    OpenDialogId = Lookup(ImportedSlideshow, record.OpenDialog, "dialog", questId),
                    CloseDialogId = Lookup(ImportedSlideshow, record.CloseDialog, "dialog", questId),
                    QuestOwnerId = Lookup(ImportedCharacters, record.QuestOwner, "character", questId),
                    BoutiqueId = ParseInt(record.BoutiqueId),
                    StartTime = string.IsNullOrEmpty(record.StartTime) ? DateTime.MinValue : Convert.ToDateTime(record.StartTime),
                    EndTime = string.IsNullOrEmpty(record.EndTime) ? DateTime.MinValue : Convert.ToDateTime(record.EndTime),
                    Duration = ParseFloat(record.Duration != null ? record.Duration : "0"),
                    ShowRewardItem = ParseInt(record.ShowRewardItem) > 0,
                    ShopperAction = ParseInt(record.ShopperAction),
                    ShopperId = Lookup(ImportedCharacters, record.Shopper, "character", questId),
                    ShopperBoutiqueId = ParseInt(record.ShopperBoutiqueId),
                    ShopperDuration = ParseFloat(record.ShopperDuration != null ? record.ShopperDuration : "0"),
                    ShopperEndDate = string.IsNullOrEmpty(record.ShopperEndDate) ? DateTime.MinValue : Convert.ToDateTime(record.ShopperEndDate)
                };

                // Called before Create so the quest is created with its UnlockType and UnlockId.
                // It also saves the reward object, so an unknown reward type or id throws before
                // this quest is created.
                SetupUnlock(quest, record);

                // Works as in the pose import: a cell of only spaces means no event, and an
                // unknown name stores 0, logs the exception and carries on.
                string questEvent = string.IsNullOrEmpty(record.QuestEvent) ? null : record.QuestEvent.Trim();
                if (!string.IsNullOrEmpty(questEvent))
                {
                    quest.QuestEventId = ImportedQuestEvent.ContainsKey(questEvent) ? ImportedQuestEvent[questEvent] : 0;
                    if (quest.QuestEventId == 0)
                    {
                        Debug.LogException(new Exception(string.Format("Quest id {0}, questEventName: {1} not Found, Please double check!", questId, questEvent)));
                    }
                }

                quest.Create();
                // Add throws on a repeated QuestId after that quest's Create has run and before
                // its tasks are linked.
                QuestDict.Add(questId, quest);

                // Tasks are linked only after the quest exists. The five cells are visited in
                // order, and only a null cell is skipped.
                foreach (string taskCell in new[] { record.Task1, record.Task2, record.Task3, record.Task4, record.Task5 })
                {
                    if (taskCell == null)
                        continue;
                    int taskId = ParseInt(taskCell);
                    // An unknown task id throws after the quest and any earlier tasks of this row
                    // have been saved, and nothing here undoes them.
                    if (!ImportedTasks.ContainsKey(taskId))
                        throw new Exception("QuestId: " + questId + " - task does not exist: " + taskId);
                    Task task = ImportedTasks[taskId];
                    // This overwrites any QuestId the task had, so a task listed by two quests
                    // ends up with the later quest's id.
                    task.QuestId = questId;
                    task.Save();
                }

                // Only one prerequisite per quest is read. It is stored with type
                // QuestPrerequisite.TypeQuest and the parsed quest id as its value, and that id is
                // not checked against QuestDict.
                if (record.PrerequisiteQuest != null)
                {
                    var prerequisite = new QuestPrerequisite
                    {
                        QuestPrerequisiteId = prerequisiteId++,
                        QuestId = questId,
                        PreType = QuestPrerequisite.TypeQuest,
                        PreValue = ParseInt(record.PrerequisiteQuest)
                    };
                    prerequisite.Create();
                }
            }
        }

        /// <summary>
        /// A blank UnlockType stores "none" and id 0.
        /// </summary>
        private void SetupUnlock(Quest quest, QuestRecord record)
        {
            // The type is matched ignoring case and surrounding spaces, so " Furniture " becomes
            // "furniture". The id is parsed even when the type is blank.
            string type = record.UnlockType == null ? string.Empty : record.UnlockType.ToLower().Trim();
            int id = ParseInt(record.UnlockId);
            // Defaults are set before the blank check, so a quest without an unlock never keeps
            // earlier values.
            quest.UnlockType = UserUnlockItem.NotSpecified;
            quest.UnlockId = 0;
            if (type.Length == 0)
                return;

            // Every case either assigns reward or throws, so reward is always assigned when Save
            // is reached after the switch.
            IDataAccessObject reward;
            switch (type)
            {
            case "product":
                Product product = Find(ImportedProducts, id, type, quest.QuestId);
                product.UnlockQuestId = quest.QuestId;
                reward = product;
                // Products and looks set their quest unlock constant here, and the other types get
                // theirs after the switch.
                quest.UnlockType = Quest.Product;
                break;
            case "look":
                YouCustomization you = Find(ImportedYouCustomizations, id, type, quest.QuestId);
                you.UnlockQuestId = quest.QuestId;
                reward = you;
                quest.UnlockType = Quest.YouCustomization;
                break;
            case "furniture":
                Furniture furniture = Find(ImportedFurnitures, id, type, quest.QuestId);
                furniture.UnlockQuestId = quest.QuestId;
                reward = furniture;
                break;
            case "wallpaper":
                Wallpaper wallpaper = Find(ImportedWallpapers, id, type, quest.QuestId);
                wallpaper.UnlockQuestId = quest.QuestId;
                reward = wallpaper;
                break;
            case "floortile":
                FloorTile floorTile = Find(ImportedFloorTiles, id, type, quest.QuestId);
                floorTile.UnlockQuestId = quest.QuestId;
                reward = floorTile;
                break;
            case "pose":
                Pose pose = Find(ImportedPoses, id, type, quest.QuestId);
                pose.UnlockQuestId = quest.QuestId;
                reward = pose;
                break;
            case "expression":
                Expression expression = Find(ImportedExpressions, id, type, quest.QuestId);
                expression.UnlockQuestId = quest.QuestId;
                reward = expression;
                break;
            case "occasion":
                Occasions occasion = Find(ImportedOccasions, id, type, quest.QuestId);
                occasion.UnlockQuestId = quest.QuestId;
                reward = occasion;
                break;
            default:
                // The message shows the raw cell, before lowering and trimming.
                throw new Exception("QuestId: " + quest.QuestId + " - unknown unlock type: " + record.UnlockType);
            }

            // The reward is saved with its new UnlockQuestId before the quest is created. If two
            // quests unlock the same reward, the later quest's id is the one left on it.
            reward.Save();
            // Occasion uses its own UserUnlockItem constant. Furniture, wallpaper, floortile, pose
            // and expression pass their lowered type name to GetUnlockTypeString.
            if (type != "product" && type != "look")
                quest.UnlockType = type == "occasion" ? UserUnlockItem.Occasion : GetUnlockTypeString(type);
            // UnlockId is the reward's id on its own sheet, the same key used to find it.
            quest.UnlockId = id;
        }

        /// <summary>
        /// Looks up a reward by id and throws with a message naming the quest, the reward kind and
        /// the id, for example "QuestId: 12 - pose does not exist: 40".
        /// </summary>
        private T Find<T>(IDictionary<int, T> imported, int id, string what, int questId)
        {
            if (!imported.ContainsKey(id))
                throw new Exception("QuestId: " + questId + " - " + what + " does not exist: " + id);
            return imported[id];
        }

        /// <summary>
        /// Resolves a dialog or character name to its id. A null name means none and gives 0, while
        /// a name missing from the dictionary throws.
        /// </summary>
        private int Lookup(IDictionary<string, int> ids, string name, string what, int questId)
        {
            // Only null counts as absent, so an empty string is looked up and throws unless that
            // key exists.
            if (name == null)
                return 0;
            if (!ids.ContainsKey(name))
                throw new Exception("QuestId: " + questId + " - " + what + " does not exist: " + name);
            return ids[name];
        }
    }
}
