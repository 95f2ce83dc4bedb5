/*
 * Holds one manufacturer row with display name, sort order and unlock level, and builds image
 * paths from its sprite name. Columns are mapped by attribute and filled through IDataSetter by
 * property name, ints in SetInt and the two strings in SetString.
 */
using System;
using SQLite;
using EvdaFen.Data;

namespace SellaZo.Models.DB
{
	[Table("manufacturer")]
	public class Manufacturer : IDataAccessObject, IDataSetter
	{

		public const int FloorTileId = 5;
		public const int WallpaperId = 6;



		[PrimaryKey, Column("manufacturer_id")]
		public int ManufacturerId { get; set; }
		[Column("sprite_name")]
		public string SpriteName { get; set; }
		[Column("display_name")]
		public string DisplayName { get; set; }
		[Column("order")]
		public int Order { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		/// <summary>
		/// The full paths add an "Images/2x/" prefix to the relative paths below. SpriteName "shoe"
		/// gives "Images/2x/Brand/shoe.png" here and "Images/2x/Brand/shoe_small.png" from
		/// ManufacturerSmallImagePath.
		/// </summary>
		public string ManufacturerImagePath {
			get {
				return string.Format ("Images/2x/{0}", ImagePath);
			}
		}

		public string ManufacturerSmallImagePath {
			get {
				return string.Format ("Images/2x/{0}", SmallImagePath);
			}
		}
		
		/// <summary>
		/// Nothing checks SpriteName, and string.Format writes a null argument as empty text, so an
		/// unset sprite yields "Brand/.png".
		/// </summary>
		public string ImagePath {
			get {
				return string.Format ("Brand/{0}.png", SpriteName);
			}
		}
		
		public string SmallImagePath {
			get {
				return string.Format ("Brand/{0}_small.png", SpriteName);
			}
		}
		
		#region IDataSetter implementation
		/// <summary>
		/// Cases match property names, not the snake_case column names in the attributes, so
		/// SetInt("manufacturer_id", 3) changes nothing.
		/// </summary>
		public virtual void SetInt (string columnName, int value)
		{
			switch (columnName) {
			case "ManufacturerId":
				ManufacturerId = value;
				break;
			case "Order":
				Order = value;
				break; 
			case "UnlockLevel":
				UnlockLevel = value;
				break;
			}
		}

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
			case "SpriteName":
				SpriteName = value;
				break;
			case "DisplayName":
				DisplayName = value;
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
