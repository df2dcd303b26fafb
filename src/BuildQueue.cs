/*
 * Runs a production queue held in parallel lists indexed by slot: slot 0 is the item being built,
 * and currentQueueID counts the filled slots. Each frame, Update shows the time left and the
 * diamond price on the timer, and it calls FinishQueueItem when the timer ends. Finishing credits
 * a finished-ingredient button and shifts the later slots down one. ChangeTime spends a block of
 * elapsed seconds across several items, and SpeedupButton finishes the front item once the diamond
 * payment succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildQueue : MonoBehaviour
{
	public ButtonHandler speedupButton;
	
	public GameObject particleBuilding;
	public List<tk2dSprite> buildSprites = new List<tk2dSprite>();
	[HideInInspector]
	public List<bool> queueObjectsUsed = new List<bool>();
	[HideInInspector]
	public List<float> queueTimes = new List<float>();
	[HideInInspector]
	public List<int> buttonTypeID = new List<int>();
	[HideInInspector]
	public List<MapController.ObjectTypes> objectTypes = new List<MapController.ObjectTypes>();
	public BuildQueueUpdater buildQueueUpdater;
	public AddQueueButton addQueueButton;
	[HideInInspector]
	public int currentQueueID = 0;
	
	public tk2dTextMesh queueSpeedupLabel;
	public tk2dSprite[] ingredientSprites;
	public tk2dTextMesh[]  ingredientLabels;
	public GameObject[] finishedIngredientButtons;
	
	public int currentQueueButtonSize;
	public Timer queueTimer;
	
	public tk2dTextMesh buildTimeLabels;
	
	private int diamondSpeedupCost;
	
	void Awake(){
		particleBuilding.SetActive(false);
		queueObjectsUsed.Clear();
		queueTimes.Clear();
		buttonTypeID.Clear();
		// Pads only three of the lists to currentQueueButtonSize + 2 entries; buildSprites and
		// objectTypes keep the lengths set in the Inspector.
		for (int i = 0; i < currentQueueButtonSize + 2; i++) {
			queueObjectsUsed.Add(false);
			queueTimes.Add(0f);
			buttonTypeID.Add(0);
		}
	}
	
	void Start(){
		speedupButton.buttonReleaseEventCustom += SpeedupButton;
	}
	
	void SpeedupButton (int buttonID)
	{
		// diamondSpeedupCost is the price Update worked out this frame, the same number
		// queueSpeedupLabel shows.
		if(LevelUpSystem.Instance().ShowDiamondsBox(diamondSpeedupCost)){
			FinishQueueItem();
		}else{
			AnalayticManager.lastTransactionLocationGems = "BuildQueueSpeedup";
		}
	}
	
	/// <summary>
	/// Grows each parallel list by one empty entry, then saves.
	/// </summary>
	public void AddQueueButton(tk2dSprite spriteIcon){
		queueObjectsUsed.Add(false);
		buildSprites.Add(spriteIcon);
		queueTimes.Add(0f);
		buttonTypeID.Add(0);
		objectTypes.Add(MapController.ObjectTypes.Netural);

		SaveSystem.Instance().SaveGame();
	}
	
	public void CollectAllItems(){
		
		for(int i = 0; i < finishedIngredientButtons.Length; i++){
			finishedIngredientButtons[i].GetComponent<CollectionButton>().CollectItem();
		}
	}
	
	void FinishQueueItem(){
		SaveSystem.Instance().SaveGame();
		// buttonTypeID[0] picks which finished-ingredient button the front item credits; its
		// AmountLabel must hold a plain integer, or int.Parse throws.
		finishedIngredientButtons[buttonTypeID[0]].SetActive(true);
		GameObject finishedIngredientAmount = finishedIngredientButtons[buttonTypeID[0]].transform.FindChild("AmountLabel").gameObject;
		tk2dTextMesh finishedIngredientText = finishedIngredientAmount.GetComponent<tk2dTextMesh>();
		finishedIngredientText.text = (int.Parse(finishedIngredientText.text) + 1).ToString();
		finishedIngredientButtons[buttonTypeID[0]].GetComponent<CollectionButton>().objectQueueAmount++;
		// Moves slots 1 to currentQueueID - 1 down one place: with 3 items, slots 1 and 2 move to
		// 0 and 1, and slot 2 is then cleared below.
		for(int i = 1; i < currentQueueID; i++){
			buildSprites[i - 1].SetSprite(buildSprites[i].CurrentSprite.name);
			queueTimes[i - 1] = queueTimes[i];
			objectTypes[i - 1] = objectTypes[i];
			buttonTypeID[i - 1] = buttonTypeID[i];
		}
		queueObjectsUsed[currentQueueID - 1] = false;
		buildSprites[currentQueueID - 1].color = new Color(1f,1f,1f, 0f);
		queueTimes[currentQueueID - 1] = 0f;
		objectTypes[currentQueueID - 1] = MapController.ObjectTypes.Netural;

		
		currentQueueID--;

		// Restarts the timer on the new front item's time; when the queue has just emptied, slot 0
		// was cleared above, so this is 0.
		queueTimer.maxTime = queueTimes[0];
		queueTimer.Restart();
		
		if(currentQueueID <= 0){
			speedupButton.gameObject.SetActive(false);
			particleBuilding.SetActive(false);
		}
		
		SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.PRODUCE_START_ITEM);
	}
	
	void Update () {
		if(currentQueueID > 0){
			buildTimeLabels.text = TimeCalculator.GetDayHourSecTime(Mathf.Round((float)(queueTimer.maxTime - queueTimer.timePassed)));

			buildTimeLabels.color = new Color(1f,1f,1f,1f);

			float timeLeft = (float)(queueTimer.maxTime - queueTimer.timePassed);
			diamondSpeedupCost = ObjectValues.Instance().GetDiamondSpeedUpCost(timeLeft);
			queueSpeedupLabel.text = diamondSpeedupCost.ToString();
			
			if(!particleBuilding.activeSelf){
				particleBuilding.SetActive(true);
			}
			
			if(queueTimer.isFinished){
				FinishQueueItem();
			}
		}else{
			// While nothing is queued, the timer keeps restarting on slot 0's time and the time
			// label is hidden with alpha 0.
			queueTimer.maxTime = queueTimes[0];
			queueTimer.Restart();
			
			buildTimeLabels.color = new Color(1f,1f,1f, 0f);
		}
	}
	
	/// <summary>
	/// Spends secondDifference front to back, at most once per item queued at the start. An item
	/// whose remaining time fits is finished and that time is subtracted; the first that doesn't
	/// fit takes the leftover by moving queueTimer.lastTime back. E.g. 40 s left and 100 s given:
	/// the item finishes and 60 s carry on.
	/// </summary>
	public void ChangeTime(double secondDifference){
		if(currentQueueID > 0){
			double checkTimes = secondDifference;
			
			int maxIteration =  currentQueueID;
			for(int i = 0; i < maxIteration; i++){
				//Discount on time
				if(queueTimer.timePassed + checkTimes >= queueTimer.maxTime){
					checkTimes -= queueTimer.maxTime - queueTimer.timePassed;
					FinishQueueItem();
					
				}else{
					if(checkTimes > 0){
						queueTimer.lastTime -= checkTimes;
						checkTimes = 0;
						return;
					}else{
						return;
					}
				}

			} 
		}
	}
}
