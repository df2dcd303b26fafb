/*
 * Sells extra build-queue slots for gems. Each press of queueButton unlocks the next slot: it
 * shows that slot's sprites, registers the slot with BuildQueue and every QueueItems, then raises
 * the price. The button's parent sits on the next locked slot; it moves forward after each
 * purchase and is destroyed once the last slot is unlocked.
 */
using UnityEngine;

public class AddQueueButton : MonoBehaviour
{
	public BuildQueue buildQueue;
	public ButtonHandler queueButton;
	public QueueItems[] objectButtons;
	public tk2dSprite[] buildSprites;
	public tk2dSprite[] buildIconSprites;
	public tk2dTextMesh gemCostLabel;
	public int maximumQueueButtons;
	
	/// <summary>
	/// Count of slots bought or restored so far; GetGemCost prices the next slot from it.
	/// </summary>
	public int gemCostLevel;

	// Use this for initialization
	void Start ()
	{
		queueButton.buttonClickEvent += QueueButton;
		gemCostLabel.text = GetGemCost().ToString();

	}
	
	void QueueButton(object sender, System.EventArgs e)
	{
		Debug.Log("Sender " + sender + " Args" + e.ToString());
		AddNextButton(false);
	}
	
	public void AddNextButton(bool isLoadedFromFile)
	{
		LevelUpSystem levelUpSystem = LevelUpSystem.Instance();
		int buildCost = GetGemCost();
		
		// Slots restored from a save are free, but gemCostLevel still rises below, so the next
		// price matches the restored count.
		if(isLoadedFromFile)
		{
			buildCost = 0;
		}
		
		if(levelUpSystem.diamondsAmount >= buildCost)
		{
			levelUpSystem.diamondsAmount -= buildCost;
			
			buildQueue.currentQueueButtonSize++;
			buildSprites[buildQueue.currentQueueButtonSize].gameObject.SetActive(true);
			buildIconSprites[buildQueue.currentQueueButtonSize].gameObject.SetActive(true);
			// Example: with maximumQueueButtons 5, reaching size 4 gives 4+1 >= 5, so the parent
			// is removed; otherwise buildSprites must hold index size+1 for the move.
			if(buildQueue.currentQueueButtonSize+1 >= maximumQueueButtons)
			{
				Destroy(transform.parent.gameObject);
			}else
				{
				    transform.parent.position = buildSprites[buildQueue.currentQueueButtonSize+1].transform.position;
				}
			buildQueue.AddQueueButton(buildSprites[buildQueue.currentQueueButtonSize]);
			for(int i = 0; i < objectButtons.Length; i++)
			{
				objectButtons[i].buildQueueBackground.Add(buildIconSprites[buildQueue.currentQueueButtonSize]);
				objectButtons[i].buildQueueObjects.Add(buildSprites[buildQueue.currentQueueButtonSize]);
			}
			
			gemCostLevel++;
			gemCostLabel.text = GetGemCost().ToString();
			
		}else
			{
				if(!AVMsgBox.IsShowingDialog ()) 
				{			
					// Shows the shortfall: a cost of 12 with 5 gems reads 7. YES opens the gem
					// shop menu.
					AVMsgBox.Show("You Need: " + (buildCost - levelUpSystem.diamondsAmount) + " Gems", "Do You Want To Buy More?", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response) {
						if(response == AVMsgBoxResponse.YES)
						{
							ForegroundMenus.Instance().ShowMenu((int)ForegroundMenus.MenuTypes.IAPGems);
						}else if(response == AVMsgBoxResponse.NO)
						{
							TileMenus.Instance().HideMenus();
						}
					}, new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,-0.4f));
				}
			}
	}
	
	public int GetGemCost()
	{
		// Linear price: with the multiplier at 4, level 0 costs 4 and level 2 costs 12.
		return  (gemCostLevel+1) * GlobalConstants.queueSlotLevelMultiplier;
	}
}
