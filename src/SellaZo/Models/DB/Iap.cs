/*
 * Describes one in-app purchase product row from the iap table: its Type, Cost, Gain, Description
 * and Sku string. Like the other rows, it can be loaded by SQLite-net directly or through the
 * IDataSetter methods keyed by property name. Those methods ignore names they do not recognise.
 */
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("iap")]
    public class Iap : IDataAccessObject, IDataSetter
    {
        #region IDataSetter Members
        
        /// <summary>
        /// Gain is a whole number, while Cost arrives through SetFloat. A loader has to send each
        /// value to the setter for its declared type, or the value is silently dropped.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
            case "IapId":
                IapId = value;
            break;
            case "Gain":
                Gain = value;
            break;
            }
        }
        
        
        public virtual void SetFloat(string columnName, float value)
        {
            switch (columnName)
            {
            case "Cost":
                Cost = value;
            break;
            }
        }
        
        
        public virtual void SetDouble(string columnName, double value)
        {
        }
        
        
        public virtual void SetBool(string columnName, bool value)
        {
        }
        
        
        /// <summary>
        /// Type, Description and Sku are the string columns. Any other name is ignored.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
            case "Type":
                Type = value;
            break;
            case "Description":
                Description = value;
            break;
            case "Sku":
                Sku = value;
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
        /// Ids come from the data, because there is no AutoIncrement.
        /// </summary>
        [PrimaryKey]
        [Column("iap_id")]
        public int IapId
		{ get; set; }


		/// <summary>
		/// Indexed so that listing the products of one Type avoids a full table scan.
		/// </summary>
		[Indexed]
        [Column("type")]
        public string Type
		{ get; set; }


		/// <summary>
		/// Stored as a float column, unlike the integer Gain.
		/// </summary>
		[Column("cost")]
        public float Cost
		{ get; set; }


		[Column("gain")]
        public int Gain
		{ get; set; }


		[Column("description")]
        public string Description
		{ get; set; }


		[Column("sku")]
        public string Sku
		{ get; set; }

        #endregion

        #region non persisted properties

        #endregion
    }
}
