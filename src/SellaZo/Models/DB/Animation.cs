/*
 * Maps a row of the animation table through SQLite attributes and derives the animation's package
 * file path from its asset library id. Values can also be filled by property name through the
 * IDataSetter methods. FileName is built on each read; for example, id 12 gives
 * 3DPackages/Animation/animation.12.efa.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("animation")]
    public class Animation : IDataAccessObject, IDataSetter
	{
		[PrimaryKey]
		[Column("animation_id")]
		public int AnimationId { get; set; }
		
		[Column("animation_name")]
		public string AnimationName { get; set; }
		
		/// <summary>
		/// Indexed makes SQLite create an index on this column with the table, which speeds lookups
		/// by library id.
		/// </summary>
		[Indexed]
		[Column("asset_library_animation_id")]
		public int AssetLibraryAnimationId { get; set; }
        
        // Custom properties
        public string FileName { get { return String.Format("3DPackages/Animation/animation.{0}.efa", AssetLibraryAnimationId); } }
    	
		public Animation()
		{
		}
		
		/// <summary>
		/// FileName has no setter and no case here; it changes only when AssetLibraryAnimationId is
		/// set.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch(columnName)
			{
				case "AnimationId": AnimationId = value; break;
				case "AssetLibraryAnimationId": AssetLibraryAnimationId = value; break;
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
			switch(columnName)
			{
				case "AnimationName": AnimationName = value; break;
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
