/*
 * Maps a row of the SQLite "pose" table and serves it as both a dressup item and an unlockable
 * element. Rows are filled through sqlite-net's column attributes or the name-keyed Set methods.
 * Asset paths are derived from PoseId and BodyAnimationAssetId. IsObjectDownloaded checks those
 * assets against the bundle download records and the streaming assets folder. IsUsedPose asks the
 * game's user data and contest services whether the pose was used recently.
 */
using System;
using SQLite;
using EvdaFen.Data;
using SellaZo.Services;

namespace SellaZo.Models.DB
{
	[Table("pose")]
	public class Pose : IDataAccessObject, IDataSetter, IDressupObject, IUnlockableElement
	{
		/// <summary>
		/// Caches only a positive result of IsObjectDownloaded: once true it stays true for the
		/// life of this object, while false makes the check run again on the next read.
		/// </summary>
		private bool _IsOjectDownloaded;
		#region interface implementation
		/// <summary>
		/// Matches property names such as "PoseId", not column names, and ignores unknown names;
		/// FaceAnimationAssetId has no case here.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName as string)
			{
			case "PoseId":
				this.PoseId = value;
				return;
			case "QuestEventId":
				this.QuestEventId = value;
				return;
			case "BodyAnimationAssetId":
				this.BodyAnimationAssetId = value;
				return;
			case "DealId":
				this.DealId = value;
				return;
			case "UnlockLevel":
				this.UnlockLevel = value;
				return;
			case "CoinCost":
				this.CoinCost = value;
				return;
			case "GemCost":
				this.GemCost = value;
				return;
			case "UnlockQuestId":
				this.UnlockQuestId = value;
				return;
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
			switch (columnName as string)
			{
			case "IsHidden":
				this.IsHidden = value;
				return;
			}
		}

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName as string)
			{
			case "Name":
				this.Name = value;
				return;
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
		#endregion interface implementation

		[PrimaryKey]
		[Column("pose_id")]
		public int PoseId { get; set; }

		[Obsolete]
		[Column("face_animation_asset_id")]
		[Indexed]
		public int FaceAnimationAssetId { get; set; }

		[Column("body_animation_asset_id")]
		[Indexed]
		public int BodyAnimationAssetId { get; set; }

		[Column("deal_id")]
		public int DealId { get; set; }

		[Column("unlock_level")]
		public int UnlockLevel { get; set; }

		[Column("coin_cost")]
		public int CoinCost { get; set; }

		[Column("gem_cost")]
		public int GemCost { get; set; }

		/// <summary>
		/// Relative icon path from the id, e.g. PoseId 12 gives "Pose/icon/12.png"; GetThumbnail
		/// adds the image folder prefix.
		/// </summary>
		public string Thumbnail {
			get {
				return string.Format ("Pose/icon/{0}.png", PoseId);
			}
		}

		[Column("name")]
		/// <summary>
		/// Pose name
		/// </summary>
		public string Name { get; set; }

		[Column("is_hidden")]
		public bool IsHidden { get; set; }

		[Column("unlock_quest_id")]
		[Indexed]
		public int UnlockQuestId { get; set; }
		
		[Column("quest_event_id")]
		public int QuestEventId { get; set; }

		public int GetQuestEventId()
		{
			return this.QuestEventId;
		}

		public string GetThumbnail()
		{
			// Yields e.g. "Images/2x/Pose/icon/12.png"; this full path is also the bundle name
			// that IsObjectDownloaded looks up.
			return string.Format ("Images/2x/{0}", this.Thumbnail);
		}

		public string StreamingAssetPath()
		{
			// Path from the body animation id, e.g. BodyAnimationAssetId 5 gives
			// "3DPackages/Animation/animation.5.efa".
			return string.Format ("3DPackages/Animation/animation.{0}.efa", BodyAnimationAssetId);
		}

		public bool IsObjectDownloaded
		{
			get {
				if (this._IsOjectDownloaded) {
					return true;
				}

				// Both the thumbnail and the animation must have a Status equal to the Downloaded
				// enum's string name before the pose counts as present.
				var thumbUserBundleInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName (this.GetThumbnail ());
				var animationUserBundleInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName (AssetEfaService.GetAnimationPath (this.BodyAnimationAssetId));
				if (thumbUserBundleInfo.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString () &&
					animationUserBundleInfo.Status == UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString ()) {
					this._IsOjectDownloaded = true;
				} else if (System.IO.File.Exists (EvdaFen.IO.StoragePath.Instance.GetStreamingAssetsPath (this.GetThumbnail ())) && 
									System.IO.File.Exists (EvdaFen.IO.StoragePath.Instance.GetStreamingAssetsPath (AssetEfaService.GetAnimationPath (this.BodyAnimationAssetId)))) {
					// Fallback when the bundle records do not both say Downloaded: both files
					// existing under the streaming assets path also counts.
					this._IsOjectDownloaded = true;
				}
				// When neither check passes this returns false without caching.
				return this._IsOjectDownloaded;
			}
		}

		public int GetMinVipLevel()
		{
			return 0;
		}

		public int GetUnlockLevel()
		{
			return this.UnlockLevel;
		}

		public bool IsProduct()
		{
			return false;
		}

		public string GetName()
		{
			return this.Name;
		}

		public int GetItemId()
		{
			return 0;
		}
		
		public int GetProductId()
		{
			return 0;
		}

		public int GetUnlockQuestId()
		{
			return this.UnlockQuestId;
		}

		public UnlockTypeEnum UnlockType
		{
			get { return UnlockTypeEnum.Pose; }
		}

		public int UnlockId
		{
			get { return this.PoseId; }
		}

		public bool RequiresPurchaseInDressup
		{
            // A positive cost of either kind requires a purchase, e.g. GemCost 0 and CoinCost 100
            // gives true; both zero gives false.
            get { return this.GemCost > 0 || this.CoinCost > 0; }
		}

		public int SortId
		{
			get { return this.PoseId; }
		}

		/// <summary>
		/// Ignored by sqlite-net, so this is in-memory state only and is never read from or written
		/// to the table.
		/// </summary>
		[Ignore]
		public bool IsShowingInfo
		{
			get;
			set;
		}

		/// <summary>
		/// The colour and feature tags, item and product ids, VIP level and daily limit date return
		/// fixed defaults because the pose table has no columns for them.
		/// </summary>
		public int ColorTagId1
		{
			get
			{
				return 0;
			}
		}

		public int ColorTagId2
		{
			get
			{
				return 0;
			}
		}

		public int ColorTagId3
		{
			get
			{
				return 0;
			}
		}

		public int FeatureTagId1
		{
			get
			{
				return 0;
			}
		}

		public int FeatureTagId2
		{
			get
			{
				return 0;
			}
		}

		public int FeatureTagId3
		{
			get
			{
				return 0;
			}
		}


		public int FeatureTagId4
		{
			get
			{
				return 0;
			}
		}

		public int FeatureTagId5
		{
			get
			{
				return 0;
			}
		}

		public int FeatureTagId6
		{
			get
			{
				return 0;
			}
		}

		public DateTime GetDailyLimitedDate()
		{
			return DateTime.MinValue;
		}

		public bool IsUsedPose
		{
			get
			{
				// Any exception from the services or the lookup becomes false instead of
				// propagating to the caller.
				try 
				{
					// Looks up the user's unlock record for this pose; no record means the pose
					// counts as unused.
					var gd = GameController.Instance.UserDataService.getUserUnlockItemByUnlockId(UserUnlockItem.GetUnlockType(UnlockTypeEnum.Pose), UnlockId);
					if(gd != null)
					{
						var checkTime = DateTime.Now - gd.LastSubmitedGameTime; 
						// Used means the last submitted game falls within the countdown, compared
						// in fractional days with a strict less-than: with a three-day countdown,
						// 2.5 days ago gives true and exactly 3 days gives false.
						if(checkTime.TotalDays < GameController.Instance.ContestService.MaxDressupObjCountdownTime.TotalDays)
						{
							return true;
						}
						else{return false;}
				    }
			        else{return false;}
				}
				catch (Exception)
				{ return false;}
			}

		}
	}
}
