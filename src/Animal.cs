/*
 * Runs one farm animal through a timed production cycle. Feed spends one unit of food and starts
 * Eating. The eating timer moves the animal to Brush. Brush then ends in one of two ways: it runs
 * out on its own timer, or a Brush tap moves it to FoodWaiting, which finishes on the same clock.
 * Both paths end in Collection, where Collect returns the animal to Waiting. Update advances every
 * phase from lastTime, which each phase stamps, and ChangeTime pushes skipped seconds through the
 * same phases. Start must run before any tap, because it caches the singletons and the Barn object
 * that the other methods use.
 */
using UnityEngine;

public class Animal : MonoBehaviour {
	public enum AnimalStates {
		Waiting = 0,
		Eating = 1,
		Brush = 2,
		FoodWaiting = 3,
		Collection = 4,
	}
	
	/// <summary>
	/// Current phase. Update switches on it every frame, and each public action checks it before
	/// doing anything.
	/// </summary>
	public 	AnimalStates 	animalState;
	/// <summary>
	/// Entry 0 is shown in Waiting, 1 in Brush and 2 in Collection. SetState indexes all three, so
	/// the array needs at least three entries.
	/// </summary>
	public 	GameObject[]	stateButtons;
	public  ButtonHandler	speedupButton;

	/// <summary>
	/// Flips each time the Walk animation is started. It chooses which end of walk0/walk1 the next
	/// leg starts from.
	/// </summary>
	private bool			walkingInverted;
	private double			walkCurrentTime;
	/// <summary>
	/// Start of the current 10-second walk/idle cycle that Update runs while Waiting.
	/// </summary>
	private double			lastWalkTime;

	/// <summary>
	/// Units of product that CollectItem pays out. Brush sets it from its argument, a bought
	/// speedup sets it to 2 and Collect resets it to 1. A value of 2 or more also enables the
	/// special drop.
	/// </summary>
	public	int				foodAmount					= 1;
	public	GameObject		alertObject;
	
	public	GameObject		animalNameInput;
	
	public	GameObject		animalSpeedupObject;
	public	tk2dTextMesh	animalSpeedupDiamonds;
	
	public	string			animalName;

	public	MapController.ObjectTypes	buildingType;
	public	MapController.ObjectTypes	animalFoodType;
	public	MapController.ObjectTypes	animalOutputType;
	public	MapController.ObjectTypes	animalCollectDropType;
	
	public	bool			doesAnimalAnimate 		= true;
	
	public	tk2dSpriteAnimator	cowMenu;
	public	tk2dSpriteAnimator	cowMap;
	
	public	tk2dTextMesh	foodAmountGUI;
	public	tk2dTextMesh	timeRemaining;
	public	GameObject		timeBackdrop;
	public	GameObject		heart;

	/// <summary>
	/// Phase lengths in seconds, each half the output's build time, or fixed constants at low
	/// levels (see FeedAnimal).
	/// </summary>
	private	double			eatingTime;
	private	double			brushTime;
	public 	bool			shouldWalk					= true;
	public Transform 		walk0;
	public Transform 		walk1;
	
	/// <summary>
	/// Time.time when the current timed phase began. ChangeTime moves it backwards so that skipped
	/// seconds count as elapsed.
	/// </summary>
	[HideInInspector]public double			lastTime					= 0;

	/// <summary>
	/// Set by SetTutorialState. While true, the speedup object stays hidden and SetState and
	/// FinishEating skip showing it.
	/// </summary>
	private	bool			isSpeedupDisabled			= false;
	/// <summary>
	/// Refreshed every frame by SpeedupCheck during the timed phases and charged by SpeedupButton.
	/// </summary>
	private int				diamondSpeedupCost 			= 2;

	private	ObjectAmounts		objectAmounts;
	private	BarnBuilding		barnBuilding;
	private	LevelUpSystem		levelUpSystem;
	private	ObjectValues		objectValues;
	
	/// <summary>
	/// Guards Start's setup so that a repeated Start only resets lastWalkTime.
	/// </summary>
	private bool			hasStarted					= false;
	
	public void Awake() {
		alertObject.SetActive(false);
		// Subscribes once, in Awake, so the speedup handler is wired before Start runs.
		speedupButton.buttonReleaseEventCustom += new ButtonHandlerReleaseCustom(SpeedupButton);
	}
	#region Start/Load
	// Use this for initialization
	public void Start () {
		// Sits outside the guard, so every Start call restarts the walk cycle from now.
		lastWalkTime = Time.time;
		if(!hasStarted)
		{
			animalNameInput.GetComponent<tk2dUITextInput>().inputLabel.text = "Type Name Here..";
			animalNameInput.GetComponent<tk2dUITextInput>().maxCharacterLength = 12;

			// These cached references must be set before LoadAnimal, Feed or Update use them.
			objectAmounts = ObjectAmounts.Instance();
			barnBuilding = GameObject.Find("Barn").GetComponent<BarnBuilding>();
			levelUpSystem = LevelUpSystem.Instance();
			objectValues = ObjectValues.Instance();
			
			LoadAnimal();
			stateButtons[0].SetActive(true);
			timeRemaining.text = string.Empty;
			timeBackdrop.SetActive(false);
			heart.SetActive(false);
			heart.GetComponent<tk2dUIProgressBar>().Value = 0;
			
			// Red marks an empty food stock. Update's Waiting branch keeps this colour current
			// afterwards.
			if(objectAmounts.GetObject(animalFoodType) <= 0) {
				foodAmountGUI.color = Color.red;
			}
			else{
				foodAmountGUI.color = Color.white;
			}
			foodAmountGUI.text = objectAmounts.GetObject(animalFoodType).ToString();
			if(shouldWalk)
			{
				// Places the sprite at walk0, the start of the first walk leg.
				cowMap.transform.localPosition = walk0.localPosition;
			}
			lastTime = Time.time;
			walkCurrentTime = Time.time;
			hasStarted = true;
		}
	}
	
	/// <summary>
	/// Sets both phase lengths to half the output's build time; a build time of 120 gives 60
	/// seconds each. Below level 3 it also hides the name input and speedup for timed states.
	/// SetState uses a different level threshold for the same switch.
	/// </summary>
	public void LoadAnimal() {
		eatingTime 		= objectValues.GetBuildTime(animalOutputType)/2;
		brushTime 		= objectValues.GetBuildTime(animalOutputType)/2;
		if(animalState == AnimalStates.Waiting && doesAnimalAnimate) {
			cowMenu.Play("Idle");
			cowMap.Play("Idle");
		}
		if(LevelUpSystem.Instance().currentLevel < 3)
		{
			SetTutorialState(false);
		}
		else
		{
			SetTutorialState(true);
		}
	}
	/// <summary>
	/// Acts only in Eating, Brush or Collection. True shows the name input and speedup and enables
	/// speedup; false hides both and disables it. In Waiting and FoodWaiting nothing changes.
	/// </summary>
	public void SetTutorialState(bool setTutorial)
	{
		if(animalState == AnimalStates.Eating || animalState == AnimalStates.Brush || animalState == AnimalStates.Collection)
		{
			animalNameInput.gameObject.SetActive(setTutorial);
			animalSpeedupObject.SetActive(setTutorial);
			isSpeedupDisabled = !setTutorial;
		}
	}
	#endregion
	
	public void SetState(AnimalStates newState) {
		// Everything is cleared first, so each case below only has to enable what its state shows.
		animalSpeedupObject.SetActive(false);
		heart.GetComponent<tk2dUIProgressBar>().Value = 0;
		stateButtons[0].SetActive(false);
		stateButtons[1].SetActive(false);
		stateButtons[2].SetActive(false);
		
		animalState = newState;
		switch (newState) {
		case AnimalStates.Eating:
			timeBackdrop.SetActive(true);
			if(!isSpeedupDisabled)
			{
				animalSpeedupObject.SetActive(true);
			}
			break;
		case AnimalStates.Waiting:
			if(doesAnimalAnimate) {
				cowMenu.Play("Idle");
				cowMap.Play("Idle");
			}
			stateButtons[0].SetActive(true);
			animalSpeedupObject.SetActive(false);
			break;
		case AnimalStates.Brush:
			if(doesAnimalAnimate) {
				cowMenu.Play("Wash");
				cowMap.Play("Wash");
			}
			
			alertObject.SetActive(true);
			stateButtons[1].SetActive(true);
			heart.SetActive(true);
			timeBackdrop.SetActive(true);
			if(!isSpeedupDisabled)
			{
				animalSpeedupObject.SetActive(true);
			}
			
			// Entering Brush through SetState queues the CowBrush tutorial.
			ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CowBrush, null, false));
			break;
		case AnimalStates.FoodWaiting:
			alertObject.SetActive(false);
			if(!isSpeedupDisabled)
			{
				animalSpeedupObject.SetActive(true);
			}
			break;
		case AnimalStates.Collection:
			if(doesAnimalAnimate) {
				cowMenu.Play("Idle");
				cowMap.Play("Idle");
			}
			
			alertObject.SetActive(true);
			stateButtons[2].SetActive(true);
			animalSpeedupObject.SetActive(false);
			ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CowCollect, null, false));
			break;
		}
		// This runs last, so at or below animalSpeedupRemoveLevel it overrides any speedup that a
		// case above showed.
		if(LevelUpSystem.Instance().currentLevel <= GlobalConstants.animalSpeedupRemoveLevel)
		{
			SetTutorialState(false);
		}
		else
		{
			SetTutorialState(true);
		}
	}

	/// <summary>
	/// Picks a one-shot clip from the output type, and for Bacon and Honey also from the state. Any
	/// other output type plays ALERT.
	/// </summary>
	private void PlayAnimalSound(AnimalStates state)
	{
		SoundManager.SoundClips soundClip = SoundManager.SoundClips.ALERT;
		if(animalOutputType == MapController.ObjectTypes.Eggs)
		{
			switch (state) {
				case AnimalStates.Brush:
					soundClip = SoundManager.SoundClips.CHICKEN_FEED_BRUSH_COMPLETE;
				break;
				case AnimalStates.Collection:
					soundClip = SoundManager.SoundClips.CHICKEN_FEED_BRUSH_COMPLETE;
				break;
				case AnimalStates.Eating:
					soundClip = SoundManager.SoundClips.CHICKEN_FEED_BRUSH_COMPLETE;
				break;
				case AnimalStates.FoodWaiting:
					soundClip = SoundManager.SoundClips.CHICKEN_FEED_BRUSH_COMPLETE;
				break;
				case AnimalStates.Waiting:
					soundClip = SoundManager.SoundClips.CHICKEN_FEED_BRUSH_COMPLETE;
				break;
			}
		}
		else if(animalOutputType == MapController.ObjectTypes.Milk)
		{
			switch (state) {
				case AnimalStates.Brush:
					soundClip = SoundManager.SoundClips.COW_BRUSH_COMPLETE;
				break;
				case AnimalStates.Collection:
					soundClip = SoundManager.SoundClips.COW_BRUSH_COMPLETE;
				break;
				case AnimalStates.Eating:
					soundClip = SoundManager.SoundClips.COW_BRUSH_COMPLETE;
				break;
				case AnimalStates.FoodWaiting:
					soundClip = SoundManager.SoundClips.COW_BRUSH_COMPLETE;
				break;
				case AnimalStates.Waiting:
					soundClip = SoundManager.SoundClips.COW_BRUSH_COMPLETE;
				break;
			}
		}
		else if(animalOutputType == MapController.ObjectTypes.Bacon)
		{
			switch (state) {
				case AnimalStates.Brush:
					soundClip = SoundManager.SoundClips.PIG_FED;
				break;
				case AnimalStates.Collection:
					soundClip = SoundManager.SoundClips.PIG_BRUSH_COMPLETE;
				break;
				case AnimalStates.Eating:
					soundClip = SoundManager.SoundClips.PIG_FED;
				break;
				case AnimalStates.FoodWaiting:
					soundClip = SoundManager.SoundClips.PIG_FED;
				break;
				case AnimalStates.Waiting:
					soundClip = SoundManager.SoundClips.PIG_FED;
				break;
			}
		}
		else if(animalOutputType == MapController.ObjectTypes.Honey)
		{
			switch (state) {
				case AnimalStates.Brush:
					soundClip = SoundManager.SoundClips.BEE_BRUSH_COMPLETE;
				break;
				case AnimalStates.Collection:
					soundClip = SoundManager.SoundClips.BEE_BRUSH_COMPLETE;
				break;
				case AnimalStates.Eating:
					soundClip = SoundManager.SoundClips.BEE_FED;
				break;
				case AnimalStates.FoodWaiting:
					soundClip = SoundManager.SoundClips.BEE_BRUSH_COMPLETE;
				break;
				case AnimalStates.Waiting:
					soundClip = SoundManager.SoundClips.BEE_BRUSH_COMPLETE;
				break;
			}
		}
		SoundManager.Instance.PlayOnShotClip(soundClip);
	}

	/// <summary>
	/// Starts a looped brushing sound. For Honey it looks at the clip already in the repeating
	/// source and steps BEE_NOTE_1 to 2, 2 to 3, and anything else back to 1.
	/// </summary>
	public void PlayBrushNoise()
	{
		SoundManager.SoundClips soundClip = SoundManager.SoundClips.ANIMAL_BRUSHING;
		if(animalOutputType == MapController.ObjectTypes.Eggs)
		{
			soundClip = SoundManager.SoundClips.ANIMAL_BRUSHING;
		}
		else if(animalOutputType == MapController.ObjectTypes.Milk)
		{
			soundClip = SoundManager.SoundClips.ANIMAL_BRUSHING;
		}
		else if(animalOutputType == MapController.ObjectTypes.Bacon)
		{
			soundClip = SoundManager.SoundClips.ANIMAL_BRUSHING;
		}
		else if(animalOutputType == MapController.ObjectTypes.Honey)
		{
			if(SoundManager.Instance.repeatingSource.clip == SoundManager.Instance.GetClip(SoundManager.SoundClips.BEE_NOTE_1))
			{
				soundClip = SoundManager.SoundClips.BEE_NOTE_2;
			}
			else if(SoundManager.Instance.repeatingSource.clip == SoundManager.Instance.GetClip(SoundManager.SoundClips.BEE_NOTE_2))
			{
				soundClip = SoundManager.SoundClips.BEE_NOTE_3;
			}
			else
			{
				soundClip = SoundManager.SoundClips.BEE_NOTE_1;
			}
		}
		SoundManager.Instance.PlayLooped(soundClip);
	}
	#region Interact
	/// <summary>
	/// Asks for confirmation only when the food is a crop, exactly one unit is left and none is
	/// planted. On Yes it feeds; on any other answer nothing happens.
	/// </summary>
	public void Feed() {
		if(objectAmounts.GetObject(animalFoodType) == 1 && objectValues.GetObjectGroup(animalFoodType) == ObjectValues.ObjectGroupType.Crop && !Crop.CheckIfCropsPlanted(animalFoodType))
		{
			AVMsgBox.Show("Warning Last Crop", "Are you sure you want to use last crop?", AVMsgBoxType.YES_NO, (AVMsgBoxResponse response) =>   {
				if(response == AVMsgBoxResponse.Yes)
				{
					FeedAnimal();
				}
			} );
		}
		else
		{
			FeedAnimal();
		}
	}
	private void FeedAnimal()
	{
		// The guard repeats here because the dialog callback can arrive after the state or stock
		// has changed.
		if(animalState == AnimalStates.Waiting && objectAmounts.GetObject(animalFoodType) > 0) {
			//Missions
			MissionManager.Instance().UpdateMission(1, animalCollectDropType, SubMission.SubMissionType.FeedAnimal);

			//Update Amounts
			objectAmounts.RemoveObject(animalFoodType, 1);
			// The state and lastTime are set before SetState, so Update's Eating countdown starts
			// from this moment.
			animalState = AnimalStates.Eating;
			lastTime = Time.time;
			
			//Update GUI
			SetState(AnimalStates.Eating);
			if(doesAnimalAnimate) {
				cowMenu.Play("Feed");
				cowMap.Play("Feed");
			}
			stateButtons[0].SetActive(false);
			timeBackdrop.SetActive(true);
			if(!isSpeedupDisabled)
			{
				animalSpeedupObject.SetActive(true);
			}
			heart.GetComponent<tk2dUIProgressBar>().Value = 0;
			
			//Update Values
			if(levelUpSystem.currentLevel > GlobalConstants.animalRiggedLevel)
			{
				eatingTime 		= objectValues.GetBuildTime(animalOutputType)/2;
				brushTime 		= objectValues.GetBuildTime(animalOutputType)/2;
			}
			else
			{
				eatingTime 		= GlobalConstants.animalRiggedEatingTime;
				brushTime 		= GlobalConstants.animalRiggedBrushTime;
			}
			// After the times are set, so the notification comes when this eating ends.
			BrushNotification();
			PlayAnimalSound(animalState);
			SaveSystem.Instance().SaveGame();
		}
	}
	/// <summary>
	/// Acts only in Brush. lastTime is not reset, so FoodWaiting keeps counting from when
	/// FinishEating stamped it. foodQuantity becomes the payout.
	/// </summary>
	public void Brush(int foodQuantity) {
		if(animalState == AnimalStates.Brush){
			//Missions
			MissionManager.Instance().UpdateMission(1, buildingType, SubMission.SubMissionType.BrushAnimal);
			//Update Amounts
			animalState = AnimalStates.FoodWaiting;
			foodAmount = foodQuantity;
			
			//Update GUI
			SetState(AnimalStates.FoodWaiting);
			if(doesAnimalAnimate) {
				cowMenu.Play("Idle");
				cowMap.Play("Idle");
			}
			alertObject.SetActive(false);
			stateButtons[1].SetActive(false);
			timeBackdrop.SetActive(true);
			heart.SetActive(false);
			
			//Update Values
			PlayAnimalSound(animalState);

			SaveSystem.Instance().SaveGame();
		}
	}
	/// <summary>
	/// Adds foodAmount of the product to stock and spawns one flying icon, plus a second one offset
	/// left and scaled by zoom when foodAmount is above 1. It does not look at animalState or reset
	/// foodAmount.
	/// </summary>
	public void CollectItem()
	{
		//Update Amounts
		objectAmounts.AddObject(animalOutputType, foodAmount, false);
		
		//Update GUI
		ObjectFlySpawner.Instance().SpawnObject(cowMap.transform.position, animalOutputType);

		if(foodAmount > 1)
		{
			ObjectFlySpawner.Instance().SpawnObject(cowMap.transform.position + new Vector3(-0.2f, 0, 0)*MapController.GetScaleZoomRaw(), animalOutputType);
		}
		

		
		AchivementManager.Instance().AddObjectToList(animalOutputType, AchivementManager.AchivementTypes.Animals, foodAmount);
	}
	public void Collect() {
		if(animalState == AnimalStates.Collection) {
			//Missions
			if(animalNameInput.GetComponent<tk2dUITextInput>().inputLabel.text != "Type Name Here.."){
				MissionManager.Instance().UpdateMission(1, buildingType, SubMission.SubMissionType.NameAnimal);
			}
			if(LevelUpSystem.Instance().currentLevel <= GlobalConstants.animalSpeedupRemoveLevel)
			{
				SetTutorialState(false);
			}
			else
			{
				SetTutorialState(true);
			}

			// Random.Range with ints returns 0 to 99, so a chance of 10 passes on 11 of 100 rolls.
			// The drop also needs the unlock level, a payout of at least 2 and barn room for one
			// item.
			if(levelUpSystem.currentLevel >= objectValues.GetUnlockLevel(animalCollectDropType) 
				&& foodAmount >= 2 && Random.Range(0, 100) <= GlobalConstants.animalSpecialItemChance 
				&& barnBuilding.canAddProduce(1))
			{
				objectAmounts.AddObject(animalCollectDropType, 1, false);
				AchivementManager.Instance().AddObjectToList(animalCollectDropType, AchivementManager.AchivementTypes.Animals, 1);
				Vector3 offset = new Vector3(0.5f, 0, 0)*MapController.GetScaleZoomRaw();
				ObjectFlySpawner.Instance().SpawnObject(cowMap.transform.position + offset, animalCollectDropType, 10);
			}

			//Update GUI
			if(doesAnimalAnimate) {
				cowMenu.Play("Idle");
				cowMap.Play("Idle");
			}
			animalState = AnimalStates.Waiting;
			// Shifts the cycle start by the time spent away from Waiting. The walk resumes at the
			// same point in its cycle instead of jumping ahead.
			lastWalkTime += Time.time - walkCurrentTime;

			stateButtons[2].SetActive(false);
			stateButtons[1].SetActive(false);
			stateButtons[0].SetActive(true);
			
			//Sound
			PlayAnimalSound(animalState);

			alertObject.SetActive(false);
			
			timeRemaining.text = string.Empty;
			timeBackdrop.SetActive(false);
			heart.SetActive(false);
			animalSpeedupObject.SetActive(false);
			// The next cycle pays 1 unless Brush or a bought speedup raises it.
			foodAmount = 1;
			SaveSystem.Instance().SaveGame();
		}
	}
	/// <summary>
	/// If ShowDiamondsBox returns true, the animal jumps straight to Collection with a payout of 2.
	/// Otherwise it records a location such as "CowSpeedupBrush" for analytics.
	/// </summary>
	private void SpeedupButton(int buttonID)
	{
		if(levelUpSystem.ShowDiamondsBox(diamondSpeedupCost))
		{
			animalState = AnimalStates.Collection;
			FinishBrush();
			foodAmount = 2;
			animalSpeedupObject.SetActive(false);
		}
		else
		{
			AnalayticManager.lastTransactionLocationGems = AnimalName() + "Speedup" + animalState.ToString();
		}
	}
	private void SpeedupCheck(float timeRemaining)
	{
		// The cost follows the remaining seconds, so it is recomputed every frame while a timer
		// runs.
		diamondSpeedupCost = objectValues.GetDiamondSpeedUpCost(timeRemaining);
		animalSpeedupDiamonds.text = diamondSpeedupCost.ToString();
	}
	#endregion
	
	/// <summary>
	/// Restamps lastTime so the Brush timer counts from now, and schedules the collect notification
	/// brushTime ahead.
	/// </summary>
	private void FinishEating()
	{
		lastTime = Time.time;
		animalState = AnimalStates.Brush;
		alertObject.SetActive(true);
		
		//Notifications
		CollectNotification();
		
		if(doesAnimalAnimate) {
			cowMenu.Play("Wash");
			cowMap.Play("Wash");
		}
		stateButtons[1].SetActive(true);
		heart.SetActive(true);
		if(!isSpeedupDisabled)
			{
				animalSpeedupObject.SetActive(true);
			}
	}
	
	/// <summary>
	/// Leaves lastTime untouched. Collection has no timer, and Collect or the next Feed resets it.
	/// </summary>
	private void FinishBrush()
	{
		animalState = AnimalStates.Collection;
		alertObject.SetActive(true);
		if(doesAnimalAnimate) {
			cowMenu.Play("Idle");
			cowMap.Play("Idle");
		}
		stateButtons[1].SetActive(false);
		stateButtons[2].SetActive(true);
		timeRemaining.text = string.Empty;
		timeBackdrop.SetActive(false);
		heart.SetActive(false);
		animalSpeedupObject.SetActive(false);
	}
	
	/// <summary>
	/// The label is derived from the food type: SunFlower gives "Bee" and any unlisted food gives
	/// "Animal".
	/// </summary>
	private string AnimalName()
	{
		if(animalFoodType == MapController.ObjectTypes.CowFeed)
		{
			return "Cow";
		}
		if(animalFoodType == MapController.ObjectTypes.PigFeed)
		{
			return "Pig";
		}
		if(animalFoodType == MapController.ObjectTypes.ChickenFeed)
		{
			return "Chicken";
		}
		if(animalFoodType == MapController.ObjectTypes.SunFlower)
		{
			return "Bee";
		}
		
		return "Animal";
	}

	private void BrushNotification()
	{
		string animalName = AnimalName();
		string producedItem = ObjectValues.Instance().GetObjectName(animalOutputType);
		// Scheduled eatingTime seconds ahead, to match the point where Update calls FinishEating.
		NotificationManager.Instance().AddNotification(NotificationManager.TimeNotificationTypes.AnimalBrush, eatingTime, animalName, producedItem);
	}
	
	private void CollectNotification()
	{
		string animalName = AnimalName();
		NotificationManager.Instance().AddNotification(NotificationManager.TimeNotificationTypes.AnimalCollect, brushTime, animalName, string.Empty);
	}

	// Update is called once per frame
	private void Update() {
		// The name input is shown only from level 2. The activeSelf checks avoid calling SetActive
		// on every frame.
		if(LevelUpSystem.Instance().currentLevel < 2)
		{
			if(animalNameInput.activeSelf)
			{
				animalNameInput.SetActive(false);
			}
		}
		else
		{
			if(!animalNameInput.activeSelf)
			{
				animalNameInput.SetActive(true);
			}
		}
		switch(animalState) {
		case AnimalStates.Waiting:
			foodAmountGUI.text = objectAmounts.GetObject(animalFoodType).ToString();
			// The cycle is timed from lastWalkTime: the first 4 seconds are a walk leg, seconds 4
			// to 10 are idle, and after that it restarts. At 2 seconds the lerp factor is 0.5, so
			// the sprite is halfway.
			float returnTime = Time.time;
			walkCurrentTime = returnTime;
			if(returnTime - lastWalkTime < 4){
				if(shouldWalk)
				{
					// Whenever Walk is not already playing, it is started, the direction flips and
					// the sprite's x scale is mirrored to face the new way.
					if(doesAnimalAnimate && !cowMenu.IsPlaying("Walk")) {
						cowMenu.Play("Walk");
						cowMap.Play("Walk");
						walkingInverted = !walkingInverted;
						cowMap.Sprite.scale = new Vector3(-cowMap.Sprite.scale.x, 
						                                  cowMap.Sprite.scale.y, 
						                                  cowMap.Sprite.scale.z);
					}
					if(walkingInverted)
					{
						cowMap.transform.localPosition = Vector3.Lerp(walk0.localPosition, walk1.localPosition, (float)(returnTime-lastWalkTime)/4.0f);
					}
					else
					{
						cowMap.transform.localPosition = Vector3.Lerp(walk1.localPosition, walk0.localPosition, (float)(returnTime-lastWalkTime)/4.0f);
					}
				}
			}
			else if(returnTime - lastWalkTime < 10) {
				if(doesAnimalAnimate && !cowMenu.IsPlaying("Idle")) {
					cowMenu.Play("Idle");
					cowMap.Play("Idle");
				}
			}
			else {
				// After 10 seconds the cycle restarts from now.
				walkCurrentTime = 0;
				lastWalkTime = Time.time;
			}
			if(objectAmounts.GetObject(animalFoodType) <= 0) {
				foodAmountGUI.color = Color.red;
			}
			else{
				foodAmountGUI.color = Color.white;
			}
			break;
		case AnimalStates.Eating:
			// The displayed countdown covers eating plus brushing, while the transition below
			// fires after eatingTime alone. With 60 and 60, ten seconds in it shows 110.
			float timeEatenAnimation = (float)eatingTime+(float)brushTime;
			float eatingRemaining = Mathf.Round(timeEatenAnimation-(Time.time-(float)lastTime));
			timeRemaining.text = TimeCalculator.GetDayHourSecTime(eatingRemaining);
			SpeedupCheck(eatingRemaining);
			if(doesAnimalAnimate && !cowMenu.IsPlaying("Feed")) {
				cowMenu.Play("Idle");
				cowMap.Play("Idle");
			}
			if(Time.time - lastTime >= eatingTime){
				FinishEating();
				TutorialManager.Instance().HideAllTutorial();
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CowBrush, null, false));
			}
			break;
		case AnimalStates.Brush:
			// Counts down brushTime from the lastTime that FinishEating set.
			float timeBrushRemaining = (float)brushTime;
			float brushRemaining = Mathf.Round(timeBrushRemaining-(Time.time-(float)lastTime));
			timeRemaining.text = TimeCalculator.GetDayHourSecTime(brushRemaining);
			SpeedupCheck(brushRemaining);
			if(Time.time - lastTime >= brushTime){
				FinishBrush();
				TutorialManager.Instance().HideAllTutorial();
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CowCollect, null, false));
			}
			break;
		case AnimalStates.FoodWaiting:
			// Uses the same brushTime and lastTime as Brush, so tapping Brush does not restart the
			// countdown.
			float timeBrushRemainingFoodWaiting = (float)brushTime;
			float brushRemainingFoodWaiting = Mathf.Round(timeBrushRemainingFoodWaiting-(Time.time-(float)lastTime));
			timeRemaining.text = TimeCalculator.GetDayHourSecTime(brushRemainingFoodWaiting);
			SpeedupCheck(brushRemainingFoodWaiting);
			if(Time.time - lastTime >= brushTime){
				FinishBrush();
				TutorialManager.Instance().HideAllTutorial();
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.CowCollect, null, false));
			}
			break;
		// Collection has no timer and waits for Collect.
		case AnimalStates.Collection:
			break;
		}
	}
	/// <summary>
	/// Applies skipped seconds by cascading through the phases. A finished phase subtracts what was
	/// left of it and resets lastTime to now. Only a positive remainder carries into the next phase.
	/// </summary>
	public void ChangeTime(double secondDifference) {
		// Waiting and Collection have no running timer, so skipped time is ignored in them.
		if(animalState != AnimalStates.Waiting && animalState != AnimalStates.Collection) {
			double timeToChange = secondDifference;
			bool eatingCheck 	= (animalState == AnimalStates.Eating);
			bool brushCheck 	= (animalState == AnimalStates.Brush);
			bool foodCheck 		= (animalState == AnimalStates.FoodWaiting);
			if(eatingCheck) {
				// With eatingTime 60, 20 seconds elapsed and 50 skipped, 20 + 50 reaches 60. The
				// remainder 50 - (60 - 20) = 10 carries into the Brush check, which then starts
				// from lastTime = now.
				if(Time.time -lastTime + timeToChange >=eatingTime) {
					timeToChange -= eatingTime - (Time.time-lastTime);
					lastTime = Time.time;
					FinishEating();
					if(timeToChange > 0)
					{
						brushCheck = true;
					}
				}
				else
				{
					if(timeToChange > 0)
					{
						// If the phase does not finish, moving lastTime back lets Update see the
						// skipped seconds as already elapsed.
						lastTime -= timeToChange;
						timeToChange = 0;
					}
				}
			}
			if(brushCheck) {
				if(Time.time -lastTime + timeToChange >=brushTime) {
					timeToChange -= brushTime - (Time.time-lastTime);
					lastTime = Time.time;
					FinishBrush();
					if(timeToChange > 0)
					{
						foodCheck = true;
					}
				}
				else
				{
					if(timeToChange > 0)
					{
						lastTime -= timeToChange;
						timeToChange = 0;
					}
				}
			}
			if(foodCheck) {
				// FoodWaiting is also timed by brushTime. Any time left after FinishBrush is
				// dropped, because Collection has no timer.
				if(Time.time -lastTime + timeToChange >=brushTime) {
					timeToChange -= brushTime - (Time.time-lastTime);
					lastTime = Time.time;
					FinishBrush();
				}
				else
				{
					if(timeToChange > 0)
					{
						lastTime -= timeToChange;
						timeToChange = 0;
					}
				}
			}
		}
	}
}
