using UnityEngine;

/// <summary>
/// The time-left text the labels show, e.g. 90061 seconds as "1d 1h", 3700 as "1h 1m", 75 as
/// "1m 15s" and 9 as "9s".
/// </summary>
public class TimeCalculator
{
	public static string GetDayHourSecTime(double seconds)
	{
		int total = seconds > 0 ? (int)System.Math.Ceiling(seconds) : 0;
		int days = total / 86400;
		int hours = (total % 86400) / 3600;
		int minutes = (total % 3600) / 60;
		int secs = total % 60;

		if(days > 0)
			return days + "d " + hours + "h";
		if(hours > 0)
			return hours + "h " + minutes + "m";
		if(minutes > 0)
			return minutes + "m " + secs + "s";
		return secs + "s";
	}
}
