/*
 * Runs two reward chest timers: a chain of interval chests loaded from one sheet and a single
 * daily chest taken from another. Both timers count up in Update. They are saved to PlayerPrefs on
 * pause or quit, together with the next 9:30 reset time; on load, once that time has passed,
 * interval progress is cleared. Buttons open a panel that lists the rewards and switches to a
 * collect view when the timer runs out. Collecting pays coins, gems or objects, marks the chest
 * opened and restarts its timer. The chest buttons stay hidden until ChangeTime is called, and
 * Update relies on the data Start loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;


#region MyRegion
public class ChestManager : MonoBehaviour
{
	public const string COLLECT_TITLE = "Collect Reward";
	public const string WAIT_FOR_REWARD_TITLE = "Wait for Reward";
	public const string DAILY_KEY = "dailychesttime";
	public const string INTERVAL_KEY = "intervalchesttime";
	public const string CHEST_RESET_TIME = "openedlast";
	public const string CHESTS_OPENED = "chestsopened";
	public const string DAILY_CHEST_TIME = "dailyChestTime";
	public const string DAILY_CHEST_CHOICE = "dailyChoice";
	const int OPEN_CHEST_HOURS = 9;
	const int OPEN_CHEST_MINS = 30;
	const int DAILY_FIRST_OPEN_TIME = 300; // seconds i.e. 5mins
	const string FMT = "O";
	const string GA_CATAGORY_CHEST = "Chest Controller";

	public static ChestManager Instance;

	/// <summary>
	/// Kept in sheet row order; the first unopened entry sets the interval countdown.
	/// </summary>
	List<ChestReward> intervalChests;
	ChestReward dailyChest;
	/// <summary>
	/// Index of the last interval chest collected, or -1 for none; chests at or below this index
	/// load as opened.
	/// </summary>
	public int chestsOpened = -1;

	/// <summary>
	/// Seconds counted since the last collection, compared with the chest's timeInterval.
	/// </summary>
	public float intervalTime;
	public float dailyTime;
	public ButtonHandler intervalChestButton;
	public ButtonHandler dailyChestButton;
	public ButtonHandler intervalChestTakeButton;
	public ButtonHandler closebutton;
	public GameObject openChestPanel;
	public tk2dTextMesh intervalChestLabel;
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh timeLabel;
	public tk2dTextMesh dailyTimerLabel;
	public ChestGUIRewardItem[] chestRewardItem;
	/// <summary>
	/// Lets Update switch the panel to the collect view once instead of every frame.
	/// </summary>
	bool isShowingCollect;
	/// <summary>
	/// Chooses which timer drives the panel in Update and which one CollectReward resets.
	/// </summary>
	bool isIntervalChest;

	public ParticleSystem coinParticles;

	bool hasOpenedDailyBefore = false; // Set when the 'daily' chest opening time is 5 minutes.

	void Awake() {
		if(Instance == null) {
			Instance = this;
		}
		intervalChestButton.gameObject.SetActive(false);
		dailyChestButton.gameObject.SetActive(false);

		// The saved flag is read before it is set, so it is false only on the very first run,
		// which gives that run the short first daily timer.
		hasOpenedDailyBefore = PlayerPrefs.GetInt("hasOpenedDaily", 0) == 1;
		if(!hasOpenedDailyBefore) {
			PlayerPrefs.SetInt("hasOpenedDaily", 1);
		}
	}

	void Start()
	{
		intervalChestButton.buttonClickEventCustom += ShowIntervalChestContents;
		intervalChestTakeButton.buttonClickEventCustom += CollectIntervalChest;
		dailyChestButton.buttonClickEventCustom += ShowDailyChestContents;
		closebutton.buttonClickEventCustom += CloseChest;
		// The chest sheet loads before LoadTimeValues, so a reset caught in
		// ResetIntervalChestOnLoad can clear the opened flags that CHESTS_OPENED just set.
		LoadChestContents();
		LoadDailyChest();
		LoadTimeValues();
		openChestPanel.SetActive(false);
	}

	public void PrintChestInfo() {
		for(int i = 0; i < intervalChests.Count; i++) {
			string s = string.Empty;
			s += "Loaded Chest " + intervalChests[i].timeInterval + "\n";
			for(int j = 0; j < intervalChests[i].rewardAmount.Length; j++) {
				s += " T:" + intervalChests[i].rewardType[j] + " A:" + intervalChests[i].rewardAmount[j] + "\n";
			}
			Debug.Log("Chest Info " + s);
		}
	}

	public void CloseChest(int buttonId) {
		openChestPanel.SetActive(false);
	}

	void OnApplicationQuit(){
		SaveTimeValues();
		SetChestNotifications ();
	}
	
	void OnApplicationPause(bool pause){
		if(pause){
			SaveTimeValues();
			SetChestNotifications ();
		}
	}

	/// <summary>
	/// The reset check runs first because it deletes the saved interval time. A timer that is
	/// already nonzero is kept, not added to again.
	/// </summary>
	public void LoadTimeValues(){
		ResetIntervalChestOnLoad();
		if(intervalTime == 0){
			intervalTime += PlayerPrefs.GetFloat(INTERVAL_KEY);
		}
		if(dailyTime == 0) {
			dailyTime += PlayerPrefs.GetFloat(DAILY_KEY);
		}
	}

	/// <summary>
	/// The stored time is the 9:30 reset that followed the last save. Once the current time is past
	/// it, interval progress, the opened index and the opened flags are cleared. A value that does
	/// not parse leaves everything as it is.
	/// </summary>
	public void ResetIntervalChestOnLoad(){
		Debug.Log("Reset Interval Chest On Load");
		if(PlayerPrefs.HasKey(CHEST_RESET_TIME)){
			string opendLast = PlayerPrefs.GetString(CHEST_RESET_TIME);
			Debug.Log("Has Key " + opendLast);
			DateTime opendLastTime;
			try {
				opendLastTime = DateTime.Parse(opendLast);
			}
			catch {
				Debug.Log("Failed to Parse last opened time");
				return;
			}
			TimeSpan difference = DateTime.Now - opendLastTime;
			if(difference.TotalSeconds > 0){
				PlayerPrefs.DeleteKey(CHESTS_OPENED);
				PlayerPrefs.DeleteKey(INTERVAL_KEY);
				intervalTime = 0;
				chestsOpened = -1;
				if(intervalChests != null) {
					for(int i = 0; i < intervalChests.Count; i++) {
						intervalChests[i].isOpened = false;
					}
				}
			}
		}
		else {
			Debug.Log("No such key");
		}
		
	}
	

	/// <summary>
	/// The reset time is the next 9:30. Example: saving at 08:00 stores 09:30 today; saving at
	/// 10:00 stores 09:30 tomorrow. It is written with the current culture's DateTime format and
	/// read back with DateTime.Parse.
	/// </summary>
	public void SaveTimeValues(){
		PlayerPrefs.SetFloat(INTERVAL_KEY, intervalTime);
		PlayerPrefs.SetFloat(DAILY_KEY, dailyTime);
		DateTime reset = DateTime.Now;
		if(reset.TimeOfDay < new TimeSpan(OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0)) {
			reset = reset.Date + new TimeSpan(OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0);
		}
		else {
			reset = reset.Date + new TimeSpan(24 + OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0);
		}
		Debug.Log("Save Reset Time " +reset.ToString());
		PlayerPrefs.SetString(CHEST_RESET_TIME, reset.ToString());
	}

	void Update(){
		intervalTime += Time.deltaTime;
		dailyTime += Time.deltaTime;
		 
		// A result of 0 means either the current chest is ready or no unopened chest is left;
		// isIntervalRewardAvalible tells these apart, showing Open or Locked.
		float checkOpenTime = CheckChestOpenedTime();
		float dOpenTime = dailyChest.timeInterval - dailyTime;
		
		if(checkOpenTime <= 0){
			if(isIntervalRewardAvalible()){
				if(!intervalChestLabel.text.Equals("Open")){
					intervalChestLabel.text = "Open";
				}
				// The panel changes to the collect view only while it is showing this kind of
				// chest.
				if(!isShowingCollect && isIntervalChest) {
					ShowCollectReward();
				}
			}
			else {
				if(!intervalChestLabel.text.Equals("Locked")) {
					intervalChestLabel.text = "Locked";
				}
			}
			
		}
		else {
			string t = FormatTime((int)checkOpenTime);
			if(!isShowingCollect && isIntervalChest) {
				timeLabel.text = t;
			}
			intervalChestLabel.text = t;
		}
		
		if(dOpenTime <= 0){
			if(!dailyTimerLabel.text.Equals("Open")) {
				dailyTimerLabel.text = "Open";
			}
			if(!isShowingCollect && !isIntervalChest) {
				ShowCollectReward();
			}
		}
		else {
			string dt = FormatTime((int)dOpenTime);
			if(!isShowingCollect && !isIntervalChest) {
				timeLabel.text = dt;
			}
			dailyTimerLabel.text = dt;
		}
	}

	/// <summary>
	/// True when any interval chest is unopened, whether or not its time has been reached.
	/// </summary>
	public bool isIntervalRewardAvalible(){
		if(intervalChests != null) {
			for(int i = 0; i < intervalChests.Count; i++) {
				if(!intervalChests[i].isOpened) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Leading zero fields are dropped and the rest are padded to two digits: 3725 gives
	/// "01:02:05", 65 gives "01:05" and 5 gives "05".
	/// </summary>
	public string FormatTime(int timeSeconds){
		int seconds = timeSeconds % 60;
		int minutes =  (timeSeconds / 60) % 60;
		int hours = ((timeSeconds / 60) / 60 ) % 60;
		string formatTime = string.Empty;
		bool hide = false;
		if(hours > 0) {
			hide = true;
			formatTime += string.Format("{00:00}:", hours);
		}
		if(minutes > 0 || hide) {
			formatTime += string.Format("{00:00}:", minutes);
		}

		formatTime += string.Format("{00:00}", seconds);
		return formatTime;
	}

	/// <summary>
	/// Returns the seconds left for the first unopened chest, or 0 when that chest is ready or
	/// every chest is opened.
	/// </summary>
	public float CheckChestOpenedTime(){
		//Chest time is interval
		for(int i = 0; i < intervalChests.Count; i++) {
			if(!intervalChests[i].isOpened) {
				if(intervalTime >= intervalChests[i].timeInterval) {
					return 0;
				}
				else {
					return intervalChests[i].timeInterval - intervalTime;
				}
			}
		}

		return 0;
	}

	public float getDailyChestOpenTime() {
		if(!dailyChest.isOpened) {
			if(dailyTime >= dailyChest.timeInterval) {
				return 0;
			}
			else {
				return dailyChest.timeInterval - dailyTime;
			}
		}
		return 0;
	}


	/// <summary>
	/// The interval path collects the first unopened chest whose time is reached and saves its
	/// index, so it and all earlier chests load as opened. The daily path drops the saved row
	/// choice, so LoadDailyChest picks a new row and a new timer.
	/// </summary>
	public void CollectIntervalChest(int buttonId) {
		if(isIntervalChest) {
			for(int i = 0; i < intervalChests.Count; i++) {
				if(!intervalChests[i].isOpened && intervalTime >= intervalChests[i].timeInterval) {
					chestsOpened = i;
					PlayerPrefs.SetInt(CHESTS_OPENED, chestsOpened);
					AnalayticManager.LogEvent(GA_CATAGORY_CHEST, "Open Interval ", "Open Interval Chest " + i, 0);
					CollectReward(intervalChests[i]);
					return; // only one collectable interval chest at anytime
				}
			}
		}
		else {
			AnalayticManager.LogEvent(GA_CATAGORY_CHEST, "Open Daily Chest ", "Opened Daily Chest ", 0);
			CollectReward(dailyChest);
			PlayerPrefs.DeleteKey(DAILY_CHEST_CHOICE);
			LoadDailyChest();
		}
	}

	/// <summary>
	/// Sheet type numbers are reduced by 2 before the cast, the same offset the achievement loader
	/// uses. isIntervalChest decides which timer goes back to 0. The panel closes one second later
	/// through DisablePanel.
	/// </summary>
	public void CollectReward(ChestReward reward){
		MapController.ObjectTypes rewardType;
		for(int i = 0; i < reward.rewardAmount.Length; i++) {
			rewardType = (MapController.ObjectTypes)(reward.rewardType[i]-2);
			if(rewardType == MapController.ObjectTypes.Coin) {
				LevelUpSystem.Instance().addCoin(reward.rewardAmount[i]);
			}
			else if(rewardType == MapController.ObjectTypes.Gem) {
				LevelUpSystem.Instance().addDiamond(reward.rewardAmount[i]);
			}
			else {
				ObjectAmounts.Instance().AddObject(rewardType, reward.rewardAmount[i], true);
			}
		}
		reward.isOpened = true;
		if(isIntervalChest) {
			intervalTime = 0;
		}
		else {
			dailyTime = 0;
		}
		coinParticles.Play();
		SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD_02);
		intervalChestTakeButton.gameObject.SetActive(false);
		StartCoroutine(DisablePanel());
	}

	IEnumerator DisablePanel(){
		yield return new WaitForSeconds(1f);
		openChestPanel.SetActive(false);
	}

	/// <summary>
	/// The panel opens only when no tutorial menu is open and SaveSystem reports hasUpdateTimeDiff.
	/// </summary>
	public void ShowIntervalChestContents(int buttonId) {
		isIntervalChest = true;
		//Show the interval chest i.e. the collectable chest
		if(!TutorialManager.Instance().isMenuIsOpen() && SaveSystem.Instance().hasUpdateTimeDiff) {
			for(int i = 0; i < intervalChests.Count; i++) {
				if(!intervalChests[i].isOpened) {
					ForegroundMenus.Instance().HideMenus();
					TileMenus.Instance().HideMenus();
					ShowChest(intervalChests[i]);
					return;
				}
			}
		}
	}

	public void ShowDailyChestContents(int buttonId) {
		isIntervalChest = false;
		//Show the daily chest
		ForegroundMenus.Instance().HideMenus();
		TileMenus.Instance().HideMenus();
		ShowChest(dailyChest);
	}

	/// <summary>
	/// One item is filled per reward, so chestRewardItem needs at least as many entries as the
	/// chest has rewards. A remaining time of exactly 0 still shows the wait view until Update
	/// switches it.
	/// </summary>
	public void ShowChest(ChestReward chestReward) {
		float remainingTime;

		if(isIntervalChest) {
			remainingTime = chestReward.timeInterval - intervalTime;
		}
		else {
			remainingTime = chestReward.timeInterval - dailyTime;
		}
		for(int j = 0; j < chestRewardItem.Length; j++) {
			chestRewardItem[j].gameObject.SetActive(false);
		}
		for(int i = 0; i < chestReward.rewardAmount.Length; i++) {
			chestRewardItem[i].amountLabel.text = "x" + chestReward.rewardAmount[i];
			chestRewardItem[i].descriptionLabel.text = chestReward.descriptions[i];

			chestRewardItem[i].rewardSprite.SetSprite(ObjectValues.Instance().GetSpriteName((MapController.ObjectTypes)(chestReward.rewardType[i]-2)));
			chestRewardItem[i].gameObject.SetActive(true);
		}
		if(remainingTime >= 0) {
			ShowWaitForReward();
		}
		else {
			ShowCollectReward();
		}

		openChestPanel.SetActive(true);
	}

	public void ShowCollectReward(){
		isShowingCollect = true;
		titleLabel.text = COLLECT_TITLE;
		closebutton.gameObject.SetActive(false);
		intervalChestTakeButton.gameObject.SetActive(true);
		timeLabel.gameObject.SetActive(false);
	}

	public void ShowWaitForReward(){
		isShowingCollect = false;
		titleLabel.text = WAIT_FOR_REWARD_TITLE;
		closebutton.gameObject.SetActive(true);
		intervalChestTakeButton.gameObject.SetActive(false);
		timeLabel.gameObject.SetActive(true);
	}

	public void OpenChest(ChestReward chestReward){
		openChestPanel.SetActive(true);
	}

	/// <summary>
	/// Each row after the header is: time in seconds, then groups of type, amount and description.
	/// Empty type cells are not counted, so filled groups must come first. A type written as "3-5"
	/// picks one option at random, and the amount cell uses the same index: with "10-20", index 1
	/// gives type 5 and amount 20. A row that fails is logged and skipped.
	/// </summary>
	public void LoadChestContents(){
		TextAsset bindata = Resources.Load("GoogleSheets/chestrewards01") as TextAsset;
		string[] data = bindata.text.Split(new char[] {'\n'});

		intervalChests = new List<ChestReward>();
		if(PlayerPrefs.HasKey(CHESTS_OPENED)) {
			chestsOpened  = PlayerPrefs.GetInt(CHESTS_OPENED);
		}

		
		for(int i = 1; i < data.Length; i++) {
			try {
				string[] splitValues = data[i].Split(new char[] { ',' });
				ChestReward chestReward = new ChestReward();
				chestReward.timeInterval = int.Parse(splitValues[0]);
				int id = 0;
				int counts = 0;
				for(int j = 1; j < splitValues.Length; j = j + 3) {
					if(!string.IsNullOrEmpty(splitValues[j])) {
						counts++;
					}
				}
				int[] rewardType = new int[counts];
				int[] rewardAmount = new int[counts];
				string[] descriptions = new string[counts];
				int randomIndex = -1;
				for(int j = 1; j < counts*3 +1; j = j + 3) {
					if(splitValues[j].Contains("-")) {
						string[] values = splitValues[j].Split(new char[] { '-' });
						randomIndex = UnityEngine.Random.Range(0, values.Length);
						rewardType[id] = int.Parse(values[randomIndex]);
					}
					else {
						rewardType[id] = int.Parse(splitValues[j]); 
					}
					if(splitValues[j].Contains("-")) {
						string[] values = splitValues[j + 1].Split(new char[] { '-' });
						rewardAmount[id] = int.Parse(values[randomIndex]);
					}
					else {
						rewardAmount[id] = int.Parse(splitValues[j + 1]);
					}
					descriptions[id] = splitValues[j + 2];
					id++;
				}
				chestReward.rewardAmount = rewardAmount;
				chestReward.rewardType = rewardType;
				chestReward.descriptions = descriptions;
				intervalChests.Add(chestReward);
			}
			catch {
				Debug.LogError("Error Loading Chest Rewards");
			}
		}
		// Example: chestsOpened 1 marks the first two chests opened; -1 marks none.
		for(int i = 0; i < intervalChests.Count; i++) {
			if(chestsOpened >= i) {
				intervalChests[i].isOpened = true;
			}
		}
	}

	/// <summary>
	/// Reuses a saved row and its saved timer when there is one. Otherwise it picks a row from 1 to
	/// Length-1, so the header row is skipped, and saves the choice. After the first run, the new
	/// timer is the number of seconds until the next 9:30: at 10:00 that is 84600.
	/// </summary>
	public void LoadDailyChest() {
		TextAsset bindataDaily = Resources.Load("GoogleSheets/DailyRewards") as TextAsset;
		string[] dailyData = bindataDaily.text.Split(new char[] { '\n' });
		int choice = 0;
		if(PlayerPrefs.HasKey(DAILY_CHEST_CHOICE)) {
			choice = PlayerPrefs.GetInt(DAILY_CHEST_CHOICE);
		}
		else {
			choice = -1;
		}
		int rnd;
		// A saved row index past the end of the sheet is replaced with a new random row.
		if(choice > 0) {
			rnd = choice;
			if(rnd >= dailyData.Length) {
				rnd = UnityEngine.Random.Range(0, dailyData.Length - 1) + 1;
			}
		}
		else {
			rnd = UnityEngine.Random.Range(0, dailyData.Length - 1) + 1;
		}
		try {
			string[] splitValues = dailyData[rnd].Split(new char[] { ',' });
			ChestReward chestReward = new ChestReward();
			if(choice > 0) {
				chestReward.timeInterval = PlayerPrefs.GetInt(DAILY_CHEST_TIME);
			}
			else if(hasOpenedDailyBefore) {
				DateTime getNextDailyTime = DateTime.Now;
				if(getNextDailyTime.TimeOfDay < new TimeSpan(OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0)) {
					getNextDailyTime = getNextDailyTime.Date + new TimeSpan(OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0);
				}
				else {
					getNextDailyTime = getNextDailyTime.Date + new TimeSpan(24 + OPEN_CHEST_HOURS, OPEN_CHEST_MINS, 0);
				}
				TimeSpan difference = getNextDailyTime - DateTime.Now;
				chestReward.timeInterval = (float)difference.TotalSeconds;
				PlayerPrefs.SetInt(DAILY_CHEST_TIME, (int)difference.TotalSeconds);
				PlayerPrefs.SetInt(DAILY_CHEST_CHOICE, rnd);
			}
			else {
				hasOpenedDailyBefore = true;
				chestReward.timeInterval = DAILY_FIRST_OPEN_TIME;
				PlayerPrefs.SetInt(DAILY_CHEST_TIME, DAILY_FIRST_OPEN_TIME);
				PlayerPrefs.SetInt(DAILY_CHEST_CHOICE, rnd);
			}
			int id = 0;
			int counts = 0;
			for(int j = 1; j < splitValues.Length; j = j + 3) {
				if(!string.IsNullOrEmpty(splitValues[j])) {
					counts++;
				}
			}
			int[] rewardType = new int[counts];
			int[] rewardAmount = new int[counts];
			string[] descriptions = new string[counts];
			int randomIndex = -1;
			// Same group parsing as LoadChestContents, including the shared random index for
			// hyphenated options.
			for(int j = 1; j < counts * 3 + 1; j = j + 3) {
				if(splitValues[j].Contains("-")) {
					string[] values = splitValues[j].Split(new char[] { '-' });
					randomIndex = UnityEngine.Random.Range(0, values.Length);
					rewardType[id] = int.Parse(values[randomIndex]);
				}
				else {
					rewardType[id] = int.Parse(splitValues[j]);
				}
				if(splitValues[j].Contains("-")) {
					string[] values = splitValues[j + 1].Split(new char[] { '-' });
					rewardAmount[id] = int.Parse(values[randomIndex]);
				}
				else {
					rewardAmount[id] = int.Parse(splitValues[j + 1]);
				}
				descriptions[id] = splitValues[j + 2];
				id++;
			}
			chestReward.rewardAmount = rewardAmount;
			chestReward.rewardType = rewardType;
			chestReward.descriptions = descriptions;
			dailyChest = chestReward;
		}
		catch {
			Debug.LogError("Error Loading Chest Rewards");
		}
	}

	/// <summary>
	/// Saved times are loaded before newTime is added to both timers; only after this call do the
	/// chest buttons appear.
	/// </summary>
	public void ChangeTime(double newTime){
		LoadTimeValues ();
		Debug.Log ("Change time " + newTime);
		intervalTime += (float)newTime;
		dailyTime += (float)newTime;

		intervalChestButton.gameObject.SetActive(true);
		dailyChestButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// The interval notification is added only while an unopened interval chest remains; the daily
	/// one is always added, using the seconds left on each timer.
	/// </summary>
	public void SetChestNotifications(){
		float checkOpenTime =  CheckChestOpenedTime();
		float dOpenTime = dailyChest.timeInterval - dailyTime;
		Debug.Log ("Chest Time " + checkOpenTime);
		Debug.Log ("Daily Time " + dOpenTime);

		if(isIntervalRewardAvalible()){
			NotificationManager.Instance ().AddNotification (NotificationManager.TimeNotificationTypes.ChestCollect, checkOpenTime, "Reward Chest", string.Empty);
		}
		NotificationManager.Instance ().AddNotification (NotificationManager.TimeNotificationTypes.DailyChestCollect, dOpenTime, "Daily Reward Chest", string.Empty);
	}
}
#endregion



#region class ChestReward
/// <summary>
/// rewardType, rewardAmount and descriptions are parallel arrays of equal length, one entry per
/// reward group. rewardType holds the raw sheet numbers.
/// </summary>
public class ChestReward : MonoBehaviour{
	public float timeInterval;
	public int[] rewardType;
	public int[] rewardAmount;
	public bool isOpened;
	public string[] descriptions;
}
#endregion
