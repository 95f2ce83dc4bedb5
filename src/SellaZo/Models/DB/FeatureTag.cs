/*
 * Maps a feature tag id to a display name from feature_tag and derives its icon path from the id.
 * The two setters fill FeatureTagId and DisplayName by C# property name. Other names, null, and
 * every other value type are ignored.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("feature_tag")]
    public class FeatureTag : IDataAccessObject
    {
        /// <summary>
        /// Not auto-incremented, so each row brings its own id.
        /// </summary>
        [PrimaryKey]
        [Column("feature_tag_id")]
        public int FeatureTagId { get; set; }

        [Column("display_name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Computed on each read, not stored. FeatureTagId 3 gives "FeatureTag/icon/3.png", and
        /// FeatureTagThumbnail prefixes it to "Images/2x/FeatureTag/icon/3.png", the same folder
        /// scheme Expression uses for its icons.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return string.Format("FeatureTag/icon/{0}.png", FeatureTagId);
            }
        }

        public string FeatureTagThumbnail
        {
            get
            {
                return "Images/2x/" + Thumbnail;
            }
        }

        #region IDataSetter implementation
        /// <summary>
        /// Matches the property name exactly, so the SQL name "feature_tag_id" leaves the id
        /// unchanged.
        /// </summary>
        public virtual void SetInt(string columnName, int value)
        {
            if (columnName != null && columnName == "FeatureTagId")
            {
                this.FeatureTagId = value;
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
        /// DisplayName is stored as given, with no trimming or check.
        /// </summary>
        public virtual void SetString(string columnName, string value)
        {
            if (columnName != null && columnName == "DisplayName")
            {
                this.DisplayName = value;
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
