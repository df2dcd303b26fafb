/*
 * Drives the bug research building's popup: the player picks a bug slot, starts a timed research
 * that needs a stock of some object, waits or pays gems to finish it, and collects a per-level
 * reward that raises that bug's level. Per-slot data sits in parallel arrays indexed by slot. A
 * single set of fields tracks the one research in progress through the WaitingToStart, Timer and
 * ClaimReward states. Button events lead into StartResearch, CollectReward and CapacityIncrease,
 * which refresh labels and panels through UpdateUnlockLabels and UpdatePopUp. Update advances the
 * timer, and LoadObject and SaveObject keep the arrays and research state as XML under a "bB"
 * element.
 */
using UnityEngine;
using System.Xml;

public class BugBuilding : MonoBehaviour {

	public ButtonHandler speedupButton;
	public ButtonHandler startResearchButton;
	public ButtonHandler collectButton;
	public ButtonHandler capacityUpgradeButton;
	public ButtonHandler[] bugButtons;

	public GameObject scrollContentObject;
	public GameObject startResearchObject;
	public GameObject timerObject;
	public GameObject claimRewardObject;

	public GameObject[] bugItems;

	/// <summary>
	/// Parallel per-slot arrays: index i of bugTypes, bugCapacity, bugLevel, bugLocked and
	/// unlockLabels describes the same bug slot as bug button i, so their lengths need to match.
	/// </summary>
	public MapController.ObjectTypes[] bugTypes;
	public int[] bugCapacity;
	public int[] bugLevel;
	public bool[] bugLocked;
	public tk2dTextMesh[] levelRewardLabels;
	public tk2dSprite[] levelRewardSprites;

	public GameObject[] tickObjects; 

	/// <summary>
	/// Slot and type of the single research underway; they keep their values after collection, and
	/// LoadObject uses the slot to pick which label to update.
	/// </summary>
	private int currentResearchBugID;
	private MapController.ObjectTypes currentResearchType;
	private ResearchState currentResearchState = ResearchState.WaitingToStart;
	
	private int selectedBug;
	private MapController.ObjectTypes selectedObjectType;
	
	public enum ResearchState{WaitingToStart,Timer,ClaimReward};

	public tk2dTextMesh[] unlockLabels;

	/// <summary>
	/// Time.time when the running research started, moved back by ChangeTime and by a speedup;
	/// elapsed time is Time.time - lastTime, compared against researchTimeMax.
	/// </summary>
	private double lastTime;
	private double researchTimeMax;

	public GameObject[] bugSprites;

	public tk2dTextMesh bugLabel;
	public tk2dTextMesh bugDescription;
	public tk2dTextMesh capacityButton;
	public tk2dTextMesh requirementLabel;
	public tk2dTextMesh timerLabel;
	public tk2dUIProgressBar timerProgressBar;
	public tk2dTextMesh currentLevelLabel;
	public tk2dTextMesh researchLevelButton; 
	public tk2dTextMesh speedupLabel;

	/// <summary>
	/// Slot index of the last bug button released as a tap; SelectBug reads it.
	/// </summary>
	private int selectedButton;

	/// <summary>
	/// Scroll content y recorded on mouse down in Update, so BugButton can tell taps from drags.
	/// </summary>
	private float previousScrollY;

	private ObjectValues objectValues;
	private LevelUpSystem levelUpSystem;
	private MapController mapController;


	// Use this for initialization
	void Awake () {
		speedupButton.buttonClickEventCustom += new ButtonHandlerClickCustom(SpeedupButton);
		startResearchButton.buttonClickEventCustom += new ButtonHandlerClickCustom(StartResearchButton);
		collectButton.buttonClickEventCustom += new ButtonHandlerClickCustom(CollectButton);
		capacityUpgradeButton.buttonClickEventCustom += new ButtonHandlerClickCustom(CapacityButton);

		for (int i = 0; i < bugButtons.Length; i++) {
			// Each bug button's ID is its array index, so BugButton receives the slot number
			// directly.
			bugButtons[i].buttonHandlerID = i;
			bugButtons[i].buttonReleaseEventCustom += new ButtonHandlerReleaseCustom(BugButton);
		}

		objectValues = ObjectValues.Instance ();
		levelUpSystem = LevelUpSystem.Instance ();
	}

	void OnEnable(){
		// Labels are refreshed first so unlock states are current; the popup is drawn for slot 0,
		// then SelectBug redraws it for the last tapped slot (0 until one is tapped) when that
		// slot is unlocked.
		UpdateUnlockLabels ();
		UpdatePopUp (MapController.ObjectTypes.Bee,0);
		SelectBug();
	}

	private void BugButton(int buttonID){
		// A release counts as a tap only when the scroll content is within 0.0015 units of its
		// mouse-down position; a drag of 0.01 is ignored.
		float dif =  previousScrollY - scrollContentObject.transform.position.y;
		if(dif < 0.0015f && dif > -0.0015f){
			selectedButton = buttonID;
			SelectBug ();
		}
	}

	private void SpeedupButton(int buttonID){
		// Seconds still left on the research; this prices the gem speedup.
		float timeLeft = (float)(researchTimeMax - (Time.time - lastTime));
		if(levelUpSystem.ShowDiamondsBox(objectValues.GetDiamondSpeedUpCost(timeLeft))){
			// Setting lastTime to -researchTimeMax makes elapsed equal Time.time +
			// researchTimeMax, which exceeds the maximum once Time.time is above zero, so the next
			// Update moves the research to ClaimReward.
			lastTime = -researchTimeMax;
			SaveSystem.Instance().SaveGame();
		}else{
			// When the gem purchase does not go through, the location is recorded for analytics.
			AnalayticManager.lastTransactionLocationGems = "BugResearchSpeedup";
		}
	}

	private void StartResearchButton(int buttonID){
		// Saves after every press, even when StartResearch turns the request down.
		StartResearch ();
		SaveSystem.Instance ().SaveGame ();
	}

	private void CollectButton(int buttonID){
		CollectReward ();
		SaveSystem.Instance ().SaveGame ();
	}

	private void CapacityButton(int buttonID){
		if(!AVMsgBox.IsShowingDialog()){
			// Asks with a yes/no dialog placed at the camera's x and y; the 5-gem charge and
			// CapacityIncrease run only on YES and only when ShowDiamondsBox returns true.
			AVMsgBox.Show("Upgrade?","Do You Want To Upgrade " + getBugName() + " Capacity by " + GlobalConstants.bugCapacityIncrease + " for 5 Gems?",AVMsgBoxType.YES_NO,(response) => {
				if(response == AVMsgBoxResponse.YES){
					if(levelUpSystem.ShowDiamondsBox(5)){
						CapacityIncrease();
					}else{
						AnalayticManager.lastTransactionLocationGems = "BugCapacity";
					}
				}
			},new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,-0.4f));
		}
	}

	/// <summary>
	/// Maps the selected type to the word used in the capacity dialog; any type other than the five
	/// listed falls back to "Bug".
	/// </summary>
	public string getBugName(){
		string bugName = "Bug";
		switch(selectedObjectType){
		case MapController.ObjectTypes.Bee:
			bugName = "Bee";
			break;
		case MapController.ObjectTypes.Butterfly:
			bugName = "Butterfly";
			break;
		case MapController.ObjectTypes.LadyBug:
			bugName = "LadyBug";
			break;
		case MapController.ObjectTypes.Cricket:
			bugName = "Cricket";
			break;
		case MapController.ObjectTypes.Spider:
			bugName = "Spider";
			break;
		default:
			bugName = "Bug";
			break;
		}
		return bugName;
	}

	/// <summary>
	/// Finds the slot for the type and returns true only when one more bug fits: holding 9 with
	/// capacity 10 gives 9+1 &lt;= 10, true; holding 10 gives false. A type not in bugTypes also
	/// returns false.
	/// </summary>
	public bool IsBugCapacityFull(MapController.ObjectTypes bugObjectType){
		for(int i = 0; i < bugTypes.Length; i++){
			if(bugTypes[i] == bugObjectType){
				if(ObjectAmounts.Instance().GetObject(bugObjectType) + 1 <= bugCapacity[i]){
					return true;
				}else{
					return false;
				}
			}
		}
		return false;
	}

	

	/// <summary>
	/// Redraws the info panel for a slot and sets selectedBug to it: only that slot's sprite is
	/// shown, along with its name, count against capacity, description, next research level and
	/// every reward icon and amount. Below level 6 it shows the current level's requirement, in
	/// white if the stock covers it and red otherwise. At level 6 or more it hides all three
	/// research panels. Both branches tick one mark per finished level, so level 2 ticks marks 0
	/// and 1.
	/// </summary>
	private void UpdatePopUp(MapController.ObjectTypes newObjectType, int newSelectedObject){
		selectedBug = newSelectedObject;
		for (int i = 0; i < bugSprites.Length; i++) {
			bugSprites[i].SetActive(false);
		}
		bugSprites [newSelectedObject].SetActive (true);
		bugLabel.text = objectValues.GetObjectName (newObjectType);
		capacityButton.text = "Capacity: " + ObjectAmounts.Instance ().GetObject (newObjectType).ToString () 
						+ "/" + bugCapacity [newSelectedObject].ToString ();
		bugDescription.text = objectValues.GetBugDescription (newSelectedObject);
		researchLevelButton.text = "Research Level " + (bugLevel [newSelectedObject] + 1).ToString ();

		for (int i = 0; i < levelRewardLabels.Length; i++) {
			// Reward arrays hold one entry per level, and each entry fills one label.
			int rewardType = objectValues.GetBugRewardTypes(newSelectedObject)[i];
			int rewardAmount = objectValues.GetBugRewardAmounts(newSelectedObject)[i];
			levelRewardSprites[i].SetSprite(objectValues.GetSpriteName((MapController.ObjectTypes)rewardType));
			levelRewardLabels[i].text = rewardAmount.ToString();
		}

		if (bugLevel [newSelectedObject] < 6) {
			// Requirement arrays are indexed by the bug's current level, so a bug at level 0 reads
			// the first requirement.
			MapController.ObjectTypes newReseachRequirementType = (MapController.ObjectTypes)objectValues.GetBugRequirementTypes (newSelectedObject) [bugLevel [newSelectedObject]];
			int newReserachRequirementAmount = objectValues.GetBugRequirementAmounts (newSelectedObject) [bugLevel [newSelectedObject]]; 
			
			string requirementText = "- Requires ";
			requirementText += objectValues.GetObjectName(newReseachRequirementType) + " ";
			requirementText += newReserachRequirementAmount.ToString () + "x";
			requirementLabel.text = requirementText;

			for(int i = 0; i < tickObjects.Length;i++){
				if(bugLevel[newSelectedObject] > i){
					tickObjects[i].SetActive(true);
				}else{
					tickObjects[i].SetActive(false);
				}
			}
			
			if (ObjectAmounts.Instance ().GetObject (newReseachRequirementType) >= newReserachRequirementAmount) {
				requirementLabel.color = Color.white;
			} else {
				requirementLabel.color = Color.red;
			}
		} else {
			for(int i = 0; i < tickObjects.Length;i++){
				if(bugLevel[newSelectedObject] > i){
					tickObjects[i].SetActive(true);
				}else{
					tickObjects[i].SetActive(false);
				}
			}

			startResearchObject.SetActive(false);
			timerObject.SetActive(false);
			claimRewardObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets each slot's status label. Unlocked slots show count/capacity. A locked slot with a
	/// level-based unlock becomes unlocked for good once the player's level reaches its unlock
	/// level, and shows "Unlock At N" until then. Other locked slots show "Locked".
	/// </summary>
	private void UpdateUnlockLabels () {
		for (int i = 0; i < unlockLabels.Length; i++) {
			if (bugLocked [i]) {
				if (objectValues.GetBugLevelUnlock (i)) {
					if (levelUpSystem.currentLevel >= objectValues.GetUnlockLevel (objectValues.GetBugType (i))) {
						bugLocked [i] = false;
						unlockLabels [i].text = ObjectAmounts.Instance().GetObject(objectValues.GetBugType(i)).ToString () + "/" + bugCapacity[i].ToString();
						unlockLabels [i].color = Color.white;
					} else {
						unlockLabels [i].text = "Unlock At " + objectValues.GetUnlockLevel (objectValues.GetBugType (i)).ToString ();
					}
				} else {
					unlockLabels [i].text = "Locked";
				}
			} else {
				unlockLabels [i].text = ObjectAmounts.Instance().GetObject(objectValues.GetBugType(i)).ToString () + "/" + bugCapacity[i].ToString();
				unlockLabels [i].color = Color.white;
			}
		}
	}

	/// <summary>
	/// Starts research on the selected slot only from WaitingToStart and only when the stock of the
	/// required object meets the amount (12 held against 10 required passes). Otherwise it shows a
	/// warning, unless a dialog is already open.
	/// </summary>
	private void StartResearch(){
		MapController.ObjectTypes newReseachRequirementType = (MapController.ObjectTypes)objectValues.GetBugRequirementTypes (selectedBug) [bugLevel [selectedBug]];
		int newReserachRequirementAmount = objectValues.GetBugRequirementAmounts (selectedBug) [bugLevel [selectedBug]];
		if (currentResearchState == ResearchState.WaitingToStart) {
			if (ObjectAmounts.Instance ().GetObject (newReseachRequirementType) >= newReserachRequirementAmount) {
			
				if (bugLevel [selectedBug] < 6) {
					startResearchObject.SetActive (false);
					timerObject.SetActive (true);
					currentLevelLabel.text = "Current Level " + bugLevel [selectedBug].ToString ();
					currentResearchState = ResearchState.Timer;
					// Records the start time, slot and type, so the timer, speedup and collect
					// steps apply to this bug even after the player selects another.
					lastTime = Time.time;
					currentResearchBugID = selectedBug;
					currentResearchType = selectedObjectType;
				
					researchTimeMax = objectValues.GetResearchTimes (selectedBug) [bugLevel [selectedBug]];
					string bugName = ObjectValues.Instance ().GetObjectName (selectedObjectType);
					// Schedules a notification for when the research time runs out, labelled with
					// the bug's name.
					NotificationManager.Instance ().AddNotification (NotificationManager.TimeNotificationTypes.BugResearch, researchTimeMax, bugName);

					unlockLabels [selectedBug].text = "Researching";
					unlockLabels [selectedBug].color = Color.blue;
					UpdatePopUp (currentResearchType, currentResearchBugID);
				}
			} else {
				if (!AVMsgBox.IsShowingDialog ()) {
					AVMsgBox.Show ("Warning", "Need " + newReserachRequirementAmount.ToString () + "x " + objectValues.GetObjectName (newReseachRequirementType).ToString () + "s");
				}

			}
		} else {
			if (!AVMsgBox.IsShowingDialog ()) {
				AVMsgBox.Show ("Warning", "Can Only Research One Bug At a Time");
			}
		}
	}
	
	/// <summary>
	/// Pays the reward for the researched bug's current level, then raises its level, returns to
	/// WaitingToStart and redraws the labels and popup. The reward is read before the increment, so
	/// collecting at level 2 pays entry 2 and leaves the bug at level 3.
	/// </summary>
	private void CollectReward(){
		startResearchObject.SetActive (true);
		claimRewardObject.SetActive (false);
		unlockLabels [currentResearchBugID].text = string.Empty;
		int rewardType = objectValues.GetBugRewardTypes (currentResearchBugID) [bugLevel [currentResearchBugID]];
		int rewardAmount =  objectValues.GetBugRewardAmounts (currentResearchBugID) [bugLevel [currentResearchBugID]];

		// Codes 0 and 1 pay coins or gems, codes 81 and 2 gems or coins with a sound; any other
		// code is added as an object of that type.
		if (rewardType == 0) {
			levelUpSystem.addCoin (rewardAmount);
		} else if (rewardType == 1) {
			levelUpSystem.addDiamond (rewardAmount);
		} else if (rewardType == (int)MapController.ObjectTypes.Gem) {
			LevelUpSystem.Instance ().addDiamond (rewardAmount);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.GEM_REWARD);
		} else if (rewardType == (int)MapController.ObjectTypes.Coin) {
			LevelUpSystem.Instance ().addCoin (rewardAmount);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD);
		} else {
			ObjectAmounts.Instance ().AddObject ((MapController.ObjectTypes)rewardType, rewardAmount, false);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.BUG_RESEARCH_COMPLETE);
		}


		bugLevel [currentResearchBugID]++;
		currentResearchState = ResearchState.WaitingToStart;
		researchLevelButton.text = "Research Level " + (bugLevel [currentResearchBugID] + 1).ToString ();
		UpdateUnlockLabels ();
		UpdatePopUp (currentResearchType, currentResearchBugID);
	}

	/// <summary>
	/// Raises the selected slot's capacity by GlobalConstants.bugCapacityIncrease, refreshes both
	/// capacity labels and saves; the gem charge is made by the caller.
	/// </summary>
	private void CapacityIncrease(){
		int oldBugAmount = ObjectAmounts.Instance ().GetObject (selectedObjectType);
		bugCapacity [selectedBug] += GlobalConstants.bugCapacityIncrease;
		capacityButton.text = "Capacity: " + ObjectAmounts.Instance ().GetObject (ObjectValues.Instance ().GetBugType (selectedBug)).ToString () + "/" + bugCapacity [selectedBug].ToString ();
		unlockLabels[selectedBug].text = ObjectAmounts.Instance().GetObject(objectValues.GetBugType(selectedBug)).ToString () + "/" + bugCapacity[selectedBug].ToString();

		SaveSystem.Instance ().SaveGame ();
	}
	
	/// <summary>
	/// Argument order is timer, start research, claim reward.
	/// </summary>
	private void SetButtons(bool timerB, bool researchB, bool claimB){
		timerObject.SetActive (timerB);
		startResearchObject.SetActive (researchB);
		claimRewardObject.SetActive (claimB);
	}
	
	/// <summary>
	/// Makes the tapped slot current; the selection fields change even for a locked slot, but the
	/// panel is redrawn only for an unlocked one. While another bug is researching, the start
	/// button shows, and pressing it gives the one-at-a-time warning. While idle, the start button
	/// shows for levels below 7, but UpdatePopUp then hides it at level 6 or above.
	/// </summary>
	private void SelectBug(){
		selectedObjectType = bugTypes [selectedButton];
		selectedBug = selectedButton;
		if (bugLocked [selectedBug] == false) {


			if (currentResearchState != ResearchState.WaitingToStart) {
				if (currentResearchBugID == selectedBug) {
					if (currentResearchState == ResearchState.Timer) {
						SetButtons (true, false, false);
					} else if (currentResearchState == ResearchState.ClaimReward) {
						SetButtons (false, false, true);
					}
				} else {
					SetButtons (false, true, false);
				}
			} else {
				SetButtons (false, false, false);
				if(bugLevel[selectedBug] < 7){
					startResearchObject.SetActive(true);
				}
			}	
			UpdateUnlockLabels ();
			UpdatePopUp (selectedObjectType, selectedBug);
		}
	}



	/// <summary>
	/// While the timer runs, each frame switches to ClaimReward once elapsed passes
	/// researchTimeMax, showing the claim panel only if the researched slot is selected. It also
	/// refreshes the speedup cost, progress and countdown; progress is elapsed over maximum, so 30
	/// of 120 gives 0.25.
	/// </summary>
	void Update () {
		MoveController.isScrolling = true;
		if (currentResearchState == ResearchState.Timer) {

			if(Time.time - lastTime > researchTimeMax){
				if(selectedBug == currentResearchBugID){
					timerObject.SetActive (false);
					claimRewardObject.SetActive(true);
				}
				unlockLabels [currentResearchBugID].text = "Collect..";
				currentResearchState = ResearchState.ClaimReward;
			}

			speedupLabel.text = objectValues.GetDiamondSpeedUpCost((float)(researchTimeMax - (Time.time - lastTime))).ToString();
			timerProgressBar.Value = (float)((Time.time - lastTime) / researchTimeMax);
			timerLabel.text = TimeCalculator.GetDayHourSecTime (researchTimeMax - (Time.time - lastTime));
		}
		if (Input.GetMouseButtonDown (0)) {
			// Records the mouse-down scroll position for the tap test in BugButton.
			previousScrollY = scrollContentObject.transform.position.y;
		}

	}

	/// <summary>
	/// Moves the start time back by the given seconds, so the research counts them as elapsed. If
	/// that finishes it, only the panels and label change here; the state moves to ClaimReward in
	/// Update once elapsed exceeds the maximum.
	/// </summary>
	public void ChangeTime(double secondDifference){
		lastTime -= secondDifference;
		if (currentResearchState == ResearchState.Timer) {
			if(Time.time - lastTime >= researchTimeMax){
				startResearchObject.SetActive(false);
				timerObject.SetActive (false);
				claimRewardObject.SetActive(true);
				unlockLabels [currentResearchBugID].text = "Collect..";
			}
		}
	}
	
	#region SaveLoad
	
	/// <summary>
	/// Restores the "bB" data. Each tag kind has its own counter, so the nth bBc, bBl and bBlO
	/// entries fill slot n however the kinds interleave. More entries than array slots throw
	/// IndexOutOfRangeException. bBlT holds elapsed seconds and becomes a start time again: 125
	/// saved gives lastTime = Time.time - 125. The panels are then reset and set to match the
	/// loaded state.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc) {
		XmlNodeList bugNodeList = xmlDoc.GetElementsByTagName("bB");
		int capacityIndex = 0;
		int levelIndex = 0;
		int lockedIndex = 0;
		
		foreach (XmlNode bugNode in bugNodeList) {
			XmlNodeList bugNodeContent = bugNode.ChildNodes;
			
			foreach(XmlNode bugItem in bugNodeContent) {
				if(bugItem.Name == "bBc") {
					bugCapacity[capacityIndex] = int.Parse(bugItem.InnerText);
					capacityIndex++;
				} else if(bugItem.Name == "bBl"){
					bugLevel[levelIndex] = int.Parse(bugItem.InnerText);
					levelIndex++;
				} else if (bugItem.Name == "bBlO"){
					bugLocked[lockedIndex] = bool.Parse(bugItem.InnerText);
					lockedIndex++;
				} else if (bugItem.Name == "bBrID"){
					currentResearchBugID = int.Parse(bugItem.InnerText);	
				} else if (bugItem.Name == "bBrT"){
					currentResearchType = (MapController.ObjectTypes)int.Parse(bugItem.InnerText);
				} else if (bugItem.Name == "bBrS"){
					currentResearchState = (BugBuilding.ResearchState)int.Parse(bugItem.InnerText);
				} else if (bugItem.Name == "bBlT"){
					lastTime = Time.time - double.Parse(bugItem.InnerText);
				} else if (bugItem.Name == "bBtM"){
					researchTimeMax = double.Parse(bugItem.InnerText);
				}
			}
		}

		startResearchObject.SetActive (false);
		timerObject.SetActive (false);
		claimRewardObject.SetActive (false);

		if (currentResearchState == ResearchState.WaitingToStart) {
			startResearchObject.SetActive (true);
			unlockLabels [currentResearchBugID].text = string.Empty;
			researchLevelButton.text = "Research Level " + (bugLevel [currentResearchBugID] + 1).ToString ();
		} else if (currentResearchState == ResearchState.Timer) {
			timerObject.SetActive (true);
			unlockLabels [currentResearchBugID].text = "Researching..";
			currentLevelLabel.text = "Current Level " + bugLevel[currentResearchBugID].ToString ();
			unlockLabels [currentResearchBugID].text = "Researching";
			unlockLabels [currentResearchBugID].color = Color.blue;
		} else if (currentResearchState == ResearchState.ClaimReward) {
			claimRewardObject.SetActive (true);
			unlockLabels [currentResearchBugID].text = "Collect..";
		}
	}
	
	/// <summary>
	/// Writes capacities, levels and lock flags in slot order, then the research slot, type and
	/// state as integers, the elapsed time cut to whole seconds (125.7 becomes 125) and the
	/// maximum, all under one "bB" element appended to the root. Any exception, such as a document
	/// with no root element, is caught and only printed.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc) {
		try{
			XmlElement root = xmlDoc.DocumentElement;
			
			XmlElement bugRoot = xmlDoc.CreateElement("bB");
			
			for(int i = 0;i < bugCapacity.Length;i++){
				XmlElement bugCapacityIDElement = xmlDoc.CreateElement("bBc");
				bugCapacityIDElement.InnerText = bugCapacity[i].ToString();
				bugRoot.AppendChild(bugCapacityIDElement);	
			}
			for(int i = 0; i < bugLevel.Length;i++){
				XmlElement bugLevelElement = xmlDoc.CreateElement("bBl");
				bugLevelElement.InnerText = bugLevel[i].ToString();
				bugRoot.AppendChild(bugLevelElement);	
			}
			for(int i = 0; i < bugLocked.Length;i++){
				XmlElement bugLockedElement = xmlDoc.CreateElement("bBlO");
				bugLockedElement.InnerText = bugLocked[i].ToString();
				bugRoot.AppendChild(bugLockedElement);	
			}

			XmlElement bugID = xmlDoc.CreateElement("bBrID");
			bugID.InnerText = currentResearchBugID.ToString ();
			bugRoot.AppendChild (bugID);

			XmlElement type = xmlDoc.CreateElement ("bBrT");
			type.InnerText = ((int)currentResearchType).ToString ();
			bugRoot.AppendChild (type);

			XmlElement state = xmlDoc.CreateElement ("bBrS");
			state.InnerText = ((int)currentResearchState).ToString ();
			bugRoot.AppendChild (state);

			XmlElement time = xmlDoc.CreateElement ("bBlT");
			time.InnerText = ((int)(Time.time - lastTime)).ToString ();
			bugRoot.AppendChild (time);

			XmlElement timeMax = xmlDoc.CreateElement ("bBtM");
			timeMax.InnerText = researchTimeMax.ToString();
			bugRoot.AppendChild (timeMax);

			root.AppendChild(bugRoot);
		}catch {
			print ("Unable to Save");
		}
	}
	
	#endregion

	/// <summary>
	/// Reports finished research for the alert: true in ClaimReward, and also in Timer once elapsed
	/// exceeds the maximum, before Update has switched the state.
	/// </summary>
	public bool isResearchFinishedState(){
		if(currentResearchState == ResearchState.Timer){
			if(Time.time - lastTime > researchTimeMax){
				return true;
			}
		}else if(currentResearchState == ResearchState.ClaimReward){
			return true;
		}
		return false;
	}
}
