/*
 * Drives the build menu. Tab buttons switch which scroll list is visible. Releasing a list item,
 * if it was a tap rather than a scroll, checks unlock level, funds and free slots, then hands the
 * chosen type to the placement objects. Item i of scrollListButtons stands for buildingTypes[i],
 * and the tab arrays share one tab index, so these arrays must stay aligned.
 * CheckUnlockedBuildings lights item, tab and HUD alerts, clicks clear them, and RemoveAlert drops
 * the HUD alert once no tab alert remains.
 */
using UnityEngine;

public class BuildMenu : MonoBehaviour 
{
	public CreateBuilding createBuilding;
	public GameObject[] tabAlerts;
	public GameObject hudAlert;
	public ButtonHandler[] scrollButtons;
	public tk2dSprite[] scrollButtonFront;
	public tk2dSprite[] scrollButtonBackdrop;
	public ButtonHandler[] scrollListButtons;
	public tk2dUIScrollableArea[] scrollObjects;
	public GameObject[] scrollContentObjects;
	int scrollObjectID = 0;
	/// <summary>
	/// Content position recorded by Update at each mouse press; ClickScrollItem compares against it
	/// to tell a tap from a drag.
	/// </summary>
	float previousScrollY;
	
	public MapController.ObjectTypes[] buildingTypes;
	
	ObjectValues objectValues;
	LevelUpSystem levelUpSystem;
	BuildingPlacer buildPlacer;
	
	int currentOpenedTab = 0;	
	
	void Awake()
	{
		// Each button gets its array position as its ID, which the custom events pass back to the
		// handlers.
		for(int i = 0; i < scrollButtons.Length; i++)	
		{
			scrollButtons[i].buttonHandlerID = i;
			scrollButtons[i].buttonClickEventCustom += ChangeScrollLists;
		}
		for(int i = 0; i < scrollListButtons.Length; i++)
		{
			scrollListButtons[i].buttonHandlerID = i;
			scrollListButtons[i].buttonReleaseEventCustom += ClickScrollItem;
		}
		
		levelUpSystem = LevelUpSystem.Instance();
	}
	
	void Start () 
	{
		objectValues = ObjectValues.Instance();
		buildPlacer = BuildingPlacer.Instance();
	}
	
	void ChangeScrollLists(int buttonID)
	{
		// Dim the old tab to half gray and hide its list, then show and brighten the new one and
		// clear its alert.
		scrollButtonFront[scrollObjectID].color = new Color(0.5f, 0.5f, 0.5f);
		scrollButtonBackdrop[scrollObjectID].color = new Color(0.5f, 0.5f, 0.5f);
		scrollObjects[scrollObjectID].gameObject.SetActive(false);
		scrollObjectID = buttonID;
		scrollObjects[scrollObjectID].gameObject.SetActive(true);
		scrollButtonFront[scrollObjectID].color = new Color(1.0f, 1.0f, 1.0f);
		scrollButtonBackdrop[scrollObjectID].color = new Color(1.0f, 1.0f, 1.0f);
		currentOpenedTab = buttonID;
		tabAlerts[buttonID].SetActive(false);
	}
	
	void ClickScrollItem(int buttonID)
	{
		// A release counts as a tap only if the content moved less than 0.0015 units since the
		// press; a drag from 2.000 to 1.950 gives 0.05 and is ignored.
		float scrollDelta = previousScrollY - scrollContentObjects[scrollObjectID].transform.position.y;
		
		if(scrollDelta < 0.0015f && scrollDelta > -0.0015f)
		{
			int i = buttonID;
			if(levelUpSystem.currentLevel >= objectValues.GetUnlockLevel(buildingTypes[i]))	
			{
				bool isGemCost = GlobalConstants.IsGemCost(buildingTypes[i]);
				bool insufficientFunds = false;
				
				// Gem-cost types are checked against diamonds, all others against coins.
				if(isGemCost == false)
				{
					if(levelUpSystem.coinsAmount < objectValues.GetCostAmount(buildingTypes[i]))
					{
						insufficientFunds = true;
					}
				}
				else
				{
					if(levelUpSystem.diamondsAmount < objectValues.GetCostAmount(buildingTypes[i]))
					{
						insufficientFunds = true;
					}
				}
					
				// Too little currency: record this item as the transaction location in
				// AnalayticManager and offer the matching purchase menu.
				if(insufficientFunds == true)
				{
					int remainingCost = CalculateRemainingCost(i, isGemCost);
					
					if(levelUpSystem.currentLevel >= objectValues.GetUnlockLevel(buildingTypes[i]))	
					{
						if(isGemCost == false)
						{
							AnalayticManager.lastTransactionLocationCoins = "BuildMenu" + buildingTypes[i].ToString();
							AVMsgBox.Show("No Coins", "Would You Like to Buy More?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response)
							{
								if(response == AVMsgBoxResponse.AVMSG_BOX_RESPONSE_YES)
								{
									ForegroundMenus.Instance().ShowMenu((int)ForegroundMenus.MenuTypes.IAPCoin);
								}
							}, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.04f));
						}
						else
						{
							AnalayticManager.lastTransactionLocationGems = "BuildMenu" + buildingTypes[i].ToString();
							AVMsgBox.Show("No Gems", "Would You Like to Buy More?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response)
							{
								if(response == AVMsgBoxResponse.AVMSG_BOX_RESPONSE_YES)
								{
									ForegroundMenus.Instance().ShowMenu((int)ForegroundMenus.MenuTypes.IAPGems);
								}
							}, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.04f));
						}
					}
				}
				else if(ObjectAmounts.Instance().GetObject(buildingTypes[i]) >= objectValues.GetBuildingPlaceAmount(buildingTypes[i]))
				{
					// Every slot for this type is used; the dialog is skipped if another one is
					// already showing.
					if(AVMsgBox.IsShowingDialog() == false)
					{	
						AVMsgBox.Show("No Building Slots", "Press Ok to Continue");
					}
				}
				else
				{
					// The tab alert is cleared only if this item's alert was on and SetAlert
					// switched it off, so clicking an item without an alert leaves the tab alert
					// alone.
					BuildUpdate buildUpdate = scrollListButtons[i].GetComponent<BuildUpdate>();
					bool before = buildUpdate.isAlertActive();
					buildUpdate.SetAlert(false);
					bool after = buildUpdate.isAlertActive();
					
					if(tabAlerts[currentOpenedTab].activeSelf == true)
					{							
						if(after == false && before == true)
						{
							tabAlerts[currentOpenedTab].SetActive(false);
						}
					}
					SetupBuilding(i);
				}
			}
		}
	}
	
	/// <summary>
	/// Copies the type's name, prefab path "Buildings/&lt;name&gt;" and size into both
	/// BuildingPlacer and createBuilding, then activates createBuilding and hides the menus.
	/// </summary>
	void SetupBuilding(int i)
	{
		string buildingName = objectValues.GetObjectName(buildingTypes[i]);
		buildPlacer.buildingName = buildingName;
		buildPlacer.buildingPrefabName = "Buildings/" + buildingName;
		buildPlacer.buildingSize = GlobalConstants.GetBuildingSize(buildingName);
		
		createBuilding.objectType = buildingTypes[i];
		
		createBuilding.buildingPrefabName = "Buildings/" + buildingName;
		createBuilding.buildingName = buildingName;
	
		createBuilding.buildingSize = GlobalConstants.GetBuildingSize(buildingName);
		
		// Soil is in the Building group but still gets isBuilding false.
		if(objectValues.GetObjectGroup(buildingTypes[i]) == ObjectValues.ObjectGroupType.Building
			&& buildingTypes[i] != MapController.ObjectTypes.Soil)
		{
			createBuilding.isBuilding = true;
		}
		else
		{
			createBuilding.isBuilding = false;
		}
		
		createBuilding.gameObject.SetActive(true);
		
		TileMenus.Instance().HideMenus();
		ForegroundMenus.Instance().HideMenus();
	}
	
	/// <summary>
	/// Returns cost minus balance when that is not negative, otherwise the full cost; cost 500 with
	/// 320 coins gives 180, with 600 coins gives 500.
	/// </summary>
	int CalculateRemainingCost(int i, bool isGem)
	{
		int remainingCost = 0;
		
		if(isGem == false)
		{
			if(objectValues.GetCostAmount(buildingTypes[i]) - levelUpSystem.coinsAmount >= 0)
			{
				remainingCost = objectValues.GetCostAmount(buildingTypes[i]) - levelUpSystem.coinsAmount;
			}
			else
			{
				remainingCost = objectValues.GetCostAmount(buildingTypes[i]);
			}
		}
		else
		{
			if(objectValues.GetCostAmount(buildingTypes[i]) - levelUpSystem.diamondsAmount >= 0)
			{
				remainingCost = objectValues.GetCostAmount(buildingTypes[i]) - levelUpSystem.diamondsAmount;
			}
			else
			{
				remainingCost = objectValues.GetCostAmount(buildingTypes[i]);
			}
		}
		
		return remainingCost;
	}
	
	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			previousScrollY = scrollContentObjects[scrollObjectID].transform.position.y;
		}
	}
	
	/// <summary>
	/// For each type unlocked at newLevel whose count differs from its slot limit, lights the item,
	/// its tab from GlobalConstants.GetTabIndex, and the HUD alert.
	/// </summary>
	public void CheckUnlockedBuildings(int newLevel)
	{
		for(int i = 0; i < buildingTypes.Length; i++)
		{
			if(ObjectValues.Instance().GetUnlockLevel(buildingTypes[i]) <= newLevel &&
				ObjectAmounts.Instance().GetObject(buildingTypes[i]) != ObjectValues.Instance().GetBuildingPlaceAmount(buildingTypes[i]))
			{
				BuildUpdate buildUpdate = scrollListButtons[i].GetComponent<BuildUpdate>();
				buildUpdate.SetAlert(true);
			
				int tabID = GlobalConstants.GetTabIndex(buildingTypes[i]);
				tabAlerts[tabID].SetActive(true);
			
				hudAlert.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Turns the HUD alert off only when no tab alert is active.
	/// </summary>
	public void RemoveAlert()
	{
		bool isTabAlertOn = false;
	
		for(int i = 0; i < tabAlerts.Length; i++)
		{
			if(tabAlerts[i].activeSelf == true)
			{
				isTabAlertOn = true;
				break;
			}
		}
		
		if(isTabAlertOn == false)
		{
			hudAlert.SetActive(false);
		}
	}
}
