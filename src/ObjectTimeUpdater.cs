/*
 * Applies time that passed outside the game to the timed systems. UpdateTimes forwards one seconds
 * difference to crops, build queues, animals, constructions, trees, the bug and metal detector
 * buildings, flowers, characters, jobs, chests and video ads. PlayerPrefs state gates it: the
 * stored "ChangeTimeStamp" date must be earlier than today and the "HasChangedDate" flag must be
 * 0. Each helper copies its list with ToArray before calling ChangeTime on each element.
 */
using UnityEngine;

public class ObjectTimeUpdater : MonoBehaviour 
{
	/// <summary>
	/// Read from PlayerPrefs by LoadData; UpdateTimes compares only its date part.
	/// </summary>
	private System.DateTime lastTimeStamp;

	private MapController mapController;
	private int hasChangedDate;
	
	void Awake()
	{
		mapController = MapController.Instance();
	}
	
	public void SaveData()
	{
		PlayerPrefs.SetString("ChangeTimeStamp", lastTimeStamp.ToString());
		PlayerPrefs.Save();
	}
	
	public void LoadData()
	{
		// When the key is absent, DateTime.MinValue is stored, so any current date counts as
		// later.
		string loadedString = PlayerPrefs.GetString("ChangeTimeStamp", string.Empty);
		
		if(loadedString != string.Empty)
		{
			// This parse and SaveData's ToString both use the current culture's date format.
			lastTimeStamp = System.DateTime.Parse(loadedString);
		}
		else
		{
			lastTimeStamp = System.DateTime.MinValue;
			SaveData();
		}
	}
	
	public void UpdateTimes(double timeDifferenceSec)
	{
		LoadData();

		// GetInt returns 0 when the key was never set, so an unset flag lets the updates run.
		hasChangedDate = PlayerPrefs.GetInt("HasChangedDate");

		// Updates run only for a positive difference, a date later than the stored one and a flag
		// of 0; that branch then clears the flag, and every other case sets it to 1. After a call
		// sets the flag, the next qualifying call only clears it, and the one after that runs the
		// updates.
		if(timeDifferenceSec > 0)
		{
			if(System.DateTime.Now.Date > lastTimeStamp.Date)
			{
				if(hasChangedDate == 0)
				{
					Debug.Log("Update Time Diff "+timeDifferenceSec);

					UpdateSoil(timeDifferenceSec);
					UpdateQueueBuilding(timeDifferenceSec);
					UpdateAnimalBuilding(timeDifferenceSec);
					UpdateBuildingConstruction(timeDifferenceSec);
					UpdateTrees(timeDifferenceSec);
					UpdateBugBuilding(timeDifferenceSec);
					UpdateMetalDetectorBuilding(timeDifferenceSec);
					UpdateFlowerBuilding(timeDifferenceSec);
					UpdateCharacters(timeDifferenceSec);
					UpdateJobBuilding(timeDifferenceSec);
					UpdateChestTimes(timeDifferenceSec);
					UpdateVideoAdsTime(timeDifferenceSec);
				}	
				PlayerPrefs.SetInt("HasChangedDate", 0);
			}
			else
			{
				PlayerPrefs.SetInt("HasChangedDate", 1);
			}
		}
		else
		{
			PlayerPrefs.SetInt("HasChangedDate", 1);
		}
	}
	
	private void UpdateQueueBuilding(double timeDifferenceSec)
	{
		BuildQueue[] buildQueues = SaveSystem.Instance().buildingSave.buildingQueues.ToArray();
		
		for(int i = 0; i < buildQueues.Length; i++)
		{
			buildQueues[i].ChangeTime(timeDifferenceSec);
		}
		
	}
	
	private void UpdateSoil(double timeDifferenceSec)
	{
		GameObject[] tempSoils = SaveSystem.Instance().buildingSave.soilBuildings.ToArray();

		for(int i = 0; i < tempSoils.Length; i++)
		{
			Vector3 worldPos = tempSoils[i].transform.position*mapController.scaleValue;
			Vector2 tileIndexTemp = mapController.GetWorldToTile(worldPos);
			
			GameObject tempObject = tempSoils[i];
			
			// Only soils whose "Soil" child sprite is named something other than "soil" get
			// ChangeTime on their Crop.
			if(tempObject.transform.FindChild("Soil").GetComponent<tk2dSprite>().CurrentSprite.name != "soil")
			{
				tempObject.transform.FindChild("SoilBuilding").GetComponent<Crop>().ChangeTime(timeDifferenceSec);
			}

		}
	}
	
	private void UpdateAnimalBuilding(double timeDifferenceSec)
	{
		Animal[] tempAnimal = SaveSystem.Instance().buildingSave.animalBuildings.ToArray();
		
		for(int i = 0; i < tempAnimal.Length; i++)
		{
			tempAnimal[i].ChangeTime(timeDifferenceSec);

		}
	}
	
	private void UpdateBugBuilding(double timeDifferenceSec)
	{
		SaveSystem.Instance().bugBuilding.ChangeTime(timeDifferenceSec);
	}
	
	private void UpdateMetalDetectorBuilding(double timeDifferenceSec)
	{
		SaveSystem.Instance().metalDetectorBuilding.ChangeTime(timeDifferenceSec);
	}

	private void UpdateJobBuilding(double timeDifferenceSec)
	{
		JobManager.Instance().ChangeTime(timeDifferenceSec);
	}

	private void UpdateBuildingConstruction(double timeDifferenceSec)
	{
		BuildingConstruction[] constructions = SaveSystem.Instance().buildingSave.buildingConstructs.ToArray();
		
		for(int i = 0; i < constructions.Length; i++)
		{
			constructions[i].ChangeTime(timeDifferenceSec);
			
		}
	}
	
	private void UpdateFlowerBuilding(double timeDifferenceSec)
	{
		FlowerBuilding[] tempFlowers = SaveSystem.Instance().buildingSave.flowerBuildings.ToArray();
		
		for(int i = 0; i < tempFlowers.Length; i++)
		{
			tempFlowers[i].ChangeTime(timeDifferenceSec);			
		}
	}
	
	private void UpdateTrees(double timeDifferenceSec)
	{
		GameObject[] trees = SaveSystem.Instance().buildingSave.treeBuildings.ToArray();
		
		for(int i = 0; i < trees.Length; i++)
		{
			trees[i].GetComponent<TreeBuilding>().ChangeTime(timeDifferenceSec);			
		}
	}
	
	private void UpdateCharacters(double timeDifferenceSec)
	{
		Character[] characters = SaveSystem.Instance().characters.ToArray();

		for(int i = 0; i < characters.Length; i++)
		{
			// Each character first gets coins for the elapsed seconds; free purchases are handed
			// out below.
			characters[i].UpdateCoins((float)timeDifferenceSec);
		}

		// Example: with 3000 seconds and secondsPerPurchase 600 this gives 5. At level 6 it is
		// multiplied by ceil(4/2)=2, giving 10. Below level 4, or with no characters, it is zero.
		int buyAmountTotal = Mathf.RoundToInt((float)(timeDifferenceSec/GlobalConstants.secondsPerPurchase));

		buyAmountTotal = buyAmountTotal*Mathf.CeilToInt((LevelUpSystem.Instance().currentLevel-2f)/2f);

		if(LevelUpSystem.Instance().currentLevel < 4 || characters.Length == 0)
		{
			buyAmountTotal = 0;
        }

		// Purchases go round-robin: with 3 characters and 5 purchases, the order is 0, 1, 2, 0, 1.
		// The loop stops as soon as a BuyFreeItem call returns false.
		bool shouldBuy = true;
		int characterPos = 0;
		for(int i = 0; i < buyAmountTotal && shouldBuy; i++)
		{
			if(characterPos >= characters.Length) characterPos = 0;

			shouldBuy = characters[characterPos].BuyFreeItem();

			characterPos++;



		}
	}

	public void UpdateChestTimes(double timeDifferenceSec)
	{
		ChestManager.Instance.ChangeTime(timeDifferenceSec);
	}

	public void UpdateVideoAdsTime(double timeDifferenceSec)
	{
		UnityAdManager.Instance.ChangeTime(timeDifferenceSec);
	}



}
