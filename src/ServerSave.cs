/*
 * Uploads a save string to the server, at most once per 30 seconds and only while the player is
 * logged in to Facebook, and reacts to the reply. SaveGame applies the time limit and starts
 * SaveToServer. SaveToServer posts a one-element JSON array as the form field jsonData and then
 * polls SaveUpdate, while isWaiting stops a second upload from starting during a pending one. A
 * successful reply raises savedGame, and an unknown_user reply passes the same data to
 * ServerCreateUser.CreateUser.
 */
using System;
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class ServerSave : MonoBehaviour
{
    public ServerCreateUser serverCreateUser;
    public LevelCheat levelCheat;
    // Events

    public event SavedGame savedGame;

    protected virtual void OnChanged(EventArgs e) {
        if (savedGame != null)
            savedGame(this, e);
    }

    WWW www;
    private bool isWaiting = false;
    private double lastCallTime = 0;
    string CurrentSaveData;

    void Start()
    {
        // Set sixty seconds back so the first SaveGame passes the 30-second check.
        lastCallTime = Time.time - 60;
    }

    public void SaveGame(string saveData)
    {
        // The window restarts even when SaveToServer then skips the upload because the player is
        // logged out or a request is pending. Such data is dropped, not queued.
        if ((Time.time - lastCallTime) >= 30)
        {
            CurrentSaveData = saveData;
            lastCallTime = Time.time;
            
            StartCoroutine(SaveToServer(ServerFiles.filePath, saveData));
        }
    }

    private IEnumerator SaveToServer(string URL, string saveData)
    {
        Debug.Log("-=--=-=-=-=-=-=-=-=-=-=-=-");
        Debug.Log("Saving User On Server");

        if (FacebookManager.Instance().IsLoggedIn() && !isWaiting)
        {
            isWaiting = true;
            JSONNode saveUser = new JSONClass();
            saveUser["_function"] = "user/save";
            saveUser["fId"] = FacebookManager.Instance().GetFacebookID();
            saveUser["fA"] = FacebookManager.Instance().AccessToken();
            saveUser["d"] = saveData;
            saveUser["s"] = LevelUpSystem.Instance().GetCurrentTotalXP().ToString();
            JSONNode functionContainer = new JSONArray();
            // In SimpleJSON a negative index appends, so the array holds just this one call.
            functionContainer[-1] = saveUser;
            WWWForm saveForm = new WWWForm();
            saveForm.AddField("jsonData", functionContainer.ToString());

            www = new WWW(URL + "?jsonKey=1", saveForm);

            yield return www;

            // The request is finished by this point, so the first SaveUpdate handles it and clears
            // isWaiting. The 20-tick cap ends the loop if it does not.
            int waitCount = 0;
            while (waitCount < 20 && isWaiting)
            {
                SaveUpdate();
                
                yield return new WaitForSeconds(1f);
                waitCount++;
            }


            isWaiting = false;
        }
        yield return 0;
    }

    private void SaveUpdate()
    {
        if (isWaiting && www.isDone)
        {
            isWaiting = false;
            if (String.IsNullOrEmpty(www.error))
            {
                print(www.text);


                JSONNode node = JSON.Parse(www.text);
                if (node["_functions"]["user/save"] != null)
                {
                    // o is read as the success flag; m carries the failure text that is checked
                    // for unknown_user.
                    if(!node["_functions"]["user/save"]["o"].AsBool)
                    {
                        print(node["_functions"]["user/save"]["m"]);
                        if(!String.IsNullOrEmpty(node["_functions"]["user/save"]["m"].ToString()) && node["_functions"]["user/save"]["m"].ToString().Contains("unknown_user"))
                        {
                            serverCreateUser.CreateUser(CurrentSaveData);
                        }

                    }else{
                        OnChanged (EventArgs.Empty);
                    }

                    
                }else if(node["Error"] != null){
                    Debug.Log("server save Error:" + node["Error"]);
                }
            }
            else
            {
                Debug.Log("Could not save to server :" + www.error);
            }
        }
    }

    public void ShowServerSaveMessageBox(string message)
    {
        // The empty callback means either answer just closes the box.
        AVMsgBox.Show("Server Save Failed", message, AVMsgBoxType.YES_NO, response => { });
    }
}
