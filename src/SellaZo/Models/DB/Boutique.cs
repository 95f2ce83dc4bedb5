/*
 * Maps one row of the boutique table to an object, derives per-platform asset file names and paths
 * from its columns and id, and reports whether its time window is open and whether its assets are
 * on the device. Rows are filled either by the SQLite mapper through the Column attributes or
 * through the IDataSetter methods, whose keys are property names rather than column names. The
 * time checks build the current time from GameTime. The download check combines the bundle update
 * service, the per-user download records and file existence in streaming assets.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using EvdaFen;
using EvdaFen.Data;
using EvdaFen.IO;

using SQLite;

using SellaZo.Models;
using UnityEngine;

namespace SellaZo.Models.DB
{
	[Table("boutique")]
	public class Boutique : IDataAccessObject, IDataSetter
	{
		
		/// <summary>
		/// Caches a positive result of IsObjectDownloaded; once it is true, the property returns at
		/// once without checking records or files again.
		/// </summary>
		bool _isObjectDownloaded;
		
		#region SQLite table columns


		/// <summary>
		/// Auto-incremented key that also feeds every id-based path below, such as
		/// LoadingScreenFileName and ShopThumbnailPath.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		[Column("boutique_id")]
		public int BoutiqueId { get; set; }

		/// <summary>The id the dress-up tracking events carry for this boutique.</summary>
		[Ignore]
		public int BoutiqueEquipmentId { get { return BoutiqueId; } }
		
		[Column("boutique_name")]
		public string BoutiqueName { get; set; }
			
		[Column("boutique_name_short")]
		public string BoutiqueNameShort { get; set; }
		
		[Column("size_x")]
		public int SizeX { get; set; }

		[Column("size_z")]
		public int SizeZ { get; set; }
				
		[Column("customer_capacity")]
		public int CustomerCapacity { get; set; }
		
		[Column("floor_tile_prefab")]
		public string FloorTilePrefab { get; set; }
		
		[Column("floor_tile_bundle_path")]
		public string FloorTileBundlePath { get; set; }		
		
		[Column("unlock_level")]
		public int UnlockLevel { get; set; }
		
		[Column("default_wallpaper_id")]
		public int DefaultWallpaperId { get; set; }
		
		[Column("default_tile_id")]
		public int DefaultTileId { get; set; }		
		
		[Column("default_wallpaper_id_grid")]
		public string DefaultWallpaperIdGrid { get; set; }
		
		[Column("default_floor_tile_id_grid")]
		public string DefaultFloorTileIdGrid { get; set; }			
		
		[Column("scene_name")]
        public string SceneName { get; set; }
		
		[Column("streaming_bundle_filename")]
		public string StreamingBundleFilename { get; set; }

		/// <summary>
		/// Appends the platform suffix to the stored base name, e.g. "town" gives
		/// "town.ios.assetbundle"; a null base name yields ".ios.assetbundle".
		/// </summary>
		public string StreamingBundleIos {
			get {
				return string.Format("{0}.ios.assetbundle", this.StreamingBundleFilename);
			}
		}

		public string StreamingBundleGgl {
			get {
				return string.Format("{0}.ggl.assetbundle", this.StreamingBundleFilename);
			}
		}

		[Column("shop_streaming_bundle_filename")]
		public string ShopStreamingBundleFilename { get; set; }

		/// <summary>
		/// Uses the same suffix rule as the streaming bundle pair, applied to the shop bundle base
		/// name.
		/// </summary>
		public string ShopStreamingBundleIos {
			get {
				return string.Format("{0}.ios.assetbundle", this.ShopStreamingBundleFilename);
			}
		}

		public string ShopStreamingBundleGgl {
			get {
				return string.Format("{0}.ggl.assetbundle", this.ShopStreamingBundleFilename);
			}		
		}

		[Column("shop_prefab")]
		public string ShopPrefab { get; set; }

		/// <summary>
		/// The loading screen variants share LoadingScreenFileName and differ only in extension:
		/// for id 5 this gives "Shop/icon/5.etc1.pvr", the iOS form "Shop/icon/5.pvr" and the
		/// default "Shop/icon/5.png".
		/// </summary>
		public string LoadingScreenGgl{
			get{
				return string.Format("{0}.etc1.pvr", this.LoadingScreenFileName);
			}
		}

		public string LoadingScreenIos {
			get {
				return string.Format("{0}.pvr", this.LoadingScreenFileName);
			}
		}

		public string LoadingScreenDefault {
			get {
				return string.Format("{0}.png", this.LoadingScreenFileName);
			}
		}

		/// <summary>
		/// Always resolves to the etc1 variant; IsObjectDownloaded builds its loading screen record
		/// name and file path from this value.
		/// </summary>
		public string LoadingScreen {
			get {
				return this.LoadingScreenGgl;
			}
		}

		/// <summary>
		/// The dress-up variants add the Images/2x prefix themselves, so for id 5 the etc1 form is
		/// "Images/2x/Shop/dressup/5.etc1.pvr".
		/// </summary>
		public string DressupScreenGgl{
			get{
				return string.Format("Images/2x/{0}.etc1.pvr", this.DressupScreenFileName);
			}
		}

		public string DressupScreenIos {
			get {
				return string.Format("Images/2x/{0}.pvr", this.DressupScreenFileName);
			}
		}

		public string DressupScreenDefault {
			get {
				return string.Format("Images/2x/{0}.png", this.DressupScreenFileName);
			}
		}

		/// <summary>
		/// Always resolves to the etc1 variant, which IsObjectDownloaded uses directly as both the
		/// record name and the streaming asset file.
		/// </summary>
		public string DressupScreen {
			get {
				return this.DressupScreenGgl;
			}
		}

		/// <summary>
		/// Built from BoutiqueId alone, not from any column, and carries neither an extension nor
		/// the Images/2x prefix.
		/// </summary>
		public string LoadingScreenFileName{
			get{
				return string.Format("Shop/icon/{0}",this.BoutiqueId);
			}
		}

		public string DressupScreenFileName{
			get{
				return string.Format("Shop/dressup/{0}",this.BoutiqueId);
			}
		}

		[Column("starting_capacity")]
		public int StartingCapacity { get; set; }		
		
		[Column("capacity_cost_factor_1")]
		public int CapacityCostFactor1 { get; set; }
		
		[Column("capacity_cost_factor_2")]
		public int CapacityCostFactor2 { get; set; }
		
		[Column("unlock_coin")]
		public int UnlockCoin { get; set; }
		
		[Column("unlock_gem")]
		public int UnlockGem { get; set; }
		
		[Column("start_time")]
		public DateTime StartTime { get; set; }
		
		[Column("end_time")]
		public DateTime EndTime { get; set; }

		/// <summary>
		/// A boutique counts as time-limited when either StartTime or EndTime differs from
		/// default(DateTime); it is unlimited only when both are unset. The comparison is made on
		/// the formatted strings of the dates.
		/// </summary>
		public bool IsTimeLimitBoutique{
            get{
                if (new DateTime().ToString().Equals(this.StartTime.ToString()) && new DateTime().ToString().Equals(this.EndTime.ToString()))
                    return false;
                else
                    return true;
			}
		}

		public bool IsTimeLimitBoutiqueReady{
			get{				
		
				// Unlimited boutiques are always available, even before server time is known.
				if (!this.IsTimeLimitBoutique){
					return true;
				}

                // Until server time is known, a time-limited boutique is never reported as ready.
                if (!GameTime.IsStartGameServerTimeReady)
                    return false;

                // The current time is the server start time plus the GameTime.Time seconds plus
                // the paused time within the session.
                DateTime tmpCurrentTime = GameTime.StartGameServerTime.AddSeconds(GameTime.Time).AddSeconds(GameTime.TotalPausedGameTimeWithinSession);
				
                // The boutique is open when the start has passed or is unset, and the end is unset
                // or still ahead. Both bounds are strict. Example: with start 10:00 and end 12:00,
                // a current time of 11:00 gives true, while 12:00 or 10:00 gives false.
                if ((this.StartTime < tmpCurrentTime) || (this.StartTime == new DateTime())){
                    if (this.EndTime == new DateTime())
						return true;

                    if ((this.EndTime > tmpCurrentTime)){
						return true;
					}
				}
				return false;
			}
		}

		public bool IsTimeLimitBoutiqueOutdated{
            get{												
                // An unset EndTime never expires.
                if (new DateTime().ToString().Equals(this.EndTime.ToString())) return false;

                // Both a time limit and known server time are needed; otherwise the boutique is
                // reported as not outdated.
                if (this.IsTimeLimitBoutique && GameTime.IsStartGameServerTimeReady)
                {
                    TimeSpan tmpOutdateTime = EndTime - (GameTime.StartGameServerTime.AddSeconds(GameTime.Time).AddSeconds(GameTime.TotalPausedGameTimeWithinSession));
                    // The boutique is outdated only when EndTime is strictly before the current
                    // time, so a zero difference is still not outdated.
                    if (tmpOutdateTime.TotalSeconds < 0)
                        return true;
                }

				return false;

    		}
    	}		

		public string ShopThumbnailPath{
			get{
				// Only ids above 13 get a thumbnail path, e.g. 14 gives "Shop/thumbnail/14.png";
				// ids of 13 and below get an empty string, which callers must handle.
				if (this.BoutiqueId > 13)
					return string.Format("Shop/thumbnail/{0}.png", this.BoutiqueId);
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Uses the same id threshold as ShopThumbnailPath: 14 gives "Shop/bgmusic/14.mp3", and
		/// lower ids give an empty string.
		/// </summary>
		public string ShopBGMusicPath{
			get{
				if (this.BoutiqueId > 13)
					return string.Format("Shop/bgmusic/{0}.mp3", this.BoutiqueId);
				else
					return string.Empty;
			}
		}		

		#endregion
		
		

		/// <summary>
		/// Checks in this order: the cache, the update service's list of outdated zips for the shop
		/// bundle, the three download records, and finally the three files in streaming assets.
		/// </summary>
		public bool IsObjectDownloaded{
			get{
				if(_isObjectDownloaded){
					return true;
				}

				var _tempBundleName = string.Empty;
				// The shop bundle name always takes the ggl suffix on ShopPrefab, e.g. "cafe"
				// gives "cafe.ggl.assetbundle".
				_tempBundleName  = string.Format("{0}.ggl.assetbundle", ShopPrefab);


				// LoadingScreen has no Images/2x prefix, so it is added here; for id 5 the name
				// becomes "Images/2x/Shop/icon/5.etc1.pvr".
				var _loadingScreenName = string.Format("Images/2x/{0}",this.LoadingScreen);
				var _loadingScreenPath = StoragePath.Instance.GetStreamingAssetsPath(_loadingScreenName);

				var _shopBundlePath = StoragePath.Instance.GetStreamingAssetsPath(_tempBundleName);
				var _dressupScreenPath = StoragePath.Instance.GetStreamingAssetsPath(this.DressupScreen);

				// Any outdated zip means a download is still needed; this branch returns false
				// without touching the cache.
				List<string> outdatedBundleZipName=  GameController.Instance.OmgBundleUpdateService.ParallelBundleUpdateService.nbus.GetOutdatedBundleZipName(string.Empty, _tempBundleName);
				if(outdatedBundleZipName.Count>0){
					Debug.Log("need download : "+string.Join(",", outdatedBundleZipName.ToArray()));
					return false;
				}
				
				// The records are looked up by the same names used for the file paths. Each lookup
				// is expected to yield a record, since Status is read on all three without a null
				// check.
				UserBundleDownloadInfo tempUserBundleDownloadInfo = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(_tempBundleName);				
				
				UserBundleDownloadInfo _userBundleDownloadInfoLoadingScreen= UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(_loadingScreenName);
				
				UserBundleDownloadInfo _userBundleDownloadInfoDressupScreen = UserBundleDownloadInfoController.Instance.GetUserBundleDownloadInfoByBundleInfoName(this.DressupScreen);
				
				// All three records must read Downloaded; each status is compared against the
				// enum's string form.
				if(_userBundleDownloadInfoLoadingScreen.Status==UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()){
					if(tempUserBundleDownloadInfo.Status==UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()){
						if(_userBundleDownloadInfoDressupScreen.Status==UserBundleDownloadInfoController.UserBundleHistoryStatus.Downloaded.ToString()){
							// Even when every record is Downloaded, a missing file caches false,
							// so a later call checks again.
							if(!File.Exists( _loadingScreenPath) || !File.Exists(_shopBundlePath)|| !File.Exists(_dressupScreenPath))
							{
								_isObjectDownloaded=false;
							}
							else
							{
								_isObjectDownloaded=true;
							}
							return _isObjectDownloaded;
						}										
					}
				}
				// Reached when any record is not Downloaded; the cache is false here, because a
				// true value already returned at the top.
				return _isObjectDownloaded;
			}
		}

		#region IDataSetter

		/// <summary>
		/// Sets integer properties by property name; unknown names are ignored, so a misspelled key
		/// leaves the property unchanged.
		/// </summary>
		public virtual void SetInt(string columnName, int value)
		{
			switch (columnName)
			{
				case "BoutiqueId": BoutiqueId = value; break;
				case "SizeX": SizeX = value; break;
				case "SizeZ": SizeZ = value; break;
				case "CustomerCapacity": CustomerCapacity = value; break;
				case "UnlockLevel": UnlockLevel = value; break;
				case "DefaultWallpaperId": DefaultWallpaperId = value; break;
				case "DefaultTileId": DefaultTileId = value; break;
				case "StartingCapacity": StartingCapacity = value; break;
				case "CapacityCostFactor1": CapacityCostFactor1 = value; break;
				case "CapacityCostFactor2": CapacityCostFactor2 = value; break;
				case "UnlockCoin": UnlockCoin = value; break;
				case "UnlockGem": UnlockGem = value; break;
			}
		}

		/// <summary>
		/// Only the int, string and DateTime setters act; the other typed setters ignore their
		/// input because the class has no properties of those types.
		/// </summary>
		public virtual void SetFloat(string columnName, float value) { }

		public virtual void SetDouble(string columnName, double value) { }

		public virtual void SetBool(string columnName, bool value) { }

		public virtual void SetString(string columnName, string value)
		{
			switch (columnName)
			{
				case "BoutiqueName": BoutiqueName = value; break;
				case "BoutiqueNameShort": BoutiqueNameShort = value; break;
				case "FloorTilePrefab": FloorTilePrefab = value; break;
				case "FloorTileBundlePath": FloorTileBundlePath = value; break;
				case "DefaultWallpaperIdGrid": DefaultWallpaperIdGrid = value; break;
				case "DefaultFloorTileIdGrid": DefaultFloorTileIdGrid = value; break;
				case "SceneName": SceneName = value; break;
				case "StreamingBundleFilename": StreamingBundleFilename = value; break;
				case "ShopStreamingBundleFilename": ShopStreamingBundleFilename = value; break;
				case "ShopPrefab": ShopPrefab = value; break;
			}
		}

		/// <summary>
		/// Dates that are never set stay at default(DateTime), which the time-limit properties read
		/// as no bound.
		/// </summary>
		public virtual void SetDateTime(string columnName, DateTime value)
		{
			switch (columnName)
			{
				case "StartTime": StartTime = value; break;
				case "EndTime": EndTime = value; break;
			}
		}

		public virtual void SetByte(string columnName, byte value) { }

		public virtual void SetSByte(string columnName, sbyte value) { }

		public virtual void SetInt16(string columnName, short value) { }

		public virtual void SetUInt16(string columnName, ushort value) { }

		public virtual void SetUInt32(string columnName, uint value) { }

		public virtual void SetLong(string columnName, long value) { }

		public virtual void SetDecimal(string columnName, decimal value) { }

		public virtual void SetByteArray(string columnName, byte[] value) { }

		#endregion

	}

}
