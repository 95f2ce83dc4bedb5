/*
 * Represents one row of mannequin_setting: a furniture id paired with a list type, a definition
 * type and a definition id, under an auto-increment key. The IDataSetter methods fill it by
 * property name, three ints via SetInt and two strings via SetString. Any other name or value type
 * is ignored.
 */
using System;
using SQLite;
using EvdaFen.Data;

namespace SellaZo.Models.DB
{
	[Table("mannequin_setting")]
	public class MannequinSetting : IDataAccessObject, IDataSetter
	{
		/// <summary>
		/// These constants name the string values for ListType and DefinitionType. SetString stores
		/// whatever string arrives without checking it against them.
		/// </summary>
		public const string WhiteList = "white";
		public const string BlackList = "black";

		public const string Category = "category";
		public const string Template = "template";
		
		
		[PrimaryKey, AutoIncrement, Column("mannequin_setting_id")]
		public int MannequinSettingId { get; set; }
		/// <summary>
		/// FurnitureId, ListType and DefinitionType carry [Indexed], so SQLite builds an index on
		/// each of those columns; DefinitionId has none.
		/// </summary>
		[Indexed, Column("furniture_id")]
		public int FurnitureId { get; set; }
		[Indexed, Column("list_type")]
		public string ListType { get; set; }
		[Indexed, Column("definition_type")]
		public string DefinitionType { get; set; }
		[Column("definition_id")]
		public int DefinitionId { get; set; }
		
		#region IDataSetter Implementation
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName) {
			case "MannequinSettingId":
				MannequinSettingId = value;
				break;
			case "FurnitureId":
				FurnitureId = value;
				break;
			case "DefinitionId":
				DefinitionId = value;
				break;
			}
		}
		
		public virtual void SetFloat(string columnName, float value) { }
		
		public virtual void SetDouble(string columnName, double value) { }
		public virtual void SetBool(string columnName, bool value) { }
		
		public virtual void SetString(string columnName, string value)
		{
			switch (columnName) {
			case "ListType":
				ListType = value;
				break;
			case "DefinitionType":
				DefinitionType = value;
				break;
			}
		}
		
		public virtual void SetDateTime(string columnName, DateTime value) { }
		
		public virtual void SetByte(string columnName, byte value) { }
		
		public virtual void SetSByte(string columnName, sbyte value) { }
		
		public virtual void SetInt16(string columnName, short value) { }
		
		public virtual void SetUInt16(string columnName, ushort value) { }
		
		public virtual void SetUInt32(string columnName, uint value) { }
		
		public virtual void SetLong(string columnName, long value) { }
		
		public virtual void SetDecimal(string columnName, decimal value) { }
		
		public virtual void SetByteArray(string columnName, byte[] value) { }		
		#endregion
	}
	 
}
