/*
 * Represents one piece of furniture placed by default in a boutique: which furniture and colour,
 * its X/Z position, its Y rotation and the owning boutique id. Each property setter stores a value
 * only when it differs and then passes the PropertyChanged event to the RaisePropertyChanged
 * helper. The IDataSetter methods write the backing fields directly instead, so filling an object
 * by name goes through no change check or notification.
 */
using System;
using System.ComponentModel;
using EvdaFen;
using EvdaFen.Data;

using SQLite;

using SellaZo.Models;

namespace SellaZo.Models.DB
{
    [Table("boutique_default_furniture")]
    public class BoutiqueDefaultFurniture: IDataAccessObject, IDataSetter, INotifyPropertyChanged
    {
    	/// <summary>
    	/// Handed to RaisePropertyChanged by the property setters after a changed value is stored.
    	/// </summary>
    	public event PropertyChangedEventHandler PropertyChanged;
    
    	private int _BoutiqueDefaultFurnitureId;
    
    	[PrimaryKey]
    	[AutoIncrement]
    	[Column("boutique_default_furniture_id")]
    	public int BoutiqueDefaultFurnitureId
    	{
    		get { return _BoutiqueDefaultFurnitureId; }
    		set
    		{
    			// Unlike the other properties, a changed id is stored without any PropertyChanged
    			// call.
    			if (_BoutiqueDefaultFurnitureId != value)
    			{
    				_BoutiqueDefaultFurnitureId = value;
    			}
    		}
    	}
    	
    	private int _FurnitureId;
    
    	/// <summary>
    	/// This is one of three indexed columns, together with FurnitureColorId and BoutiqueId.
    	/// </summary>
    	[Indexed]
    	[Column("furniture_id")]
    	public int FurnitureId
    	{
    		get { return _FurnitureId; }
    		set
    		{
    			// Assigning the current value does nothing: setting 7 when the id is already 7
    			// stores nothing and raises nothing.
    			if (_FurnitureId != value)
    			{
    				_FurnitureId = value;
    				this.RaisePropertyChanged("FurnitureId", PropertyChanged);
    			}
    		}
    	}
    
    	private int _FurnitureColorId;
    
    	[Indexed]
    	[Column("furniture_color_id")]
    	public int FurnitureColorId
    	{
    		get { return _FurnitureColorId; }
    		set
    		{
    			if (_FurnitureColorId != value)
    			{
    				_FurnitureColorId = value;
    				this.RaisePropertyChanged("FurnitureColorId", PropertyChanged);
    			}
    		}
    	}
    
    	private float _PositionX;
    
    	[Column("position_x")]
    	public float PositionX
    	{
    		get { return _PositionX; }
    		set
    		{
    			// Float comparison is exact, so any difference counts as a change; NaN compares
    			// unequal to itself, so assigning NaN raises the event every time.
    			if (_PositionX != value)
    			{
    				_PositionX = value;
    				this.RaisePropertyChanged("PositionX", PropertyChanged);
    			}
    		}
    	}
    
    	private float _PositionZ;
    
    	[Column("position_z")]
    	public float PositionZ
    	{
    		get { return _PositionZ; }
    		set
    		{
    			if (_PositionZ != value)
    			{
    				_PositionZ = value;
    				this.RaisePropertyChanged("PositionZ", PropertyChanged);
    			}
    		}
    	}
    
    	private int _RotationY;
    
    	/// <summary>
    	/// Rotation is stored as an int, so fractional angles cannot be kept.
    	/// </summary>
    	[Column("rotation_y")]
    	public int RotationY
    	{
    		get { return _RotationY; }
    		set
    		{
    			if (_RotationY != value)
    			{
    				_RotationY = value;
    				this.RaisePropertyChanged("RotationY", PropertyChanged);
    			}
    		}
    	}
    
    	private int _BoutiqueId;
    
    	[Indexed]
    	[Column("boutique_id")]
    	public int BoutiqueId
    	{
    		get { return _BoutiqueId; }
    		set
    		{
    			if (_BoutiqueId != value)
    			{
    				_BoutiqueId = value;
    				this.RaisePropertyChanged("BoutiqueId", PropertyChanged);
    			}
    		}
    	}
    
    	/// <summary>
    	/// Writes the backing fields directly, which skips the setters' equality checks and
    	/// notifications; names not listed are ignored.
    	/// </summary>
    	public virtual void SetInt(string columnName, int value)
    	{
    		switch (columnName)
    		{
    			case "BoutiqueDefaultFurnitureId": _BoutiqueDefaultFurnitureId = value; break;
    			case "FurnitureId": _FurnitureId = value; break;
    			case "FurnitureColorId": _FurnitureColorId = value; break;
    			case "RotationY": _RotationY = value; break;
    			case "BoutiqueId": _BoutiqueId = value; break;
    		}
    	}
    
    	/// <summary>
    	/// The positions are the only float columns; every typed setter after this one ignores its
    	/// input.
    	/// </summary>
    	public virtual void SetFloat(string columnName, float value)
    	{
    		switch (columnName)
    		{
    			case "PositionX": _PositionX = value; break;
    			case "PositionZ": _PositionZ = value; break;
    		}
    	}
    
    	public virtual void SetDouble(string columnName, double value) { }
    
    	public virtual void SetBool(string columnName, bool value) { }
    
    	public virtual void SetString(string columnName, string value) { }
    
    	public virtual void SetDateTime(string columnName, DateTime value) { }
    
    	public virtual void SetByte(string columnName, byte value) { }
    
    	public virtual void SetSByte(string columnName, sbyte value) { }
    
    	public virtual void SetInt16(string columnName, short value) { }
    
    	public virtual void SetUInt16(string columnName, ushort value) { }
    
    	public virtual void SetUInt32(string columnName, uint value) { }
    
    	public virtual void SetLong(string columnName, long value) { }
    
    	public virtual void SetDecimal(string columnName, decimal value) { }
    
    	public virtual void SetByteArray(string columnName, byte[] value) { }
    }
}
