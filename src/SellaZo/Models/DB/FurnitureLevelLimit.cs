/*
 * Maps one row of furniture_level_limit, which stores a Count for a pair of furniture id and user
 * level. Values come from SQLite mapping or from SetInt, the only setter that stores anything,
 * since all four columns are integers.
 */
namespace SellaZo.Models.DB
{
	using System;
	using EvdaFen.Data;
	using SQLite;
	
	[Table("furniture_level_limit")]
	public class FurnitureLevelLimit : IDataAccessObject, IDataSetter
	{
		#region IDataSetter methods
		/// <summary>
		/// Keys are property names such as "UserLevel"; any other name is ignored.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "FurnitureLevelLimitId": this.FurnitureLevelLimitId = value; break;
			case "FurnitureId": this.FurnitureId = value; break;
			case "UserLevel": this.UserLevel = value; break;
			case "Count": this.Count = value; break;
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

		public virtual void SetString(string columnName, string value)
		{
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
		#endregion IDataSetter methods
		#region Columns
		/// <summary>
		/// Primary key taken from the data as given, with no AutoIncrement.
		/// </summary>
		[PrimaryKey]
		[Column("furniture_level_limit_id")]
		public int FurnitureLevelLimitId { get; set; }
		
		/// <summary>
		/// FurnitureId and UserLevel are indexed separately, so queries that filter on either one
		/// can use an index.
		/// </summary>
		[Indexed]
		[Column("furniture_id")]
		public int FurnitureId { get; set; }
		
		[Indexed]
		[Column("user_level")]
		public int UserLevel { get; set; }
		
		[Column("count")]
		public int Count { get; set; }
		#endregion Columns
	}
}
