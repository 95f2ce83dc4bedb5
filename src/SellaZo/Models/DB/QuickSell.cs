/*
 * Holds one quick_sell row: an auto-incremented key, an estimated number of seconds left and a gem
 * cost. Only SetInt stores anything, routing the three int properties by property name. Every
 * other typed setter discards its value.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("quick_sell")]
    public class QuickSell : IDataAccessObject
    {
        public void SetInt(string columnName, int value)
        {
            // The key can be set here from a loaded row, even though the column is AutoIncrement
            // for inserts.
            switch (columnName) {
                case "QuickSellId":
				QuickSellId = value;
				break;
				case "EstimateSecondsLeft":
				EstimateSecondsLeft = value;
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

        [PrimaryKey, AutoIncrement]
        [Column("quick_sell_id")]
        public int QuickSellId { get; set; }

        /// <summary>
        /// Counts whole seconds in an int, so the largest span it can hold is 2,147,483,647
        /// seconds, about 68 years.
        /// </summary>
        [Column("estimate_seconds_left")]
        public int EstimateSecondsLeft { get; set; }

        [Column("required_gem")]
        public int RequiredGem { get; set; }
    }
}
