/*
 * Holds one rush_slot row: a key, a count of seconds left and a gem cost. Only SetInt fills it,
 * matching the three property names; every other typed setter drops its value. Unlike QuickSell,
 * the key is a plain primary key without AutoIncrement.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("rush_slot")]
    public class RushSlot : IDataAccessObject
    {
        public void SetInt(string columnName, int value)
        {
            // Matching is case-sensitive and uses property names, so "seconds_left" would be
            // ignored.
            switch (columnName) {
                case "RushSlotId":
				RushSlotId = value;
				break;
                case "SecondsLeft":
				SecondsLeft = value;
				break;
                case "RequiredGem":
				RequiredGem = value;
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
        [Column("rush_slot_id")]
        public int RushSlotId { get; set; }

        /// <summary>
        /// A plain int count of seconds. No range is enforced, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        [Column("seconds_left")]
        public int SecondsLeft { get; set; }

        [Column("required_gem")]
        public int RequiredGem { get; set; }
    }
}
