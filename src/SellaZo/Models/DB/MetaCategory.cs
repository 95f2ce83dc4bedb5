/*
 * Represents one top-level category row with an id, display name and sprite name, and derives the
 * category image path from the sprite. The constants give six category ids as the ints 1 to 6.
 * Filling goes through IDataSetter by property name: the id via SetInt and the two strings via
 * SetString.
 */
using System;
using SQLite;
using EvdaFen.Data;

namespace SellaZo.Models.DB
{
	[Table("meta_category")]
	public class MetaCategory : IDataAccessObject, IDataSetter
	{
		public const int FashionId = 1;
		public const int BeautyId = 2;
		public const int FurnitureId = 3;
		public const int WallOrFloorId = 4;
		public const int DisplayId = 5;
		public const int AccessoriesId = 6;
		
		[PrimaryKey, Column("meta_category_id")]
		public int MetaCategoryId { get; set; }
		[Column("display_name")]
		public string DisplayName { get; set; }
		[Column("sprite_name")]
		public string SpriteName { get; set; }
		
		/// <summary>
		/// SpriteName "hat" gives "MetaCategory/hat.png". Unlike Manufacturer, this class adds no
		/// "Images/2x/" prefix.
		/// </summary>
		public string ImagePath {
			get {
				return string.Format ("MetaCategory/{0}.png", SpriteName);
			}
		}
		
		#region IDataSetter Implementation
		/// <summary>
		/// Only "MetaCategoryId" is handled. Other names, including the column name
		/// "meta_category_id", leave the object unchanged.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch (columnName) {
			case "MetaCategoryId":
				MetaCategoryId = value;
				break;
			}
		}
		
		/// <summary>
		/// The setters for every other value type are empty, since all three columns are int or
		/// string.
		/// </summary>
		public virtual void SetFloat (string columnName, float value)
		{
		}
		
		public virtual void SetDouble (string columnName, double value)
		{

		}
		
		public virtual void SetBool (string columnName, bool value)
		{
		}
		
		public virtual void SetString (string columnName, string value)
		{
			switch (columnName) {
			case "DisplayName":
				DisplayName = value;
				break;
			case "SpriteName":
				SpriteName = value;
				break;
			}
		}
		
		public virtual void SetDateTime (string columnName, DateTime value)
		{
		}
		
		public virtual void SetByte (string columnName, byte value)
		{
		}
		
		public virtual void SetSByte (string columnName, sbyte value)
		{
		}
		
		public virtual void SetInt16 (string columnName, short value)
		{
		}
		
		public virtual void SetUInt16 (string columnName, ushort value)
		{
		}
		
		public virtual void SetUInt32 (string columnName, uint value)
		{
		}
		
		public virtual void SetLong (string columnName, long value)
		{
		}
		
		public virtual void SetDecimal (string columnName, decimal value)
		{
		}
		
		public virtual void SetByteArray (string columnName, byte[] value)
		{
		}		
		#endregion
	}                      
}                          
