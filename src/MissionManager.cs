/*
 * Keeps the list of missions the player sees and advances objective progress when game events
 * report amounts of an object type. It also grants rewards on completion, and saves and restores
 * progress through XML. allMissions holds every mission, currentMissions holds those on display,
 * and currentMissionUI holds one scroll entry per displayed mission at the same index. Completing
 * a scripted mission lets NextMission unlock follow-ups. Completing a looping mission refills the
 * display with generated missions once loop missions are merged and the player is at level 8 or
 * above. LoadObject restores completion flags by position in allMissions, so that list must hold
 * the same missions in the same order as when saved.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class MissionManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. Until then Instance() logs a message and returns null.
	/// </summary>
	public static MissionManager managerInstance;
	/// <summary>
	/// CheckMissionCount fills the display with generated missions until at least this many
	/// missions are shown.
	/// </summary>
	public const int MIN_MISSION_AMOUNT = 4;
	const int UNLOCK_LOOP_MISSION_LEVEL = 8;

	/// <summary>
	/// Kept index-aligned with currentMissionUI, and UpdateCurrentMissionsUI renumbers each UI
	/// entry to its index.
	/// </summary>
	public List<Mission> currentMissions = new List<Mission>();
	[HideInInspector]public List<MissionScrollUI> currentMissionUI = new List<MissionScrollUI>();

	public List<Mission> allMissions = new List<Mission>();

	public GameObject alertObject;
	public GameObject[] tabObjects;

	public Transform missionScrollContent;
	public tk2dUIScrollableArea missionScrollArea;

	public GameObject farmMenuBuilding;
	public GameObject farmMenu;
	public ButtonHandler farmButton;
	MissionGenerator loopMissionGenerator;
	/// <summary>
	/// Stays false until UpdateLoopMissions runs, so no random mission is created before the
	/// generator's saved missions are merged.
	/// </summary>
	bool hasLoopMission = false;

	public static MissionManager Instance()
	{
		if(managerInstance == null)
		{
			Debug.Log("Haven't Assigned MissionManager");
		}
		return managerInstance;
	}

	void Awake () {
		managerInstance = this;
	}

	/// <summary>
	/// Hides the alert only on entries whose mission is not complete.
	/// </summary>
	public void RemoveAlerts()
	{
		for(int missionUI = 0; missionUI < currentMissionUI.Count; missionUI++)
		{
			if(!currentMissionUI[missionUI].hasCompletedMission)
			{
				currentMissionUI[missionUI].ShowAlert(false);
			}
		}
	}

	/// <summary>
	/// missionID and subMissionID are positions in currentMissions and in that mission's objective
	/// list, not IDs. Example: with currentValue 3, a maximum of 5 and 4 added, 7 &gt;= 5, so the
	/// value is clamped to 5, the objective is marked complete and true is returned.
	/// </summary>
	public bool AddObjectToMission(int amountToAdd, int missionID, int subMissionID)
	{
		SubMission thisSubMission = currentMissions[missionID].subMissions[subMissionID];

		if(thisSubMission.currentValue + amountToAdd >= thisSubMission.amountValueMax)
		{
			thisSubMission.currentValue = thisSubMission.amountValueMax;
			thisSubMission.hasCompleted = true;
			return true;
		}
		else
		{
			thisSubMission.currentValue += amountToAdd;
		}
		return false;
	}

	public void CompleteObjective(int missionID, int objectiveID)
	{
		currentMissions[missionID].subMissions[objectiveID].hasCompleted = true;
		currentMissionUI[missionID].UpdateUI();
	}

	public void CompleteMission(int missionID)
	{
		// The isAnimating check stops the same entry from completing again while its completion
		// animation runs.
		if(currentMissions.Count > missionID && !currentMissionUI[missionID].isAnimating)
		{
			Mission compMission = currentMissions[missionID];

			// Coins and gems go straight to the level system with a sound, and Xp is added the
			// same way. For any other reward type spawnAsType keeps this Coin value, so the reward
			// is added to object stock as coins and a coin flies from the pointer.
			MapController.ObjectTypes spawnAsType = MapController.ObjectTypes.Coin;

			if(compMission.rewardType == Mission.MissionRewardType.Coins)
			{
				spawnAsType = MapController.ObjectTypes.Coin;
				LevelUpSystem.Instance().addCoin(compMission.rewardValue);
				SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD);
			}
			else if(compMission.rewardType == Mission.MissionRewardType.Gems)
			{
				spawnAsType = MapController.ObjectTypes.Gem;
				LevelUpSystem.Instance().addDiamond(compMission.rewardValue);
				SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.GEM_REWARD);
			}
			else if(compMission.rewardType == Mission.MissionRewardType.Xp)
			{
				LevelUpSystem.Instance().addXp(compMission.rewardValue);
			}
			else
			{
				ObjectAmounts.Instance().AddObject(spawnAsType, compMission.rewardValue, false);
				ObjectFlySpawner.Instance().SpawnObject( Camera.main.ScreenToWorldPoint(Input.mousePosition), spawnAsType);
			}

			//Objectives complete

			for(int objMission = 0; objMission < compMission.subMissions.Count; objMission++)
			{
				compMission.subMissions[objMission].hasCompleted = true;
			}

			// The flag is set before removal because NextMission skips completed missions and
			// SaveObject stores this flag in "mMA".
			currentMissions[missionID].hasCompletedMission = true;

			// The UI entry stays in currentMissionUI at this index so the completion animation
			// below can run on it. RemoveMission later removes it by index.
			currentMissions.RemoveAt(missionID);

			// A looping mission is dropped from the generator's list so it is not saved again, and
			// then the display is refilled. A scripted completion may unlock follow-up missions.
			if(!compMission.isLooping)
				NextMission();
			else
			{
				MissionGenerator.Instance().generatedMissions.Remove(compMission);
				CheckMissionCount();
			}


			Instance().SetAlertObject(false);
			Instance().tabObjects[0].SetActive(false);

			Debug.Log("Mission ID to complete " + missionID);
			// Entries spawned above are appended at the end of currentMissionUI, so missionID
			// still points at the completed mission's entry.
			currentMissionUI[missionID].StartCompleteAnimation();
			missionScrollArea.ContentLength = missionScrollArea.MeasureContentLength();

		}

	}

	public void RemoveMission(int missionID)
	{
		Debug.Log("Remove Mission " + missionID);
		// After the entry is destroyed and removed, renumbering closes the gap so UI indices match
		// currentMissions again.
		Destroy(currentMissionUI[missionID].gameObject);
		currentMissionUI.RemoveAt(missionID);
		UpdateCurrentMissionsUI();
	}

	public void UpdateMission(int amountToAdd, MapController.ObjectTypes objectType, SubMission.SubMissionType subMissionType)
	{
		// Every displayed mission and every objective matching both the sub-mission type and the
		// object type receives the amount, so one event can advance several missions.
		for(int current = 0; current < currentMissions.Count; current ++)
		{

			bool compMission = true;
			for(int sub = 0; sub < currentMissions[current].subMissions.Count; sub++)
			{
				SubMission currentSub = currentMissions[current].subMissions[sub];

				if(currentSub.subMissionType == subMissionType && 
					currentSub.objectType == objectType)
				{
					//If Accomplished Mission, Move Forward
					if(AddObjectToMission(amountToAdd, current, sub))
					{
						CompleteObjective(current, sub);
					}
					else
					{
						compMission = false;
						currentMissionUI[current].UpdateUI();
					}
				}
			}
		}
	}

	public void LeveledUp()
	{
		NextMission();

		// The orders tab alert appears only when the level exactly equals
		// GlobalConstants.orderAlertLevel.
		if(LevelUpSystem.Instance().currentLevel == GlobalConstants.orderAlertLevel)
		{
			tabObjects[1].SetActive(true);
			alertObject.SetActive(true);
		}
				
	}

	/// <summary>
	/// Displays each scripted mission that is not complete, whose unlock level is reached and whose
	/// prerequisite is met. missionRequirement is a position in allMissions: a negative value means
	/// no prerequisite, and a value past the end keeps the mission locked.
	/// </summary>
	void NextMission()
	{

		int incompleteMissions = 0;
		for(int allID = 0; allID < allMissions.Count; allID++)
		{
			if(!allMissions[allID].hasCompletedMission && !allMissions[allID].isLooping)
			{
				incompleteMissions ++;
				int unlockCriteria = allMissions[allID].missionRequirement;

				//Mission unlocks at requirement level
				if(LevelUpSystem.Instance().currentLevel >= allMissions[allID].levelUnlock && unlockCriteria < allMissions.Count)
				{
					//If Mission Requirement Mission is completed
					if(unlockCriteria < 0 || allMissions[unlockCriteria].hasCompletedMission)
					{
						bool hasMission=false;

						for(int current =0; current < currentMissions.Count; current++)
						{
							// allID is compared with missionID, so a scripted mission counts as
							// displayed only when its ID equals its position in allMissions.
							if((allID) == currentMissions[current].missionID)
							{
								hasMission = true;
							}
						}

						if(!hasMission)
						{
							// The UI index is clamped to 0 while the list has at most one entry.
							// SpawnScrollList renumbers every entry afterwards anyway.
							if(currentMissionUI.Count-1 <= 0)
							{
								SpawnScrollList(allID, 0, false);
								currentMissions.Add(allMissions[allID]);
							}
							else
							{
								SpawnScrollList(allID, currentMissionUI.Count-1, false);
								currentMissions.Add(allMissions[allID]);
							}
						}

					}
				}
			}
		}

		CheckMissionCount();
	}

	void AddRandomMission()
	{
		// The mission is appended to allMissions, so its scroll index is its position in that
		// list.
		Mission newGenleratedMssion = MissionGenerator.Instance().CreateMission();
		allMissions.Add(newGenleratedMssion);
		SpawnScrollList(allMissions.Count-1, currentMissionUI.Count-1, false);
		currentMissions.Add(newGenleratedMssion);
	}

	void CheckMissionCount()
	{
		// Example: at level 8 or above with one mission shown, 4 - 1 = 3 random missions are
		// added.
		if(hasLoopMission && LevelUpSystem.Instance().currentLevel >= UNLOCK_LOOP_MISSION_LEVEL && currentMissions.Count < MIN_MISSION_AMOUNT)
		{
			
			// Computed once before the loop because AddRandomMission grows currentMissions.
			int neededMissions = MIN_MISSION_AMOUNT - currentMissions.Count;
			for(int i = 0; i < neededMissions; i ++)
			{
				AddRandomMission();
			}
		}
	}

	void SpawnScrollList(int missionIndex, int currentMissionIndex, bool isLoadedFromFile)
	{
		GameObject spawnUI = (GameObject) Instantiate(Resources.Load("FarmHouse/MissionScroll"));
		spawnUI.transform.parent = missionScrollContent;
		// The start position comes from missionIndex; index 2 gives y = -0.25 + 2 * -0.9 = -2.05.
		// The renumbering at the end then animates each entry to the slot for its list index.
		spawnUI.transform.localPosition = new Vector3(0f,-0.25f + missionIndex * -0.9f,0f);
		MissionScrollUI scrollUI = spawnUI.GetComponent<MissionScrollUI>();
		scrollUI.currentMissionID = currentMissionIndex;
		scrollUI.allMissionsID = missionIndex;
		scrollUI.UpdateUI();
		// Entries restored from a save appear without the new-mission alert.
		if(!isLoadedFromFile)
		{
			scrollUI.ShowAlert(true);
		}
		missionScrollArea.ContentLength = missionScrollArea.MeasureContentLength();
		currentMissionUI.Add(scrollUI);

		UpdateCurrentMissionsUI();
	}

	/// <summary>
	/// Gives each entry its index as currentMissionID and animates it to y = -0.25 - 0.9 * index.
	/// The content length is then re-measured so scrolling covers every entry.
	/// </summary>
	public void UpdateCurrentMissionsUI()
	{
		for(int i =0; i < currentMissionUI.Count; i++)
		{
			currentMissionUI[i].currentMissionID = i;	
			currentMissionUI[i].AnimateToPosition(new Vector3(0f,-0.25f + i * -0.9f,0f));
			currentMissionUI[i].UpdateUI();
		}
		missionScrollArea.ContentLength = missionScrollArea.MeasureContentLength();
	}

	/// <summary>
	/// Load a list of current Missions and call Next Mission to load rest
	/// </summary>
	/// <param name="xmlDoc">Xml document.</param>
	public void LoadObject(XmlDocument xmlDoc)
	{
		// Each child node catches only IndexOutOfRangeException. A parse error of another kind
		// leaves the method before the UI refresh and LeveledUp below.
		XmlNodeList fileMission = xmlDoc.GetElementsByTagName("mM");
		foreach(XmlNode node in fileMission)
		{
			XmlNodeList nodeList = node.ChildNodes;
			foreach(XmlNode currentNode in nodeList)
			{
				try
				{
					//For Blocked Missions
					if(currentNode.Name == "mMA")
					{
						// Flags are read by position in allMissions. If there are fewer flags than
						// missions, the index error is caught below and the flags already read
						// stay set.
						string[] nSplit = currentNode.InnerText.Split(',');

						//Doesn't actually load any missions, Loads anything marked complete.
						for(int c = 0; c < allMissions.Count; c++)
						{
							allMissions[c].hasCompletedMission = bool.Parse(nSplit[c]);
						}
					}
					else if(currentNode.Name == "mMC")
					{

						string[] splitByMission = currentNode.InnerText.Split(',');
						if(splitByMission.Length >0)
						{
							//Loops to Reload Order
							for(int i =0; i < splitByMission.Length; i++)
							{
								// Entries are positions in allMissions. An entry that is already
								// displayed, out of range or marked complete by "mMA" is skipped,
								// and SaveObject writes "mMA" first.
								int missionid = int.Parse(splitByMission[i]);

								//Reload Mission in current mission
								bool hasMission = false;

								for(int k=0; k < currentMissions.Count; k++)
								{
									if(missionid == currentMissions[k].missionID)
									{
										hasMission = true;
									}
								}



								if(!hasMission && missionid < allMissions.Count && !allMissions[missionid].hasCompletedMission)
								{
									currentMissions.Add(allMissions[missionid]);
									
									SpawnScrollList(missionid, currentMissions.Count-1, true);
								}
							}
						}
					}
					else if(currentNode.Name == "mMS")
					{
						string[] splitByMission = currentNode.InnerText.Split(',');

						if(splitByMission.Length >0)
						{
							int missionid = int.Parse(splitByMission[0]);

							for(int subMissinID = 1; subMissinID < splitByMission.Length; subMissinID++)
							{
								try
								{
								string[] splitMission = splitByMission[subMissinID].Split('.');
								// Each objective entry here is only "currentValue.hasCompleted";
								// the rest of the objective comes from the definitions already in
								// allMissions.
								allMissions[missionid].subMissions[subMissinID-1].currentValue
								= int.Parse(splitMission[0]);

								allMissions[missionid].subMissions[subMissinID-1].hasCompleted
								= bool.Parse(splitMission[1]);

								}
								catch
								{
									Debug.Log("Caught splitMission ID " + missionid + " Index " + subMissinID + " Size: " + currentMissions.Count);
									Debug.Log(" Inner text: " + currentNode.InnerText);
								}
							}

						}
					}
				} catch(System.IndexOutOfRangeException e) {
					Debug.LogError("Failed to Load Mission Save File " + currentNode + " \n " + e.Source);
				}
			}

		}
		
		// LeveledUp runs NextMission, which adds any unlocked scripted missions missing from the
		// save and then calls CheckMissionCount.
		UpdateCurrentMissionsUI();
		
		LeveledUp();
		// Setting defaultID before Instance() means a generator created here with no stored
		// counter starts its IDs at allMissions.Count.
		MissionGenerator.defaultID = allMissions.Count;
		loopMissionGenerator = MissionGenerator.Instance();

	}

	/// <summary>
	/// Save the completion state and progress of the missions into XML
	/// </summary>
	/// <param name="xmlDoc">Xml document.</param>
	public void SaveObject(XmlDocument xmlDoc)
	{
		try
		{
			// The "mM" element is attached only at the end, so any exception leaves the document
			// unchanged.
			XmlElement root = xmlDoc.DocumentElement;
			XmlElement mission = xmlDoc.CreateElement("mM");

			XmlElement missionAll = xmlDoc.CreateElement("mMA");


			string missionIDAll = string.Empty;
			//By ID added in order to spawn , to complete, and save correct Progress
			for(int i =0; i < allMissions.Count; i++)
			{
				// One flag is written for each allMissions entry in list order, and LoadObject
				// reads them back by position.
				missionIDAll += "" + allMissions[i].hasCompletedMission + ",";
			}

			missionIDAll = missionIDAll.Remove(missionIDAll.Length-1);
			missionAll.InnerText = missionIDAll;
			mission.AppendChild(missionAll);

			if(currentMissions.Count > 0)
			{
				XmlElement missionCurrent = xmlDoc.CreateElement("mMC");
				string missionCurrentID = string.Empty;
				//By ID added in order to spawn , to complete, and save correct Progress
				for(int i =0; i < currentMissions.Count; i++)
				{
					// Looping missions are left out here because MissionGenerator.SaveObject
					// writes them.
					if(!currentMissions[i].isLooping)
					{
						missionCurrentID += "" + currentMissions[i].missionID + ",";
					}
				}

				if(missionCurrentID.Length > 0)
				{
					missionCurrentID = missionCurrentID.Remove(missionCurrentID.Length-1);
					missionCurrent.InnerText = missionCurrentID;
					mission.AppendChild(missionCurrent);
				}
			}

			for(int k =0; k < currentMissions.Count; k++)
			{
				if(!currentMissions[k].isLooping)
				{

					XmlElement currentMission = xmlDoc.CreateElement("mMS");
					// A scripted mission's missionID is its index in allMissions, which LoadObject
					// indexes with it.
					string missionContent = currentMissions[k].missionID + ",";

					for(int i =0; i < currentMissions[k].subMissions.Count; i++)
					{
						SubMission current = currentMissions[k].subMissions[i];
						missionContent += current.currentValue + "." + current.hasCompleted +",";
					}

					missionContent = missionContent.Remove(missionContent.Length-1);
					currentMission.InnerText = missionContent;
					mission.AppendChild(currentMission);

				}

			}
			root.AppendChild(mission);

		}
		catch
		{
			print("Unable to Save");
			

		}
		
	}		
	

	public void SetAlertObject(bool showState)
	{
		alertObject.SetActive(showState);
	}

	/// <summary>
	/// Merges the generator's missions into allMissions and the display, skipping any already in
	/// allMissions. MissionGenerator.LoadObject calls this after restoring its list.
	/// </summary>
	public void UpdateLoopMissions()
	{
		for(int loopMission = 0; loopMission < MissionGenerator.Instance().generatedMissions.Count; loopMission++)
		{
			if(!allMissions.Contains(MissionGenerator.Instance().generatedMissions[loopMission]))
			{
				allMissions.Add(MissionGenerator.Instance().generatedMissions[loopMission]);
				SpawnScrollList(allMissions.Count-1, currentMissionUI.Count-1, false);
				currentMissions.Add(MissionGenerator.Instance().generatedMissions[loopMission]);
			}
			else
			{
				Debug.Log("Dublicate Mission");
			}
		}
		// From this point CheckMissionCount may add random missions.
		hasLoopMission = true;
		CheckMissionCount();
	}
}
