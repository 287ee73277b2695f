using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Static helpers: log, server time, colours and the account id / password rules.
/// </summary>
public static class SubUtill
{
	// Server clock minus device clock in seconds, set at login.
	public static int m_iServerTimeStamp = 0;

	public static void ShowLog(string message)
	{
		Debug.Log(message);
	}

	// Seconds since 1970-01-01 UTC.
	public static int DateTimeToSecondTime(DateTime time)
	{
		return (int)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	public static int GetServerTime()
	{
		return DateTimeToSecondTime(DateTime.UtcNow) + m_iServerTimeStamp;
	}

	// 3725 gives "01:02:05".
	public static string GetStringTimeBySecond(int second)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", second / 3600, second % 3600 / 60, second % 60);
	}

	public static Color GetFloatColor(int r, int g, int b)
	{
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	public static Color GetColor(ColorPreset colorPreset)
	{
		int rgb = (int)colorPreset;
		return GetFloatColor(rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF);
	}

	// NGUI colour tag, e.g. "[33ff33]".
	public static string GetHexColor(ColorPreset colorPreset)
	{
		return "[" + ((int)colorPreset).ToString("x6") + "]";
	}

	// Letters and digits only.
	public static bool MappingIdCheck(string value)
	{
		return Regex.IsMatch(value, "^[A-Za-z0-9]+$");
	}

	// Printable ASCII without spaces.
	public static bool MappingPasswordCheck(string value)
	{
		return Regex.IsMatch(value, "^[!-~]+$");
	}
}
