// Stand-in for the Facebook SDK (a sign-in service): Login signs in a local user at once.
using System;

namespace Facebook
{
	public class FBResult
	{
		public string Error;
		public string Text;
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; }
		public static string AccessToken { get; private set; }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		// Signs in the local user of this machine.
		public static void Login(string scope, Action<FBResult> callback)
		{
			IsLoggedIn = true;
			UserId = "local-" + Environment.UserName;
			AccessToken = "local-token-" + Environment.UserName;
			if (callback != null) callback(new FBResult { Text = "{\"user_id\":\"" + UserId + "\"}" });
		}

		public static void Logout()
		{
			IsLoggedIn = false;
			UserId = null;
			AccessToken = null;
		}
	}
}

// The namespace the game's files name; they call nothing in it.
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
