/*
 * Maps a row of ads_offer_type through SQLite attributes, keyed by the Type column itself. Rows
 * can also be filled by property name through the IDataSetter methods.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("ads_offer_type")]
    public class AdsOfferType : IDataAccessObject, IDataSetter
	{
        /// <summary>
        /// Type is both the primary key and an ordinary value, so no two rows can share a type, and
        /// SetInt with "Type" rewrites the key.
        /// </summary>
        [PrimaryKey]
        [Column("type")]
        public int Type { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("description")]
        public string Description { get; set; }

        [Column("random_rate")]
        public int RandomRate { get; set; }

        [Column("show_up_interval")]
        public int ShowUpInterval { get; set; }

        [Column("show_up_duration")]
        public int ShowUpDuration { get; set; }
    	
		public AdsOfferType()
		{
		}
		
		public virtual void SetInt(string columnName, int value)
		{
			// Handles the four int properties by property name; a column name such as
			// show_up_interval does not match and is ignored.
			switch(columnName)
			{
				case "Type": Type = value; break;
				case "RandomRate": RandomRate = value; break;
				case "ShowUpInterval": ShowUpInterval = value; break;
				case "ShowUpDuration": ShowUpDuration = value; break;
			}
		}

		/// <summary>
		/// This setter and the other typed setters for types other than int and string are empty,
		/// because no property uses those types.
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
		/// Only Name and Description are strings; any other name falls through the switch with no
		/// effect.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
			switch(columnName)
			{
				case "Name": Name = value; break;
				case "Description": Description = value; break;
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
