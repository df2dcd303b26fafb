// Stand-in for the TorriRo plug-in: game services (sign-in, achievements, leaderboards: recorded
// and shown in the log), the store (InAppUnity: answers unpaid, nothing bought, nothing restored;
// only a test's own call may set otherwise) and the rating prompt (RatingsManager: a plain
// stand-in that records the prompt and closes it).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorriRo
{
	public class GSAchievement
	{
		public string iOSId, AndroidId, AmazonId;
	}

	public class GSLeaderboard
	{
		public string iOSId, AndroidId, AmazonId;
	}

	public class GameServicesInterface
	{
		static GameServicesInterface instance;
		public static GameServicesInterface Instance { get { return instance ?? (instance = new GameServicesInterface()); } }

		bool signedIn;
		public readonly Dictionary<string, float> achievements = new Dictionary<string, float>();
		public readonly Dictionary<string, float> scores = new Dictionary<string, float>();

		public bool IsSignedIn() { return signedIn; }
		public void SignIn() { signedIn = true; Debug.Log("GameServices: signed in"); }
		public void UpdateAchievement(GSAchievement achievement, float progress, int steps)
		{
			achievements[achievement.AndroidId] = progress;
			Debug.Log("GameServices: achievement " + achievement.AndroidId + " " + progress + " (" + steps + " steps)");
		}
		public void UpdateScore(GSLeaderboard board, float score)
		{
			scores[board.AndroidId] = score;
			Debug.Log("GameServices: score " + board.AndroidId + " " + score);
		}
		public void ShowLeaderboards() { Debug.Log("GameServices: leaderboards shown"); }
		public void ShowAchievements() { Debug.Log("GameServices: achievements shown"); }
	}

	public class InAppUnity
	{
		static InAppUnity instance;
		public static InAppUnity Instance { get { return instance ?? (instance = new InAppUnity()); } }

		// Products the store offers, with their prices: none unless a test sets them.
		public readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		public readonly List<string> restored = new List<string>();

		public string GetPrice(string productId)
		{
			string price;
			return prices.TryGetValue(productId, out price) ? price : null;
		}
		public void RestorePurchases() { Debug.Log("Store: restore purchases: " + restored.Count + " restored"); }
	}

	public static class RatingsManager
	{
		public static int timesAsked;
		public static void AskIfEnjoyingThenRateMe(Action onClosed)
		{
			timesAsked++;
			Debug.Log("RatingsManager: asked to rate");
			if (onClosed != null) onClosed();
		}
	}
}
