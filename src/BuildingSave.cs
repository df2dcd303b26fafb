/*
 * Writes the farm's placed buildings to an XML save and rebuilds them from it. SaveObject gathers
 * one "b" element that holds a "bP" element per tracked building; its text is the type and tile,
 * and a child element carries that kind's state, while construction sites get a "bPC" element with
 * separate position and data children. LoadObject walks those elements in document order: a "bP"
 * spawns the building at the isometric world position of its tile, and each following child
 * restores state on it, while a "bPC" rebuilds a construction site. Timers are stored as whole
 * seconds elapsed and turned back into timestamps against the current Time.time. Both methods use
 * the map controller fetched in Start, so Start must run first.
 */
using UnityEngine;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class BuildingSave : MonoBehaviour {

	/// <summary>
	/// Parent for construction sites rebuilt by LoadObject; it is found by name in Start, so it
	/// stays null until then.
	/// </summary>
	public GameObject buildingPanelObject;
	MapController mapController;
	/// <summary>
	/// Each list feeds one Save method, which writes one element per entry; LoadObject adds only to
	/// buildingConstructs, appending each site it rebuilds.
	/// </summary>
	public List<BuildQueue> buildingQueues = new List<BuildQueue>();
	/// <summary>
	/// Soil entries are the soil GameObjects themselves, with "Soil" and "SoilBuilding" children;
	/// for the other lists the saved position comes from the entry's parent and its "MapObjects"
	/// child.
	/// </summary>
	public List<GameObject> soilBuildings = new List<GameObject>();
	public List<Animal> animalBuildings = new List<Animal>();
	public List<FlowerBuilding> flowerBuildings = new List<FlowerBuilding>();
	public List<BuildingConstruction> buildingConstructs = new List<BuildingConstruction>();
	public List<FenceObject> fenceBuildings = new List<FenceObject>();
	public List<GameObject> decorationBuildings = new List<GameObject>();
	public List<GameObject> treeBuildings = new List<GameObject>();

	// Use this for initialization
	void Start () {
		// Supplies the grid size, scale and tile conversions used by both loading and saving.
		mapController = MapController.Instance();
		buildingPanelObject = GameObject.Find("Buildings");
	}

	/// <summary>
	/// Each child of a "b" element is one building record, and that record's children are its data,
	/// handled by name. buildingObject and pos are reset per record, so a data element only acts on
	/// the building spawned by its own "bP"; text nodes and unknown names match no branch.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc) {
		XmlNodeList elemListBuilding = xmlDoc.GetElementsByTagName("b");
		foreach (XmlNode buildingListNode in elemListBuilding) {
			XmlNodeList buildingNodes = buildingListNode.ChildNodes;
			foreach (XmlNode buildingNode in buildingNodes) {
				XmlNodeList dataNodes = buildingNode.ChildNodes;

				string buildingType = string.Empty;
				Vector3 pos = Vector3.zero;
				GameObject buildingObject = null;
				// InnerText includes the children's text, so "Shed,3,1," followed by a child
				// holding "2,40" reads "Shed,3,1,2,40"; only the first three fields are used, and
				// the trailing comma from GetBuildingSave keeps y from running into the child's
				// text.
				if (buildingNode.Name == "bP") {
					string[] posValue = buildingNode.InnerText.Split(","[0]);
					buildingType = posValue[0];
					float gridSizeWidthMath = (MapController.GetScaleZoomRaw()*mapController.gridSizeWidth);
					float gridSizeHeightMath = (MapController.GetScaleZoomRaw()*mapController.gridSizeHeight);
					Vector2 newWorldGrid;
					// Tile to isometric world position: with a scaled width of 64, height of 32
					// and tile (3,1), x = (3+1)*64/2 = 128 and y = (3-1)*32/2 = 32.
					newWorldGrid.x = ((int.Parse(posValue[1])+int.Parse(posValue[2]))*gridSizeWidthMath)/2;
					newWorldGrid.y = ((int.Parse(posValue[1])-int.Parse(posValue[2]))*gridSizeHeightMath)/2;
					pos = new Vector3(newWorldGrid.x, newWorldGrid.y, 0);
					// The tree, animal, flower and queue branches below look up their components
					// on this spawned object.
					buildingObject = BuildingPlacer.Instance().SpawnBuildingWithName (buildingType, pos, true);
				}

				foreach (XmlNode dataNode in dataNodes) {
					if (dataNode.Name == "bTS") { 
						// Fields: ready flag, seconds since finishing, then one active flag per
						// catch object.
						string[] xmlInfo = dataNode.InnerText.Split(","[0]);
						TreeBuilding currentBuilding = buildingObject.transform.FindChild("TreeBuilding").GetComponent<TreeBuilding>();
						currentBuilding.isReadyToCollect = bool.Parse(xmlInfo[0]);
						// The value is saved as elapsed seconds, and subtracting it from the
						// current Time.time keeps that elapsed time: 120 saved and loaded at
						// Time.time 10 gives -110, and 10 - (-110) is again 120.
						currentBuilding.timeSinceFinished = Time.time - double.Parse(xmlInfo[1]);
						if (currentBuilding.isReadyToCollect) {
							currentBuilding.SpeedUp(false);
						} else {
							currentBuilding.SpeedUp(true);
						}
						// Starts at index 2 past the flag and time; each flag sets both the catch
						// object and the map object at the same index, and the number of flags
						// decides how many are touched.
						for (int i = 2; i < xmlInfo.Length; i++) {
							currentBuilding.catchObjects[i-2].gameObject.SetActive(bool.Parse(xmlInfo[i]));
							currentBuilding.catchMapObjects[i-2].gameObject.SetActive(bool.Parse(xmlInfo[i]));
						}
					} else if (dataNode.Name == "bCR") {
						// Crop on a soil tile, placed by the pos of its "bP". Fields: crop type,
						// duration, animation level, timer last time, finished flag, in the order
						// SaveSoilBuildings writes them.
						string[] xmlInfo = dataNode.InnerText.Split(","[0]);
						int newOffset = mapController.GetWorldToTileOffset(pos);

						Vector2 v = mapController.GetWorldToTile(pos);
						// The soil object is found by name from its tile, so tile (4,7) gives
						// "Soil4_7"; its sprite becomes "soilSelected", which is not "soil", so
						// SaveSoilBuildings writes the crop again.
						GameObject targetObject = GameObject.Find("Soil"+v.x+"_"+v.y);
						targetObject.transform.FindChild("Soil").GetComponent<tk2dSprite>().SetSprite("soilSelected");
						
						// The map grid cell at the tile's offset takes the saved crop type.
						mapController.mapGrid[newOffset] = (MapController.ObjectTypes)(int.Parse(xmlInfo[0]));
						Crop soilBuilding = targetObject.transform.FindChild("SoilBuilding").GetComponent<Crop>();
						soilBuilding.cropName = ObjectValues.Instance().GetObjectName((MapController.ObjectTypes)(int.Parse(xmlInfo[0])));
						soilBuilding.cropDuration = double.Parse(xmlInfo[1]);
						soilBuilding.animationLevels = 2;
						soilBuilding.tileOffset = newOffset;
						soilBuilding.currentAnimationLevel = int.Parse(xmlInfo[2]);

						soilBuilding.isFinished = bool.Parse(xmlInfo[4]);

						soilBuilding.timer.maxTime = double.Parse(xmlInfo[1]);
						soilBuilding.timer.lastTime = double.Parse(xmlInfo[3]);
						soilBuilding.OnLoad();
						soilBuilding.hasBeenPlanted = true;

						// A finished crop goes straight to Finish. Otherwise the saved timer
						// values are written again after OnLoad and hasBeenPlanted, and the timer
						// is updated from them.
						if (bool.Parse(xmlInfo[4]) == true) {
							soilBuilding.Finish();
						} else {
							soilBuilding.isFinished = bool.Parse(xmlInfo[4]);
							soilBuilding.timer.maxTime = double.Parse(xmlInfo[1]);
							soilBuilding.timer.lastTime = double.Parse(xmlInfo[3]);
							soilBuilding.timer.Update();
						}
					} else if (dataNode.Name == "bAni") {
						if (buildingObject != null) {
							string[] xmlInfo = dataNode.InnerText.Split(new char[] {','}, 4);
							Animal currentBuilding = buildingObject.transform.FindChild("Animal").GetComponent<Animal>();
							// Fields: state, food amount, seconds elapsed, name.
							currentBuilding.animalState = (Animal.AnimalStates)(int.Parse(xmlInfo[0]));
							currentBuilding.foodAmount = int.Parse(xmlInfo[1]);
							currentBuilding.Start();
							// Start runs before lastTime is set, and lastTime is restored from the
							// elapsed seconds only for the Eating, Brush and FoodWaiting states.
							if (int.Parse(xmlInfo[0]) == (int)Animal.AnimalStates.Eating || int.Parse(xmlInfo[0]) == (int)Animal.AnimalStates.Brush || int.Parse(xmlInfo[0]) == (int)Animal.AnimalStates.FoodWaiting) {
								currentBuilding.lastTime = Time.time - double.Parse(xmlInfo[2]);
							}
							currentBuilding.LoadAnimal();
							// The saved state is applied again through SetState after LoadAnimal.
							currentBuilding.SetState((Animal.AnimalStates)(int.Parse(xmlInfo[0])));
							// Field 3 is the animal's name, written last by SaveAnimalBuildings;
							// the split stops there, so a comma in the name stays in it.
							currentBuilding.animalNameInput.GetComponent<tk2dUITextInput>().emptyDisplayText = xmlInfo[3];
							currentBuilding.animalNameInput.GetComponent<tk2dUITextInput>().inputLabel.text = xmlInfo[3];
						}
					} else if (dataNode.Name == "bFBa") {
						// Fields: bug count and seconds elapsed; SpawnBug is called once per saved
						// bug.
						string[] xmlInfo = dataNode.InnerText.Split(","[0]);
						FlowerBuilding currentBuilding = buildingObject.transform.FindChild("FlowerBuilding").GetComponent<FlowerBuilding>();
						int bugCount = int.Parse(xmlInfo[0]);
						currentBuilding.lastTime = Time.time - double.Parse(xmlInfo[1]);
						for (int i = 0; i < bugCount; i++) {
							currentBuilding.SpawnBug(false);
						}
					} else if (dataNode.Name == "bConPos") {
						// Only sets pos for the "bCon" that follows it in the same "bPC" record,
						// and SaveConstructBuildings writes it first; "bPC" spawns nothing, so
						// buildingObject stays null there.
						string[] xmlInfo = dataNode.InnerText.Split(","[0]);
						Debug.Log("bConPos Loaded Location: "+dataNode.InnerText);
						float gridSizeWidthMath = (MapController.GetScaleZoomRaw()*mapController.gridSizeWidth);
						float gridSizeHeightMath = (MapController.GetScaleZoomRaw()*mapController.gridSizeHeight);
						Vector2 newWorldGrid;
						newWorldGrid.x = ((int.Parse(xmlInfo[0])+int.Parse(xmlInfo[1])) * gridSizeWidthMath)/2;
						newWorldGrid.y = ((int.Parse(xmlInfo[0])-int.Parse(xmlInfo[1])) * gridSizeHeightMath)/2;
						pos = new Vector3(newWorldGrid.x, newWorldGrid.y, 0);
					} else if (dataNode.Name == "bCon") {
						string[] xmlInfo = dataNode.InnerText.Split(","[0]);
						// Each site is a new instance of the Resources prefab, parented under the
						// buildings panel and scaled by the zoom.
						GameObject conObj = (GameObject)Instantiate(Resources.Load ("Other/BuildingConstruction"));
						conObj.transform.parent = buildingPanelObject.transform;
						conObj.transform.localScale *= MapController.GetScaleZoomRaw();
						// The saved tile is the site's pivot, (size - 1) half tile widths west of
						// the site; this undoes that shift.
						if(float.Parse(xmlInfo[2]) > 1) {
							pos.x += (int.Parse(xmlInfo[2])-1)*mapController.gridSizeWidth/2;
						}
						float scaleVal = mapController.scaleValue;
						// Dividing by scaleValue reverses the multiply SaveConstructBuildings
						// applies before converting to a tile.
						conObj.transform.FindChild("MapObjects").transform.position = new Vector3(pos.x/scaleVal, pos.y/scaleVal, 0);
						Debug.Log("Loaded Location: "+dataNode.InnerText);
						Debug.Log("splitstring Location: "+xmlInfo[0]);
						BuildingConstruction newCon = conObj.transform.FindChild("MapObjects").GetComponent<BuildingConstruction>();
						// Fields follow SaveConstructBuildings: name, prefab name, size, object
						// type, building flag, animation ID, elapsed seconds, custom name.
						newCon.buildingName = xmlInfo[0];
						newCon.buildingPrefabName = xmlInfo[1];
						newCon.buildingSize = int.Parse(xmlInfo[2]);
						newCon.objectType = (MapController.ObjectTypes)(int.Parse(xmlInfo[3]));
						newCon.animationID = int.Parse(xmlInfo[5]);
						newCon.lastTime = Time.time - double.Parse(xmlInfo[6]);
						newCon.wasLoadedFromFile = true;
						newCon.buildingNameCustom = xmlInfo[7];
						// bool.ToString writes "True" or "False", so any other text counts as
						// false.
						if (xmlInfo[4] == "True")
							newCon.isBuilding = true;
						else
							newCon.isBuilding = false;
						// Start and SpawnConstruction run only after every field, including
						// wasLoadedFromFile, is set.
						newCon.Start();
						newCon.SpawnConstruction();

						buildingConstructs.Add(newCon);
					} else if (dataNode.Name == "q") {
						// Load Queue Stats
						if (buildingObject != null) {
							// Queue children are read in document order: "qB" first, then the "qI"
							// entries, then "qC".
							BuildQueue currentBuilding = buildingObject.transform.FindChild("BuildQueue").GetComponent<BuildQueue>();
							foreach (XmlNode q in dataNode) {
								if (q.Name == "qB") {
									// Adds only the buttons missing beyond the current count, so 5
									// saved with 3 present adds 2; a saved count at or below the
									// current one adds none.
									int loadedQSize = (int.Parse(q.InnerText) - currentBuilding.currentQueueButtonSize);
									for (int i = 0; i < loadedQSize; i++) {
										currentBuilding.addQueueButton.AddNextButton(true);
										currentBuilding.addQueueButton.gemCostLevel = loadedQSize;
									}
								} else if (q.Name == "qC") {
									string[] xmlInfo = q.InnerText.Split(","[0]);
									// The loop runs over the building's own button count, so the
									// empty field after the trailing comma that SaveQueueBuildings
									// writes is never read; only positive amounts show their
									// button.
									for (int i = 0; i < currentBuilding.finishedIngredientButtons.Length; i++) {
										int objectQueueAmount = int.Parse(xmlInfo[i]);
										if (objectQueueAmount > 0) {
											CollectionButton colButton = currentBuilding.finishedIngredientButtons[i].GetComponent<CollectionButton>();
											colButton.objectQueueAmount = objectQueueAmount;
											colButton.amountLabel.text = colButton.objectQueueAmount.ToString();
											colButton.gameObject.SetActive(true);
										}
									}
								} else if (q.Name == "qI") {
									// Each "qI" fills the slot at currentQueueID and then advances
									// it. Fields: sprite name, queue time, object type, button
									// type ID, timer last time.
									string[] xmlInfo = q.InnerText.Split(","[0]);

									currentBuilding.buildSprites[currentBuilding.currentQueueID].color = new Color(1f, 1f, 1f, 1f);
									currentBuilding.buildSprites[currentBuilding.currentQueueID].SetSprite(xmlInfo[0]);
									
									currentBuilding.queueObjectsUsed[currentBuilding.currentQueueID] = true;
									// Times use the invariant culture, so the decimal separator is
									// always "." and can't be taken for the comma between fields.
									currentBuilding.queueTimes[currentBuilding.currentQueueID] = float.Parse(xmlInfo[1], CultureInfo.InvariantCulture);
									currentBuilding.objectTypes[currentBuilding.currentQueueID] = (MapController.ObjectTypes)(int.Parse(xmlInfo[2]));
									currentBuilding.buttonTypeID[currentBuilding.currentQueueID] = int.Parse(xmlInfo[3]);
									currentBuilding.currentQueueID++;
									currentBuilding.buildQueueUpdater.ChangeObject((MapController.ObjectTypes)(int.Parse(xmlInfo[2])));
									// Only the first entry sets the running queue timer; every
									// entry carries the same timer value, and the later copies go
									// unread.
									if (currentBuilding.currentQueueID == 1) {
										currentBuilding.queueTimer.lastTime = float.Parse(xmlInfo[4], CultureInfo.InvariantCulture);
										currentBuilding.queueTimer.maxTime = float.Parse(xmlInfo[1], CultureInfo.InvariantCulture);
										currentBuilding.queueTimer.isFinished = false;
										currentBuilding.queueTimer.Update();
									}
									currentBuilding.speedupButton.gameObject.SetActive(true);
								}
							}
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// All building kinds go into one "b" element appended to the document's root element, so a
	/// root must already exist; this write order is the order LoadObject spawns them in.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc) {
		XmlElement currentBuilding = xmlDoc.CreateElement("b");

		SaveQueueBuildings(currentBuilding, xmlDoc);
		SaveSoilBuildings(currentBuilding, xmlDoc);
		SaveAnimalBuildings(currentBuilding, xmlDoc);
		SaveConstructBuildings(currentBuilding, xmlDoc);
		SaveFlowerBuildings(currentBuilding, xmlDoc);
		SaveFenceBuildings(currentBuilding, xmlDoc);
		SaveDecorationBuildings(currentBuilding, xmlDoc);
		SaveTreeBuildings(currentBuilding, xmlDoc);
		xmlDoc.DocumentElement.AppendChild(currentBuilding);
	}

	/// <summary>
	/// Returns "type,x,y," for a building's tile. For non-soil objects the tile comes from the
	/// parent's "MapObjects" position, scaled and moved to the pivot for the type's size; soil uses
	/// its own scaled position.
	/// </summary>
	string GetBuildingSave(string buildingParentName, GameObject buildingObject, bool isSoil) {
		string buildingSave = string.Empty;
		// Digits, and the "_" between a fence's x and y, are stripped from the parent name to give
		// the type, so "Shed12" becomes "Shed" and "WoodFence12_3" becomes "WoodFence".
		string type = Regex.Replace(buildingParentName, "[0-9_]", string.Empty);
		Vector2 v = Vector3.zero;
		if (isSoil == false) {
			Vector3 mapLoc = buildingObject.transform.parent.FindChild ("MapObjects").transform.position;
			Vector3 mapLocation = mapController.GetPivotWorldPos (new Vector2(mapLoc.x, mapLoc.y)*mapController.scaleValue, GlobalConstants.GetBuildingSize (type));
			v = mapController.GetWorldToTile (mapLocation);
		} else {
			Vector3 mapLoc = buildingObject.transform.position*mapController.scaleValue;
			v = mapController.GetWorldToTile(mapLoc);
		}
		buildingSave = type + ",";
		// Tile coordinates are rounded to whole numbers before they are written.
		buildingSave += Mathf.RoundToInt(v.x) + ",";
		buildingSave += Mathf.RoundToInt(v.y) + ",";
		return buildingSave;
	}

	void SaveFlowerBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < flowerBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			posElement.InnerText += GetBuildingSave(flowerBuildings[i].transform.parent.name, flowerBuildings[i].gameObject, false);
			// Save Animal Stuff
			XmlElement flowerElement = xmlDoc.CreateElement("bFBa");
			// Bug count, then seconds since lastTime cut down to whole seconds.
			flowerElement.InnerText += flowerBuildings[i].bugCount.ToString ()+","+((int)(Time.time - flowerBuildings[i].lastTime)).ToString ();
			posElement.AppendChild(flowerElement);
			
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveTreeBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < treeBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			TreeBuilding currentBuilding = treeBuildings[i].GetComponent<TreeBuilding>();
			posElement.InnerText += GetBuildingSave(treeBuildings[i].transform.parent.name, treeBuildings[i].gameObject, false);
			// Save Animal Stuff
			XmlElement treeElement = xmlDoc.CreateElement("bTS");
			string dataString = string.Empty;
			dataString += currentBuilding.isReadyToCollect.ToString()+",";
			// Seconds since timeSinceFinished, truncated to an int.
			dataString += ((int)(Time.time - currentBuilding.timeSinceFinished)).ToString()+",";
			for (int j = 0; j < currentBuilding.catchObjects.Length; j++) {
				dataString += currentBuilding.catchObjects[j].gameObject.activeSelf.ToString() +",";
			}
			// Drops the comma after the last field; with no catch objects it drops the one after
			// the time.
			dataString = dataString.Substring(0, dataString.Length - 1);
			treeElement.InnerText = dataString;

			posElement.AppendChild(treeElement);
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveFenceBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < fenceBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			// Fences and decorations save only type and tile, so on load they are simply
			// respawned.
			posElement.InnerText += GetBuildingSave(fenceBuildings[i].transform.parent.name, fenceBuildings[i].gameObject, false);
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveDecorationBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < decorationBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			posElement.InnerText += GetBuildingSave(decorationBuildings[i].transform.parent.name, decorationBuildings[i].gameObject, false);
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveAnimalBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < animalBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			posElement.InnerText += GetBuildingSave(animalBuildings[i].transform.parent.name, animalBuildings[i].gameObject, false);
			// Save Animal Stuff
			XmlElement animalElement = xmlDoc.CreateElement("bAni");
			string dataString = string.Empty;
			dataString += ((int)animalBuildings[i].animalState).ToString()+",";
			dataString += animalBuildings[i].foodAmount.ToString()+",";
			// Seconds since lastTime, which LoadObject restores only for some states.
			dataString += ((int)(Time.time - animalBuildings[i].lastTime)).ToString()+",";
			dataString += animalBuildings[i].animalNameInput.GetComponent<tk2dUITextInput>().inputLabel.text;
			animalElement.InnerText = dataString;

			posElement.AppendChild(animalElement);
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveSoilBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < soilBuildings.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			posElement.InnerText += GetBuildingSave("Soil", soilBuildings[i], true);
			GameObject currentObject = soilBuildings[i];
			// Only soil whose sprite is not plain "soil" gets a crop element; bare soil saves just
			// its tile.
			if (currentObject.transform.FindChild("Soil").GetComponent<tk2dSprite>().CurrentSprite.name != "soil") {
				XmlElement cropElement = xmlDoc.CreateElement("bCR");
				GameObject crop = currentObject.transform.FindChild("SoilBuilding").gameObject;
				if (crop) {
					string dataString = string.Empty;
					dataString += ((int)(crop.GetComponent<Crop>().originalType)).ToString()+",";
					dataString += ((int)(crop.GetComponent<Crop>().cropDuration)).ToString()+",";
					dataString += (crop.GetComponent<Crop>().currentAnimationLevel).ToString()+",";
					// The timer's last time, truncated to whole seconds.
					dataString += ((int)(crop.GetComponent<Crop>().timer.GetNewLastTime())).ToString()+",";
					dataString += (crop.GetComponent<Crop>().isFinished).ToString();
					cropElement.InnerText = dataString;
					
					posElement.AppendChild(cropElement);
				}
			}
			buildingElement.AppendChild(posElement);
		}
	}
	
	void SaveQueueBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		// Save Build Queues
		for (int i = 0; i < buildingQueues.Count; i++) {
			XmlElement posElement = xmlDoc.CreateElement("bP");
			// Save Position
			posElement.InnerText += GetBuildingSave(buildingQueues[i].transform.parent.name, buildingQueues[i].gameObject, false);

			// Save the info.
			XmlElement building = xmlDoc.CreateElement("q");

			XmlElement currentQSize = xmlDoc.CreateElement("qB");
			currentQSize.InnerText = buildingQueues[i].currentQueueButtonSize.ToString();
			building.AppendChild(currentQSize);
			
			// One "qI" per used slot, from 0 up to currentQueueID; each one carries the same
			// queueTimer value.
			for (int j = 0; j < buildingQueues[i].currentQueueID; j++) {
				string dataString = string.Empty;
				XmlElement queueElement = xmlDoc.CreateElement("qI");
				dataString += buildingQueues[i].buildSprites[j].CurrentSprite.name+",";
				dataString += buildingQueues[i].queueTimes[j].ToString(CultureInfo.InvariantCulture)+",";
				dataString += ((int)buildingQueues[i].objectTypes[j])+",";
				dataString += buildingQueues[i].buttonTypeID[j]+",";
				dataString += ((float)buildingQueues[i].queueTimer.GetNewLastTime()).ToString(CultureInfo.InvariantCulture);
				queueElement.InnerText = dataString;
				building.AppendChild(queueElement);
			}
			
			// Save how many has been collected so far.
			XmlElement collectionElement = xmlDoc.CreateElement("qC");
			string collectionString = string.Empty;
			for (int j = 0; j < buildingQueues[i].finishedIngredientButtons.Length; j++) {
				// Every amount is followed by a comma, which leaves an empty last field.
				collectionString += buildingQueues[i].finishedIngredientButtons[j].GetComponent<CollectionButton>().objectQueueAmount.ToString()+",";
			}
			collectionElement.InnerText = collectionString;
			building.AppendChild(collectionElement);
			
			posElement.AppendChild(building);
			buildingElement.AppendChild(posElement);
		}
	}

	void SaveConstructBuildings(XmlElement buildingElement, XmlDocument xmlDoc) {
		for (int i = 0; i < buildingConstructs.Count; i++) {
			// Sites use "bPC", not "bP", so LoadObject rebuilds them as construction sites rather
			// than spawning a finished building.
			XmlElement posElement = xmlDoc.CreateElement("bPC");
			Vector3 mapHolder = buildingConstructs[i].transform.parent.FindChild ("MapObjects").transform.position;
			
			// The tile is taken from the pivot for the site's size; the pivot shift in LoadObject
			// undoes this for sizes above 1.
			Vector3 mapLocation = mapController.GetPivotWorldPos (new Vector2 (mapHolder.x, mapHolder.y) * MapController.Instance ().scaleValue, buildingConstructs[i].buildingSize);
			Vector2 v = mapController.GetWorldToTile (mapLocation);
			XmlElement pos = xmlDoc.CreateElement("bConPos");
			pos.InnerText += Mathf.RoundToInt(v.x) + "," + Mathf.RoundToInt(v.y);
			posElement.AppendChild(pos);

			XmlElement building = xmlDoc.CreateElement("bCon");
			string dataString = string.Empty;

			dataString += buildingConstructs[i].buildingName + ",";
			dataString += buildingConstructs[i].buildingPrefabName + ",";
			dataString += buildingConstructs[i].buildingSize + ",";
			dataString += ((int)buildingConstructs[i].objectType)+",";
			dataString += buildingConstructs[i].isBuilding + ",";
			dataString += buildingConstructs[i].animationID + ",";
			// Seconds since lastTime, truncated to an int.
			dataString += ((int)(Time.time - buildingConstructs[i].lastTime)) + ",";
			dataString += buildingConstructs[i].buildingNameCustom;
			building.InnerText = dataString;
			posElement.AppendChild(building);
			buildingElement.AppendChild(posElement);
		}
	}
}
