/*
 * Lets the player drag a product onto the build queue to start making it. A click loads the
 * product's build time, ingredient lists and sprite name. While held over an unused slot, the drag
 * previews the sprite in the next free slot, buildQueue.currentQueueID. Releasing over an unused
 * slot or the drop zone checks the ingredients. The result is one of three: the item is placed at
 * once, the player is asked to use the last of a crop that is not planted, or the player is
 * offered the shortfall for gems. Only PlaceItem writes a slot into the shared BuildQueue arrays
 * and advances currentQueueID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QueueItems : DragButton 
{
    public BuildQueueUpdater buildQueueUpdater;
    public BuildQueue buildQueue;
	public MapController.ObjectTypes objectType;
    public int buttonTypeID;
    public List<tk2dSprite> buildQueueBackground;
    public List<tk2dSprite> buildQueueObjects;

	private string objectAtlasName;
	private float objectTime;
	/// <summary>
	/// Parallel lists from ObjectValues: entry j of buyObjectAmount is how many of ingredient j in
	/// buyObjectTypes one item needs.
	/// </summary>
	private List<int> buyObjectAmount;
	private List<MapController.ObjectTypes> buyObjectTypes;
	
	private ObjectAmounts objectAmounts;
	private ObjectValues objectValues;
	private MapController mapController;
	
	/// <summary>
	/// Reset on click and set by PlaceItem, so the exit hook handles at most one placement per
	/// drag.
	/// </summary>
	private bool hasBeenCancelled;
    public GameObject dropZone;

	protected override void OnButtonClick()
    {
        // Everything the hold and exit hooks need is loaded here, so they depend on a click having
        // come first.
        objectTime = objectValues.GetBuildTime(objectType);
        buildQueueUpdater.ChangeObject(objectType);
        buyObjectAmount = objectValues.GetIngredientAmount(objectType);
        buyObjectTypes = objectValues.GetIngredientType(objectType);
        objectAtlasName = objectValues.GetSpriteName(objectType);
        shouldScaleSprite = false;
        hasBeenCancelled = false;
	}
	
	protected override void OnButtonHold()
    {
        // Slots before currentQueueID are not tested. The preview always goes in slot
        // currentQueueID, whichever slot i the drag is over.
        for (int i = buildQueue.currentQueueID; i < buildQueueBackground.Count; i++)
        {
            // Once every preview object is filled, currentQueueID reaches the count and nothing is
            // previewed.
            if (buildQueue.currentQueueID < buildQueueObjects.Count)
            {
                Vector3 touchPos = dragSprite.transform.position;
                Vector3 queuePos = buildQueueBackground[i].gameObject.transform.position;
                // Same double halving as the exit test: with scale 4 and scaleValue 1, queueSize.x
                // is 2 and the box spans 1 unit to each side of the slot.
                Vector3 queueSize = buildQueueBackground[i].scale / (mapController.scaleValue) / 2;

                // Each unused slot the drag is not over hides the preview; the return below keeps
                // it visible once a hit is found.
                if (!buildQueue.queueObjectsUsed[i])
                    buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);

                if (touchPos.x >= queuePos.x - queueSize.x / 2 && touchPos.x <= queuePos.x + queueSize.x / 2 &&
                    touchPos.y >= queuePos.y - queueSize.y / 2 && touchPos.y <= queuePos.y + queueSize.y / 2 
                    && !buildQueue.queueObjectsUsed[i])
                {
                    buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                    buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 1);
                    return;
                }
            }
        }
	}

    /// <summary>
    /// Tests the drag sprite against the drop zone collider's full bounds size, centred on the
    /// zone's transform position; returns false when no drop zone is set.
    /// </summary>
    public bool IsInDropZone()
    {
        if (dropZone != null)
        {
            Vector3 touchPos = dragSprite.transform.position;
            Vector3 queuePos = dropZone.gameObject.transform.position;
            Vector3 queueSize = dropZone.collider.bounds.size;

            if (touchPos.x >= queuePos.x - queueSize.x / 2 && touchPos.x <= queuePos.x + queueSize.x / 2 &&
                    touchPos.y >= queuePos.y - queueSize.y / 2 && touchPos.y <= queuePos.y + queueSize.y / 2)
            {
                return true;
            }
        }

        return false;
    }
	
	protected override void OnButtonExit()
    {
        bool shouldBreak = false;
        // shouldBreak stops the loop after the two-step last-crop and gem dialog has been opened.
        for (int i = buildQueue.currentQueueID; i < buildQueueBackground.Count && !shouldBreak; i++)
        {
            // After a placement, or when the queue is full, the else branch returns at once.
            if (!hasBeenCancelled && buildQueue.currentQueueID < buildQueueObjects.Count)
            {
                Vector3 touchPos = dragSprite.transform.position;
                Vector3 queuePos = buildQueueBackground[i].gameObject.transform.position;
                Vector3 queueSize = buildQueueBackground[i].scale / (mapController.scaleValue) / 2;

                // A release anywhere in the drop zone counts as a hit on the slot i being tested.
                if (IsInDropZone() || (touchPos.x >= queuePos.x - queueSize.x / 2 && touchPos.x <= queuePos.x + queueSize.x / 2 &&
                    touchPos.y >= queuePos.y - queueSize.y / 2 && touchPos.y <= queuePos.y + queueSize.y / 2))
                {
                    if (!buildQueue.queueObjectsUsed[i])
                    {
                        // showOptionToUseLastCrop stays true only if every ingredient is in stock.
                        // showUseLastCropPrompt becomes true when some crop ingredient would be
                        // used up and no crop of that type is planted.
                        bool showOptionToUseLastCrop = true;
                        bool shouldPromptGems = false;
                        bool showUseLastCropPrompt = false;

                        for (int j = 0; j < buyObjectTypes.Count; j++)
                        {
                            // A shortfall on any ingredient rules out placing for free.
                            if (objectAmounts.GetObject(buyObjectTypes[j]) < buyObjectAmount[j])
                            {
                                showOptionToUseLastCrop = false;
                                // A short crop counts toward the last-crop prompt only if at least
                                // one is held and none of that crop is planted.
                                if (objectValues.GetObjectGroup(buyObjectTypes[j]) == ObjectValues.ObjectGroupType.Crop && 
                                    objectAmounts.GetObject(buyObjectTypes[j]) >= 1 && !Crop.CheckIfCropsPlanted(buyObjectTypes[j]))
                                {
                                    showUseLastCropPrompt = true;
                                }
                            }
                            else
                            {
                                // An ingredient in stock still triggers the prompt when using it
                                // leaves zero or less: needing 2 with 2 held and none planted
                                // gives 2 - 2 = 0.
                                if (objectValues.GetObjectGroup(buyObjectTypes[j]) == ObjectValues.ObjectGroupType.Crop &&
                                    objectAmounts.GetObject(buyObjectTypes[j]) - buyObjectAmount[j] <= 0 && !Crop.CheckIfCropsPlanted(buyObjectTypes[j]))
                                {
                                    showUseLastCropPrompt = true;
                                }
                            }
                        }

                        if (showUseLastCropPrompt)
                        {
                            // When all ingredients are in stock, only a confirmation is asked; YES
                            // places the item.
                            if (showOptionToUseLastCrop)
                            {
                                if (!AVMsgBox.IsShowingDialog())
                                {
                                    isHolding = false;
                                    buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                                    buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);
                                    AVMsgBox.Show("Last Crop", "Use Last Crop?", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response)
                                    {
                                        if (response == AVMsgBoxResponse.YES)
                                        {
                                            PlaceItem();
                                            return;
                                        }
                                    }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
                                    // If a dialog is already open, this return is skipped. Control
                                    // then reaches the final else, which hides the preview, and
                                    // the loop moves on to the next slot.
                                    return;
                                }
                            }
                            else
                            {
                                shouldPromptGems = true;
                            }
                        }
                        else if (!showOptionToUseLastCrop)
                        {
                            shouldPromptGems = true;
                        }

                        if (shouldPromptGems)
                        {
                            // Short ingredients combined with a crop that would run out lead to
                            // two dialogs: first the last-crop question, then the gem offer.
                            if (showUseLastCropPrompt)
                            {
                                if (!AVMsgBox.IsShowingDialog())
                                {
                                    isHolding = false;
                                    buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                                    buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);
                                    shouldBreak = true;
                                    AVMsgBox.Show("Last Crop", "Use Last Crop?", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response)
                                    {
                                        if (response == AVMsgBoxResponse.YES)
                                        {
                                            buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                                            buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);
                                            // The cost is computed when the player answers, so it
                                            // reflects the amounts held at that moment.
                                            int gemCost = 0;
                                            for (int j = 0; j < buyObjectTypes.Count; j++)
                                            {
                                                // Only shortfalls are charged, at each ingredient's
                                                // gem cost times the missing count: needing 3 at 2
                                                // gems each with 1 held costs 2 × 2 = 4.
                                                if (objectAmounts.GetObject(buyObjectTypes[j]) < buyObjectAmount[j])
                                                    gemCost += objectValues.GetGemCost(buyObjectTypes[j]) * (buyObjectAmount[j] - objectAmounts.GetObject(buyObjectTypes[j]));
                                            }
                                            isHolding = false;
                                            AVMsgBox.Show("No Ingredients", "Would you like to buy the missing ingredients to start producing " + objectValues.GetObjectName(objectType) + "? For " + gemCost + " Gem", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse responseForGems)
                                            {
                                                if (responseForGems == AVMsgBoxResponse.YES)
                                                {
                                                    // Production starts only when ShowDiamondsBox
                                                    // returns true; otherwise the purchase location is
                                                    // recorded for analytics.
                                                    if (LevelUpSystem.Instance().ShowDiamondsBox(gemCost))
                                                    {
                                                        PlaceItem();
                                                    }
                                                    else
                                                    {
                                                        AnalayticManager.lastTransactionLocationGems = "BuildQueueBuyItem" + objectType.ToString();
                                                    }
                                                }
                                            }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
                                        }
                                    }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
                                }
                            }
                            else
                            {
                                // With no crop at risk, the preview is hidden and the gem offer is
                                // shown directly.
                                buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                                buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);
                                // Computed before the dialog opens, with the same rule as above.
                                int gemCost = 0;
                                for (int j = 0; j < buyObjectTypes.Count; j++)
                                {
                                    if (objectAmounts.GetObject(buyObjectTypes[j]) < buyObjectAmount[j])
                                        gemCost += objectValues.GetGemCost(buyObjectTypes[j]) * (buyObjectAmount[j] - objectAmounts.GetObject(buyObjectTypes[j]));
                                }
                                if (!AVMsgBox.IsShowingDialog())
                                {
                                    isHolding = false;
                                    AVMsgBox.Show("No Ingredients", "Would you like to buy the missing ingredients to start producing " + objectValues.GetObjectName(objectType) + "? For " + gemCost + " Gem", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response)
                                    {
                                        if (response == AVMsgBoxResponse.YES)
                                        {
                                            if (LevelUpSystem.Instance().ShowDiamondsBox(gemCost))
                                            {
                                                PlaceItem();
                                            }
                                            else
                                            {
                                                AnalayticManager.lastTransactionLocationGems = "BuildQueueBuyItem" + objectType.ToString();
                                            }
                                        }
                                    }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
                                    return;
                                }
                            }
                        }
                        else if (!showUseLastCropPrompt)
                        {
                            // With every ingredient in stock and no crop running out, the item is
                            // placed with no dialog.
                            PlaceItem();
                            return;
                        }
                        else
                        {
                            // Reached when a last-crop dialog could not be opened; the preview is
                            // hidden.
                            buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
                            buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 0);
                        }
                    }
                }
            }
            else
            {
                // A cancelled drag or a full queue ends the exit hook.
                return;
            }
        }
	}

    private void PlaceItem()
    {
        // The game is saved before any slot, amount or queue index is changed.
        SaveSystem.Instance().SaveGame();
        // The slot chosen is always currentQueueID, which is not necessarily the slot under the
        // drop.
        buildQueueObjects[buildQueue.currentQueueID].color = new Color(1, 1, 1, 1);
        buildQueueObjects[buildQueue.currentQueueID].SetSprite(objectAtlasName);
        buildQueue.queueObjectsUsed[buildQueue.currentQueueID] = true;
        buildQueue.queueTimes[buildQueue.currentQueueID] = objectTime;
        buildQueue.objectTypes[buildQueue.currentQueueID] = objectType;
        buildQueue.buttonTypeID[buildQueue.currentQueueID] = buttonTypeID;
        buildQueue.particleBuilding.SetActive(true);
        buildQueue.speedupButton.gameObject.SetActive(true);

        // The full amount of each ingredient is removed, including amounts just paid for with
        // gems.
        for (int j = 0; j < buyObjectTypes.Count; j++)
            objectAmounts.RemoveObject(buyObjectTypes[j], buyObjectAmount[j]);

        // Advancing the index makes the next placement use the following slot.
        buildQueue.currentQueueID++;
        buildQueueUpdater.ChangeObject(objectType);

        // After the increment, a value of 1 means this item went into slot 0, so the queue timer
        // is started with this item's build time.
        if (buildQueue.currentQueueID == 1)
        {
            buildQueue.queueTimer.maxTime = objectTime;
            buildQueue.queueTimer.Restart();
        }

        String objectName = ObjectValues.Instance().GetObjectName(objectType);
        NotificationManager.Instance().AddNotification(NotificationManager.TimeNotificationTypes.ProduceCollect, objectTime, objectName, string.Empty);
        // Marks the drag as handled, so the exit hook returns at once until the next click.
        hasBeenCancelled = true;
        SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.PRODUCE_START_ITEM);
    }
	
	void Awake ()
    {
	}
	
	// Use this for initialization
	void Start ()
    {
        objectAmounts = ObjectAmounts.Instance();
        objectValues = ObjectValues.Instance();
        mapController = MapController.Instance();
		DragStart();
	}
	
	// Update is called once per frame
	void Update () 
    {
		DragUpdate();
	}
}
