/*
 * Holds one condition row of a contest requirement in contest_requirement_content, linked back by
 * the indexed ContestRequirementId; each row pairs a Label with two integer values. The typed
 * setters fill properties by C# property name, and every other name, or null, is ignored.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("contest_requirement_content")]
    public class ContestRequirementContent : IDataAccessObject
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        [Column("contest_requirement_content_id")]
        public int ContestRequirementContentId { get; set; }
        /// <summary>
        /// Many content rows can share one ContestRequirementId; the index supports fetching all
        /// conditions of a requirement.
        /// </summary>
        [Indexed]
        [Column("contest_requirement_id")]
        public int ContestRequirementId { get; set; }
        [Column("label")]
        public string Label { get; set; } // ContestRequirement.LabelType
        /// <summary>
        /// Both integers are kept as read; this class applies no check between them or against
        /// Label.
        /// </summary>
        [Column("int_value")]
        public int IntValue { get; set; }
        [Column("int_value_or")]
        public int IntValueOr { get; set; }

        /// <summary>
        /// Covers all four int properties by property name, so passing the SQL name "int_value"
        /// would be ignored.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null)
            {
                switch (columnName)
                {
                    case "ContestRequirementContentId":
                        ContestRequirementContentId = value;
                        return;
                    case "ContestRequirementId":
                        ContestRequirementId = value;
                        return;
                    case "IntValue":
                        IntValue = value;
                        return;
                    case "IntValueOr":
                        IntValueOr = value;
                        return;
                    default:
                        return;
                }
            }
        }

        public virtual void SetFloat(string columnName, float value)
        {
        }

        public virtual void SetDouble(string columnName, double value)
        {
        }

        /// <summary>
        /// No bool column exists, so this and the other empty setters do nothing.
        /// </summary>
        public virtual void SetBool(string columnName, bool value)
        {
        }

        /// <summary>
        /// Label is the only string property; the value is stored without checking it against the
        /// LabelType constants.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null && columnName == "Label")
                Label = value;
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
