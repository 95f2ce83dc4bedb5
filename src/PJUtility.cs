/*
 * Static helpers for the poll UI: null-tolerant conversions of parsed values, hex-to-color
 * parsing, reading the OS version out of SystemInfo.operatingSystem, and measurements of the
 * screen's shape. The four ratio getters and GetDeviceResolution compute their value from
 * Screen.width and Screen.height only once. They store it in PlayerPrefs under a PolljoyConstants
 * key and return the stored value on later calls, so a value computed for one screen size persists
 * across sessions. A stored 0 counts as not yet computed.
 */
using System;
using UnityEngine;

public class PJUtility
{
	public static string getString(object res)
	{
		return (res == null) ? string.Empty : res.ToString();
	}

	public static int getInt(object res)
	{
		// Null gives 0; any other value must format as an integer string, or int.Parse throws.
		return (res == null) ? 0 : int.Parse(res.ToString());
	}

	public static bool getBool(object res)
	{
		// Null gives false; otherwise the text must be "true" or "false" in any letter case, or
		// bool.Parse throws.
		return res != null && bool.Parse(res.ToString());
	}

	/// <summary>
	/// Expects at least six hex digits RRGGBB from index 0 with no leading '#'; e.g. "FF8000" gives
	/// (255, 128, 0) at full alpha, and the Color32 converts to a Color with channels from 0 to 1.
	/// </summary>
	public static Color GetColorFromHex(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r, g, b, byte.MaxValue);
	}

	public static Color GetColorFromHex(string hex, int alpha)
	{
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		// alpha uses the 0 to 255 scale; a value outside it makes byte.Parse throw.
		byte a = byte.Parse(alpha + string.Empty);
		return new Color32(r, g, b, a);
	}

	/// <summary>
	/// Finds a version in the OS description by trying three-part versions from 10.10.10 down to
	/// 3.0.0, then two-part versions from 10.10 down to 3.0, and returns null if none is found.
	/// </summary>
	public static string OSVersion
	{
		get
		{
			string operatingSystem = SystemInfo.operatingSystem;
			string result = null;
			for (int i = 10; i > 2; i--)
			{
				for (int j = 10; j >= 0; j--)
				{
					for (int k = 10; k >= 0; k--)
					{
						string value = i + "." + j + "." + k;
						// The break leaves only the innermost loop, but the result == null test
						// turns every later iteration into a no-op, so the first and highest match
						// wins; e.g. "iPhone OS 8.1.2" matches first at 8.1.2.
						if (result == null && operatingSystem.Contains(value))
						{
							result = value;
							break;
						}
					}
				}
			}
			if (result == null)
			{
				for (int l = 10; l > 2; l--)
				{
					for (int m = 10; m >= 0; m--)
					{
						if (result == null && operatingSystem.Contains(l + "." + m))
						{
							result = l + "." + m;
							break;
						}
					}
				}
			}
			return result;
		}
	}

	public static float IOSVersion
	{
		get
		{
			float result = -1f;
			string text = SystemInfo.operatingSystem;
			text = text.Replace("iPhone OS ", string.Empty);
			// Only the text before the first dot is parsed, so "iPhone OS 8.1.2" gives 8; TryParse
			// sets result to 0 when parsing fails, replacing the -1.
			float.TryParse(text.Split('.')[0], out result);
			return result;
		}
	}

	public static float get32LandDeviceRatio()
	{
		float num = PlayerPrefs.GetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO32LAND, 0f);
		if (num == 0f)
		{
			float num2 = 1.6f;
			float num3 = Screen.width;
			float num4 = Screen.height;
			float num5 = num3 / num4;
			// Long side over short side in either orientation, divided by the landscape 3:2 ratio
			// 1.6; e.g. 1920x1080 gives 1.778 / 1.6 ≈ 1.11.
			num5 = ((!(num3 > num4)) ? (num4 / num3) : (num3 / num4));
			num = num5 / num2;
			PlayerPrefs.SetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO32LAND, num);
			PlayerPrefs.Save();
		}
		return num;
	}

	public static float get32PortraitDeviceRatio()
	{
		float num = PlayerPrefs.GetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO32POTRYRAIT, 0f);
		if (num == 0f)
		{
			float num2 = 0.625f;
			float num3 = Screen.width;
			float num4 = Screen.height;
			float num5 = num3 / num4;
			// Short side over long side, divided by the portrait 3:2 ratio 0.625; e.g. 1080x1920
			// gives 0.5625 / 0.625 = 0.9.
			num5 = ((!(num3 < num4)) ? (num4 / num3) : (num3 / num4));
			num = num5 / num2;
			PlayerPrefs.SetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO32POTRYRAIT, num);
			PlayerPrefs.Save();
		}
		return num;
	}

	public static float get43LandDeviceRatio()
	{
		float num = PlayerPrefs.GetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO43LAND, 0f);
		if (num == 0f)
		{
			float num2 = 1.3333334f;
			float num3 = Screen.width;
			float num4 = Screen.height;
			float num5 = num3 / num4;
			// The same long-over-short measure divided by 4/3; 1920x1080 gives about 1.33.
			num5 = ((!(num3 > num4)) ? (num4 / num3) : (num3 / num4));
			num = num5 / num2;
			PlayerPrefs.SetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO43LAND, num);
			PlayerPrefs.Save();
		}
		return num;
	}

	public static float get43PortraitDeviceRatio()
	{
		float num = PlayerPrefs.GetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO43POTRYRAIT, 0f);
		if (num == 0f)
		{
			float num2 = 0.75f;
			float num3 = Screen.width;
			float num4 = Screen.height;
			float num5 = num3 / num4;
			// Short-over-long divided by 0.75; 1080x1920 gives 0.5625 / 0.75 = 0.75.
			num5 = ((!(num3 < num4)) ? (num4 / num3) : (num3 / num4));
			num = num5 / num2;
			PlayerPrefs.SetFloat(PolljoyConstants.POLL_RESOLUTION_RATIO43POTRYRAIT, num);
			PlayerPrefs.Save();
		}
		return num;
	}

	public static int GetDeviceResolution()
	{
		float num = Screen.width;
		float num2 = Screen.height;
		float num3 = 0f;
		num3 = ((!(num > num2)) ? (num2 / num) : (num / num2));
		PJDebug.Log("CW " + Screen.currentResolution.width + " w " + num + "CH" + Screen.currentResolution.height + " H " + num2);
		int num4 = PlayerPrefs.GetInt(PolljoyConstants.POLL_RESOLUTION_KEY, 0);
		if (num4 == 0)
		{
			// An aspect of at least 1.7 is 16:9, at least 1.5 is 3:2, and anything narrower is
			// 4:3; e.g. 1920x1080 (1.78) is 16:9, 960x640 (1.5) is 3:2, 1024x768 (1.33) is 4:3.
			num4 = ((!((double)num3 >= 1.7)) ? ((!((double)num3 >= 1.5)) ? PolljoyConstants.SCREEN_4_BY_3 : PolljoyConstants.SCREEN_3_BY_2) : PolljoyConstants.SCREEN_16_BY_9);
			PlayerPrefs.SetInt(PolljoyConstants.POLL_RESOLUTION_KEY, num4);
			PlayerPrefs.Save();
		}
		if (PJDebug.PJDEBUG_MODE)
		{
			// Debug mode changes only the returned value, not the stored one.
			num4 = PolljoyConstants.SCREEN_16_BY_9;
		}
		return num4;
	}

	public static float GetCloseButtonOffset()
	{
		float num = Screen.width;
		float num2 = Screen.height;
		// The longer screen side divided by 2000; e.g. 1920 gives 0.96.
		return (!(num > num2)) ? (num2 / 2000f) : (num / 2000f);
	}
}
