/*
 * Counts how many of each item type the player holds, in a list with one slot per
 * MapController.ObjectTypes value, indexed by that value cast to int. Adding or removing items
 * also updates the silo total for crops and the barn total for produce, and adding reports
 * progress to missions and grants XP outside of loading. Awake sizes the list and caches
 * ObjectValues, so it must run before any add, remove or load. The save and load methods read and
 * write the counts and both storage buildings as comma-separated text under an "oA" XML element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class ObjectAmounts : MonoBehaviour {
	public static ObjectAmounts managerInstance;
	
	public SiloBuilding siloBuilding;
	public BarnBuilding barnBuilding;
	
	/// <summary>
	/// Its length equals the number of ObjectTypes members, fixed in Awake.
	/// </summary>
	public List<int> storedObjects = new List<int>();
	
	public GameObject panelObject;

	private ObjectValues objectValues;
	private int enumSize;	
	
	public static ObjectAmounts Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned ObjectAmounts");
		}
		return managerInstance;
	}
	
	void Awake () {
		managerInstance = this;
		
		objectValues = ObjectValues.Instance();
		
		enumSize = System.Enum.GetValues(typeof(MapController.ObjectTypes)).Length;
		for(int i = 0; i < enumSize; i++){
			storedObjects.Add(0);
		}		
	}

	/// <summary>
	/// Mission progress is reported even when loading from file. Only the XP grant is skipped then,
	/// so a load does not award XP for items already earned.
	/// </summary>
	public void AddObject(MapController.ObjectTypes objectType, int amount, bool wasLoadedFile){
		
		MissionManager.Instance().UpdateMission(amount, objectType, SubMission.SubMissionType.ProduceObject);
		
		// Removing and re-inserting at the same index writes the new total in place without
		// changing the list length.
		int newValue = storedObjects[(int)objectType] + amount;
		storedObjects.RemoveAt((int)objectType);
		storedObjects.Insert((int)objectType, newValue);				
		
		if(!wasLoadedFile){
			LevelUpSystem.Instance().addXp(objectValues.GetXpAmount(objectType) * amount);
		}
		
		
		//Update the Storage Levels
		if(objectValues.GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Crop){
			siloBuilding.totalCrops += amount;
		}else if(objectValues.GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Produce){
			barnBuilding.totalProduce += amount;
		}
	}
	
	/// <summary>
	/// A count never goes below zero. With 3 stored and 5 removed, the slot becomes 0.
	/// </summary>
	public void RemoveObject(MapController.ObjectTypes objectType, int amount) {		
		int retainedValue = storedObjects[(int)objectType];
		
		
		int	newValue = retainedValue - amount;
		
		if(newValue > 0) {
			storedObjects.RemoveAt((int)objectType);
			storedObjects.Insert((int)objectType, newValue);
		}else{			
			storedObjects.RemoveAt((int)objectType);
			storedObjects.Insert((int)objectType, 0);					
		}		
		
		
		//Update the Storage Levels
		if(objectValues.GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Crop){
			// When the item runs out, the storage total drops only by what was actually held. With
			// totalCrops 10, 3 wheat held and 5 removed, 10 - 5 is not negative and the count hit
			// zero, so totalCrops becomes 10 - 3 = 7. If the amount exceeds the total itself, the
			// total is set to 0.
			if(siloBuilding.totalCrops - amount >= 0){
				if(newValue > 0){
					siloBuilding.totalCrops -= amount;					
				}else{
					siloBuilding.totalCrops -= retainedValue;										
				}

			}else{
				siloBuilding.totalCrops = 0;				
			}
			
		}else if(objectValues.GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Produce){
			if(barnBuilding.totalProduce - amount >= 0){
				if(newValue > 0){
					barnBuilding.totalProduce -= amount;
				}else{
					barnBuilding.totalProduce -= retainedValue;					
				}
			}else{
				barnBuilding.totalProduce = 0;				
			}
		}
	}
	
	public int GetObject(MapController.ObjectTypes objectType){
		return storedObjects[(int)objectType];
	}
	
	
	#region SaveLoadXMLSystem
	/// <summary>
	/// Counts are added to the current values rather than replacing them. The "oAO" list must have
	/// at least enumSize entries, or the index lookup throws.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc) {
		XmlNodeList amountNodes = xmlDoc.GetElementsByTagName("oA");
		
		foreach(XmlNode amountNode in amountNodes) {			
			XmlNodeList amountChildNodes = amountNode.ChildNodes;
			
			foreach(XmlNode childNode in amountChildNodes) {
				if(childNode.Name == "oAO") {
					// ","[0] is the comma character, which Split takes as its separator.
					string[] valueList = childNode.InnerText.Split(","[0]);
					for(int i = 0; i < enumSize; i++){
						// Building types are skipped, so their saved counts are read but not
						// restored.
						if(objectValues.GetObjectGroup((MapController.ObjectTypes)i) != ObjectValues.ObjectGroupType.Building){				
							AddObject((MapController.ObjectTypes)i, int.Parse(valueList[i]), true);
						}
					}
				} else if(childNode.Name == "oAOS") {
					string[] valueList = childNode.InnerText.Split(","[0]);
					// SaveObject writes "oAOS" and "oAOB" after "oAO", so these saved totals
					// overwrite the totals that AddObject just accumulated during the load.
					siloBuilding.totalCrops = int.Parse(valueList[0]);
					siloBuilding.totalLimit =  int.Parse(valueList[1]);
					siloBuilding.levelCost = int.Parse(valueList[2]);
					siloBuilding.currentLevel = int.Parse(valueList[3]);
				} else if(childNode.Name == "oAOB") {
					string[] valueList = childNode.InnerText.Split(","[0]);
					barnBuilding.totalProduce =  int.Parse(valueList[0]);
					barnBuilding.totalLimit =  int.Parse(valueList[1]);
					barnBuilding.levelCost =  int.Parse(valueList[2]);
					barnBuilding.currentLevel =  int.Parse(valueList[3]);
				}
				    	
			}			
		}
		
		// Runs after the whole file is read, once the totals, limits, costs and levels are in
		// place.
		barnBuilding.LoadGame();
		siloBuilding.LoadGame();
	}
	
	public void SaveObject(XmlDocument xmlDoc) {
		try{
			XmlElement root = xmlDoc.DocumentElement;
	        XmlElement tempNode = xmlDoc.CreateElement("oA"); 
	
			string tempString = string.Empty;
			XmlElement tempNodeA = xmlDoc.CreateElement("oAO"); 
			// Writes the counts in enum order, comma-separated with no trailing comma; LoadObject
			// reads them back by the same positions.
			for( int i = 0; i < enumSize-1; i++){
				tempString += storedObjects[i].ToString() + ",";
			}
			tempString += storedObjects[enumSize-1].ToString();
			tempNodeA.InnerText = tempString;
			tempNode.AppendChild(tempNodeA);
			
			XmlElement tempNodeB = xmlDoc.CreateElement("oAOS"); 
			// Field order here must match the indexes LoadObject reads: total, limit, cost, level.
			tempNodeB.InnerText = siloBuilding.totalCrops.ToString()+","+siloBuilding.totalLimit.ToString()+","+siloBuilding.levelCost.ToString() +","+siloBuilding.currentLevel.ToString();
			tempNode.AppendChild(tempNodeB);
			
			XmlElement tempNodeC = xmlDoc.CreateElement("oAOB"); 
			tempNodeC.InnerText = barnBuilding.totalProduce.ToString()+","+barnBuilding.totalLimit.ToString()+","+barnBuilding.levelCost.ToString() + "," + barnBuilding.currentLevel.ToString();
			tempNode.AppendChild(tempNodeC);	
	
	        // The "oA" element is attached only at the end, so a failure earlier leaves the
	        // document without it.
	        root.AppendChild(tempNode);
		}catch{
			print ("Unable to Save");		
		}	
	}
	#endregion	

}
