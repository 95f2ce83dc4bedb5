using UnityEngine;

namespace EvdaFen.Diagnostics
{
	/// <summary>
	/// Takes the app's statistics events. No analytics service is linked in this build, so they
	/// go to the log.
	/// </summary>
	public class StatisticsCollector
	{
		/// <summary>
		/// sendNow asks for the event to go out at once rather than in the next batch.
		/// </summary>
		public void LogEvent(string eventName, object parameters, bool sendNow)
		{
			Debug.Log("Statistics event: " + eventName + (parameters == null ? string.Empty : " " + parameters));
		}
	}
}
