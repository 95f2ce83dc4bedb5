/*
 * Holds one row of the quest_event table: an integer key, a name and a float duration. A loader
 * fills the record by calling the setter that matches each value's type and passing the property
 * name. SQLite attributes map the same properties to snake_case columns. Only SetInt, SetFloat and
 * SetString store anything, so a value must arrive through the setter of its own type or it is
 * lost.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("quest_event")]
    public class QuestEvent : IDataAccessObject
    {
        public void SetInt(string columnName, int value)
        {
            // Matches on property names, not on the snake_case column names in the Column
            // attributes. An unknown name falls through and its value is dropped.
            switch (columnName) {
                case "QuestEventId":
				QuestEventId = value;
				break;
            }
        }

        public void SetFloat(string columnName, float value)
        {
            switch (columnName) {
                case "Duration":
				Duration = value;
				break;
            }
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
                case "QuestEventName":
				QuestEventName = value;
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
        [Column("quest_event_id")]
        public int QuestEventId { get; set; }

        [Column("quest_event_name")]
        public string QuestEventName { get; set; }

        /// <summary>
        /// Because this is a float, only SetFloat fills it. A duration handed to SetInt or
        /// SetDouble is ignored and leaves it at 0.
        /// </summary>
        [Column("duration")]
        public float Duration { get; set; }
    }
}
