/*
 * Holds menu objects and their open buttons behind a static instance that Instance() returns,
 * logging an error while it is unset.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
    public static PopupManager managerInstance;

	public GameObject[] menuObjects;
	public ButtonHandler[] openMenuButton;

	public static PopupManager Instance() {
		if(managerInstance == null) {
			Debug.LogError("Havn't Assigned PopupManager");
		}
		return managerInstance;
	}
	
	public enum MenuTypes {
		IAPCoin, IAPGems, Options, BuidMenu
	}
}
