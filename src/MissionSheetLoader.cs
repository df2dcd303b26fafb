/*
 * Fills MissionManager.allMissions from two comma-separated text assets in Resources at Awake.
 * Objectives load first into a temporary list, because mission rows refer to objectives by sheet
 * line. Each mission gets its own SubMission copies, and the temporary list is then cleared.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MissionSheetLoader : MonoBehaviour 
{
	public MissionManager missionManager;
	
	List<SubMission> subMissions = new List<SubMission>();
	
	void Awake()
	{
		LoadObjectiveValues();
		LoadMissionValues();
	}
	
	void LoadMissionValues () 
	{
		//Load into list
		TextAsset missionValues = Resources.Load("GoogleSheets/missions",typeof(TextAsset)) as TextAsset;
		
		string[] dataByLine = missionValues.text.Split('\n');
		string currentLine = string.Empty;
		int currentMissionID = 0;
		// Starts at 1 for the skipped header row and is bumped before each row, so it equals the
		// 1-based sheet line reported on an exception.
		int currentLineNumber = 1;
		try
		{
			for(int i=1;i<dataByLine.Length;i++)
			{
				currentLineNumber++;
				currentLine = dataByLine[i];
				
				//Mission
				string[] dataValue = currentLine.Split(',');
				
				// Rows with six columns are taken: name, objective ids, reward value, reward type,
				// requirement and level unlock.
				if(dataValue.Length == 6)
				{
					//New Mission
					Mission m = new Mission();
					m.missionName = dataValue[0];
					m.rewardValue = int.Parse (dataValue[2]);
					m.rewardType = (Mission.MissionRewardType) int.Parse (dataValue[3]);
					m.missionRequirement = int.Parse (dataValue[4]) - 2;
					m.levelUnlock = int.Parse (dataValue[5]);
					// IDs count only accepted rows, so a rejected row does not use up an ID.
					m.missionID = currentMissionID;
					
					//Increment Mission ID on New
					currentMissionID++;

					//Sub Missions
					string[] subMissionIDs = dataValue[1].Split('-');
					
					// A row listing more than four objectives is logged, but its mission is still
					// added with no sub missions.
					if(subMissionIDs.Length <= 4)
					{
						//Get Sub Missions
						for(int t=0;t<subMissionIDs.Length;t++)
						{
							int subMissionID = int.Parse(subMissionIDs[t]) - 2;
							
							// Each mission gets a fresh SubMission, so missions that use the same
							// objective do not share progress.
							SubMission newSubMission = new SubMission();
							newSubMission.missionDescription = subMissions[subMissionID].missionDescription;
							newSubMission.subMissionType = subMissions[subMissionID].subMissionType;
							newSubMission.amountValueMax = subMissions[subMissionID].amountValueMax;
							newSubMission.objectType = subMissions[subMissionID].objectType;
							newSubMission.objectTypeGraphic = subMissions[subMissionID].objectTypeGraphic;
							
							m.subMissions.Add (newSubMission);
						}
					}
					else
					{
						Debug.LogError ("Unable to Load Sheet: Mission," + i);
					}
					
					missionManager.allMissions.Add (m);
				}
				else
				{
					Debug.LogError ("Unable to Load Sheet: Mission," + i);
				}
			}
		}
	    catch (Exception ex)
	    {
	        // An exception ends the loop, and missions added before it are kept.
	        Debug.LogError("Exception: " + ex);
			Debug.LogError("Mission Sheet Line: " + currentLineNumber);
	    }
		
		subMissions.Clear ();
	}
	
	void LoadObjectiveValues()
	{
		//Load into list
		TextAsset missionObjectivesFile = Resources.Load("GoogleSheets/missionObjectives",typeof(TextAsset)) as TextAsset;
		
		string[] dataByLine = missionObjectivesFile.text.Split('\n');
		string currentLine = string.Empty;
		try
		{
			for(int i=1;i<dataByLine.Length;i++)
			{
				currentLine = dataByLine[i];
				
				//SubMission
				string[] dataValue = currentLine.Split(',');
			
				//New Sub Mission
				SubMission m = new SubMission();
				// Each row needs five columns: description, type, target amount, object type and
				// graphic type; both type columns are stored minus 2.
				m.missionDescription = dataValue[0];
				m.subMissionType = (SubMission.SubMissionType) int.Parse (dataValue[1]);
				m.amountValueMax = int.Parse (dataValue[2]);
				m.objectType = (MapController.ObjectTypes) int.Parse (dataValue[3]) - 2;
				m.objectTypeGraphic = (MapController.ObjectTypes) int.Parse (dataValue[4]) - 2;
				
				subMissions.Add(m);
			}
		}
		catch
		{
			// The first failing row stops loading and is logged; rows before it stay in the list.
			Debug.LogError("Error on Sheet: Mission Objectives " + currentLine);
		}
	}
}
