/*
 * Reads character rows from a CSV file and stores each row marked for import as a Character
 * record, rejecting rows without an id, with an unknown type, or without a name. Each stored
 * character is also kept in two in-memory maps. ImportedCharacters maps both the name and the
 * display name to the id, and CharacterOutfitImporter takes this map in its constructor to resolve
 * names. CharacterDict maps the id to the stored object so that InsertQuestID can attach quest ids
 * afterwards. Import must therefore run before either of those consumers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using EvdaFen.Data;
using SellaZo.Models.DB;
using Debug=UnityEngine.Debug;

namespace SellaZo.CSVImporters
{
	public class CharacterImporter : CsvImporter
	{
		/// <summary>
		/// Set from the current row just before Validate runs, because Validate checks this field
		/// rather than the record.
		/// </summary>
		private int characterId = 0;
		/// <summary>
		/// Name or display name to character id. The first row to claim a key keeps it, and later
		/// rows with the same text are not added.
		/// </summary>
		private IDictionary<string, int> _ImportedCharacters = new Dictionary<string, int>();

		public IDictionary<string, int> ImportedCharacters
		{
			get
			{
				return _ImportedCharacters;
			}
		}

        /// <summary>
        /// Filled by Import and read by InsertQuestID. Call order matters: if InsertQuestID runs
        /// first, it finds nothing to update.
        /// </summary>
        public IDictionary<int, Character> CharacterDict = new Dictionary<int, Character>();

		public CharacterImporter(string csvFilename) : base(csvFilename) {}
		
		public override void Import()
		{
			var records = csvContext.Read<CharacterRecord>(CsvFilePath, csvFileDescription);
			foreach (CharacterRecord record in records)
			{
                    // Rows count only when the Import cell is "Y" in either case. Empty cells and
                    // any other text skip the row.
                    if (record.Import == null || record.Import.ToUpper() != "Y")
                    {
                        continue;
                    }

                    // Validate reads this field, so it has to be assigned first. An id of 0 makes
                    // Validate throw.
                    characterId = ParseInt(record.CharacterId);
                    Validate(record);

                    int spawnLevel = 0;
                    int waitAni = 0;
                    int thinkAni = 0;

                    // If a cell does not parse, TryParse leaves the value at 0, so bad or empty
                    // cells here never throw.
                    int.TryParse(record.SpawnLevel, out spawnLevel);
                    int.TryParse(record.WaitAnimationIndex, out waitAni);
                    int.TryParse(record.ThinkAnimationIndex, out thinkAni);

                    var character = new Character{
                        CharacterId = characterId,
                        CharacterType = record.CharacterType,
                        Name = record.CharacterName,
                        DisplayName = record.CharacterDisplayName,
                        Gender = record.CharacterSex,
                        UnlockLevel = ParseInt(record.UnlockLevel),
                        WaitAnimationIndex = waitAni,
                        ThinkAnimationIndex = thinkAni,
                        SpawnLevel = spawnLevel,
                        BoutiqueId = ParseInt(record.BoutiqueId),
                        SpawnWeight = ParseInt(record.SpawnWeight),
                        AssistWeight = ParseInt(record.AssistWeight),
                        StartDeactivated = ParseInt(record.StartDeactivated) > 0,
                        CashChance = ParseFloat(record.CashChance != null ? record.CashChance : "0"),
                        GemChance = ParseFloat(record.GemChance != null ? record.GemChance : "0"),
                        TicketChance = ParseFloat(record.TicketChance != null ? record.TicketChance : "0"),
                        XPChance = ParseFloat(record.XPChance != null ? record.XPChance : "0"),
                        RewardFactor = ParseFloat(record.RewardFactor != null ? record.RewardFactor : "0"),
                        PreferredOccasionChance = ParseFloat(record.PreferredOccasionChance != null ? record.PreferredOccasionChance : "0"),
                        Occasion1 = ParseInt(record.Occasion1),
                        Weight1 = ParseInt(record.Weight1),
                        Occasion2 = ParseInt(record.Occasion2),
                        Weight2 = ParseInt(record.Weight2),
                        Occasion3 = ParseInt(record.Occasion3),
                        Weight3 = ParseInt(record.Weight3),
                        Occasion4 = ParseInt(record.Occasion4),
                        Weight4 = ParseInt(record.Weight4),
                        Occasion5 = ParseInt(record.Occasion5),
                        Weight5 = ParseInt(record.Weight5),
                    };

                    // The record is persisted before the in-memory maps are updated.
                    character.Create();

					if(!ImportedCharacters.ContainsKey(record.CharacterName)){
						ImportedCharacters.Add(record.CharacterName, character.CharacterId);
					}
					
					// The display name is optional. When present, it becomes a second lookup key
					// for the same id.
					if(record.CharacterDisplayName != null && !ImportedCharacters.ContainsKey(record.CharacterDisplayName)){
						ImportedCharacters.Add(record.CharacterDisplayName, character.CharacterId);
					}


                    if(!CharacterDict.ContainsKey(int.Parse(record.CharacterId)))
                    {
                        CharacterDict.Add(character.CharacterId, character);
                    }

                }

		}

        /// <summary>
        /// For each quest with a positive ShopperId, sets UnlockQuestId on the character with that
        /// id and saves it. Dictionary keys are unique, so at most one character matches each
        /// quest. If several quests name the same shopper, the last one enumerated wins. Quests
        /// whose shopper was never imported are ignored.
        /// </summary>
        public void InsertQuestID(IDictionary<int, Quest> questDict)
        {
            foreach (var q in questDict.Where(x => (x.Value.ShopperId > 0)))
            {
                var temp = CharacterDict.Where(x => x.Key == q.Value.ShopperId).Select(x => x.Value).ToList();
                if (temp != null && temp.Count() > 0)
                {
                    foreach (var ch in temp) { 
                        ch.UnlockQuestId = q.Value.QuestId;
                        ch.Save();
                    }
                }
            }
        }

		#region Validation
		/// <summary>
		/// Throws ArgumentException after logging. The exception is not caught in Import, so one
		/// bad row stops the import of all rows after it.
		/// </summary>
		private void Validate(CharacterRecord record)
		{
			if(characterId == 0)
			{
				Debug.LogError("characterId should not be zero!");
				throw new ArgumentException();
			}

			if(!CharacterType.AllTypes.Contains(record.CharacterType))
			{
				Debug.LogError(string.Format("Invalid CharacterType = {0}", record.CharacterType));
				throw new ArgumentException();
			}

			if(string.IsNullOrEmpty(record.CharacterName))
			{
				Debug.LogError(string.Format("CharacterName can't be empty : " + record.CharacterId));
				throw new ArgumentException();
			}
		}
		#endregion
	}
}
