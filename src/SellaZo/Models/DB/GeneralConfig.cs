/*
 * Stores loose settings as rows of the general_config table, one Key and one Value per row. Rows
 * are filled either by SQLite-net or through the IDataSetter methods by property name. Every value
 * is a string, so callers parse numbers or flags themselves.
 */
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("general_config")]
    public class GeneralConfig : IDataAccessObject, IDataSetter
    {
        #region IDataSetter Members
        
        /// <summary>
        /// The id is the only int column. Unknown names are ignored here and in all the other
        /// setters.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
            case "GeneralConfigId":
                GeneralConfigId = value;
            break;
            }
        }
        
        
        public virtual void SetFloat(string columnName, float value)
        {
        }
        
        
        public virtual void SetDouble(string columnName, double value)
        {
        }
        
        
        public virtual void SetBool(string columnName, bool value)
        {
        }
        
        
        /// <summary>
        /// Matches "Key" and "Value" by property name. The lowercase column names key and value
        /// match no case and are dropped.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
            case "Key":
                Key = value;
            break;
            case "Value":
                Value = value;
            break;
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
        #endregion

        #region Properties

        /// <summary>
        /// AutoIncrement lets SQLite assign the id when a new row is inserted with the default 0.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Column("general_config_id")]
        public int GeneralConfigId
		{ get; set; }


		/// <summary>
		/// Neither unique nor indexed. Nothing here stops two rows from sharing a Key, and finding
		/// a row by Key scans the table.
		/// </summary>
		[Column("key")]
        public string Key
		{ get; set; }


		[Column("value")]
        public string Value
		{ get; set; }

        #endregion
    }
}
