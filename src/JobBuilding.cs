/*
 * Places the jobs board building under the sibling MapObjects transform when the scene starts.
 */
using UnityEngine;

public class JobBuilding : MonoBehaviour 
{
	void Start()
	{
		Transform mapObjects = transform.parent.FindChild ("MapObjects");
		BuildingPlacer.Instance().PlaceInitalBuilding(MapController.ObjectTypes.JobsBoard,"JobBuilding",mapObjects);
	}
}
