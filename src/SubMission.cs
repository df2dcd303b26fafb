/*
 * Holds one mission objective: its type, the object it counts, the object its icon shows, the
 * target amount and text, plus progress in currentValue and hasCompleted.
 */
using UnityEngine;

public class SubMission 
{
	public enum SubMissionType
	{
		NameAnimal,
		FeedAnimal,
		ProduceObject,
		SpeedUpGem,
		CollectBuilding,
		CollectCrop,
		BrushAnimal,
		CompleteOrder,
		SellItems,
		FindItemMetalDetector,
		UpgradeBarn,
		UpgradeSilo
	};
	
	public SubMissionType subMissionType;
	public MapController.ObjectTypes objectType;
	public MapController.ObjectTypes objectTypeGraphic;
	public int amountValueMax;
	public string missionDescription;
	
	public int currentValue = 0;
	public bool hasCompleted = false;
	
	//Shallow Copy
	public void CopyShallow(SubMission copyMission)
	{
		// Copies only the definition fields; currentValue and hasCompleted keep this instance's
		// own progress.
		subMissionType = copyMission.subMissionType;
		objectType = copyMission.objectType;
		objectTypeGraphic = copyMission.objectTypeGraphic;
		amountValueMax = copyMission.amountValueMax;
		missionDescription = copyMission.missionDescription;
	}
}
