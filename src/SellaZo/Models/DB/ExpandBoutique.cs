/*
 * Holds one row of expand_boutique: a boutique id and level, a prefab name, an unlock level, coin
 * and gem costs, a two-dimensional size, and tile and wall counts. The typed setters fill these by
 * C# property name, with SetInt covering every integer property and SetString the prefab. The
 * other setters do nothing, and unknown or null names are ignored. Size builds a Unity vector from
 * the two stored dimensions on each read without storing it.
 */
using System;
using EvdaFen.Data;
using UnityEngine;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("expand_boutique")]
    public class ExpandBoutique : IDataAccessObject
    {
        #region Properties

        /// <summary>
        /// Not auto-incremented: each row supplies its own id.
        /// </summary>
        [PrimaryKey]
        [Column("expand_boutique_id")]
        public int ExpandBoutiqueId { get; set; }

        [Column("boutique_id")]
        public int BoutiqueId { get; set; }

        /// <summary>
        /// BoutiqueLevel is stored as read; nothing in this class orders or validates the levels of
        /// one boutique.
        /// </summary>
        [Column("boutique_level")]
        public int BoutiqueLevel { get; set; }

        [Column("boutique_prefab")]
        public string BoutiquePrefab { get; set; }

        [Column("unlock_level")]
        public int UnlockLevel { get; set; }

        [Column("coin_cost")]
        public int CoinCost { get; set; }

        [Column("gem_cost")]
        public int GemCost { get; set; }

        [Column("size_x")]
        public int SizeX { get; set; }

        [Column("size_y")]
        public int SizeY { get; set; }

        /// <summary>
        /// Ignored by SQLite and recomputed from SizeX and SizeY on each get. SizeX becomes x and
        /// SizeY becomes z, with y fixed at 0, so SizeX 8 and SizeY 6 give (8, 0, 6), a flat
        /// footprint on Unity's horizontal plane.
        /// </summary>
        [Ignore]
        public Vector3 Size
        {
            get
            {
                return new Vector3((float)SizeX, 0, (float)SizeY);
            }
        }

        [Column("tiles_at_this_level")]
        public int TilesAtThisLevel { get; set; }

        [Column("walls_at_this_level")]
        public int WallsAtThisLevel { get; set; }

        #endregion

        #region IDataSetter implementation
        /// <summary>
        /// Matches the property name, not the column name: "SizeX" sets SizeX while "size_x" is
        /// ignored, as is null or any other name.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null)
            {
                switch (columnName)
                {
                    case "ExpandBoutiqueId":
                        ExpandBoutiqueId = value;
                        return;
                    case "BoutiqueId":
                        BoutiqueId = value;
                        return;
                    case "BoutiqueLevel":
                        BoutiqueLevel = value;
                        return;
                    case "CoinCost":
                        CoinCost = value;
                        return;
                    case "GemCost":
                        GemCost = value;
                        return;
                    case "SizeX":
                        SizeX = value;
                        return;
                    case "SizeY":
                        SizeY = value;
                        return;
                    case "UnlockLevel":
                        UnlockLevel = value;
                        return;
                    case "TilesAtThisLevel":
                        TilesAtThisLevel = value;
                        return;
                    case "WallsAtThisLevel":
                        WallsAtThisLevel = value;
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// The table has no float, double or bool column, so these setters stay empty.
        /// </summary>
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
        /// BoutiquePrefab is the only string property and is stored as given.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null && columnName == "BoutiquePrefab")
            {
                this.BoutiquePrefab = value;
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
        #endregion
    }
}
