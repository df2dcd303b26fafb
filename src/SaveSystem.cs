using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Ties saving together. At start it loads the local save (or an empty document for a new player,
/// which gets the level-1 rewards that way), then applies the seconds spent away to every timer.
/// SaveGame writes one document with every part's SaveObject and a time stamp, keeps it in
/// Application.persistentDataPath and hands it to ServerSave. Nothing is written before loading
/// has finished, so a half-loaded farm never replaces a save.
/// </summary>
public class SaveSystem : MonoBehaviour
{
	public static SaveSystem managerInstance;

	public BuildingSave buildingSave;
	public BugBuilding bugBuilding;
	public MetalDetectorMenu metalDetectorBuilding;
	public ShopBuilding shopBuilding;
	public SceneryObject sceneryObject;
	public ObjectTimeUpdater objectTimeUpdater;
	public ServerSave serverSave;
	public List<Character> characters = new List<Character>();
	public List<SandPile> sandPiles = new List<SandPile>();
	[HideInInspector]
	public bool hasUpdateTimeDiff = false;

	private const string saveFileName = "save.xml";
	private const string timeStampNode = "tS";
	private bool hasLoaded = false;

	public static SaveSystem Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned SaveSystem");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
	}

	// Loads once every part has run its Start (the visitors and the starting buildings exist).
	IEnumerator Start() {
		yield return null;
		LoadGame(File.Exists(SaveFilePath()) ? File.ReadAllText(SaveFilePath()) : string.Empty);
	}

	void OnApplicationQuit() {
		SaveGame();
	}

	static string SaveFilePath() {
		return Path.Combine(Application.persistentDataPath, saveFileName);
	}

	/// <summary>
	/// data is the save XML, or a server reply that carries it inside JSON quotes: the piece that
	/// holds "save" is the document. No such piece loads an empty document, as for a new player.
	/// </summary>
	public void LoadGame(string data) {
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		foreach(string piece in data.Split('"')){
			if(piece.Contains("save")){
				xmlDoc.LoadXml(piece);
			}
		}
		if(xmlDoc.DocumentElement == null){
			xmlDoc.AppendChild(xmlDoc.CreateElement("save"));
		}
		// On a farm that has loaded, the loaders would add to it: the data replaces the save and
		// the scene starts again to load it, with the tutorial stage set now where it has none.
		if(hasLoaded){
			hasLoaded = false;
			if(xmlDoc.GetElementsByTagName("tM").Count == 0){
				TutorialManager.Instance().SaveObject(xmlDoc);
			}
			File.WriteAllText(SaveFilePath(), xmlDoc.OuterXml);
			Application.LoadLevel(Application.loadedLevel);
			return;
		}

		hasLoaded = false;
		for(int i = 0; i < characters.Count; i++){
			characters[i].characterID = i;
		}

		// Counts first: loading them goes through AddObject, and the missions loaded later
		// overwrite the progress that AddObject gives them.
		ObjectAmounts.Instance().LoadObject(xmlDoc);
		// The level before the jobs, achievements and missions that depend on it.
		LevelUpSystem.Instance().LoadObject(xmlDoc);
		buildingSave.LoadObject(xmlDoc);
		AchivementManager.Instance().LoadObject(xmlDoc);
		metalDetectorBuilding.LoadObject(xmlDoc);
		SandPile.LoadObject(xmlDoc, metalDetectorBuilding.transform, ObjectValues.Instance(), this);
		foreach(LandArea landArea in FindObjectsOfType<LandArea>()){
			landArea.LoadObject(xmlDoc);
		}
		// MissionManager creates the mission generator, which then adds its saved missions and
		// tops them up.
		MissionManager.Instance().LoadObject(xmlDoc);
		MissionGenerator.Instance().LoadObject(xmlDoc);
		JobManager.Instance().LoadObject(xmlDoc);
		shopBuilding.LoadObject(xmlDoc);
		bugBuilding.LoadObject(xmlDoc);
		GiveRandomItem.Instance().LoadObject(xmlDoc);
		sceneryObject.LoadObject(xmlDoc);
		for(int i = 0; i < characters.Count; i++){
			characters[i].LoadObject(xmlDoc);
		}
		// Last: it resumes the tutorial on the loaded farm.
		TutorialManager.Instance().LoadObject(xmlDoc);
		hasLoaded = true;

		string timeStamp = GetTimeStamp(xmlDoc);
		if(timeStamp != string.Empty){
			double secondsAway = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - Int64.Parse(timeStamp)) / 1000.0;
			objectTimeUpdater.UpdateTimes(secondsAway);
		}
		else{
			// A new farm has no time away: the chests still load their timers and show.
			objectTimeUpdater.UpdateChestTimes(0);
		}
		hasUpdateTimeDiff = true;

		SaveGame();
	}

	public void SaveGame() {
		if(!hasLoaded){
			return;
		}

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.AppendChild(xmlDoc.CreateElement("save"));

		ObjectAmounts.Instance().SaveObject(xmlDoc);
		LevelUpSystem.Instance().SaveObject(xmlDoc);
		buildingSave.SaveObject(xmlDoc);
		AchivementManager.Instance().SaveObject(xmlDoc);
		metalDetectorBuilding.SaveObject(xmlDoc);
		for(int i = 0; i < sandPiles.Count; i++){
			sandPiles[i].SaveObject(xmlDoc);
		}
		foreach(LandArea landArea in FindObjectsOfType<LandArea>()){
			landArea.SaveObject(xmlDoc);
		}
		MissionManager.Instance().SaveObject(xmlDoc);
		MissionGenerator.Instance().SaveObject(xmlDoc);
		JobManager.Instance().SaveObject(xmlDoc);
		shopBuilding.SaveObject(xmlDoc);
		bugBuilding.SaveObject(xmlDoc);
		GiveRandomItem.Instance().SaveObject(xmlDoc);
		sceneryObject.SaveObject(xmlDoc);
		for(int i = 0; i < characters.Count; i++){
			characters[i].characterID = i;
			characters[i].SaveObject(xmlDoc);
		}
		TutorialManager.Instance().SaveObject(xmlDoc);

		XmlElement timeStamp = xmlDoc.CreateElement(timeStampNode);
		timeStamp.InnerText = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
		xmlDoc.DocumentElement.AppendChild(timeStamp);

		string data = xmlDoc.OuterXml;
		File.WriteAllText(SaveFilePath(), data);
		PlayerPrefs.Save();
		serverSave.SaveGame(data);
	}

	/// <summary>
	/// The save's time stamp (milliseconds since 1970, UTC), or empty when it has none.
	/// </summary>
	public string GetTimeStamp(XmlDocument xmlDoc) {
		XmlNodeList nodes = xmlDoc.GetElementsByTagName(timeStampNode);
		return nodes.Count > 0 ? nodes[0].InnerText : string.Empty;
	}
}
