/*
 * Describes one step of a slideshow: which slideshow it belongs to, its order and sub-order, and a
 * type string. It also records who speaks and from which side, the text, face and body animation
 * asset ids, a background id, and the sub-order to go to next. Rows are filled by property name
 * through SetInt and SetString, and are indexed by slideshow id, target and position. Derived
 * properties turn the strings into flags and an enum, and the asset ids into animation file paths;
 * SlideBGId matches the key of a SlideBG row.
 */
using System;
using EvdaFen.Data;
using SQLite;

namespace SellaZo.Models.DB
{
    [Table("slide")]
    public class Slide : IDataAccessObject
    {
        public Slide ()
        {
        }

		public void SetInt(string columnName, int value)
		{
            // Nine int fields are matched here, NextSubOrder among them. The string fields arrive
            // through SetString, and all other setters drop their values.
            switch (columnName) {
				case "SlideId":
				SlideId = value;
				break;

				case "SlideshowId":
				SlideshowId = value;
				break;

				case "Order":
				Order = value;
				break;

				case "SubOrder":
				SubOrder = value;
				break;
				
				case "TargetCharacterId":
				TargetCharacterId = value;
				break;

				case "FaceAnimationAssetId":
				FaceAnimationAssetId = value;
				break;

				case "BodyAnimationAssetId":
				BodyAnimationAssetId = value;
				break;

				case "SlideBGId":
				SlideBGId = value;
				break;
				
				case "NextSubOrder":
				NextSubOrder = value;
				break;
			}
		}

		public void SetString(string columnName, string value)
		{
			switch (columnName) {
				case "SlideTypeString":
				SlideTypeString = value;
				break;
				
				case "Target":
				Target = value;
				break;
				
				case "Content":
				Content = value;
				break;
				
				case "Position":
				Position = value;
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
		
		public void SetInt16(string columnName, Int16 value)
		{
		}

		public void SetSByte(string columnName, sbyte value)
		{
		}

		public void SetUInt16(string columnName, UInt16 value)
		{
		}

		public void SetUInt32(string columnName, UInt32 value)
		{
		}

		public void SetLong(string columnName, long value)
		{
		}

		public void SetByteArray(string columnName, byte[] value) 
		{
		}

		public void SetDouble(string columnName, double value)
		{
		}
		
		/// <summary>
		/// The Type getter below returns only the first four members, so it never yields NONE.
		/// </summary>
		public enum SlideType
		{
			PROMPT,
			CHOICE,
			RESULT,
			NORMAL,
			NONE,
		}


		/// <summary>
		/// These are compared exactly against Target and Position, so a value such as "User" or
		/// "LEFT" matches neither constant.
		/// </summary>
		public const string TargetUser       = "user";
		public const string TargetCharacter  = "character";

		public const string PositionLeft     = "left";
		public const string PositionRight    = "right";


        [PrimaryKey]
        [Column ("slide_id")]
		public int SlideId { get; set; }

		[Indexed]
        [Column ("slideshow_id")]
		public int SlideshowId { get; set; }

		[Column ("order")]
		public int Order { get; set; }

        [Column ("sub_order")]
		public int SubOrder { get; set; }

		[Column("slide_type_string")]
		public string SlideTypeString { get; set; }

		[Indexed]
        [Column ("target")]
		public string Target { get; set; }        

        [Column ("target_character_id")]
		public int TargetCharacterId { get; set; }

        [Column ("content")]
		public string Content { get; set; }

		[Indexed]
        [Column ("position")]
		public string Position { get; set; }

        [Column ("face_animation_asset_id")]
		public int FaceAnimationAssetId { get; set; }

		[Column ("body_animation_asset_id")]
		public int BodyAnimationAssetId { get; set; }		

        [Column ("slide_bg_id")]
		public int SlideBGId { get; set; }

        [Column ("next_sub_order")]
		public int NextSubOrder { get; set; }       
		
		/// <summary>
		/// False for any Target other than exactly "user", including "character" and null.
		/// </summary>
		public bool IsUser {
			get {
				return this.Target == TargetUser;
			}
		}

		/// <summary>
		/// False covers "right" and every other Position string, null included.
		/// </summary>
		public bool IsInLeft {
			get {
				return this.Position == PositionLeft;
			}
		}

		/// <summary>
		/// Both animation paths share one folder and naming scheme; only the asset id differs.
		/// FaceAnimationAssetId 7 gives 3DPackages/Animation/animation.7.efa, and an id that was
		/// never set gives animation.0.efa.
		/// </summary>
		public string FaceAnimationEfaPath {
			get {
				return string.Format ("3DPackages/Animation/animation.{0}.efa", this.FaceAnimationAssetId);
			}		
		}

		public string BodyAnimationEfaPath {
			get {
				return string.Format ("3DPackages/Animation/animation.{0}.efa", this.BodyAnimationAssetId);
			}
		}

		/// <summary>
		/// Lower-cases SlideTypeString first, so "Choice" and "CHOICE" both give CHOICE. Any
		/// unmatched string, including an empty one, gives NORMAL. SlideTypeString must be set
		/// before this is read, because ToLower is called on it directly.
		/// </summary>
		public SlideType Type
		{	
			get {
				string lower = SlideTypeString.ToLower();
				if (lower == "prompt") {
					return SlideType.PROMPT;
				} else if (lower == "choice") {
					return SlideType.CHOICE;
				} else if (lower == "result") {
					return SlideType.RESULT;
				} else if (lower == "normal") {
					return SlideType.NORMAL;
				} else  {
					return SlideType.NORMAL;
				}
			}
		}
    }
}
