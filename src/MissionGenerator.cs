/*
 * Builds repeatable missions at random from two CSV text assets, and keeps the ones it has handed
 * out so they can be written to an XML save and rebuilt from it. A single instance is created
 * lazily and loads the mission templates and the objective templates when it is constructed.
 * CreateMission then combines one mission template with three objective templates that are
 * unlocked at the player's level. Template loading and mission creation share one ID counter,
 * which is stored in PlayerPrefs after each created mission. LoadObject rebuilds the generated
 * list and passes it to the mission manager, and SaveObject writes that same list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class MissionGenerator 
{
	private static MissionGenerator instance;

	private const string loopMissionsPath = "GoogleSheets/LoopingMissions";
	private const string loopObjectivesPath = "GoogleSheets/LoopingObj";
	/// <summary>
	/// PlayerPrefs key that holds the next mission ID between sessions.
	/// </summary>
	private const string missionID_key = "missionid";

	private List<Mission> missionTypes;
	private List<SubMission> subMissionTypes;
	/// <summary>
	/// Missions created or restored here and not yet completed. The mission manager removes a
	/// mission from this list when it completes, and SaveObject writes exactly this list.
	/// </summary>
	public List<Mission> generatedMissions;

	/// <summary>
	/// Starting ID used only when no counter is stored. The constructor reads it once, so a new
	/// value only matters if it is set before the first Instance() call.
	/// </summary>
	public static int defaultID = 72;

	public int missionID;

	public MissionGenerator()
	{
		if(PlayerPrefs.HasKey(missionID_key))
			missionID = PlayerPrefs.GetInt(missionID_key);
		else
			missionID = defaultID;

		generatedMissions = new List<Mission>();
		// The sheets load after the counter is read, and LoadLoopMissions advances the counter
		// once per template row. The first generated mission therefore gets an ID past all the
		// template IDs.
		LoadLoopSheets();
	}

	/// <summary>
	/// Creates the shared generator on the first call, and the sheets are loaded at that moment.
	/// </summary>
	public static MissionGenerator Instance()
	{
		if(instance == null)
		{
			instance = new MissionGenerator();
		}
		return instance;
	}

	private void LoadLoopSheets()
	{
		LoadLoopMissions();
		LoadLoopObjectives();
	}

	public Mission CreateMission()
	{
		Debug.Log("Create Mission Start");
		// The objectives are distinct templates unlocked at the current level while there are
		// enough of them; past that count an objective may repeat one, and with none unlocked the
		// first draw is taken, so the retry loop always ends. Distinctness is by template index, so
		// two templates with the same objectType can both be picked.
		int currentID = Random.Range(0, missionTypes.Count);
		// Indices into subMissionTypes, one for each objective slot.
		int[] subMissionIDs = new int[3];
		// Counts the templates whose object type is unlocked at the current level. This count
		// limits how many slots must differ from each other.
		int unlockedTemplates = 0;
		for(int template = 0; template < subMissionTypes.Count; template++)
		{
			if(LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(subMissionTypes[template].objectType))
				unlockedTemplates++;
		}

		//Cap Submissions to Level
		int subMissionInitialized = -1;
		int subMissionSecondInitialized = -1;
		int currentSubmission = -1;
		bool canAdd = false;
		for(int submissions = 0; submissions < subMissionIDs.Length; submissions++)
		{
			// Reset to -1 so the while loop draws at least once for every slot.
			currentSubmission = -1;

			// Example with two unlocked templates: slots 0 and 1 redraw until they differ. For
			// slot 2 the test submissions < unlockedTemplates is 2 < 2, which is false, so a
			// repeat of either earlier pick is accepted.
			while(((currentSubmission == subMissionInitialized 
				|| currentSubmission == subMissionSecondInitialized) && submissions < unlockedTemplates)
				|| currentSubmission == -1 || (!canAdd && unlockedTemplates > 0))
			{
				// With int arguments Random.Range excludes the upper bound, so the result is
				// always an index from 0 to Count - 1.
				currentSubmission = Random.Range(0,subMissionTypes.Count);
				canAdd = false;

				if(LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(subMissionTypes[currentSubmission].objectType))
				{
					canAdd = true;
				}
				else
				{
					Debug.Log("Can't Add SubMission Object Type " + subMissionTypes[currentSubmission].objectType + " Unlock level " + ObjectValues.Instance().GetUnlockLevel(subMissionTypes[currentSubmission].objectType));
				}
			}
			Debug.Log("Object Type " 
				+ subMissionTypes[currentSubmission].objectType 
				+ " Unlock level " + ObjectValues.Instance().GetUnlockLevel(subMissionTypes[currentSubmission].objectType));
			Debug.Log("Level Requirement " + canAdd + " subMissionTypes[currentSubmission].objectType ");

			if(submissions == 0)
				subMissionInitialized = currentSubmission;
			else if (submissions == 1)
				subMissionSecondInitialized = currentSubmission;

			subMissionIDs[submissions] = currentSubmission;
		}

		Mission newMission = new Mission();

		// Template values go into a fresh Mission, and then the ID and the looping flag are set on
		// the copy.
		newMission.CopyMissionValues(missionTypes[currentID]);

		newMission.missionID = missionID;

		newMission.isLooping = true;

		for(int submissionID = 0; submissionID < subMissionIDs.Length; submissionID++)
		{
			// Each slot gets a new SubMission object, so two slots that drew the same template
			// still track their progress separately.
			SubMission newSub = new SubMission();
			newSub.CopyShallow(subMissionTypes[subMissionIDs[submissionID]]);
			newMission.subMissions.Add(newSub);
		}

		// The counter is stored after every creation, so IDs keep increasing across sessions.
		missionID += 1;
		PlayerPrefs.SetInt(missionID_key,missionID);

		// Once registered here, the mission is included by SaveObject until the manager removes it
		// on completion.
		generatedMissions.Add(newMission);

		return newMission;


	}

	private void LoadLoopMissions()
	{
		missionTypes = new List<Mission>();

		TextAsset txt = (TextAsset) Resources.Load(loopMissionsPath,typeof(TextAsset));

		// Rows are split on newlines and then on commas, so a field cannot contain a comma. Row 0
		// is skipped as a header.
		string[] line = txt.text.Split('\n');
		string entry = string.Empty;
		int lineOnError = 1;
		// The try covers the whole loop, so the first row that fails to parse stops loading.
		// Templates added before that row stay in missionTypes.
		try
		{
			for(int currentRow = 1; currentRow < line.Length; currentRow++)
			{
				lineOnError +=1;
				entry = line[currentRow];
				string[] entryTyped = entry.Split(',');
				// Column 1 is not read. A blank line splits into one column, passes this test,
				// then fails at index 2 and ends the loop through the catch.
				if(entryTyped.Length <=6)
				{
					Mission newMission = new Mission();
					newMission.missionName = entryTyped[0];
					newMission.rewardValue = int.Parse(entryTyped[2]);
					newMission.rewardType = (Mission.MissionRewardType) int.Parse(entryTyped[3]);
					newMission.missionRequirement = int.Parse(entryTyped[4]) - 2;
					newMission.levelUnlock = int.Parse(entryTyped[5]);
					newMission.isLooping = true;

					// Each template takes the next counter value, so loading uses up one ID per
					// row.
					newMission.missionID = missionID;
					missionID+=1;
					missionTypes.Add(newMission);
				}
				else
				{
					Debug.LogError("Unable to Load Sheet: Mission," + currentRow);
				}
			}
		} catch {
			Debug.LogError("Mission Sheet Line: " + lineOnError);
		}
	}

	private void LoadLoopObjectives()
	{
		subMissionTypes = new List<SubMission>();

		// The layout matches the mission sheet, but there is no column-count check. Any row with
		// fewer than five fields, or with a non-numeric field, ends loading through the catch.
		TextAsset txt = (TextAsset) Resources.Load(loopObjectivesPath,typeof(TextAsset));
		string[] line = txt.text.Split('\n');
		string entry = string.Empty;

		try
		{
			for(int currentRow = 1; currentRow < line.Length; currentRow++)
			{
				entry = line[currentRow];

				string[] entryTyped = entry.Split(',');

				SubMission newSub = new SubMission();
				newSub.missionDescription = entryTyped[0];
				newSub.subMissionType = (SubMission.SubMissionType) int.Parse(entryTyped[1]);
				newSub.amountValueMax = int.Parse(entryTyped[2]);
				// The object-type columns are offset by 2 from the enum, so a sheet value of 2
				// maps to enum value 0. Saved games store the enum value without this offset.
				newSub.objectType = (MapController.ObjectTypes) (int.Parse(entryTyped[3]) - 2);
				newSub.objectTypeGraphic = (MapController.ObjectTypes) (int.Parse(entryTyped[4]) - 2);

				subMissionTypes.Add(newSub);

			}
		} catch {
			Debug.LogError("Error on Sheet: Loop Mission Objectives");
		}
	}

	/// <summary>
	/// Rebuilds generatedMissions from the "mG" element that SaveObject writes, then passes the
	/// result to the mission manager.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc)
	{
		XmlNodeList fileGenerator = xmlDoc.GetElementsByTagName("mG");
		foreach(XmlNode node in fileGenerator)
		{
			XmlNodeList nodeList = node.ChildNodes;
			foreach(XmlNode currentNode in nodeList)
			{
				if(currentNode.Name == "mMC")
				{

					// Each comma-separated entry is "id.rewardType.rewardValue.name", in the order
					// SaveObject writes it.
					string[] splitByMission = currentNode.InnerText.Split(',');
					if(splitByMission.Length >0)
					{
						//Loops to Reload Order
						for(int i =0; i < splitByMission.Length; i++)
						{

							string[] splitMission = splitByMission[i].Split('.');
							int missionid = int.Parse(splitMission[0]);
							Mission.MissionRewardType missionRewardType = 
								(Mission.MissionRewardType) int.Parse(splitMission[1]);
							int missionRewardValue = int.Parse(splitMission[2]);
							string missionName = splitMission[3];


							// IDs already in the list are skipped, so loading twice does not
							// duplicate a mission. A restored mission gets only its ID, reward and
							// name.
							bool hasMission = false;

							for(int k=0; k < generatedMissions.Count; k++)
							{
								if(missionid == generatedMissions[k].missionID)
								{
									hasMission = true;
								}
							}

							if(!hasMission)
							{
								Mission generateMission = new Mission();
								generateMission.missionID = missionid;
								generateMission.rewardType = missionRewardType;
								generateMission.rewardValue = missionRewardValue;
								generateMission.missionName = missionName;
								generateMission.isLooping = true;

								generatedMissions.Add(generateMission);
							}
						}
					}
				}
				else if(currentNode.Name == "mMS") //Is SubMission
				{
					string[] splitByMission = currentNode.InnerText.Split(',');

					if(splitByMission.Length >0)
					{
						// Field 0 is the mission ID and each later field is one objective. The
						// mission has to exist already from an "mMC" entry, and SaveObject writes
						// "mMC" before any "mMS".
						int missionid = int.Parse(splitByMission[0]);


						bool isAssigned = false;
						int missionIndex = 0;

						// The loop stops at the first mission whose ID matches.
						for(int mission = 0; mission < generatedMissions.Count && !isAssigned; mission ++)
						{
							if(generatedMissions[mission].missionID == missionid)
							{
								isAssigned = true;
								missionIndex = mission;
							}
						}


						if(generatedMissions[missionIndex].subMissions == null)
						{
							generatedMissions[missionIndex].subMissions = new List<SubMission>();
						}
						// Three blank objectives are added to an empty list so that indices 0 to 2
						// exist. The fields below are written at subMissinID - 1 because field 0
						// is the ID.
						if(generatedMissions[missionIndex].subMissions.Count == 0)
						{
							for(int subDefault = 0; subDefault < 3; subDefault ++)
							{
								generatedMissions[missionIndex].subMissions.Add(new SubMission());
								
							}
						}

						// Because isAssigned is part of the condition, every objective is skipped
						// when no mission has this ID.
						for(int subMissinID = 1; subMissinID < splitByMission.Length && isAssigned; subMissinID++)
						{
							// Each objective has its own try, so a malformed entry is logged and
							// the others still load.
							try
							{
								string[] splitMission = splitByMission[subMissinID].Split('.');

								

								// The dot-separated fields are objectType, currentValue,
								// amountValueMax, objectTypeGraphic, hasCompleted, subMissionType
								// and description, matching SaveObject.
								generatedMissions[missionIndex].subMissions[subMissinID-1].objectType = 
									(MapController.ObjectTypes) int.Parse(splitMission[0]);

								generatedMissions[missionIndex].subMissions[subMissinID-1].currentValue = int.Parse(splitMission[1]);
								generatedMissions[missionIndex].subMissions[subMissinID-1].amountValueMax = int.Parse(splitMission[2]);
								generatedMissions[missionIndex].subMissions[subMissinID-1].objectTypeGraphic
								= (MapController.ObjectTypes) int.Parse(splitMission[3]);

								generatedMissions[missionIndex].subMissions[subMissinID-1].hasCompleted = bool.Parse(splitMission[4]);
								generatedMissions[missionIndex].subMissions[subMissinID-1].subMissionType = 
									(SubMission.SubMissionType)  int.Parse(splitMission[5]);
								generatedMissions[missionIndex].subMissions[subMissinID-1].missionDescription = splitMission[6];
							}
							catch
							{
								Debug.Log("Caught splitMission ID " + missionid + " Index " + subMissinID + " Size: " + generatedMissions.Count + " Mission " + missionIndex);
								Debug.Log(" Inner text: " + currentNode.InnerText);
							}

						}
					}
				}
			}
		}

		MissionManager.Instance().UpdateLoopMissions();
	}	

	/// <summary>
	/// Nothing is written when there are no generated missions.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc)
	{
		try
		{
			if(generatedMissions.Count > 0)
			{
				XmlElement root = xmlDoc.DocumentElement;

				XmlElement missionGenerator = xmlDoc.CreateElement("mG");
				XmlElement missionGeneratorC = xmlDoc.CreateElement("mMC");
				string missionGeneratorContent = string.Empty;
				for(int m =0; m < generatedMissions.Count; m++)
				{
					missionGeneratorContent += generatedMissions[m].missionID
						+ "." + ((int)generatedMissions[m].rewardType)
						+ "." + generatedMissions[m].rewardValue
						+ "." + generatedMissions[m].missionName + ",";
				}

				// Every entry ends with a comma, and the last comma is removed here.
				missionGeneratorContent = missionGeneratorContent.Remove(missionGeneratorContent.Length-1);
				missionGeneratorC.InnerText = missionGeneratorContent;
				missionGenerator.AppendChild(missionGeneratorC);

				for(int g =0; g < generatedMissions.Count; g++)
				{

					XmlElement genMission = xmlDoc.CreateElement("mMS");
					// Objective fields follow the order LoadObject reads. The bool is written
					// through ToString as "True" or "False", which bool.Parse reads back.
					string missionContent = generatedMissions[g].missionID + ",";


					for(int i =0; i < generatedMissions[g].subMissions.Count; i++)
					{
						SubMission current = generatedMissions[g].subMissions[i];
						missionContent += ((int)current.objectType) 
							+ "." + current.currentValue
							+ "." + current.amountValueMax
							+ "." + ((int)current.objectTypeGraphic)
							+ "." + current.hasCompleted
							+ "." + ((int)current.subMissionType)
							+ "."+ current.missionDescription 
							+ ",";
					}
					// For a mission with no objectives this leaves only the ID.
					missionContent = missionContent.Remove(missionContent.Length-1);

					genMission.InnerText = missionContent;
					missionGenerator.AppendChild(genMission);
				}

				// The element is attached only after all its content is built, so an exception
				// anywhere leaves the document without "mG".
				root.AppendChild(missionGenerator);
			}

		}
		catch
		{
			Debug.Log("Unable to Save");
			
			
		}
	}

}
