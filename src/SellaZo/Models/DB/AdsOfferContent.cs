/*
 * Maps a row of ads_offer_content through SQLite attributes and lets a loader fill it by property
 * name through the IDataSetter methods. SetInt covers the five integer properties and SetString
 * covers Name.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("ads_offer_content")]
    public class AdsOfferContent : IDataAccessObject, IDataSetter
	{
        /// <summary>
        /// There is no AutoIncrement, so the id must be set before insert; it serves as the table's
        /// primary key.
        /// </summary>
        [PrimaryKey]
        [Column("ads_offer_content_id")]
		public int AdsOfferContentId { get; set; }

        [Column("type")]
        public int Type { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("reward_min")]
        public int RewardMin { get; set; }

        [Column("reward_max")]
        public int RewardMax { get; set; }

        [Column("random_rate")]
        public int RandomRate { get; set; }
    	
		public AdsOfferContent()
		{
		}
		
		public virtual void SetInt(string columnName, int value)
		{
			// Case order does not matter. A name that matches no case, such as the column name
			// reward_min instead of RewardMin, leaves the object unchanged.
			switch(columnName)
			{
				case "AdsOfferContentId": AdsOfferContentId = value; break;
				case "Type": Type = value; break;
				case "RandomRate": RandomRate = value; break;
				case "RewardMin": RewardMin = value; break;
				case "RewardMax": RewardMax = value; break;
			}
		}

		/// <summary>
		/// Empty because the class has no float property; the other setters for types other than
		/// int and string are empty for the same reason, so such calls have no effect.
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
				case "Name": Name = value; break;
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
