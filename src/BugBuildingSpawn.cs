/*
 * Places the bug building under the parent's MapObjects child at start, then each frame shows an
 * alert while the linked building reports finished research and hides it otherwise.
 */
using UnityEngine;

public class BugBuildingSpawn : MonoBehaviour {

	public BugBuilding bugBuilding;

	public GameObject alert;

	// Use this for initialization
	void Start () {
		Transform spawnPoint = transform.parent.FindChild ("MapObjects");
		BuildingPlacer.Instance ().PlaceInitalBuilding (MapController.ObjectTypes.BugBuilding, "BugBuilding", spawnPoint);
	}

	public void Update(){
		if (bugBuilding != null) {
			if (bugBuilding.isResearchFinishedState ()) {
				if (!alert.activeSelf) {
					// Plays only on the frame the alert turns on.
					SoundManager.Instance.PlayOnShotClip (SoundManager.SoundClips.BUG_RESEARCH_COMPLETE);
				}
				alert.SetActive (true);
			} else {
				if (alert.activeSelf) {
					alert.SetActive (false);
				}
			}
		}
	}

}
