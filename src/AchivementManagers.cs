/*
 * Tracks achievements in four lists that are leveled up by collecting objects. Each AchivementList
 * keeps every achievement loaded from its sheet, plus the ones the player's level has unlocked,
 * and a scroll row UI for each unlocked one. AchivementManager is the singleton that adds
 * collected amounts to matching achievements, refreshes the rows, and writes progress to XML or
 * reads it back. Finishing a level pays that level's reward, moves currentLevel up by one and
 * resets the count. LoadObject writes saved progress onto allAchivements before LevelUpUpdate
 * lists the unlocked entries, so newly spawned rows show the loaded values.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

#region class Achievement
/// <summary>
/// The per-level arrays are indexed by currentLevel, so each needs an entry for every level below
/// GlobalConstants.achivementMaxLevel. Once currentLevel reaches that maximum, the getters return 0
/// or CropComplete instead of reading the arrays.
/// </summary>
public class Achivement
{
	#region Variables
	public string name;
	public string description;
	public MapController.ObjectTypes objectType;
	public MapController.ObjectTypes[] rewardType;
	public int[] rewardAmount;
	/// <summary>
	/// Set by the sheet loader from a count of accepted rows, so it equals the entry's index in
	/// allAchivements.
	/// </summary>
	public int achivementID;
	/// <summary>
	/// Player level needed before UpdateAchivements lists the achievement.
	/// </summary>
	public int levelUnlock;
	public int[] ObjectAmounts;

	public int currentLevel;
	/// <summary>
	/// Progress toward ObjectAmounts[currentLevel]; reset to 0 whenever a level is completed.
	/// </summary>
	public int objectsCollected;
	public bool hasCompleted = false;
	#endregion


	#region Public Functions
	/// <summary>
	/// Example: with currentLevel 1 and rewardAmount {50, 100, 200}, this returns 100.
	/// </summary>
	public int GetRewardAmount()
	{
		if(currentLevel < GlobalConstants.achivementMaxLevel)
		{
			return rewardAmount[currentLevel];
		}
		return 0;
	}

	public MapController.ObjectTypes GetRewardType()
	{
		if(currentLevel < GlobalConstants.achivementMaxLevel)
		{
			return rewardType[currentLevel];
		}
		return MapController.ObjectTypes.CropComplete;
	}

	public int GetObjectAmounts()
	{
		if(currentLevel < GlobalConstants.achivementMaxLevel)
		{
			return ObjectAmounts[currentLevel];
		}
		return 0;
	}
	#endregion
}
#endregion

#region class AchivementList
public class AchivementList : MonoBehaviour
{
	/// <summary>
	/// The numeric value plus 2 selects this list's tab in MissionManager.tabObjects.
	/// </summary>
	public enum AchivementType
	{
		Crop = 0,
		Animal = 1,
		Produce = 2,
		Bug = 3
	}

	#region Variables
	public AchivementType achivementType;
	public tk2dUIScrollableArea scrollView;
	public Transform scrollContent;
	/// <summary>
	/// Kept parallel to currentAchivementUI: the same index names the same achievement and its row.
	/// </summary>
	public List <Achivement> currentAchivements = new List<Achivement>() ;
	[HideInInspector]
	public List <AchivementUI> currentAchivementUI = new List<AchivementUI>() ;
	public List <Achivement> allAchivements = new List<Achivement>() ;
	#endregion


	#region Public Functions
	/// <summary>
	/// currentAchivementID is the index into currentAchivements and currentAchivementUI. The reward
	/// is read before currentLevel is raised, so it belongs to the level just finished. Example: at
	/// level 0 with rewardType[0] Coin and rewardAmount[0] 50, this adds 50 coins and moves to
	/// level 1.
	/// </summary>
	public void CompletedAchivement(int achivementID,int currentAchivementID)
	{
		MissionManager.Instance().SetAlertObject(false);
		int id=(int)achivementType;
		MissionManager.Instance().tabObjects[id + 2].SetActive(false);
		if(currentAchivements[currentAchivementID].GetRewardType() == MapController.ObjectTypes.Gem)
		{						
			LevelUpSystem.Instance().addDiamond(currentAchivements[currentAchivementID].GetRewardAmount());
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.GEM_REWARD);
		}
		else if(currentAchivements[currentAchivementID].GetRewardType() == MapController.ObjectTypes.Coin)
		{						
			LevelUpSystem.Instance().addCoin(currentAchivements[currentAchivementID].GetRewardAmount());
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD);
		}
		else
		{			
			// Rewards other than gems and coins go into the object store.
			ObjectAmounts.Instance().AddObject(currentAchivements[currentAchivementID].GetRewardType(),currentAchivements[currentAchivementID].GetRewardAmount(),false);
		}	
		ObjectFlySpawner.Instance().SpawnObject(Camera.main.ScreenToWorldPoint(Input.mousePosition), currentAchivements[currentAchivementID].GetRewardType());
		// Only the first completion, at level 0, reports the object type to
		// FarmAchievementManager.
		if(currentAchivements[currentAchivementID].currentLevel == 0) {
			FarmAchievementManager.CompleteAchievementsForObject(currentAchivements[currentAchivementID].objectType);
		}
		currentAchivements[currentAchivementID].currentLevel ++;
		currentAchivements[currentAchivementID].objectsCollected = 0;
		// Every row of every list is checked again, so an alert switched off above comes back on
		// while another reward waits.
		AchivementManager.Instance().OpenMenu();
		// At the maximum level the achievement is flagged complete, its row redrawn and every row
		// renumbered and repositioned.
		if(currentAchivements[currentAchivementID].currentLevel >= GlobalConstants.achivementMaxLevel)
		{
			currentAchivements[currentAchivementID].hasCompleted = true;
			currentAchivementUI[currentAchivementID].UpdateUI();
			UpdateAchivementsUI();
		}

	}

	/// <summary>
	/// Adds every achievement unlocked at the player's level that is not listed yet. achivementID
	/// equals the index in allAchivements, so comparing it with i finds entries already present.
	/// isListed true means already listed.
	/// </summary>
	public void UpdateAchivements()
	{		
		for(int i = 0;i < allAchivements.Count;i++)
		{
			if(LevelUpSystem.Instance().currentLevel >= allAchivements[i].levelUnlock)
			{
				bool isListed = false;
				for(int j = 0; j < currentAchivements.Count;j++)
				{
					if(i == currentAchivements[j].achivementID)
					{
						isListed = true;
					}
				}
				if(!isListed)
				{
					currentAchivements.Add(allAchivements[i]);
					// The new row takes the last position, so the UI list stays parallel with
					// currentAchivements.
					SpawnAchivement(i,currentAchivements.Count -1);
				}

			}
		}
		UpdateAllDynamicUI();
	}

	/// <summary>
	/// Needs a UI row for each listed achievement; SpawnAchivement adds one for every entry
	/// appended.
	/// </summary>
	public void UpdateAllDynamicUI()
	{		
		for(int i = 0; i < currentAchivements.Count;i++)
		{			
			currentAchivementUI[i].UpdateDynamicUI();
		}
	}

	/// <summary>
	/// achivementIndex points into allAchivements and currentAchivementIndex is the row's position
	/// in the list. Rows sit 0.7 units apart: index 2 goes to y = -0.25 - 1.4 = -1.65.
	/// </summary>
	public void SpawnAchivement(int achivementIndex,int currentAchivementIndex)
	{
		GameObject achivementScroll = (GameObject)Instantiate(Resources.Load("FarmHouse/AchivementScroll"));   
		achivementScroll.transform.parent = this.scrollContent;
		achivementScroll.transform.localPosition = new Vector3(0,-0.25f + (currentAchivementIndex * -0.7f),0); 
		AchivementUI achivementUI = achivementScroll.GetComponent<AchivementUI>();
		achivementUI.achivement = allAchivements[achivementIndex];
		achivementUI.achivementList = this;
		achivementUI.currentAchivementID = currentAchivementIndex;
		achivementUI.achivementType = achivementType;
		achivementUI.UpdateUI();
		achivementUI.UpdateDynamicUI();
		// The content length is measured again so the scroll area covers the new row.
		scrollView.ContentLength = scrollView.MeasureContentLength();
		currentAchivementUI.Add(achivementUI);
		UpdateAchivementsUI();

	}

	/// <summary>
	/// Sets each row's stored index and position from its list order, using the same spacing as
	/// SpawnAchivement.
	/// </summary>
	void UpdateAchivementsUI()
	{
		for(int i = 0; i < currentAchivements.Count; i++) {
			currentAchivementUI[i].currentAchivementID = i;
			currentAchivementUI[i].transform.localPosition = new Vector3(0, -0.25f + (i * -0.7f), 0);
			
		}
	}
	#endregion	
}
#endregion

#region class AchivementManager
public class AchivementManager : MonoBehaviour {

	#region Variables
	public static AchivementManager managerInstance;
	public AchivementList[] achivementLists;
	public enum AchivementTypes
	{
		Crop = 0,
		Animals = 1,
		Produce = 2,
		Bugs = 3
	}
	#endregion

	#region Public  Functions
	/// <summary>
	/// Logs an error but still returns null if Awake has not run yet.
	/// </summary>
	public static AchivementManager Instance()
	{
		if(managerInstance == null) {
			Debug.LogError("Havn't Assigned AchivementManager");
		}
		return  managerInstance;
	}

	/// <summary>
	/// Called after a player level change and after loading, to list achievements unlocked at the
	/// new level.
	/// </summary>
	public void LevelUpUpdate()
	{
		for(int i = 0; i < achivementLists.Length;i++)
		{
			achivementLists[i].UpdateAchivements();
		}
	}

	/// <summary>
	/// Refreshes the changing parts of every row in all lists.
	/// </summary>
	public  void OpenMenu()
	{ 
		for(int i = 0; i < achivementLists.Length;i++) {
			achivementLists[i].UpdateAllDynamicUI();
		}
	}

	/// <summary>
	/// Adds typeAmount to every listed achievement in the chosen list whose objectType matches.
	/// Achievements not yet unlocked gain nothing. Rows are refreshed only when at least one entry
	/// matched.
	/// </summary>
	public void AddObjectToList(MapController.ObjectTypes objectType,AchivementTypes listID,int typeAmount)
	{	
		bool hasMatch = false;
		for(int i = 0; i <  achivementLists[(int)listID].currentAchivements.Count;i++)
		{
			Achivement currentAchivement = achivementLists[(int)listID].currentAchivements[i];
			if(objectType == currentAchivement.objectType)
			{
				hasMatch = true;
				currentAchivement.objectsCollected += typeAmount;
			}
		}
		if(hasMatch) {
			OpenMenu();
		}
	}

	/// <summary>
	/// Each "aM&lt;i&gt;" element holds an "aMA" child with comma-separated entries
	/// "completed.level.collected", applied in order to allAchivements of list i. Example:
	/// "0.2.15,1.3.0" gives the first entry level 2 with 15 collected, not complete, and the second
	/// entry level 3, complete. An entry that does not parse throws out of this method.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc)
	{
		for(int i = 0; i < achivementLists.Length;i++)
		{
			XmlNodeList Objects= xmlDoc.GetElementsByTagName("aM" + i.ToString());
			foreach (XmlNode aMNode in Objects)
			{
				XmlNodeList childNodes = aMNode.ChildNodes;
				foreach (XmlNode node in childNodes)  
				{
					if(node.Name == "aMA")
					{
						// Split(","[0]) and Split("."[0]) pass the separator as a single char.
						string[] valuesDescriped = node.InnerText.Split(","[0]);
						if(valuesDescriped.Length > 0)
						{
							for(int j = 0; j < valuesDescriped.Length;j++)
							{
								string[] currentValues = valuesDescriped[j].Split("."[0]);
								int hasCompleteInt = int.Parse(currentValues[0]);
								int level = int.Parse(currentValues[1]);
								int objectsCollected = int.Parse(currentValues[2]);
								achivementLists[i].allAchivements[j].currentLevel = level;
								achivementLists[i].allAchivements[j].objectsCollected = objectsCollected;							
								if(hasCompleteInt == 1) {
									achivementLists[i].allAchivements[j].hasCompleted = true;
								}
								else {
									achivementLists[i].allAchivements[j].hasCompleted = false;
								}
							}
						}
					}

				}
			}
		}
		LevelUpUpdate();
	}

	/// <summary>
	/// Writes the same format LoadObject reads, one "aM&lt;i&gt;" element per list, under the
	/// document root. A list with no achievements leaves an empty string, so the trailing-comma
	/// Remove gets -1 and throws. The catch then prints a message, and that list and any later
	/// lists are not written.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc)
	{
		try
		{
			XmlElement root = xmlDoc.DocumentElement;
			for(int i = 0; i < achivementLists.Length;i++)
			{	
				XmlElement parentNode = xmlDoc.CreateElement("aM" + i.ToString());
				XmlElement ObjectInfoAmount = xmlDoc.CreateElement("aMA");
				string descriptionSave = string.Empty;
				for(int j = 0; j < achivementLists[i].allAchivements.Count; j++ ) {
					if(achivementLists[i].allAchivements[j].hasCompleted) {
						descriptionSave += "1."+ achivementLists[i].allAchivements[j].currentLevel +"."+achivementLists[i].allAchivements[j].objectsCollected + ",";
					}
					else {
						descriptionSave += "0." + achivementLists[i].allAchivements[j].currentLevel + "." + achivementLists[i].allAchivements[j].objectsCollected + ",";
					}
				}
				// Drops the trailing comma left by the loop.
				descriptionSave = descriptionSave.Remove(descriptionSave.Length - 1);
				ObjectInfoAmount.InnerText = descriptionSave;
				parentNode.AppendChild(ObjectInfoAmount);
				root.AppendChild(parentNode);
			}

		}
		catch {
			print("Unable to Save");		
		}
	}
	#endregion

	/// <summary>
	/// Instance() depends on this assignment, so other objects must call it only after this Awake.
	/// </summary>
	void Awake()
	{
		managerInstance = this;
	}

	// Use this for initialization
	void Start () {
		FarmAchievementManager.OnStartApplication();
	}
}
#endregion
