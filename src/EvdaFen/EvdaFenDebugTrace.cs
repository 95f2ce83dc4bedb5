using System.Collections.Generic;
using UnityEngine;

namespace EvdaFen
{
	/// <summary>
	/// The framework's error and warning log. A tagged message is written only if its tag is in
	/// IncludeTags (when that list is not empty) and not in ExcludeTags; every tag seen is kept
	/// once in TagsHistory. Mode sets which levels are written. EvdaFenDebugTraceDebugger sets
	/// these from the inspector and a config file.
	/// </summary>
	public static class EvdaFenDebugTrace
	{
		public static EvdaFenDebugTraceModes Mode = EvdaFenDebugTraceModes.All;

		/// <summary>
		/// Kept for the debugger; nothing here reads it.
		/// </summary>
		public static bool Delay;

		public static List<string> IncludeTags = new List<string>();
		public static List<string> ExcludeTags = new List<string>();
		public static List<string> TagsHistory = new List<string>();

		private static readonly object tagsLock = new object();

		public static void Error(string format, params object[] args)
		{
			if (Mode == EvdaFenDebugTraceModes.None)
				return;
			Debug.LogError(Format(format, args));
		}

		public static void TaggedError(string tag, string format, params object[] args)
		{
			if (Mode == EvdaFenDebugTraceModes.None || !IsTagShown(tag))
				return;
			Debug.LogError("[" + tag + "] " + Format(format, args));
		}

		public static void TaggedWarning(string tag, string format, params object[] args)
		{
			if (Mode != EvdaFenDebugTraceModes.All || !IsTagShown(tag))
				return;
			Debug.LogWarning("[" + tag + "] " + Format(format, args));
		}

		private static bool IsTagShown(string tag)
		{
			lock (tagsLock)
			{
				if (!TagsHistory.Contains(tag))
					TagsHistory.Add(tag);
				if (IncludeTags.Count > 0 && !IncludeTags.Contains(tag))
					return false;
				return !ExcludeTags.Contains(tag);
			}
		}

		/// <summary>
		/// A format that does not fit its arguments is written as it stands.
		/// </summary>
		private static string Format(string format, object[] args)
		{
			if (args == null || args.Length == 0)
				return format;
			try
			{
				return string.Format(format, args);
			}
			catch (System.FormatException)
			{
				return format;
			}
		}
	}
}
