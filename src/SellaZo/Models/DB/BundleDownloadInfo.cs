/*
 * Maps a row of the bundle_download_info table that describes one downloadable bundle, and builds
 * its per-platform bundle file names from FileName. Rows are filled by the SQLite mapper or by
 * property name through IDataSetter. Only the int and string setters act; the others ignore their
 * input.
 */
using System;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.IO;

using SQLite;

using SellaZo.Models;
using UnityEngine;

namespace SellaZo.Models.DB {
	[Table("bundle_download_info")]
	public class BundleDownloadInfo : IDataAccessObject, IDataSetter {
		
		#region SQLite table columns
				
		[PrimaryKey, AutoIncrement]
		[Column("bundle_download_info_id")]
		public int BundleDownloadInfoId{ get; set; }

		[Column("asset_type")]
		public string AssetType { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Column("file_name")]
		public string FileName { get; set; }

		[Column("bundle_id")]
		public int BundleId { get; set; }

		[Column("brand")]
		public string Brand { get; set; }
		
		

		/// <summary>
		/// Appends the platform suffix to FileName, following the same rule as the boutique bundle
		/// names: "hats" gives "hats.ios.assetbundle" and "hats.ggl.assetbundle".
		/// </summary>
		public string FileNameIos{
			get{
				return string.Format("{0}.ios.assetbundle", this.FileName);
			}
		}
		public string FileNameGgl{
			get{
				return string.Format("{0}.ggl.assetbundle", this.FileName);
			}
		}
		
		#endregion

		#region IDataSetter

		/// <summary>
		/// Names that are not listed are ignored and leave the property unchanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value) {
			switch (columnName) {
				case "BundleDownloadInfoId": BundleDownloadInfoId = value; break;
				case "UnlockLevel": UnlockLevel = value; break;
				case "BundleId": BundleId = value; break;
			}
		}

		public virtual void SetFloat(string columnName, float value) { }

		public virtual void SetDouble(string columnName, double value) { }

		public virtual void SetBool(string columnName, bool value) { }

		/// <summary>
		/// The Brand column is a plain string, separate from the Brand table type in this
		/// namespace.
		/// </summary>
		public virtual void SetString(string columnName, string value) {
			switch (columnName) {
				case "AssetType": AssetType = value; break;
				case "FileName": FileName = value; break;
				case "Brand": this.Brand = value; break;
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
