using UnityEngine;

/// <summary>
/// Wrapper over the install-attribution host: game events with an optional value. The host is
/// not part of this build, so events go to the log, and with no attribution data every player is
/// an organic one (not brought in by a campaign).
/// </summary>
public static class TenjinService
{
	public static void SendEvent(string eventName)
	{
		Debug.Log("Tenjin " + eventName);
	}

	public static void SendEvent(string eventName, int value)
	{
		Debug.Log("Tenjin " + eventName + " " + value);
	}

	public static bool IsOrganicUser()
	{
		return true;
	}
}
