/*
 * Describes one requirement row of a contest, stored in the contest_requirement table and linked
 * to a contest by the indexed ContestId; its detail rows are ContestRequirementContent records
 * held in Conditions. The typed Set methods fill the persisted properties one value at a time.
 * They match columnName against the C# property name rather than the SQL column name, and they
 * quietly ignore any unknown or null name. Properties marked Ignore are neither stored nor filled
 * by these setters; they hold evaluation results and the loaded conditions, which other code must
 * assign.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Data;
using UnityEngine;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("contest_requirement")]
    public class ContestRequirement : IDataAccessObject
    {
        /// <summary>
        /// String constants for RequirementType; since RequirementType is a plain string, values
        /// only match on exact, case-sensitive text.
        /// </summary>
        public class ContestRequirementType
        {
            public const string None = "None";
            public const string FashionDressStaff = "FashionDressStaff";

            
            public const string BoutiqueStockItem = "BoutiqueStockItem";
            public const string BoutiqueDressStaff = "BoutiqueDressStaff";
            public const string BoutiqueFurniture = "BoutiqueFurniture";
            public const string BoutiqueMannequin = "BoutiqueMannequin";
        }

        /// <summary>
        /// String constants for the Label of a ContestRequirementContent row.
        /// </summary>
        public class LabelType
        {
            public const string Brand = "Brand";
            public const string Deal = "Deal";
            public const string Collection = "Collection";
            public const string AwardItem = "AwardItem";
            public const string Type = "Type";
            public const string SpecificItem = "SpecificItem";
            public const string SpecificPose = "SpecificPose";
            public const string SpecificExpression = "SpecificExpression";
            public const string Color = "Color";
            /// <summary>
            /// Unlike the other labels this value is lowercase, so a stored label must read exactly
            /// "feature" to equal it.
            /// </summary>
            public const string Feature = "feature";

            public const string Furniture = "Furniture";
            public const string FloorTile = "FloorTile";
            public const string Wallpaper = "Wallpaper";
        }


        /// <summary>
        /// SQLite assigns this id when the row is inserted.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        [Column("contest_requirement_id")]
        public int ContestRequirementId { get; set; }
        [Indexed]
        [Column("contest_id")]
        public int ContestId { get; set; }
        [Column("requirement_type")]
		public string RequirementType { get; set; }
        [Column("quantity")]
        public int Quantity { get; set; }
        [Column("need_unique")]
        public bool NeedUnique { get; set; }
        [Column("allow_reuse")]
        public bool AllowReuse { get; set; }
        [Column("dressup_quantity")]
        public int DressupQuantity { get; set; }
        [Column("boutique_id")]
        public int BoutiqueId { get; set; }
        [Column("boutique_id_or")]
        public int BoutiqueIdOr { get; set; }
        [Column("message")]
        public string Message { get; set; }
        [Column("mannequin_id")]
        public int MannequinId { get; set; }
        [Column("meta_category_id")]
        public int MetaCategoryId { get; set; }
        [Column("meta_category_id_or")]
        public int MetaCategoryIdOr { get; set; }


        /// <summary>
        /// This and the next two properties are runtime-only: Ignore keeps them out of the table,
        /// and no setter fills them, so each loaded instance starts at 0, 0 and false.
        /// </summary>
        [Ignore]
        public int FullfillCount { get; set; }

        [Ignore]
        public int DressupFullfillCount { get; set; }

        [Ignore]
        public bool IsMetRequirement { get; set; }

        /// <summary>
        /// Not loaded with the row: it stays null until other code assigns the content rows whose
        /// ContestRequirementId matches this id.
        /// </summary>
        [Ignore]
        public List<ContestRequirementContent> Conditions { get; set; }

        /// <summary>
        /// Switches on the property name, so "contest_id" changes nothing while "ContestId" sets
        /// ContestId; a null name or a name outside the listed int properties returns without
        /// effect.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null)
            {
                switch (columnName)
                {
                    case "ContestRequirementId":
                        ContestRequirementId = value;
                        return;
                    case "ContestId":
                        ContestId = value;
                        return;
                    case "Quantity":
                        Quantity = value;
                        return;
                    case "DressupQuantity":
                        DressupQuantity = value;
                        return;
                    case "BoutiqueId":
                        BoutiqueId = value;
                        return;
                    case "BoutiqueIdOr":
                        BoutiqueIdOr = value;
                        return;
                    case "MannequinId":
                        MannequinId = value;
                        return;
                    case "MetaCategoryId":
                        MetaCategoryId = value;
                        return;
                    case "MetaCategoryIdOr":
                        MetaCategoryIdOr = value;
                        return;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// No float column exists, so this and the other empty setters accept any call as a no-op.
        /// </summary>
        public virtual void SetFloat(string columnName, float value)
        {
        }

        public virtual void SetDouble(string columnName, double value)
        {
        }

        /// <summary>
        /// Only NeedUnique and AllowReuse are handled; any other name, including null, falls
        /// through without a change.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
            if (columnName != null)
            {
                if (columnName == "NeedUnique")
                {
                    NeedUnique = value;
                    return;
                }
                if (columnName != "AllowReuse")
                {
                    return;
                }
                AllowReuse = value;
            }
        }
        
        /// <summary>
        /// Fills RequirementType or Message; the type string is stored as given and is not checked
        /// against ContestRequirementType.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null)
            {
                if (columnName == "RequirementType")
                {
                    RequirementType = value;
                    return;
                }
                if (columnName != "Message")
                {
                    return;
                }
                Message = value;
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

    }
}
