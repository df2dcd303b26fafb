using UnityEngine;

/// <summary>
/// Shows and hides the HUD; while it is hidden no tile menu opens.
/// </summary>
public class HUDController : MonoBehaviour
{
	public static HUDController managerInstance;

	public GameObject[] hudObjects;
	[HideInInspector]
	public bool hudEnabled = true;

	public static HUDController Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned HUDController");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
	}

	public void EnableHUD() {
		SetHUD(true);
	}

	public void DisableHUD() {
		SetHUD(false);
	}

	void SetHUD(bool enabled) {
		hudEnabled = enabled;
		for(int i = 0; i < hudObjects.Length; i++){
			hudObjects[i].SetActive(enabled);
		}
	}
}
