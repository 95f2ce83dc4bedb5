using UnityEngine;

namespace EvdaFen.Diagnostics
{
	/// <summary>
	/// Leaves breadcrumbs and events for crash reports. No crash service is linked in this build,
	/// so they go to the log.
	/// </summary>
	public class EvdaFenCrashReporter
	{
		private static readonly EvdaFenCrashReporter instance = new EvdaFenCrashReporter();

		public static EvdaFenCrashReporter Instance
		{
			get { return instance; }
		}

		public void LogBreadCrumbs(string breadcrumb)
		{
			Debug.Log("Breadcrumb: " + breadcrumb);
		}

		public void LogSendEvent(string eventName)
		{
			Debug.Log("Crash report event: " + eventName);
		}

		public static void StaticLogBreadCrumbs(string breadcrumb)
		{
			Instance.LogBreadCrumbs(breadcrumb);
		}

		public static void StaticLogSendEvent(string eventName)
		{
			Instance.LogSendEvent(eventName);
		}
	}
}
