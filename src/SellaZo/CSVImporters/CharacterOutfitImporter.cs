/*
 * Reads character outfit rows from a CSV file and stores each row marked for import as a
 * CharacterItem that links a character to an item. The character is found by name in the map
 * filled earlier by CharacterImporter, so that importer must run first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using EvdaFen.Data;
using SellaZo.Models.DB;
using Debug=UnityEngine.Debug;

namespace SellaZo.CSVImporters
{
	public class CharacterOutfitImporter : CsvImporter
	{
		private IDictionary<string, int> ImportedCharacters;
		private int characterId = 0;

		public CharacterOutfitImporter(string csvFilename, IDictionary<string, int> importedCharacters) : base(csvFilename) 
		{
			ImportedCharacters = importedCharacters;
		}

		public override void Import()
		{
			var records = csvContext.Read<CharacterOutfitRecord>(CsvFilePath, csvFileDescription);
			var importedIndex = 1;
			foreach (CharacterOutfitRecord record in records)
			{
				if(record.Import == null || record.Import.ToUpper() != "Y")
					continue;

				// On a miss, TryGetValue sets characterId to 0, which clears any value from the
				// previous row. Validate then rejects the row.
				ImportedCharacters.TryGetValue(record.CharacterName, out characterId);

				Validate(record);
				var characterItem = new CharacterItem{ 
					CharacterItemId = ParseInt(record.CharacterItemId),
					CharacterId = characterId,
					ItemId = ParseInt(record.ItemId),
				};

				characterItem.Create();
				importedIndex++;

			}
		}

		#region Validation
		/// <summary>
		/// Throws after logging when the name could not be resolved or the item id parses to 0.
		/// This ends the whole import.
		/// </summary>
		private void Validate(CharacterOutfitRecord record)
		{
			if(characterId == 0)
			{
				Debug.LogError("characterId should not be zero! " + record.CharacterName  );
				throw new ArgumentException();
			}
		
			if(ParseInt(record.ItemId) == 0)
			{
				Debug.LogError(string.Format("Invalid ItemId = {0}", record.ItemId));
				throw new ArgumentException();
			}
		}
		#endregion
	}
}
