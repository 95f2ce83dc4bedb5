/*
 * Maps a row of the brand table and derives its image paths from SpriteName. Rows come either from
 * the SQLite mapper or through the IDataSetter methods, which are keyed by property name. The
 * indexed BoutiqueId column holds a boutique id for each brand.
 */
using System;
using System.ComponentModel;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.IO;

using SQLite;

using SellaZo.Models;
using UnityEngine;

namespace SellaZo.Models.DB {
	/// <summary>
	/// Unlike the boutique key, BrandId is not auto-incremented, so each row has to carry its own
	/// id.
	/// </summary>
	[Table("brand")]
	public class Brand : IDataAccessObject, IDataSetter {
		#region SQLite table columns

		// Primary key.
		[PrimaryKey]
		[Column("brand_id")]
		public int BrandId { get; set; }
		
		[Column("sprite_name")]
		public string SpriteName { get; set; }
		
		[Column("display_name")]
		public string DisplayName { get; set; }
		
		[Column("order")]
		public int Order { get; set; }		
		
		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Indexed]		
		[Column("boutique_id")]
		public int BoutiqueId{ get; set; }

		[Column("can_dressup")]
		public bool CanDressup { get; set; }

		/// <summary>
		/// Prefixes ImagePath with Images/2x, so a SpriteName of "star" gives
		/// "Images/2x/Brand/star.png" and the small form "Images/2x/Brand/star_small.png".
		/// </summary>
		public string BrandImagePath{
			get{
				return string.Format("Images/2x/{0}",this.ImagePath);
			}
		}

		public string BrandSmallImagePath{
			get{
				return string.Format("Images/2x/{0}",this.SmallImagePath);
			}
		}
		
		/// <summary>
		/// The path is relative to the Brand folder and has no Images/2x prefix; a null SpriteName
		/// gives "Brand/.png".
		/// </summary>
		public string ImagePath{
			get{
				return string.Format("Brand/{0}.png",this.SpriteName);
			}
		}
		public string SmallImagePath{
			get{
				return string.Format("Brand/{0}_small.png",this.SpriteName);
			}
		}	

		#endregion

		#region IDataSetter

		/// <summary>
		/// Names that are not listed are ignored and leave the property unchanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value) {
			switch (columnName) {
				case "BrandId": BrandId = value; break;
				case "Order": Order = value; break;
				case "UnlockLevel": UnlockLevel = value; break;
				case "BoutiqueId": BoutiqueId = value; break;
			}
		}

		public virtual void SetFloat(string columnName, float value) { }

		public virtual void SetDouble(string columnName, double value) { }

		/// <summary>
		/// CanDressup is the only bool column, and this is the only typed setter here besides int
		/// and string that acts.
		/// </summary>
		public virtual void SetBool(string columnName, bool value) {
			switch (columnName) {
				case "CanDressup": CanDressup = value; break;
			}
		}

		public virtual void SetString(string columnName, string value) {
			switch (columnName) {
				case "SpriteName": SpriteName = value; break;
				case "DisplayName": DisplayName = value; break;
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
