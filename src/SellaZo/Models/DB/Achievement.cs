/*
 * Maps one row of the achievement table through SQLite attributes and also accepts field values by
 * name through the IDataSetter methods. Only the int and string setters do anything. They match
 * the columnName argument against property names such as AchievementId, not snake_case column
 * names like achievement_id, and silently ignore names they do not know.
 */
using System;
using SQLite;
using EvdaFen.Data;

namespace SellaZo.Models.DB
{
    [Table("achievement")]
    public class Achievement: IDataAccessObject, IDataSetter
    {
        #region TriggerType constants

        /// <summary>
        /// String constants grouped with TriggerType; rows store the trigger as plain text in the
        /// trigger_type column.
        /// </summary>
        public const string TriggerLevelUp = "level_up";
        public const string TriggerQuestComplete = "quest_complete";

        #endregion


        /// <summary>
        /// AutoIncrement lets SQLite assign the id on insert, unlike the other tables in this
        /// document, whose keys must be supplied.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("achievement_id")]
        public int AchievementId { get; set; }

        [Column("trigger_type")]
        public string TriggerType { get; set; }

        [Column("variable_n")]
        public int VariableN { get; set; }

        [Column("achievement_name")]
        public string AchievementName { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("list_order")]
        public int ListOrder { get; set; }

        [Column("google_achievement_id_str")]
        public string GoogleAchievementIdStr { get; set; }



        public Achievement()
        {
        }

        public virtual void SetInt(string columnName, int value)
		{
			switch(columnName)
			{
				case "AchievementId": AchievementId = value; break;
				case "VariableN": VariableN = value; break;
				case "ListOrder": ListOrder = value; break;
			}
		}

		/// <summary>
		/// This setter and the other setters for types other than int and string are empty, so
		/// values of those types are dropped whatever the column name.
		/// </summary>
		public virtual void SetFloat(string columnName, float value)
		{
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
		}

		public virtual void SetString(string columnName, string value)
		{
			switch(columnName)
			{
				case "TriggerType": TriggerType = value; break;
				case "AchievementName": AchievementName = value; break;
				case "Description": Description = value; break;
				case "GoogleAchievementIdStr": GoogleAchievementIdStr = value; break;
			}
		}
		
		public virtual void SetDateTime(string columnName, System.DateTime value)
		{
		}
		
		public virtual void SetByte(string columnName, byte value)
		{
		}
		
		public virtual void SetSByte(string columnName, sbyte value)
		{
		}
		
		public virtual void SetInt16(string columnName, short value)
		{
		}
		
		public virtual void SetUInt16(string columnName, ushort value)
		{
		}
		
		public virtual void SetUInt32(string columnName, uint value)
		{
		}
		
		public virtual void SetLong(string columnName, long value)
		{
		}
		
		public virtual void SetDecimal(string columnName, decimal value)
		{
		}
		
		public virtual void SetByteArray(string columnName, byte[] value)
		{
		}
    }
}
