/*
 * Maps a country code to a BundleLevelAhead integer in the country_bundle_level table. The code
 * itself is the primary key, so each country has at most one row. The setters fill the two
 * properties by C# property name and ignore every other name.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("country_bundle_level")]
    public class CountryBundleLevel : IDataAccessObject
    {
        /// <summary>
        /// A string primary key is not generated by SQLite, so each row must arrive with its code
        /// already set.
        /// </summary>
        [PrimaryKey]
        [Column("country_code")]
        public string CountryCode { get; set; }
        [Column("bundle_level_ahead")]
        public int BundleLevelAhead { get; set; }

        #region IDataSetter implementation
        /// <summary>
        /// Only BundleLevelAhead is filled through the int path; CountryCode arrives through
        /// SetString.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null && columnName == "BundleLevelAhead")
                BundleLevelAhead = value;
        }

        /// <summary>
        /// No other column types exist, so the remaining setters are no-ops.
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
            if (columnName != null && columnName == "CountryCode")
                CountryCode = value;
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
