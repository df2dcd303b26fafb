using UnityEngine;
using System.Collections;
using SimpleJSON;

/// <summary>
/// Creates the signed-in user on the game server with a first save, when the server does not know
/// the user yet (ServerSave's "unknown_user" reply).
/// </summary>
public class ServerCreateUser : MonoBehaviour
{
	public void CreateUser(string saveData) {
		StartCoroutine(CreateOnServer(ServerFiles.filePath, saveData));
	}

	IEnumerator CreateOnServer(string URL, string saveData) {
		JSONNode createUser = new JSONClass();
		createUser["_function"] = "user/create";
		createUser["fId"] = FacebookManager.Instance().GetFacebookID();
		createUser["fA"] = FacebookManager.Instance().AccessToken();
		createUser["d"] = saveData;
		createUser["s"] = LevelUpSystem.Instance().GetCurrentTotalXP().ToString();
		JSONNode functionContainer = new JSONArray();
		functionContainer[-1] = createUser;
		WWWForm createForm = new WWWForm();
		createForm.AddField("jsonData", functionContainer.ToString());

		WWW www = new WWW(URL + "?jsonKey=1", createForm);
		yield return www;

		if(string.IsNullOrEmpty(www.error)){
			JSONNode node = JSON.Parse(www.text);
			Debug.Log("Server create user: " + node["_functions"]["user/create"]["o"].AsBool);
		}else{
			Debug.Log("Could not create user on server: " + www.error);
		}
	}
}
