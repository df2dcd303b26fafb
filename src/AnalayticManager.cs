using UnityEngine;

/// <summary>
/// Sends game events (category, action, label, value) to the analytics service, and remembers
/// where the last coin and gem shortfall happened. The analytics service is not here: events go to
/// the log.
/// </summary>
public class AnalayticManager
{
	public static string lastTransactionLocationCoins = string.Empty;
	public static string lastTransactionLocationGems = string.Empty;

	public static void LogEvent(string category, string action, string label)
	{
		LogEvent(category, action, label, 0);
	}

	public static void LogEvent(string category, string action, string label, int value)
	{
		Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
	}
}
