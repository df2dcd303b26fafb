/*
 * Runs one harvestable tree. While the tree is ready, the player holds the mouse and drags a hand
 * sprite over each fruit to pick it; once every fruit is gone, a regrow wait of buildTime seconds
 * starts. Picked fruit goes to the barn if its type is Produce and to the silo otherwise, and a
 * full store stops picking and offers an upgrade. isReadyToCollect and timeSinceFinished switch
 * Update between picking and waiting. ResetCatchs ends the wait, and it is reached through the
 * diamond speed-up, the timer running out, or ChangeTime.
 */
using UnityEngine;

public class TreeBuilding : MonoBehaviour {
	
    public ButtonHandler speedupButton;
	public tk2dSprite[] catchObjects;
    public GameObject[] catchMapObjects;
	public tk2dSprite handSprite;
	public tk2dSprite treeSprite;
	public tk2dSprite mapCatchSprite;
    //Labels
    public tk2dTextMesh timerRemainingLabel;

    public tk2dTextMesh diamondSpeedupLabel;
    //Objects
    public GameObject speedUpButton;

    public GameObject menuObject;

    public MapController.ObjectTypes treeCatchObject = MapController.ObjectTypes.Banana;
	
	public int treeWidth;
	public int treeHeight;
	
	public bool isReadyToCollect = true;
	public double timeSinceFinished = 0.0;
	
	public double buildTime = 0;
	
    int diamondSpeedupCost;

    BarnBuilding barnBuilding;
    SiloBuilding siloBuilding;
	

	void Awake()
	{
        // Map copies of the fruit are shown and the speed-up controls hidden at startup, matching
        // a tree that is ready to pick.
        for (int x = 0; x < catchMapObjects.Length; x++)
        {
            catchMapObjects[x].SetActive(true);
        }
		SpeedUp(false);
	}

	// Use this for initialization
	void Start () 
	{
        speedupButton.buttonClickEvent += SpeedupButton;

         // The silo and barn are found by object name, so objects named "Silo" and "Barn" must
         // exist in the scene.
         siloBuilding = GameObject.Find("Silo").GetComponent<SiloBuilding>();

		 barnBuilding = GameObject.Find("Barn").GetComponent<BarnBuilding>();

        buildTime = ObjectValues.Instance().GetBuildTime(treeCatchObject);
	}
	
    void SpeedupButton(object sender,System.EventArgs e)
    {
        
        // Speeding up works only while the tree is regrowing and its menu is open. If the diamonds
        // box is refused, the tree type is recorded for analytics.
        if (isReadyToCollect == false && menuObject.activeSelf == true)
        {
            if (LevelUpSystem.Instance().ShowDiamondsBox(diamondSpeedupCost))
            {
                ResetCatchs();
            }
            else
            {
                AnalayticManager.lastTransactionLocationGems = treeCatchObject.ToString() + "TreeSpeedup";
            }
        }

    }

	/// <summary>
	/// Turning the controls off also clears both labels, so old values don't appear when they are
	/// turned on again.
	/// </summary>
	public void SpeedUp(bool speedupEnabled)
    {
        if (speedupEnabled)
        {
            speedUpButton.SetActive(true);
            timerRemainingLabel.gameObject.SetActive(true);

            diamondSpeedupLabel.gameObject.SetActive(true);
        }
        else
        {
            speedUpButton.SetActive(false);
			
            timerRemainingLabel.text = string.Empty;
            diamondSpeedupLabel.text = string.Empty;
            timerRemainingLabel.gameObject.SetActive(false);
            diamondSpeedupLabel.gameObject.SetActive(false);
        }
    }
	
	
	// Update is called once per frame
	void Update () 
	{
        if (isReadyToCollect == true)
        {
            if (menuObject.activeSelf == true)
            {       
                if (Input.GetMouseButton(0))
                {
                    bool isAllHarvested = true;

                    // catchObjects and catchMapObjects are parallel arrays: index x is the same
                    // fruit in the menu and on the map, so catchMapObjects needs at least as many
                    // entries.
                    for (int x = 0; x < catchObjects.Length; x++)
                    {
                        // If there are active collectible objects
                        if (catchObjects[x].gameObject.activeSelf == true)
                        {
                            isAllHarvested = false;

                            Vector3 handPosition = handSprite.gameObject.transform.position;
                            Vector3 catchPosition = catchObjects[x].transform.position;

                            // A fruit is hit when the hand lies inside a 0.3 by 0.3 box centred on
                            // it. A fruit at (1, 1) accepts a hand with x and y between 0.85 and
                            // 1.15.
                            Vector3 boundPos = new Vector3(0.3f, 0.3f, 1.0f);

                            if (handPosition.x >= catchPosition.x - boundPos.x / 2 && handPosition.x <= catchPosition.x + boundPos.x / 2)
                            {
                                if (handPosition.y >= catchPosition.y - boundPos.y / 2 && handPosition.y <= catchPosition.y + boundPos.y / 2)
                                {
                                   
                                    bool canAddItem = false;

                                    bool isProduce = (ObjectValues.Instance().GetObjectGroup(treeCatchObject) == ObjectValues.ObjectGroupType.Produce);

                                    if (isProduce)
                                    {
                                        if (barnBuilding.canAddProduce(1))
                                        {
                                            canAddItem = true;
                                        }
                                    }
                                    else
                                    {
                                        if (siloBuilding.canAddCrop(1))
                                        {
                                            canAddItem = true;
                                        }
                                    }

                                    if (canAddItem)
                                    {
                                        // The fruit is removed from both views before the item is
                                        // counted, the effects are spawned and a random extra drop
                                        // is rolled at the chance for the player's level.
                                        catchObjects[x].gameObject.SetActive(false);

                                        catchMapObjects[x].gameObject.SetActive(false);

                                        ObjectAmounts.Instance().AddObject(treeCatchObject, 1, false);

										ObjectFlySpawner.Instance().SpawnObject(handSprite.transform.position ,treeCatchObject);

                                        AchivementManager.Instance().AddObjectToList(treeCatchObject, AchivementManager.AchivementTypes.Produce, 1);
										
										float dropChance = GiveRandomItem.Instance().GetTreeDropChanceForLevel(LevelUpSystem.Instance().currentLevel);
										
										GiveRandomItem.Instance().GiveItem(dropChance, false,handSprite.transform.position);
										
										SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.FRUIT_PICK);
                                     
                                    }
                                    else
                                    {
                                        // If not dialog is open
                                        if (AVMsgBox.IsShowingDialog() == false)
                                        {
                                            // With no dialog open, the upgrade prompt is offered
                                            // for the barn if the fruit is Produce and for the
                                            // silo otherwise.
                                            if (isProduce)
                                            {
                                                TileMenus.Instance().BarnSiloAskToUpgrade(true);
                                            }
                                            else
                                            {
                                                TileMenus.Instance().BarnSiloAskToUpgrade(false);
                                            }
                                        }
                                        // Returning ends this frame, so no other fruit is tried
                                        // and the harvest-complete check is skipped while the
                                        // store is full.
                                        return;

                                    }
                                }
                            }
                        }

                    }
                    // isAllHarvested stays true only if the scan found no active fruit. The wait
                    // therefore starts on the next frame with the mouse held after the last fruit
                    // is picked, not on the picking frame itself.
                    if (isAllHarvested)
                    {
                        SaveSystem.Instance().SaveGame();

                        SpeedUp(true); 

                        isReadyToCollect = false;

                        timerRemainingLabel.gameObject.SetActive(true);

                        // The regrow wait is measured from Time.time at this moment.
                        timeSinceFinished = Time.time;
                    }
                }
            }
        }
        else{

            //If Timer Is Up then Resets the snap
            if (Time.time - timeSinceFinished >= buildTime)
            {
                // For example, with buildTime 300 and picking finished at Time.time 100, the fruit
                // returns at 400; at 250 the label shows 150 seconds left.
                ResetCatchs();
                SaveSystem.Instance().SaveGame();
            }
            else
            {
                timerRemainingLabel.text = TimeCalculator.GetDayHourSecTime(Mathf.Round((float)buildTime - (float)(Time.time - timeSinceFinished)));
            }

			if(menuObject.activeSelf)
			{
            
	            // The cost is recomputed only while the menu is open, so the button uses the value
	            // from the last frame in which the menu was shown.
	            diamondSpeedupCost = ObjectValues.Instance().GetDiamondSpeedUpCost((float)(buildTime - (Time.time - timeSinceFinished)));
	            diamondSpeedupLabel.text = diamondSpeedupCost.ToString();
			}

        }
	}
	

	
	/// <summary>
	/// Restores every fruit in both views and returns to the picking state with the speed-up
	/// hidden; nothing is saved here.
	/// </summary>
	public void ResetCatchs()
	{
		isReadyToCollect = true;
		for(int x = 0; x<catchObjects.Length;x++)
		{
			catchObjects[x].gameObject.SetActive(true);
            catchMapObjects[x].gameObject.SetActive(true);
		}
		SpeedUp(false);
	}


    public void ChangeTime(double secondDifference)
    {
        double tempDiff = secondDifference;

        buildTime = ObjectValues.Instance().GetBuildTime(treeCatchObject);
        // If the time passed will be greater or equal then harvestting obtion opens
        if (Time.time - timeSinceFinished + tempDiff >= buildTime)
        {
            // A jump that carries the elapsed time past buildTime resets a regrowing tree at once;
            // a tree that is already ready is left as it is.
            if (isReadyToCollect == false)
            {
                // Catch the time that would be over harvest time
                ResetCatchs();

                tempDiff -= buildTime - (Time.time - timeSinceFinished);
            }

			
        }
        else
        {
            if (tempDiff > 0)
            {
                // A shorter positive jump moves the start time back. With buildTime 300, 100
                // seconds elapsed and a 50-second jump, 150 seconds are left to wait.
                timeSinceFinished -= tempDiff;
                tempDiff = 0;
            }

           
        }

    }
	
	
}
