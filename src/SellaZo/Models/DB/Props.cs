/*
 * Holds one row of the props table: category, brand, collection and deal ids, a display graphic,
 * up to four typed asset slots (type, bundle name, resource path), a string of hex colours, and
 * colour and feature tag ids. Rows are filled by SQLite-net through the Column attributes or
 * through the IDataSetter methods; the int, float, double, bool and string setters throw on any
 * key they do not list, while the other setters ignore everything. The IAssetTag members map the
 * record onto generic type and id values, GetPropsOfType looks up one asset slot by type name,
 * GetPropsColors parses PropsColors into Unity colours, and Thumbnail derives an icon path from
 * the id.
 */
using EvdaFen.Data;
using SellaZo.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SellaZo.Models.DB
{
    [Table("props")]
    public class Props : IDataAccessObject, IDataSetter, IAssetTag
    {
        #region IDataSetter

        /// <summary>
        /// Keys are property names, not column names. The default case throws
        /// InvalidOperationException, so a loader must send only the sixteen names listed; one
        /// unexpected int column ends the call with an exception.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            switch (columnName)
            {
                case "PropsId":
                    this.PropsId = value;
                    break;
                case "MetaCategoryId":
                    this.MetaCategoryId = value;
                    break;
                case "CategoryId":
                    this.CategoryId = value;
                    break;
                case "ParentCategoryId":
                    this.ParentCategoryId = value;
                    break;
                case "BrandId":
                    this.BrandId = value;
                    break;
                case "CollectionId":
                    this.CollectionId = value;
                    break;
                case "DealId":
                    this.DealId = value;
                    break;
                case "ColorTagId1":
                    this.ColorTagId1 = value;
                    break;
                case "ColorTagId2":
                    this.ColorTagId2 = value;
                    break;
                case "ColorTagId3":
                    this.ColorTagId3 = value;
                    break;
                case "FeatureTagId1":
                    this.FeatureTagId1 = value;
                    break;
                case "FeatureTagId2":
                    this.FeatureTagId2 = value;
                    break;
                case "FeatureTagId3":
                    this.FeatureTagId3 = value;
                    break;
                case "FeatureTagId4":
                    this.FeatureTagId4 = value;
                    break;
                case "FeatureTagId5":
                    this.FeatureTagId5 = value;
                    break;
                case "FeatureTagId6":
                    this.FeatureTagId6 = value;
                    break;
                default:
                    throw new InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }
        /// <summary>
        /// There are no float properties, so every call throws regardless of the name; a loader
        /// must never route a float column to this type.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
            switch (columnName)
            {
                default:
                    throw new InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }
        /// <summary>
        /// Throws for every name, as SetFloat does; SetBool below behaves the same.
        /// </summary>
        public virtual void SetDouble(string columnName, double value)
        {
            switch (columnName)
            {
                default:
                    throw new InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }
        public virtual void SetBool(string columnName, bool value)
        {
            switch (columnName)
            {
                default:
                    throw new InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }
        /// <summary>
        /// Sets the name, the display graphic pair, the four type, bundle and path slots, and
        /// PropsColors; any other key throws, as in SetInt.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            switch (columnName)
            {
                case "PropsName":
                    this.PropsName = value;
                    break;
                case "DisplayGraphicsBundleName":
                    this.DisplayGraphicsBundleName = value;
                    break;
                case "DisplayGraphicsResourcePath":
                    this.DisplayGraphicsResourcePath = value;
                    break;
                case "PropsType1":
                    this.PropsType1 = value;
                    break;
                case "PropsBundleName1":
                    this.PropsBundleName1 = value;
                    break;
                case "PropsResourcePath1":
                    this.PropsResourcePath1 = value;
                    break;
                case "PropsType2":
                    this.PropsType2 = value;
                    break;
                case "PropsBundleName2":
                    this.PropsBundleName2 = value;
                    break;
                case "PropsResourcePath2":
                    this.PropsResourcePath2 = value;
                    break;
                case "PropsType3":
                    this.PropsType3 = value;
                    break;
                case "PropsBundleName3":
                    this.PropsBundleName3 = value;
                    break;
                case "PropsResourcePath3":
                    this.PropsResourcePath3 = value;
                    break;
                case "PropsType4":
                    this.PropsType4 = value;
                    break;
                case "PropsBundleName4":
                    this.PropsBundleName4 = value;
                    break;
                case "PropsResourcePath4":
                    this.PropsResourcePath4 = value;
                    break;
                case "PropsColors":
                    this.PropsColors = value;
                    break;
                default:
                    throw new InvalidOperationException("columnName " + columnName + " not defined in setter");
            }
        }
        /// <summary>
        /// From here on the setters have empty bodies and drop every value silently, so DateTime or
        /// long data reaches no field and raises no error, in contrast to the throwing setters
        /// above.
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
        /// Unique row key; also returned as SpecificId and used to build the Thumbnail path.
        /// </summary>
        [PrimaryKey]
        [Column("props_id")]
        public int PropsId
        {
            get;
            set;
        }

        /// <summary>
        /// The six category and grouping ids are indexed for lookups; CategoryId and
        /// ParentCategoryId also feed TypeId and ParentTypeId.
        /// </summary>
        [Column("meta_category_id")]
        [Indexed]
        public int MetaCategoryId
        {
            get;
            set;
        }

        [Column("category_id")]
        [Indexed]
        public int CategoryId
        {
            get;
            set;
        }

        [Column("parent_category_id")]
        [Indexed]
        public int ParentCategoryId
        {
            get;
            set;
        }

        [Column("brand_id")]
        [Indexed]
        public int BrandId
        {
            get;
            set;
        }

        [Column("collection_id")]
        [Indexed]
        public int CollectionId
        {
            get;
            set;
        }

        [Column("deal_id")]
        [Indexed]
        public int DealId
        {
            get;
            set;
        }

        [Column("props_name")]
        public string PropsName
        {
            get;
            set;
        }

        /// <summary>
        /// Bundle name and resource path of the display graphic; kept apart from the four typed
        /// slots and never searched by GetPropsOfType.
        /// </summary>
        [Column("display_graphics_bundle_name")]
        public string DisplayGraphicsBundleName
        {
            get;
            set;
        }

        [Column("display_graphics_resource_path")]
        public string DisplayGraphicsResourcePath
        {
            get;
            set;
        }

        /// <summary>
        /// First of four slots, each a type name together with the bundle and resource path to use
        /// for it. GetPropsOfType checks slots 1 to 4 in order, so if two slots share a type name
        /// the lower-numbered slot always wins.
        /// </summary>
        [Column("props_type_1")]
        public string PropsType1
        {
            get;
            set;
        }

        [Column("props_bundle_name_1")]
        public string PropsBundleName1
        {
            get;
            set;
        }

        [Column("props_resource_path_1")]
        public string PropsResourcePath1
        {
            get;
            set;
        }

        [Column("props_type_2")]
        public string PropsType2
        {
            get;
            set;
        }

        [Column("props_bundle_name_2")]
        public string PropsBundleName2
        {
            get;
            set;
        }

        [Column("props_resource_path_2")]
        public string PropsResourcePath2
        {
            get;
            set;
        }

        [Column("props_type_3")]
        public string PropsType3
        {
            get;
            set;
        }

        [Column("props_bundle_name_3")]
        public string PropsBundleName3
        {
            get;
            set;
        }

        [Column("props_resource_path_3")]
        public string PropsResourcePath3
        {
            get;
            set;
        }

        [Column("props_type_4")]
        public string PropsType4
        {
            get;
            set;
        }

        [Column("props_bundle_name_4")]
        public string PropsBundleName4
        {
            get;
            set;
        }

        [Column("props_resource_path_4")]
        public string PropsResourcePath4
        {
            get;
            set;
        }

        /// <summary>
        /// A run of '#' characters each followed by six hex digits, for example "#FF0000#00FF00".
        /// GetPropsColors parses it again on every call; nothing caches the result.
        /// </summary>
        [Column("props_colors")]
        public string PropsColors
        {
            get;
            set;
        }

        /// <summary>
        /// Colour tag ids carry no index attribute, unlike the category ids above; the six feature
        /// tag ids below are likewise unindexed.
        /// </summary>
        [Column("color_tag_id_1")]
        public int ColorTagId1
        {
            get;
            set;
        }
        [Column("color_tag_id_2")]
        public int ColorTagId2
        {
            get;
            set;
        }
        [Column("color_tag_id_3")]
        public int ColorTagId3
        {
            get;
            set;
        }

        [Column("feature_tag_id_1")]
        public int FeatureTagId1
        {
            get;
            set;
        }

        [Column("feature_tag_id_2")]
        public int FeatureTagId2
        {
            get;
            set;
        }

        [Column("feature_tag_id_3")]
        public int FeatureTagId3
        {
            get;
            set;
        }

        [Column("feature_tag_id_4")]
        public int FeatureTagId4
        {
            get;
            set;
        }

        [Column("feature_tag_id_5")]
        public int FeatureTagId5
        {
            get;
            set;
        }

        [Column("feature_tag_id_6")]
        public int FeatureTagId6
        {
            get;
            set;
        }

        /// <summary>
        /// Always false, with no column behind it; IsUsedItem below is fixed the same way.
        /// </summary>
        public bool IsAwardItem
        {
            get
            {
                return false;
            }
        }

        public bool IsUsedItem
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always 0 for props rows.
        /// </summary>
        public int LastSubmitedContestId
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// ParentTypeId, SpecificId and TypeId map the generic members onto ParentCategoryId,
        /// PropsId and CategoryId.
        /// </summary>
        public int ParentTypeId
        {
            get
            {
                return this.ParentCategoryId;
            }
        }

        public int SpecificId
        {
            get
            {
                return this.PropsId;
            }
        }

        public int TypeId
        {
            get
            {
                return this.CategoryId;
            }
        }
        
        /// <summary>
        /// Returns one Color for each '#' in PropsColors, in string order. Null, or a string with
        /// no '#', gives an empty array. Each '#' must be followed by six hex digits: fewer
        /// characters make Substring throw ArgumentOutOfRangeException, and non-hex digits make
        /// UInt32.Parse throw FormatException.
        /// </summary>
        public Color[] GetPropsColors()
        {
            List<Color> propsColors = new List<Color>();
            
            if (PropsColors != null)
            {
                // The next search starts 7 characters on, past the '#' and its six digits.
                // Example: "#FF0000#00FF00" finds i = 0, then searches from 7 and finds i = 7,
                // then searches from 14, finds nothing and stops, giving two colours.
                for (int i = PropsColors.IndexOf('#'); i > -1; i = PropsColors.IndexOf('#', i + 7 ))
                {
                    // Each two-digit pair is read as hex and divided by 255 to land in the 0 to 1
                    // range. Example: "FF" is 255, giving 1.0; "80" is 128, giving about 0.502.
                    float red = ((float)UInt32.Parse(PropsColors.Substring(i + 1, 2), NumberStyles.HexNumber)) / 255.0f;
                    float green = ((float)UInt32.Parse(PropsColors.Substring(i + 3, 2), NumberStyles.HexNumber)) / 255.0f;
                    float blue = ((float)UInt32.Parse(PropsColors.Substring(i + 5, 2), NumberStyles.HexNumber)) / 255.0f;
                    // The three-argument Color constructor sets alpha to 1, so every parsed colour
                    // is opaque.
                    Color newColor = new Color(red, green, blue);
                    propsColors.Add(newColor);
                }
            }
            return propsColors.ToArray();

        }
    
        /// <summary>
        /// Built from PropsId alone; PropsId 42 gives "Images/2x/Props/icon/42.png". Nothing checks
        /// that the file exists.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return String.Format("Images/2x/Props/icon/{0}.png",(PropsId));
            }
        }

        /// <summary>
        /// Finds the slot whose type name matches propsType, ignoring case, and writes that slot's
        /// bundle name and resource path to the two ref arguments. Both come back null when no slot
        /// matches.
        /// </summary>
        public void GetPropsOfType(string propsType, ref string propsBundleName, ref string propsResourcePath)
        {		
            // Cleared first so that values the caller passed in never come back unchanged when
            // nothing matches.
            propsBundleName = null;
            propsResourcePath = null;
            // propsType must not be null, because Equals is called on it. A null slot type never
            // matches, since comparing a string with null returns false, so empty slots are
            // skipped.
            if (propsType.Equals(PropsType1, StringComparison.OrdinalIgnoreCase))
            {
                propsBundleName = PropsBundleName1;
                propsResourcePath = PropsResourcePath1;
            }
            else if (propsType.Equals(PropsType2, StringComparison.OrdinalIgnoreCase))
            {
                propsBundleName = PropsBundleName2;
                propsResourcePath = PropsResourcePath2;
            }
            else if (propsType.Equals(PropsType3, StringComparison.OrdinalIgnoreCase))
            {
                propsBundleName = PropsBundleName3;
                propsResourcePath = PropsResourcePath3;
            }
            else if (propsType.Equals(PropsType4, StringComparison.OrdinalIgnoreCase))
            {
                propsBundleName = PropsBundleName4;
                propsResourcePath = PropsResourcePath4;
            }		
        }
        
    }
}
