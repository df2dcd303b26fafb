using UnityEngine;
using System.Collections;
using Facebook;
using SimpleJSON;

/// <summary>
/// The player's Facebook sign-in, which the game server knows the player by. The sign-in button
/// signs in, then asks the server for the player's save and hands it to the server-load prompt.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	public static FacebookManager managerInstance;

	public ButtonHandler signInButton;
	public ServerLoadMenu serverLoadMenu;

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

	void Start() {
		signInButton.buttonClickEventCustom += SignIn;
	}

	void SignIn(int buttonID) {
		FB.Login("public_profile", result => StartCoroutine(LoadFromServer()));
	}

	IEnumerator LoadFromServer() {
		JSONNode loadUser = new JSONClass();
		loadUser["_function"] = "user/load";
		loadUser["fId"] = GetFacebookID();
		loadUser["fA"] = AccessToken();
		JSONNode functionContainer = new JSONArray();
		functionContainer[-1] = loadUser;
		WWWForm loadForm = new WWWForm();
		loadForm.AddField("jsonData", functionContainer.ToString());

		WWW www = new WWW(ServerFiles.filePath + "?jsonKey=1", loadForm);
		yield return www;

		if(string.IsNullOrEmpty(www.error)){
			serverLoadMenu.gameObject.SetActive(true);
			serverLoadMenu.SetLoadedData(www.text);
		}else{
			Debug.Log("Could not load from server: " + www.error);
		}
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
