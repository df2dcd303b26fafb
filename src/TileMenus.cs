/*
 * Opens context menus for what the player taps on the map. On release of a short tap, LateUpdate
 * matches the tapped building, scenery or tile against parallel menu lists and calls OpenMenu, or
 * closes the open menu when nothing matches. OpenMenu places and scales the chosen menu, hides the
 * rest, fires tutorial and message events and sets a camera target that LateUpdate eases toward
 * while a menu is open. currentOpenMenuID, currentObjectType and isInMenu describe the open menu
 * and are reset together whenever menus close. Locked items show UnlockWarning.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMenus : MonoBehaviour
{
	/// <summary>
	/// While true, LateUpdate ignores taps; OpenMenu clears it when the HUD is off.
	/// </summary>
	public static bool isHoldingDragButton = false;
	
	public static TileMenus managerInstance;
	/// <summary>
	/// menuObjects, objectTileIDs, menuCenterCam, isBuildingMenu and buildingNames are parallel:
	/// one index describes one menu, so they must keep the same length and order, as
	/// RemoveMenuObject does.
	/// </summary>
	public List<GameObject> menuObjects = new List<GameObject>();
	public List<MapController.ObjectTypes> objectTileIDs = new List<MapController.ObjectTypes>();
	public List<Transform> menuCenterCam = new List<Transform>();
	public List<bool> isBuildingMenu = new List<bool>();
	public List<string> buildingNames = new List<string>();
	public GameObject panelObject; 
	[HideInInspector]
	public Vector3 selectedMenuWorldPos;
	[HideInInspector]
	public double touchOpenTime;
	[HideInInspector]
	public Vector3 target;
	[HideInInspector]
	public bool isInMenu = false;
	private bool mousePressed = false;
	private double lastTouchTime;
	private int currentOpenMenuID = 0;
	public MapController.ObjectTypes currentObjectType = MapController.ObjectTypes.Netural;
	private bool isMenuDisabled = false;
	public UnlockLand unlockLand;
	
	public static TileMenus Instance(){
		
		// Logs an error, but still returns null, if no instance has run Awake.
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned TileMenus");
		}
		
		return managerInstance;
	}
	
	void Awake(){
		managerInstance = this;
	}
	
	void Start () {
		lastTouchTime = Time.time;
		target = Camera.main.transform.position;
	}
	
	public void RemoveMenuObject(GameObject menuGameObject){
		
		// An unknown object is logged and ignored. Otherwise its entry leaves every parallel list,
		// and all menus close with their state reset, since the stored index may no longer point
		// at the same menu.
		int menuIndex = menuObjects.IndexOf(menuGameObject);
		if (menuIndex == -1) {
			print ("menuGameObject Null");
			return;
		}
		
		menuObjects.RemoveAt(menuIndex);
		objectTileIDs.RemoveAt(menuIndex);
		menuCenterCam.RemoveAt(menuIndex);
		isBuildingMenu.RemoveAt(menuIndex);
		buildingNames.RemoveAt(menuIndex);
		
		currentOpenMenuID = 0;
		currentObjectType = MapController.ObjectTypes.Netural;
		isInMenu = false;
		
		for(int i = 0; i < menuObjects.Count; i++){
			menuObjects[i].transform.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Blocks input for one LateUpdate pass only, since LateUpdate clears the flag at its end.
	/// </summary>
	public void DisableMenuForFrame(){
		isMenuDisabled = true;
	}
	
	void LateUpdate () {
		MapController mapControllerInstance = MapController.Instance();

		// Taps count only while no building is being created or moved, no drag button is held and
		// the map is not being panned.
		if(!isMenuDisabled && !CreateBuilding.isInCreating && !MoveBuilding.isInMoving && !TileMenus.isHoldingDragButton && !MoveController.isMovingOnMap){
			if(Input.GetMouseButtonDown(0)){
				mousePressed = true;
				lastTouchTime = Time.time;
			}
			
			// The decision happens on release, so OpenMenu can compare the press time in
			// lastTouchTime with touchOpenTime.
			if(mousePressed && Input.GetMouseButtonUp(0)){
				mousePressed = false;

				
				// A tap counts when it hit a Building or Scenery object, or hit nothing at all.
				bool isInValildRange = (RaycastManager.didHit && RaycastManager.hitObject != null && (RaycastManager.hitObject.tag == "Building" || RaycastManager.hitObject.tag == "Scenery")) || !RaycastManager.didHit;

				
				if(isInValildRange){
					int currentTileID = mapControllerInstance.mapOffset;
					
					// On the grid, a raycast hit chooses the menu whose parent is the hit object's
					// grandparent; with no hit, the menu whose type matches the tile's type. A
					// match above the player's level shows the unlock warning instead.
					if(mapControllerInstance.isInGrid()){
						bool isFoundObject = false;
						for(int i = 0; i < menuObjects.Count && !isFoundObject; i++){
							
							
							bool objectOnTop = mapControllerInstance.mapGrid[currentTileID] == objectTileIDs[i];
							
							int unLockLevel = ObjectValues.Instance().GetUnlockLevel(objectTileIDs[i]);
							if(RaycastManager.didHit && RaycastManager.hitObject != null){
								
								
								if(RaycastManager.hitObject.tag == "Building"){
									
									if(menuObjects[i].transform.parent == RaycastManager.hitObject.transform.parent.parent){
										
										if(unLockLevel <= LevelUpSystem.Instance().currentLevel){
											OpenMenu(i, objectTileIDs[i]);
											isFoundObject = true;
											break;
										}
										else{
											UnlockWarning.SpawnUnlockWarning(unLockLevel);
											break;
										}
									}
									
								}
								else if(RaycastManager.hitObject.tag == "Scenery") {
									if(menuObjects[i].transform.parent == RaycastManager.hitObject.transform.parent.parent){
										
										if(unLockLevel <= LevelUpSystem.Instance().currentLevel){
											OpenMenu(i, objectTileIDs[i]);
											isFoundObject = true;
											break;
										}
										else{
											UnlockWarning.SpawnUnlockWarning(unLockLevel);
											break;
										}
									}
								}
							}
							else if(objectOnTop && GlobalConstants.CanOpenMenu(mapControllerInstance.mapGrid[currentTileID])){
								// For locked land, the locked LandArea containing the tile gives
								// its name; the menu whose buildingNames entry equals it opens,
								// and unlockLand is told the area. The break leaves only the name
								// loop; isFoundObject stops the outer loop.
								if(mapControllerInstance.mapGrid[currentTileID] == MapController.ObjectTypes.LandRestricted){
									LandArea[] allLandAreas = GameObject.FindObjectsOfType<LandArea>();
									
									foreach(LandArea landArea in allLandAreas){
										if(!landArea.isUnlocked() && landArea.isLocationInArea(currentTileID)){
											for(int k = 0; k < buildingNames.Count; k++){
												if(buildingNames[k].Equals(landArea.transform.name)){
													OpenMenu(k, objectTileIDs[k]);

													if(unlockLand != null){
														unlockLand.SetLandArea(landArea);
													}
													isFoundObject = true;
													break;
												}
											}
										}
									}
								}else{
									if(unLockLevel <= LevelUpSystem.Instance().currentLevel){
										// Several buildings can share one type, so a building menu
										// opens only when the map's building name at this tile
										// equals the menu's parent name; otherwise the search goes
										// on.
										if(isBuildingMenu[i] && mapControllerInstance.buildingNames[currentTileID] != menuObjects[i].transform.parent.name){
											continue;
										}
										OpenMenu(i, objectTileIDs[i]);
										isFoundObject = true;
										break;
									}
									else{
										// No break, so a later entry of the same type can still
										// open or warn.
										UnlockWarning.SpawnUnlockWarning(unLockLevel);
									}
								}
							}
							else{
								// With no hit and no matching tile, this menu is hidden; if it is
								// the open one, the tutorial close event fires first.
								if(currentOpenMenuID == i && currentObjectType != MapController.ObjectTypes.Netural){
									TutorialManager.Instance().CloseMenuEvent(currentObjectType);
								}
								
								menuObjects[i].transform.gameObject.SetActive(false);
							}
						}
						
						if(!isFoundObject){
							if(RaycastManager.hitObject != null && RaycastManager.hitObject.tag == "Scenery"){
								// Scenery sits four levels below its LandArea; scenery on locked
								// land opens that land's menu by name. hitObject is cleared
								// afterwards either way.
								LandArea landArea = RaycastManager.hitObject.transform.parent.parent.parent.parent.GetComponent<LandArea>();
								if(landArea != null){
									if(!landArea.isUnlocked()){
										for(int k = 0; k < buildingNames.Count; k++){
											if(buildingNames[k].Equals(landArea.transform.name)){
												OpenMenu(k, objectTileIDs[k]);

												if(unlockLand != null){
													unlockLand.SetLandArea(landArea);
												}
												isFoundObject = true;
												break;
											}
										}
										
									}
									
								}

								RaycastManager.hitObject = null;
							}else{
								// A tap that opens nothing closes the menu still showing, as a tap
								// off the grid does.
								if(currentObjectType != MapController.ObjectTypes.Netural && menuObjects[currentOpenMenuID].activeSelf){
									TutorialManager.Instance().CloseMenuEvent(currentObjectType);
								}
								HideMenus();
								currentOpenMenuID = 0;
								currentObjectType = MapController.ObjectTypes.Netural;
								isInMenu = false;
							}
						}
					}
					else{
						// Off the grid every menu closes; a Building hit can then still open its
						// own menu by the same parent match.
						if(currentObjectType != MapController.ObjectTypes.Netural){
							TutorialManager.Instance().CloseMenuEvent(currentObjectType);
						}
						currentOpenMenuID = 0;
						isInMenu = false;
						currentObjectType = MapController.ObjectTypes.Netural;
						for(int i = 0; i < menuObjects.Count; i++){
							menuObjects[i].transform.gameObject.SetActive(false);
						}
						bool isFoundObject = false;
						
						if(RaycastManager.didHit && RaycastManager.hitObject.tag == "Building"){
							for(int i = 0; i < menuObjects.Count && !isFoundObject; i++){
								int unLockLevel = ObjectValues.Instance().GetUnlockLevel(objectTileIDs[i]);
								if(menuObjects[i].transform.parent == RaycastManager.hitObject.transform.parent.parent){
									
									if(unLockLevel <= LevelUpSystem.Instance().currentLevel){
										OpenMenu(i, objectTileIDs[i]);
										isFoundObject = true;
										break;
									}
									else{
										UnlockWarning.SpawnUnlockWarning(unLockLevel);
										break;
									}
								}
							}
						}
					}

				}
				
				
			}
			
			if(isInMenu){
				float distance = Vector3.Distance(target, Camera.main.transform.position);
				// Each frame the camera covers 7% of the remaining x,y gap until it is within
				// 0.02: from 1 unit away it moves 0.07, then 0.0651.
				if(distance > .02f && distance > -.02f){
					
					Vector3 smoother = (target - Camera.main.transform.position) * 0.07f;
					Camera.main.transform.position += new Vector3(smoother.x, smoother.y, 0);
				}
				
			}
		}
		isMenuDisabled = false;
	}
	
	public void OpenMenu(int menuID, MapController.ObjectTypes currentType){
		
		if(HUDController.Instance().hudEnabled){
			float currentScale = MapController.GetScaleZoom() * MapController.globalScale;
			bool canOpenMenu = true;
			// While a Barn, Silo, BugBuilding, JobsBoard or Shop menu is current, any call just
			// closes all menus and returns, so the next tap dismisses that menu instead of opening
			// another.
			if(currentObjectType != MapController.ObjectTypes.Netural){
				if(currentObjectType == MapController.ObjectTypes.Barn || currentObjectType == MapController.ObjectTypes.Silo
				   || currentObjectType == MapController.ObjectTypes.BugBuilding ||  currentObjectType == MapController.ObjectTypes.JobsBoard
				   || currentObjectType == MapController.ObjectTypes.Shop){
					for(int i = 0; i < menuObjects.Count; i++){
						menuObjects[i].transform.gameObject.SetActive(false);
					}
					
					currentObjectType = MapController.ObjectTypes.Netural;
					isInMenu = false;
					currentOpenMenuID = 0;
					return;
				}
			}
			
			if(currentType == MapController.ObjectTypes.Flower){
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.BugCatch, null, false));
			}else if(currentType == MapController.ObjectTypes.AppleTree){
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.Tree, null, false));
			}
			
			// During the building tutorial, only the type the tutorial names may open; Netural
			// means no limit.
			if(TutorialManager.isTutorialBuildings){
				
				MapController.ObjectTypes checkType = TutorialManager.Instance().GetCurrentBuildingType();
				if(checkType != MapController.ObjectTypes.Netural){
					if(currentType != checkType){
						canOpenMenu = false;
					}
				}
			}
			
			// E.g. with touchOpenTime 0.3, a release 0.5 s after the press opens nothing.
			if(canOpenMenu && Time.time - lastTouchTime <= touchOpenTime){
				
				TutorialManager.Instance().OpenMenuEvent(currentType);
				
				// Plain menus appear at the tapped point, building menus at the x,y of their
				// menuCenterCam anchor, each at its own fixed depth.
				if(!isBuildingMenu[menuID]){
					Vector3 ray = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
					selectedMenuWorldPos = new Vector3(ray.x, ray.y, -DepthCalculator.NumberDepth(1800));
					menuObjects[menuID].transform.position = selectedMenuWorldPos;
				}else{
					Vector3 ray = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
					selectedMenuWorldPos = new Vector3(menuCenterCam[menuID].position.x, menuCenterCam[menuID].position.y, 0f) +  new Vector3(0f, 0f, -DepthCalculator.NumberDepth(4500));
					menuObjects[menuID].transform.position = selectedMenuWorldPos;
				}
				
				MessagesManager.Instance().ClickBuildingFirstTimeEvent(currentType);
				MessagesManager.Instance().ClickBuildingLevelEvent(currentType, LevelUpSystem.Instance().currentLevel);
				
				// The crop-menu tutorial is queued when the menu's owner has a CropMenus child and
				// Soil is unlocked.
				if(menuObjects[menuID].transform.parent.parent.FindChild("CropMenus") && LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.Soil)){
					ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CropMenu, null, false));
				}
				
				// Every menu is hidden and the state reset before this one shows, so only one menu
				// in the list is active.
				for(int i = 0; i < menuObjects.Count; i++){
					menuObjects[i].transform.gameObject.SetActive(false);
				}
				
				currentObjectType = MapController.ObjectTypes.Netural;
				isInMenu = false;
				currentOpenMenuID = 0;
				
				menuObjects[menuID].transform.localScale = new Vector3(currentScale, currentScale, currentScale);
				
				menuObjects[menuID].transform.gameObject.SetActive(true);
				if(isBuildingMenu[menuID]){
					Vector3 dirFromAtoB = menuObjects[menuID].transform.position - Camera.main.transform.position;
					target = Camera.main.transform.position + new Vector3(dirFromAtoB.x, dirFromAtoB.y, 0f);
				}else{
					Vector3 dirFromAtoB = menuObjects[menuID].transform.position - Camera.main.transform.position;
					target = Camera.main.transform.position + new Vector3(dirFromAtoB.x, dirFromAtoB.y, 0f);
				}
				
				isInMenu = true;
				currentOpenMenuID = menuID;
				currentObjectType = currentType;
			}
		}else{
			TileMenus.isHoldingDragButton = false;
			mousePressed = false;
		}
	}
	
	public void HideMenus(){
		
		for(int i = 0; i < menuObjects.Count; i++){
			menuObjects[i].transform.gameObject.SetActive(false);
		}
		
		currentObjectType = MapController.ObjectTypes.Netural;
		isInMenu = false;
	}
	
	public void BarnSiloAskToUpgrade(bool isBarn){
		string title;
		string desc;
		if(isBarn){
			title = "Barn Full!";
			desc = "Upgrade the Barn Building?";
		}else{
			title = "Silo Full!";
			desc = "Upgrade the Silo Building?";
		}
		AVMsgBox.Show(title, desc, AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) 
		{
			// RIGHT_BUTTON is the Yes answer. It opens the first Barn or Silo entry, timed from
			// this answer rather than from the last press on the map.
			if (response == AVMsgBoxResponse.RIGHT_BUTTON) 
			{
				// Without this, OpenMenu would time the tap from the last press on the map and
				// could refuse to open.
				lastTouchTime = Time.time;
				MapController.ObjectTypes checkObject;
				if(isBarn){
					checkObject = MapController.ObjectTypes.Barn;
				}else{
					checkObject = MapController.ObjectTypes.Silo;
				}
				
				for(int i = 0; i < objectTileIDs.Count; i++){
					if(objectTileIDs[i] == checkObject){
						this.OpenMenu(i, objectTileIDs[i]);
						return;
					}
				}
				
			}
		}, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.04f));
	}
	
	/// <summary>
	/// Returns the entry at currentOpenMenuID after OpenMenu, which is the requested menu only if
	/// it opened; if OpenMenu closed menus instead, that index is 0. Returns null when no entry has
	/// the type.
	/// </summary>
	public GameObject OpenObjectTypeMenu(MapController.ObjectTypes menuType){
		for(int i = 0; i < objectTileIDs.Count; i++){
			if(objectTileIDs[i] == menuType){
				this.OpenMenu(i, objectTileIDs[i]);
				if(menuObjects.Count > currentOpenMenuID){
					return menuObjects[currentOpenMenuID];
				}else{
					return null;
				}
			}
		}
		
		return null;
	}
}
