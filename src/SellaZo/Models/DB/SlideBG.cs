/*
 * Describes one slideshow background: key, level, display name and a gradient step, with derived
 * image paths and a gradient strength. Paths are built in two stages: ImagePathName gives the
 * folder and id, and three variants wrap it in Images/2x/ with different extensions. The int
 * fields are set by property name through SetInt, and the name through SetString.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{

    [Table("slide_bg")]
    public class SlideBG : IDataAccessObject
    {
        public SlideBG ()
        {
		}

		public void SetInt(string columnName, int value)
		{
            switch (columnName) {
                case "SlideBGId":
				SlideBGId = value;
				break;
                case "Level":
				Level = value;
				break;
                case "Gradient":
				Gradient = value;
				break;
            }
		}

		public void SetString(string columnName, string value)
		{
            switch (columnName) {
                case "DisplayName":
				DisplayName = value;
				break;
            }
		}

		public void SetBool(string columnName, bool value)
		{
		}
		
		
		public void SetByte(string columnName, byte value)
		{
			
		}
		
		public void SetDateTime(string columnName, DateTime value)
		{
		}
		
		public void SetDecimal(string columnName, decimal value)
		{
		}
		
		public void SetFloat(string columnName, float value)
		{
			
		}
		
		public void SetInt16(string columnName, Int16 value) {
		}

		public void SetSByte(string columnName, sbyte value) {
		}

		public void SetUInt16(string columnName, UInt16 value) {
		}

		public void SetUInt32(string columnName, UInt32 value) {
		}

		public void SetLong(string columnName, long value) {
		}

		public void SetByteArray(string columnName, byte[] value) 
		{
		}

		public void SetDouble(string columnName, double value)
		{
		}
		
        [PrimaryKey]
        [Column ("slide_bg_id")]
		public int SlideBGId { get; set; }

        [Column ("level")]
		public int Level { get; set; }

		[Indexed]
        [Column ("display_name")]
		public string DisplayName { get; set; }

        [Column ("gradient")]
		public int Gradient { get; set; }

		/// <summary>
		/// For SlideBGId 5 this gives SlideBG/5. The properties below then turn it into
		/// Images/2x/SlideBG/5.etc1.pvr, Images/2x/SlideBG/5.pvr and Images/2x/SlideBG/5.png.
		/// </summary>
		public string ImagePathName {
			get {
				return string.Format("SlideBG/{0}", this.SlideBGId);
			}
		}

		public string SlideBGPathGgl {
			get {
				return string.Format("Images/2x/{0}.etc1.pvr", this.ImagePathName);
			}
		}

		public string SlideBGPathIos {
			get {
				return string.Format("Images/2x/{0}.pvr", this.ImagePathName);
			}
		}
		
		public string SlideBGPathDefault {
			get {
				return string.Format("Images/2x/{0}.png", this.ImagePathName);
			}
		}

		/// <summary>
		/// Always returns the Ggl variant; this property never picks the Ios or Default path.
		/// </summary>
		public string SlideBGPath {
			get {
				return this.SlideBGPathGgl;
			}
		}
		
		/// <summary>
		/// Maps steps 0 to 4 to 0.3 per step, so Gradient 3 gives 0.9. Any other value, negative or
		/// above 4, gives 0.
		/// </summary>
		public float GradientValue {
			get {
				switch (this.Gradient) {
					
				case 0:
					return 0.0f;
					
				case 1:
					return 0.3f;
					
				case 2:
					return 0.6f;
					
				case 3:
					return 0.9f;
					
				case 4:
					return 1.2f;
					
				default:
					return 0.0f;
				}
			}
		}
    }
}
