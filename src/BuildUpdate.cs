/*
 * Keeps one build-menu item's labels in step with game state: each time it is enabled it shows
 * either cost, currency icon and "count / limit", or a red unlock level, and BuildMenu toggles its
 * alert marker.
 */
using UnityEngine;

public class BuildUpdate : MonoBehaviour 
{
	public BuildMenu buildMenu;
	public MapController.ObjectTypes buildingType;
	
	public tk2dTextMesh buildingAmount;
	public tk2dTextMesh unlockMenu;
	public tk2dTextMesh costAmount;
	public tk2dSprite costSprite;
	public GameObject alertObject;
	
	ObjectValues objectValues;
	
	public void SetAlert(bool alertState)
	{
		// Requests are ignored once the count reaches the slot limit, so the marker keeps whatever
		// state it had.
		if(ObjectAmounts.Instance().GetObject(buildingType) < ObjectValues.Instance().GetBuildingPlaceAmount(buildingType))
		{
		 	alertObject.SetActive(alertState);
		}
	}
	
	public bool isAlertActive()
	{
		return alertObject.activeSelf;
	}
	
	void OnEnable()
	{
		objectValues = ObjectValues.Instance();
		if(LevelUpSystem.Instance().currentLevel >= objectValues.GetUnlockLevel(buildingType))
		{
			unlockMenu.gameObject.SetActive(false);
			costAmount.gameObject.SetActive(true);
			costSprite.gameObject.SetActive(true);
			buildingAmount.gameObject.SetActive(true);
			
			if(GlobalConstants.IsGemCost(buildingType) == true)
			{
				costSprite.SetSprite("gem");
			}
			else
			{
				costSprite.SetSprite("coin");
			}
			
			buildingAmount.text = ObjectAmounts.Instance().GetObject(buildingType) + " / " 
									+ objectValues.GetBuildingPlaceAmount(buildingType);
	
			costAmount.text = objectValues.GetCostAmount(buildingType).ToString();
	
			// Any count other than the limit switches the alert on; OnEnable never switches it
			// off.
			if(ObjectAmounts.Instance().GetObject(buildingType) != ObjectValues.Instance().GetBuildingPlaceAmount(buildingType))
			{
				alertObject.SetActive(true);
			}
		}
		else
		{
			unlockMenu.text = "Unlock At " + objectValues.GetUnlockLevel(buildingType);
			unlockMenu.color = Color.red;
		}
	}
}
