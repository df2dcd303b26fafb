using UnityEngine;

/// <summary>
/// Debug switches for testing the game; all off in play.
/// </summary>
public class LevelCheat : MonoBehaviour
{
	public static LevelCheat managerInstance;

	public bool disableLevelPopups = false;
	public bool removeTimeRandomItem = false;
	public bool freeEverything = false;
	public bool instantBuild = false;
	public bool unlimitedBuildings = false;
	public bool tutorialCheat = false;

	public static LevelCheat Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned LevelCheat");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
	}
}
