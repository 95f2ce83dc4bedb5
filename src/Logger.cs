using UnityEngine;

/// <summary>
/// Writes the game's own error messages to the log.
/// </summary>
public static class Logger
{
	public static void Error(string format, params object[] args)
	{
		Debug.LogError(args == null || args.Length == 0 ? format : string.Format(format, args));
	}
}
