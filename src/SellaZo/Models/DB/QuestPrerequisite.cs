/*
 * Holds one prerequisite row for a quest: the quest it belongs to, a type string and an integer
 * value. Rows are indexed by quest_id and pre_type, so all prerequisites of one quest, or all of
 * one type, can be looked up. IsTypeQuest checks the type against the "quest" constant.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("quest_prerequisite")]
    public class QuestPrerequisite : IDataAccessObject
    {
		public const string TypeQuest = "quest";

		public void SetInt(string columnName, int value)
		{
			// Three int properties share this switch. Calling it twice with the same name
			// overwrites the earlier value.
			switch (columnName) {
				case "QuestPrerequisiteId":
				QuestPrerequisiteId = value;
				break;
				case "QuestId":
				QuestId = value;
				break;
				case "PreValue":
				PreValue = value;
				break;
			}
		}

		public void SetFloat(string columnName, float value)
		{
		}

		public void SetDouble(string columnName, double value)
		{
		}

		public void SetBool(string columnName, bool value)
		{
		}

		public void SetString(string columnName, string value)
		{
			switch (columnName) {
				case "PreType":
				PreType = value;
				break;
			}
		}

		public void SetDateTime(string columnName, DateTime value)
		{
		}

		public void SetByte(string columnName, byte value)
		{
		}

		public void SetSByte(string columnName, sbyte value)
		{
		}

		public void SetInt16(string columnName, short value)
		{
		}

		public void SetUInt16(string columnName, ushort value)
		{
		}

		public void SetUInt32(string columnName, uint value)
		{
		}

		public void SetLong(string columnName, long value)
		{
		}

		public void SetDecimal(string columnName, decimal value)
		{
		}

		public void SetByteArray(string columnName, byte[] value)
		{
		}

		[PrimaryKey]
		[Column("quest_prerequisite_id")]
		public int QuestPrerequisiteId { get; set; }

		[Indexed]
        [Column("quest_id")]
        public int QuestId { get; set; }

		[Indexed]
		[Column("pre_type")]
		public string PreType { get; set; }

		[Column("pre_value")]
		public int PreValue { get; set; }

		/// <summary>
		/// Uses an exact, case-sensitive comparison, so "Quest" or a null PreType returns false.
		/// </summary>
		public bool IsTypeQuest()
		{
			return this.PreType == TypeQuest;
		}
    }
}
