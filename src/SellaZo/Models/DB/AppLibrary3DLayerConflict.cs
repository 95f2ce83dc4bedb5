/*
 * Maps a row of app_library_3d_layer_conflict through SQLite attributes, pairing two 3D layer ids,
 * and exposes it through the character system's IAppLibrary3DLayerConflict interface. Rows can
 * also be filled by property name through the IDataSetter methods.
 */
using System;
using EvdaFen.Data;
using SQLite;
using EvdaFen.CharacterSystem;

namespace SellaZo.Models.DB
{
    [Table("app_library_3d_layer_conflict")]
    public class AppLibrary3DLayerConflict : IDataAccessObject, IDataSetter, IAppLibrary3DLayerConflict
	{
		[PrimaryKey]
		[Column("app_library_3d_layer_conflict_id")]
		public int AppLibrary3DLayerConflictId { get; set; }

        /// <summary>
        /// Both layer id columns are indexed, so a lookup can start from either side of the pair.
        /// </summary>
        [Indexed]
        [Column("app_library_3d_layer_1_id")]
        public int AppLibrary3DLayer1Id { get; set; }

        [Indexed]
        [Column("app_library_3d_layer_2_id")]
        public int AppLibrary3DLayer2Id { get; set; }
    	
		public AppLibrary3DLayerConflict()
		{
		}
		
		public virtual void SetInt(string columnName, int value)
		{
			// SetInt is the only setter with cases because all three properties are ints; for
			// example, SetInt("AppLibrary3DLayer1Id", 4) sets the first layer id to 4.
			switch(columnName)
			{
				case "AppLibrary3DLayerConflictId": AppLibrary3DLayerConflictId = value; break;
				case "AppLibrary3DLayer1Id": AppLibrary3DLayer1Id = value; break;
				case "AppLibrary3DLayer2Id": AppLibrary3DLayer2Id = value; break;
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

		/// <summary>
		/// Empty because there are no string properties; a call with any name changes nothing.
		/// </summary>
		public virtual void SetString(string columnName, string value)
		{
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
