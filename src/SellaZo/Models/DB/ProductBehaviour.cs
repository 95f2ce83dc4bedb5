/*
 * Holds one row of the product_behaviour table describing how a product is picked up, held and
 * placed: animation and prop names, two sold-furniture slots and one try slot (each an int id
 * paired with a type string), two spawn flags, and per-axis spawn offset, rotation offset and
 * scale values. A row is filled either by SQLite-net through the Column attributes or by a loader
 * calling the IDataSetter methods, which switch on property names rather than column names. The
 * four Vector3 properties at the end build vectors from the per-axis floats on each read, so the
 * floats are the only stored state.
 */
using EvdaFen.Data;
using SellaZo.Models;
using SQLite;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SellaZo.Models.DB
{
    [Table("product_behaviour")]
    public class ProductBehaviour : IDataAccessObject, IDataSetter
    {
        #region IDataSetter

        /// <summary>
        /// Keys are C# property names such as "SoldFurnitureTypeId1", not column names such as
        /// "sold_furniture_type_id_1", so a loader passing column names would set nothing. There is
        /// no default case: an unknown key is ignored silently, unlike Props, whose setters throw.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "ProductBehaviourId":
                    this.ProductBehaviourId = value;
                    break;
                case "SoldFurnitureTypeId1":
                    this.SoldFurnitureTypeId1 = value;
                    break;
                case "SoldFurnitureTypeId2":
                    this.SoldFurnitureTypeId2 = value;
                    break;
                case "TryFurnitureTypeId":
                    this.TryFurnitureTypeId = value;
                    break;
                
            }
        }
        /// <summary>
        /// Fills the twelve per-axis floats. Each group of three is read back only as a whole
        /// through SpawnOffset, SpawnRotationOffset, SpawnScale or OnFurnitureScale, so a key that
        /// never arrives leaves that component at 0 in the vector.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
            switch (columnName)
            {
                case "SpawnOffsetX":
                    this.SpawnOffsetX = value;
                    break;
                case "SpawnOffsetY":
                    this.SpawnOffsetY = value;
                    break;
                case "SpawnOffsetZ":
                    this.SpawnOffsetZ = value;
                    break;
                case "SpawnRotationOffsetX":
                    this.SpawnRotationOffsetX = value;
                    break;
                case "SpawnRotationOffsetY":
                    this.SpawnRotationOffsetY = value;
                    break;
                case "SpawnRotationOffsetZ":
                    this.SpawnRotationOffsetZ = value;
                    break;
                case "SpawnScaleX":
                    this.SpawnScaleX = value;
                    break;
                case "SpawnScaleY":
                    this.SpawnScaleY = value;
                    break;
                case "SpawnScaleZ":
                    this.SpawnScaleZ = value;
                    break;
                case "OnFurnitureScaleX":
                    this.OnFurnitureScaleX = value;
                    break;
                case "OnFurnitureScaleY":
                    this.OnFurnitureScaleY = value;
                    break;
                case "OnFurnitureScaleZ":
                    this.OnFurnitureScaleZ = value;
                    break;
                
            }
        }
        /// <summary>
        /// No double-typed property exists here, so every double value is discarded whatever its
        /// name; a spawn column delivered as double instead of float would never reach its field.
        /// </summary>
        public virtual void SetDouble(string columnName, double value)
        {
        }
        /// <summary>
        /// Sets the two spawn flags; a flag whose key never arrives stays at its default of false.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                case "IsSpawnProduct":
                    this.IsSpawnProduct = value;
                    break;
                case "IsSpawnProps":
                    this.IsSpawnProps = value;
                    break;
                
            }
        }
        /// <summary>
        /// Sets the ten string fields, including the name half of each id-name furniture pair;
        /// setting a name here leaves the matching id untouched, since that arrives separately
        /// through SetInt.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "BehaviourName":
                    this.BehaviourName = value;
                    break;
                case "SoldFurnitureType1":
                    this.SoldFurnitureType1 = value;
                    break;
                case "SoldFurnitureType2":
                    this.SoldFurnitureType2 = value;
                    break;
                case "PickUpAnimation":
                    this.PickUpAnimation = value;
                    break;
                case "PickUpEquipProps":
                    this.PickUpEquipProps = value;
                    break;
                case "HoldAnimation":
                    this.HoldAnimation = value;
                    break;
                case "SpawnPropsType":
                    this.SpawnPropsType = value;
                    break;
                case "SpawnLocator":
                    this.SpawnLocator = value;
                    break;
                case "TryFurnitureType":
                    this.TryFurnitureType = value;
                    break;
                case "TryBehaviour":
                    this.TryBehaviour = value;
                    break;
                
            }
        }
        /// <summary>
        /// This and the remaining setters have empty bodies: values of these types are accepted and
        /// dropped, whatever the column name.
        /// </summary>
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

        #endregion


        /// <summary>
        /// SQLite-net uses this key for lookups, updates and deletes by id, so ids must be unique
        /// within the table.
        /// </summary>
        [PrimaryKey]
        [Column("product_behaviour_id")]
        public int ProductBehaviourId 
		{ 
			get; 
			set; 
		}
        
        [Column("behaviour_name")]
        public string BehaviourName
        {
            get;
            set;
        }
        
        
        /// <summary>
        /// The id and the type string of each sold-furniture slot are separate indexed columns;
        /// nothing in this class keeps them in agreement, so a query by either one depends on the
        /// data filling both consistently.
        /// </summary>
        [Column("sold_furniture_type_id_1")]
        [Indexed]
        public int SoldFurnitureTypeId1 
		{ 
			get; 
			set; 
		}

        [Column("sold_furniture_type_1")]
        [Indexed]
        public string SoldFurnitureType1
        {
            get;
            set;
        }

        
        /// <summary>
        /// Second slot, stored and indexed the same way as the first.
        /// </summary>
        [Column("sold_furniture_type_id_2")]
        [Indexed]
        public int SoldFurnitureTypeId2 
		{ 
			get; 
			set; 
		}

        [Column("sold_furniture_type_2")]
        [Indexed]
        public string SoldFurnitureType2
        {
            get;
            set;
        }
        
        /// <summary>
        /// Animation and prop names are plain strings that this class never checks, so a null or
        /// empty value passes straight to whatever reads it.
        /// </summary>
        [Column("pick_up_animation")]
        public string PickUpAnimation
        {
            get;
            set;
        }
        [Column("pick_up_equip_props")]
        public string PickUpEquipProps
        {
            get;
            set;
        }
        [Column("hold_animation")]
        public string HoldAnimation
        {
            get;
            set;
        }

        [Column("is_spawn_product")]
        public bool IsSpawnProduct
        {
            get;
            set;
        }

        [Column("is_spawn_props")]
        public bool IsSpawnProps
        {
            get;
            set;
        }

        [Column("spawn_props_type")]
        public string SpawnPropsType
        {
            get;
            set;
        }

        [Column("spawn_locator")]
        public string SpawnLocator
        {
            get;
            set;
        }

        /// <summary>
        /// Per-axis spawn position offset; SpawnOffset combines the three into one vector.
        /// </summary>
        [Column("spawn_offset_x")]
        public float SpawnOffsetX
        {
            get;
            set;
        }

        [Column("spawn_offset_y")]
        public float SpawnOffsetY
        {
            get;
            set;
        }

        [Column("spawn_offset_z")]
        public float SpawnOffsetZ
        {
            get;
            set;
        }
        [Column("spawn_rotation_offset_x")]
        public float SpawnRotationOffsetX
        {
            get;
            set;
        }
        [Column("spawn_rotation_offset_y")]
        public float SpawnRotationOffsetY
        {
            get;
            set;
        }
        [Column("spawn_rotation_offset_z")]
        public float SpawnRotationOffsetZ
        {
            get;
            set;
        }

        [Column("spawn_scale_x")]
        public float SpawnScaleX
        {
            get;
            set;
        }

        [Column("spawn_scale_y")]
        public float SpawnScaleY
        {
            get;
            set;
        }

        [Column("spawn_scale_z")]
        public float SpawnScaleZ
        {
            get;
            set;
        }

        /// <summary>
        /// A scale kept apart from SpawnScale. When its columns are absent every axis stays 0,
        /// which yields a zero-size vector rather than unit scale.
        /// </summary>
        [Column("on_furniture_scale_x")]
        public float OnFurnitureScaleX
        {
            get;
            set;
        }

        [Column("on_furniture_scale_y")]
        public float OnFurnitureScaleY
        {
            get;
            set;
        }

        [Column("on_furniture_scale_z")]
        public float OnFurnitureScaleZ
        {
            get;
            set;
        }

        /// <summary>
        /// The try slot mirrors the sold slots: an indexed id and an indexed type string, each set
        /// independently.
        /// </summary>
        [Column("try_furniture_type_id")]
        [Indexed]
        public int TryFurnitureTypeId
        {
            get;
            set;
        }

        [Column("try_furniture_type")]
        [Indexed]
        public string TryFurnitureType
        {
            get;
            set;
        }

        [Column("try_behaviour")]
        public string TryBehaviour
        {
            get;
            set;
        }


        /// <summary>
        /// Built fresh from the three floats on every read. Vector3 is a struct, so changing the
        /// returned vector does not change the record; the property carries no Column attribute and
        /// has no setter.
        /// </summary>
        public Vector3 SpawnOffset
        {
            get
            {
                return new Vector3(SpawnOffsetX, SpawnOffsetY, SpawnOffsetZ);
            }
        }

        /// <summary>
        /// Same construction for the rotation offset; the three values pass through exactly as
        /// stored, with no unit conversion.
        /// </summary>
        public Vector3 SpawnRotationOffset
        {
            get
            {
                return new Vector3(SpawnRotationOffsetX, SpawnRotationOffsetY, SpawnRotationOffsetZ);
            }
        }

        /// <summary>
        /// Example: SpawnScaleX 1, SpawnScaleY 1, SpawnScaleZ 0.5 gives (1, 1, 0.5).
        /// </summary>
        public Vector3 SpawnScale
        {
            get
            {
                return new Vector3(SpawnScaleX, SpawnScaleY, SpawnScaleZ);
            }
        }

        /// <summary>
        /// Independent of SpawnScale; nothing here derives one from the other, so the two may
        /// differ on every axis.
        /// </summary>
        public Vector3 OnFurnitureScale
        {
            get
            {
                return new Vector3(OnFurnitureScaleX, OnFurnitureScaleY, OnFurnitureScaleZ);
            }
        }
    }
}
