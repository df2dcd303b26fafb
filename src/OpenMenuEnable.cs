/*
 * Opens menuToOpen and flags MoveController while enabled; on disable, it closes the menu and
 * clears the mission and job alerts.
 */
using UnityEngine;

public class OpenMenuEnable : MonoBehaviour 
{
	public GameObject menuToOpen;
	
	void OnEnable()
	{
		menuToOpen.SetActive (true);
		MoveController.isOtherMenuOpen = true;
	}
	
	void OnDisable()
	{
		if(MissionManager.Instance() != null)
		{
			MissionManager.Instance().RemoveAlerts();
		}
		if(JobManager.Instance() != null)
		{
			JobManager.Instance().RemoveAlerts();
		}
			
		menuToOpen.SetActive (false);
		MoveController.isOtherMenuOpen = false;
	}
}
