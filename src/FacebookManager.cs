using UnityEngine;
using Facebook;

/// <summary>
/// The player's Facebook sign-in, which the game server knows the player by.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager managerInstance;

	public static FacebookManager Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned FacebookManager");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
		FB.Init(null);
	}

	public bool IsLoggedIn() {
		return FB.IsLoggedIn;
	}

	public string GetFacebookID() {
		return FB.UserId;
	}

	public string AccessToken() {
		return FB.AccessToken;
	}
}
