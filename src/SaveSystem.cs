using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Ties saving together (its own issue fills it in).
/// </summary>
public class SaveSystem : MonoBehaviour
{
	public static SaveSystem managerInstance;

	public BuildingSave buildingSave;
	public BugBuilding bugBuilding;
	public MetalDetectorMenu metalDetectorBuilding;
	public List<Character> characters = new List<Character>();
	public List<SandPile> sandPiles = new List<SandPile>();
	[HideInInspector]
	public bool hasUpdateTimeDiff = false;

	public static SaveSystem Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned SaveSystem");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
	}

	public void SaveGame() {
	}

	public void LoadGame(string data) {
	}

	public string GetTimeStamp(XmlDocument xmlDoc) {
		return "0";
	}
}
