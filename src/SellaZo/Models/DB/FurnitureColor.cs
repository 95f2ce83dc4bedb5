/*
 * Holds one color option of a furniture item, a row of furniture_color linked to its furniture by
 * FurnitureId. It is filled by SQLite mapping or by the IDataSetter methods. It carries the red,
 * green and blue floats, the material name and the tag ids that Furniture reads through
 * GetNowColor. A Unity Color is built lazily from the three floats, and a static helper forms
 * material names from a resource path and a color name.
 */
namespace SellaZo.Models.DB
{
	using System;
	using SQLite;
	using EvdaFen.Data;
	using UnityEngine;
	
	[Table("furniture_color")]
	public class FurnitureColor : IDataAccessObject, IDataSetter
	{
		/// <summary>
		/// Cache for Color; null until Color is first read.
		/// </summary>
		private Color? _Color;
		
		#region IDataSetter methods
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
			case "FurnitureColorId": this.FurnitureColorId = value; break;
			case "FurnitureId": this.FurnitureId = value; break;
			case "ColorTagId1": this.ColorTagId1 = value; break;
			case "ColorTagId2": this.ColorTagId2 = value; break;
			case "ColorTagId3": this.ColorTagId3 = value; break;
			case "FeatureTagId1": this.FeatureTagId1 = value; break;
			case "FeatureTagId2": this.FeatureTagId2 = value; break;
			case "FeatureTagId3": this.FeatureTagId3 = value; break;
			case "FeatureTagId4": this.FeatureTagId4 = value; break;
			case "FeatureTagId5": this.FeatureTagId5 = value; break;
			case "FeatureTagId6": this.FeatureTagId6 = value; break;
			case "MetaCategoryId": this.MetaCategoryId = value; break;
			}
		}

		public virtual void SetFloat(string columnName, float value)
		{
			switch (columnName)
			{
			// Red, Green and Blue are the only float columns, and they feed the cached Color.
			case "Red": this.Red = value; break;
			case "Green": this.Green = value; break;
			case "Blue": this.Blue = value; break;
			}
		}

		public virtual void SetDouble(string columnName, double value)
		{
		}

		public virtual void SetBool(string columnName, bool value)
		{
		}

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
			case "ColorName": this.ColorName = value; break;
			case "ColorMaterialName": this.ColorMaterialName = value; break;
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
		#endregion IDataSetter methods
		#region Columns
		/// <summary>
		/// AutoIncrement lets SQLite assign the id when a row is inserted.
		/// </summary>
		[PrimaryKey]
		[AutoIncrement]
		[Column("furniture_color_id")]
		public int FurnitureColorId { get; set; }
		
		[Indexed]
		[Column("furniture_id")]
		public int FurnitureId { get; set; }

		[Column("color_name")]
		public string ColorName { get; set; }
		
		[Column("color_material_name")]
		public string ColorMaterialName { get; set; }
		
		[Column("red")]
		public float Red { get; set; }
		
		[Column("green")]
		public float Green { get; set; }
		
		[Column("blue")]
		public float Blue { get; set; }

		[Column("color_tag_id_1")]
		public int ColorTagId1 { get; set; }
		[Column("color_tag_id_2")]
		public int ColorTagId2 { get; set; }
		[Column("color_tag_id_3")]
		public int ColorTagId3 { get; set; }
		[Column("feature_tag_id_1")]
		public int FeatureTagId1 { get; set; }
		[Column("feature_tag_id_2")]
		public int FeatureTagId2 { get; set; }
		[Column("feature_tag_id_3")]
		public int FeatureTagId3 { get; set; }
		[Column("feature_tag_id_4")]
		public int FeatureTagId4 { get; set; }
		[Column("feature_tag_id_5")]
		public int FeatureTagId5 { get; set; }
		[Column("feature_tag_id_6")]
		public int FeatureTagId6 { get; set; }
		[Column("meta_category_id")]
		public int MetaCategoryId { get; set; }
		#endregion Columns
		#region Extra DB columns (not defined in DB)
		/// <summary>
		/// Built once from Red, Green and Blue with UnityEngine.Color's three-argument constructor,
		/// which sets alpha to 1. After the first read, later changes to the three floats do not
		/// change the returned value.
		/// </summary>
		[Ignore]
		public Color Color {
			get {
				if (!this._Color.HasValue) {
					this._Color = new Color (this.Red, this.Green, this.Blue);
				}
				return this._Color.Value;
			}

		}
		#endregion Extra DB columns (not defined in DB)

		/// <summary>
		/// Takes the text after the last '/' in the path and joins it to the color name with an
		/// underscore: ("Furniture/model/desk", "red") gives "desk_red". A path with no '/' is used
		/// whole, since LastIndexOf returns -1 and the substring starts at 0.
		/// </summary>
		public static string FurnitureColorMaterialName (string furnitureResourcePath ,string colorName)
		{
			return string.Format ("{0}_{1}", furnitureResourcePath.Substring (furnitureResourcePath.LastIndexOf ('/') + 1), colorName);
		}
	}
}
