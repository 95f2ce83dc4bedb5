using System;
using System.Text;
using Cirrious.CrossCore;
using SellaZo.Models.DB;
using UnityEngine;

namespace SellaZo.Services
{
	/// <summary>
	/// The game's statistics sink: startup steps, economy transactions, quests, ads, bundles and
	/// contests. Each event is one line in the log ("Statistics &lt;event&gt; &lt;json&gt;"), which
	/// stands in for the statistics server. Transactions are only sent when SendTransactionStat is
	/// on (GameController sets it from its configuration once the game is up).
	/// The view models call some events on the type itself: LogTransaction forwards to the registered
	/// service, the others need none of its state and write their line directly.
	/// </summary>
	public class StatisticsService
	{
		public enum TransactionType
		{
			coins_in,
			coins_out,
			gems_in,
			gems_out,
			keys_in,
			xp_in,
		}

		public enum TransactionSubType
		{
			assist_shopper,
			boutique_unlocked,
			cheat,
			clean_furni,
			collect_soldout,
			deal,
			design,
			level_up,
			look_item,
			offline_sales,
			order,
			poll,
			quest,
			quest_task,
			quick_sell,
			rush_slot,
			see_winner_bonus,
			slot,
			unlock_look,
			unlock_product,
			vote,
		}

		/// <summary>
		/// Third level of a transaction: a fixed label or one made from what was bought (a category
		/// or a furniture type). It is text on the wire, so it converts to and from a string.
		/// </summary>
		public sealed class TransactionSubSubType
		{
			public static readonly TransactionSubSubType none = new TransactionSubSubType("none");
			public static readonly TransactionSubSubType customer = new TransactionSubSubType("customer");
			public static readonly TransactionSubSubType boutique = new TransactionSubSubType("boutique");
			public static readonly TransactionSubSubType fashion = new TransactionSubSubType("fashion");
			public static readonly TransactionSubSubType special_deal_coin_deal_bought = new TransactionSubSubType("special_deal_coin_deal_bought");
			public static readonly TransactionSubSubType special_deal_coin_seasonal_deal_bought = new TransactionSubSubType("special_deal_coin_seasonal_deal_bought");

			private readonly string _name;

			private TransactionSubSubType(string name)
			{
				_name = name;
			}

			public override string ToString()
			{
				return _name;
			}

			public static implicit operator string(TransactionSubSubType subSubType)
			{
				return subSubType == null ? none._name : subSubType._name;
			}

			public static implicit operator TransactionSubSubType(string name)
			{
				return string.IsNullOrEmpty(name) ? none : new TransactionSubSubType(name);
			}
		}

		public enum PlayerActionTargetType
		{
			product,
			pose,
			you_customization,
			contest_reward_item,
		}

		public bool SendTransactionStat { get; set; }

		#region Transactions

		public void LogTransaction(TransactionType type, TransactionSubType subType, TransactionSubSubType subSubType, int amount,
			int assetId = 0, string assetName = "", int qty = 0, string location = "")
		{
			if (!SendTransactionStat)
			{
				return;
			}
			Write("transaction", Json("type", type, "sub_type", subType, "sub_sub_type", (string)subSubType, "amount", amount,
				"asset_id", assetId, "asset_name", assetName, "qty", qty, "location", location));
		}

		/// <summary>
		/// The form the view models call on the type: goes to the registered service.
		/// </summary>
		public static void LogTransaction(TransactionType type, TransactionSubType subType, string subSubType, int amount,
			int assetId = 0, string assetName = "", int qty = 0, string location = "")
		{
			Mvx.Resolve<StatisticsService>().LogTransaction(type, subType, (TransactionSubSubType)subSubType, amount, assetId, assetName, qty, location);
		}

		public static TransactionSubSubType GetTransactionSubSubTypeByCategory(int categoryId)
		{
			return "category_" + categoryId;
		}

		/// <summary>
		/// furnitureType is the name of a FurnitureType.TypeIds member.
		/// </summary>
		public static TransactionSubSubType GetTransactionSubSubTypeByFurnitureType(string furnitureType)
		{
			return furnitureType;
		}

		#endregion

		#region Events

		public void LogEvent(string eventName, string json)
		{
			Write(eventName, json);
		}

		/// <summary>The player's level, as it is after a level-up and at each start.</summary>
		public void LogLevelUp()
		{
			Write("level_up", Json("level", Mvx.Resolve<UserDataService>().UserData.UserLevel));
		}

		public void LogLoadingStart()
		{
			Write("loading_start", "{}");
		}

		public void LogLoadingFinished(int seconds)
		{
			Write("loading_finished", Json("seconds", seconds));
		}

		public void LogNUXStillAlive(int customEventNum)
		{
			Write("nux_still_alive", Json("num", customEventNum));
		}

		public void LogMysteryUpdateTime(string updateType, DateTime serverTime, DateTime nextMysteryBoxDate, int passTime)
		{
			Write("mystery_update_time", Json("type", updateType, "server_time", serverTime.ToString("o"),
				"next_box_date", nextMysteryBoxDate.ToString("o"), "pass_time", passTime));
		}

		public void LogSocialErrorMsg(string action, string[] errorMsgs)
		{
			Write("social_error", Json("action", action, "errors", string.Join("|", errorMsgs ?? new string[0])));
		}

		/// <summary>
		/// Managed memory in use, in megabytes.
		/// </summary>
		public float GetMemeoryUsuage()
		{
			return GC.GetTotalMemory(false) / (1024f * 1024f);
		}

		#endregion

		#region Ads

		public void LogAdRequestPopup(string rewardType, int coins, int gems)
		{
			Write("ad_request_popup", Json("reward", rewardType, "coins", coins, "gems", gems));
		}

		public void LogAdButtonTap(string rewardType, int coins, int gems)
		{
			Write("ad_button_tap", Json("reward", rewardType, "coins", coins, "gems", gems));
		}

		public static void LogVideoAdBubbleStatus(string status)
		{
			Write("video_ad_bubble", Json("status", status));
		}

		#endregion

		#region Bundles

		public void LogStartDownloadBundle(string bundleName)
		{
			Write("bundle_download_start", Json("bundle", bundleName));
		}

		public void LogDownloadBundleComplete(string bundleName, long fileSize)
		{
			Write("bundle_download_complete", Json("bundle", bundleName, "size", fileSize));
		}

		public void LogBundleDownloadLevel()
		{
			Write("bundle_download_level", "{}");
		}

		public void LogShopAssetBundleSize(string bundleName, long fileLength, long recordedSize)
		{
			Write("shop_bundle_size", Json("bundle", bundleName, "file_length", fileLength, "recorded_size", recordedSize));
		}

		#endregion

		#region Quests

		public void LogNewQuestAvailable(int questId)
		{
			Write("quest_available", Json("quest_id", questId));
		}

		public void LogAddQuestAlreadyExist(int questId)
		{
			Write("quest_already_exists", Json("quest_id", questId));
		}

		public void LogQuestCompleted(int questId)
		{
			Write("quest_completed", Json("quest_id", questId));
		}

		public void LogTaskProgress(int questId, string task, int fulfilled, int required)
		{
			Write("task_progress", Json("quest_id", questId, "task", task, "fulfilled", fulfilled, "required", required));
		}

		public void LogTaskCompleted(int questId, string task)
		{
			Write("task_completed", Json("quest_id", questId, "task", task));
		}

		public static void LogNewQuestOpened(int questId)
		{
			Write("quest_opened", Json("quest_id", questId));
		}

		#endregion

		#region Deals, contests, social

		public static void LogSpecialDealPopup(string dealName)
		{
			Write("special_deal_popup", Json("deal", dealName));
		}

		public static void LogSpecialDealClickBuy(string dealName)
		{
			Write("special_deal_click_buy", Json("deal", dealName));
		}

		public static void LogRemoveUnlockedDealItem(UserUnlockItem item)
		{
			Write("remove_unlocked_deal_item", Json("unlock_type", item.UnlockType, "unlock_id", item.UnlockId));
		}

		public static void LogEnterShow(int secondsUntilFirstViewed, int secondsRemaining, int showDurationSeconds)
		{
			Write("enter_show", Json("seconds_until_first_viewed", secondsUntilFirstViewed, "seconds_remaining", secondsRemaining,
				"show_duration", showDurationSeconds));
		}

		public static void LogFacebookIssue()
		{
			Write("facebook_issue", "{}");
		}

		#endregion

		private static void Write(string eventName, string json)
		{
			Debug.Log("Statistics " + eventName + " " + json);
		}

		/// <summary>
		/// A flat JSON object from name/value pairs; numbers stay numbers, the rest is quoted text.
		/// </summary>
		private static string Json(params object[] pairs)
		{
			var sb = new StringBuilder("{");
			for (int i = 0; i + 1 < pairs.Length; i += 2)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append('"').Append(pairs[i]).Append("\":");
				var value = pairs[i + 1];
				if (value is int || value is long || value is float)
				{
					sb.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
				}
				else
				{
					sb.Append('"').Append((Convert.ToString(value) ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
				}
			}
			return sb.Append('}').ToString();
		}
	}
}
