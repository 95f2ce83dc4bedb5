/*
 * Stores an id and a name for each row of the customer_name table. The two setters fill
 * CustomerNameId and Name by their C# property names. All other typed setters do nothing because
 * the table has no other columns.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("customer_name")]
    public class CustomerName : IDataAccessObject
    {
        #region Properties

        /// <summary>
        /// Not auto-incremented, so ids come from the loaded data, and a duplicate id would clash
        /// on the primary key.
        /// </summary>
        [PrimaryKey]
        [Column("customer_name_id")]
        public int CustomerNameId { get; set; }

        [Column("name")]
        public string Name { get; set; }

        #endregion

        #region IDataSetter implementation
        /// <summary>
        /// A null or different name leaves the object unchanged; matching is exact and
        /// case-sensitive.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null && columnName == "CustomerNameId")
            {
                this.CustomerNameId = value;
            }
        }

        /// <summary>
        /// Empty because the table has no float column.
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

        /// <summary>
        /// The name is stored as given, with no trimming or check.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null && columnName == "Name")
            {
                this.Name = value;
            }
        }

        public virtual void SetDateTime(string columnName, DateTime value)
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
    }
}
