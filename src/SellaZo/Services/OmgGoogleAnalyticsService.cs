using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace SellaZo.Services
{
	/// <summary>
	/// The game's analytics wrapper: screens, game actions, economy, challenge, social and deal
	/// events, retention milestones and timings. The analytics host is not part of this build, so
	/// every hit is one line in the log ("Analytics &lt;kind&gt; ...").
	/// Timings: StartTimingInterval notes when something began on the game clock,
	/// FinishTimingInterval when it ended, and LogTimingInterval sends the time between the two.
	/// The load timer runs from the service's creation until StopLoadTimer.
	/// </summary>
	public class OmgGoogleAnalyticsService
	{
		private static OmgGoogleAnalyticsService _instance;

		public static OmgGoogleAnalyticsService Instance
		{
			get { return _instance ?? (_instance = new OmgGoogleAnalyticsService()); }
		}

		private readonly Dictionary<string, float> _intervalStarts = new Dictionary<string, float>();
		private readonly Dictionary<string, float> _intervalEnds = new Dictionary<string, float>();
		private readonly Stopwatch _loadTimer = Stopwatch.StartNew();

		public void LogScreen(string screenName)
		{
			Hit("screen", screenName);
		}

		public void LogEvent(string category, string action, string label, long value)
		{
			Hit("event", category + "/" + action + "/" + label + "/" + value);
		}

		public void LogEventLevel(string action, string label)
		{
			Hit("level", action + "/" + label);
		}

		public void LogGameActionEvent(string action, int userLevel)
		{
			Hit("game_action", action + "/Level_" + userLevel);
		}

		public void LogRetentionModel(string milestone)
		{
			Hit("retention", milestone);
		}

		#region Economy

		public void LogEconomyCoinInEvent(string source, int userLevel, int amount)
		{
			LogEconomyEvent("Coin_In_" + source, userLevel, amount);
		}

		public void LogEconomyCoinOutEvent(string sink, int userLevel, int amount)
		{
			LogEconomyEvent("Coin_Out_" + sink, userLevel, amount);
		}

		public void LogEconomyGemInEvent(string source, int userLevel, int amount)
		{
			LogEconomyEvent("Gem_In_" + source, userLevel, amount);
		}

		public void LogEconomyGemOutEvent(string sink, int userLevel, int amount)
		{
			LogEconomyEvent("Gem_Out_" + sink, userLevel, amount);
		}

		public void LogEconomyEvent(string action, int userLevel, int amount)
		{
			Hit("economy", action + "/Level_" + userLevel + "/" + amount);
		}

		/// <summary>
		/// A shopper bought on their own (offline sales), and paid a tip.
		/// </summary>
		public void LogAIBuyEconomyEvent(int userLevel)
		{
			Hit("economy", "AI_Buy/Level_" + userLevel);
		}

		public void LogAIBuyTipsEconomyEvent(int userLevel)
		{
			Hit("economy", "AI_Buy_Tips/Level_" + userLevel);
		}

		#endregion

		#region Challenge, social, deals

		public void LogChallengeEvent(string action, string contestTitle)
		{
			Hit("challenge", action + "/" + contestTitle);
		}

		public void LogChallengeErrorEvent(string action, int errorCode)
		{
			Hit("challenge_error", action + "/" + errorCode);
		}

		public void LogSocialWithLevelEvent(string action, int userLevel)
		{
			Hit("social", action + "/Level_" + userLevel);
		}

		public void LogSocialWithErrorCode(string action, string errorCode)
		{
			Hit("social_error", action + "/" + errorCode);
		}

		public void LogRealtimeWithEvent(string action, string label)
		{
			Hit("realtime", action + "/" + label);
		}

		public void LogSpecialDealWithLevel(string action, int specialDealId, int userLevel)
		{
			Hit("special_deal", action + "/" + specialDealId + "/Level_" + userLevel);
		}

		#endregion

		#region Quests

		public void OnQuestAdded(OmgQuest quest)
		{
			Hit("quest", "Added/" + quest.QuestId + "/" + quest.Title);
		}

		public void OnQuestCompleted(OmgQuest quest)
		{
			Hit("quest", "Completed/" + quest.QuestId + "/" + quest.Title);
		}

		#endregion

		#region Timing

		/// <summary>
		/// With overwrite false, an interval already started keeps its start.
		/// </summary>
		public void StartTimingInterval(string timingVariable, float gameTime, bool overwrite = true)
		{
			lock (_intervalStarts)
			{
				if (overwrite || !_intervalStarts.ContainsKey(timingVariable))
				{
					_intervalStarts[timingVariable] = gameTime;
					_intervalEnds.Remove(timingVariable);
				}
			}
		}

		public void FinishTimingInterval(string timingVariable, float gameTime)
		{
			lock (_intervalStarts)
			{
				if (_intervalStarts.ContainsKey(timingVariable))
				{
					_intervalEnds[timingVariable] = gameTime;
				}
			}
		}

		/// <summary>
		/// Sends a started and finished interval once; one not finished yet is left to run.
		/// </summary>
		public void LogTimingInterval(string timingCategory, string timingVariable, string eventLabel)
		{
			float start, end;
			lock (_intervalStarts)
			{
				if (!_intervalStarts.TryGetValue(timingVariable, out start) || !_intervalEnds.TryGetValue(timingVariable, out end))
				{
					return;
				}
				_intervalStarts.Remove(timingVariable);
				_intervalEnds.Remove(timingVariable);
			}
			Hit("timing", timingCategory + "/" + timingVariable + "/" + eventLabel + "/" + (long)((end - start) * 1000f) + "ms");
		}

		public void StopLoadTimer()
		{
			_loadTimer.Stop();
		}

		public void LogLoadTiming(bool isFirstLaunch)
		{
			Hit("timing", "Loading/" + (isFirstLaunch ? "First_Launch" : "Launch") + "/" + _loadTimer.ElapsedMilliseconds + "ms");
		}

		#endregion

		private static void Hit(string kind, string text)
		{
			Debug.Log("Analytics " + kind + " " + text);
		}
	}
}
