/*
 * Shows one shared "Unlock At" label at the tapped point; Start finds the object by name and hides
 * it.
 */
using UnityEngine;

public class UnlockWarning : MonoBehaviour
{
	public static GameObject unlockWarning;
	
	void Start ()
	{
		unlockWarning = GameObject.Find("UnlockWarningObj");
		unlockWarning.SetActive(false);
	}
	
	public static void SpawnUnlockWarning(int unlockLevel){
		
		Vector3 touchLocation = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// Deactivating first makes a repeat call re-enable the label even while it is already
		// showing.
		unlockWarning.SetActive(false);
		unlockWarning.SetActive(true);
		unlockWarning.transform.position = new Vector3(touchLocation.x,touchLocation.y, -DepthCalculator.NumberDepth(2500));
		unlockWarning.GetComponent<tk2dTextMesh>().text = "Unlock At " + unlockLevel.ToString();
		
	}
}
