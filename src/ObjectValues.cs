/*
 * Parses four comma-separated text tables from Resources into parallel lists in Awake, then
 * answers lookups for object, level, bug-research and metal-detector data by index. Object rows
 * are indexed by the integer value of MapController.ObjectTypes, level rows by level number and
 * bug rows by their position in the sheet. Each table's row order must therefore match the indices
 * callers pass. Awake assigns the static instance before loading. Several getters read
 * LevelUpSystem's current level or LevelCheat's flags at call time, so those instances must exist
 * when they are called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectValues : MonoBehaviour {

	/// <summary>
	/// Set in Awake. Instance() logs an error but still returns null while it is unset.
	/// </summary>
	public static ObjectValues managerInstance;
	
	/// <summary>
	/// Parallel per-object lists from the objectValues sheet. The first data row lands at index 0,
	/// so entry n belongs to the ObjectTypes value n.
	/// </summary>
	List <int> xpAmounts = new List<int>();
	List <int> costAmounts = new List<int>();
	List <int> unlockLevel = new List<int>();
	List <int> buildTime = new List<int>();
	List <string> objectName = new List<string>();

	/// <summary>
	/// shopRatingGemAmounts is filled from the levelValues sheet, not per object, and only for rows
	/// that have a tenth column.
	/// </summary>
	List <int> gemCost = new List<int>();
	List <int> shopMaxCost = new List<int>();
	List <int> shopMinCost = new List<int>();
	List <int> shopRatingGemAmounts = new List<int>();
	List <bool> canMoveBuilding = new List<bool>();
	
	List <string> spriteName = new List<string>();
	List <ObjectGroupType> objectGroup = new List<ObjectGroupType>();
	/// <summary>
	/// Inner lists pair by position with the matching inner list of ingredientTypes: index k of
	/// both describes one ingredient.
	/// </summary>
	List <List<int> > ingredientAmounts = new List<List<int> >();
	List <List<MapController.ObjectTypes> > ingredientTypes = new List<List<MapController.ObjectTypes> >();

	/// <summary>
	/// Both are indexed by level row from the levelValues sheet.
	/// </summary>
	List<List<MapController.ObjectTypes> > levelPopupItems = new List<List<MapController.ObjectTypes> >();
	List<int> levelXpAmounts = new List<int>();

	//this is an incredibly convoluted way of linking several levels of information together while also
	//mapping everything to a unique place. Please enjoy.
	List <List <int> > buildingPlaceLevel = new List<List<int>>();
	/// <summary>
	/// Inner lists pair by position with buildingPlaceLevel: entry k is the placeable amount once
	/// level threshold k is reached.
	/// </summary>
	List <List <int> > buildingPlaceLevelAmounts = new List<List<int>>();
	
	/// <summary>
	/// Per object, three parallel inner lists: level thresholds, and the min and max job ingredient
	/// amounts that apply from each threshold.
	/// </summary>
	List <List <int> > jobLevel = new List<List<int>>();
	List <List <int> > jobIngredientMinAmounts = new List<List<int>>();
	List <List <int> > jobIngredientMaxAmounts = new List<List<int>>();
	
	List<List<MapController.ObjectTypes> > jobUnlockTypes = new List<List<MapController.ObjectTypes> >();
	List <int> jobMaxOrders = new List<int>();	

	/// <summary>
	/// Level-indexed coin and gem costs, plus the objects bought at each level as two parallel
	/// inner lists.
	/// </summary>
	List <int> costPerLevel = new List<int>();
	List <int> gemsPerLevel = new List<int>();
	List <List<MapController.ObjectTypes> > objectsPerLevelType = new List<List<MapController.ObjectTypes> >();
	List <List<int> > objectsPerLevelAmounts = new List<List<int> >();

	/// <summary>
	/// Barn and silo lists are level-indexed pairs read from one "amount-limit" cell.
	/// </summary>
	List <int> barnUpgradeAmounts = new List<int>();
	List <int> barnUpgradeLimits = new List<int>();

	List <int> siloUpgradeAmounts = new List<int>();
	List <int> siloUpgradeLimits = new List<int>();

	/// <summary>
	/// Bug-research lists are indexed by bug id, which is the row's position in the bugResearch
	/// sheet. Requirement and reward types stay plain ints, already shifted down by two.
	/// </summary>
	List<List<int> > levelRequirementsType = new List<List<int> >();
	List<List<int> > levelRequirementsAmount = new List<List<int> >();

	List<List<int> > levelRewardsType = new List<List<int> >();
	List<List<int> > levelRewardsAmount = new List<List<int> >();

	List<List<int> > researchTimes = new List<List<int> >();
	List<bool > bugLevelUnlock = new List<bool>();
	List<string > bugDescription = new List<string>();
	List<MapController.ObjectTypes> bugObjectType = new List<MapController.ObjectTypes>();

	/// <summary>
	/// Metal-detector pools. Each grows independently from its own column, so their lengths can
	/// differ.
	/// </summary>
	List<MapController.ObjectTypes> normalItems = new List<MapController.ObjectTypes>();
	List<MapController.ObjectTypes> rareItems = new List<MapController.ObjectTypes>();
	List<MapController.ObjectTypes> superRareItems = new List<MapController.ObjectTypes>();
	List<MapController.ObjectTypes> riggedItems = new List<MapController.ObjectTypes>();

	public static ObjectValues Instance() {
		if(managerInstance == null) {
			Debug.LogError("Havn't Assigned ObjectValues");
		}
		return managerInstance;
	}
	
	/// <summary>
	/// The instance is assigned before any parsing, so it is set even if a sheet load fails and
	/// logs an error.
	/// </summary>
	void Awake() {
		managerInstance = this;
		
		LoadObjectValues();
		LoadLevelXpValues();
		LoadMetalDetectorValues();
		LoadBugHouseValues();
	}

	void Start() {
	}

	void LoadObjectValues() {
		TextAsset bindata= Resources.Load("GoogleSheets/objectValues",typeof(TextAsset)) as TextAsset;
		
		// Rows are split on '\n' only, so a trailing '\r' from CRLF files stays on a row's last
		// cell. int.Parse accepts it as trailing whitespace.
		string[] data = bindata.text.Split (new char[] {'\n'});
		string currentLine = string.Empty;
		int currentLineCounter = 1;
		try {
			// Row 0 is the header. Any parse error jumps to the catch, which stops reading this
			// sheet. Rows already read stay in the lists.
			for(int i = 1; i < data.Length; i++)
			{
				currentLineCounter++;
				currentLine = data[i];
				string[] columnData = currentLine.Split(new char[] {','});
				xpAmounts.Add(int.Parse(columnData[1]));
				costAmounts.Add(int.Parse(columnData[4]));
				unlockLevel.Add(int.Parse(columnData[2]));
				buildTime.Add(int.Parse(columnData[3]));
				objectName.Add(columnData[0]);
				
				gemCost.Add(int.Parse(columnData[11]));
				// "5-20" gives min 5 and max 20. A single number such as "20" is taken as the max,
				// with min 1.
				string[] shopCostData = columnData[12].Split('-');
				if(shopCostData.Length < 2) {
					shopMaxCost.Add(int.Parse(shopCostData[0]));
					shopMinCost.Add(1);
				}
				else {
					shopMaxCost.Add(int.Parse(shopCostData[1]));
					shopMinCost.Add(int.Parse(shopCostData[0]));
				}
				
				// Only the exact text TRUE counts. Any other value, including lowercase, gives
				// false.
				if(columnData[7] == "TRUE") {
					canMoveBuilding.Add(true);
				}
				else {
					canMoveBuilding.Add(false);
				}
				spriteName.Add(columnData[8]);
				// The integer is cast in declaration order: 0 Crop, 1 Produce, 2 Building, 3
				// Neutral.
				objectGroup.Add( (ObjectGroupType) (int.Parse(columnData[9])));
				
				
				// Column 5 holds type=amount pairs joined by '-'. Column 6 holds level=amount
				// pairs joined by '-'. Column 10 holds level-min-max triples joined by '='.
				string[] ingredientsToCost = columnData[5].Split('-');
				string[] requirementsToUnlock = columnData[6].Split('-');
				
				string[] jobData = columnData[10].Split('=');
		
				
				List<MapController.ObjectTypes> tempIngredientTypes = new List<MapController.ObjectTypes>();
				List<int> tempIngredientAmounts = new List<int>();
				
				// An empty cell splits into one empty string, so checking the first piece yields
				// empty inner lists. Ids are cast after subtracting two: "7=3" stores ObjectTypes
				// value 5 with amount 3.
				if(ingredientsToCost[0] != string.Empty) {
					for(int j = 0; j < ingredientsToCost.Length; j++){
						string[] dataNumbers = ingredientsToCost[j].Split('=');
						tempIngredientTypes.Add((MapController.ObjectTypes) (int.Parse(dataNumbers[0]) - 2));
						tempIngredientAmounts.Add(int.Parse(dataNumbers[1]));
					}
				}
				ingredientTypes.Add(tempIngredientTypes);
				ingredientAmounts.Add(tempIngredientAmounts);
				
				List<int> tempBuildingPlaceAmount = new List<int>();
				List<int> tempBuildingPlaceLevel = new List<int>();
				
				if(requirementsToUnlock.Length > 0) {
					for(int j = 0; j < requirementsToUnlock.Length; j++){
						// Each empty segment is skipped on its own, so an empty cell or a stray
						// '-' still gives aligned, possibly empty, lists.
						if(requirementsToUnlock[j] != string.Empty) {
							string[] levelData = requirementsToUnlock[j].Split('=');
							tempBuildingPlaceLevel.Add(int.Parse(levelData[0]));
							tempBuildingPlaceAmount.Add(int.Parse(levelData[1]));
						}
					}
				}
				buildingPlaceLevel.Add(tempBuildingPlaceLevel);
				buildingPlaceLevelAmounts.Add(tempBuildingPlaceAmount);
			
				List<int> tempMinAmounts = new List<int>();
				List<int> tempMaxAmounts = new List<int>();
				List<int> tempJobPlaceLevel = new List<int>();
				
				// "3-2-5=8-4-10" gives levels 3 and 8, mins 2 and 4, and maxes 5 and 10.
				if(jobData[0] != string.Empty) {
					for(int j = 0; j < jobData.Length; j++){
						string[] dataNumbers = jobData[j].Split('-');
						tempJobPlaceLevel.Add(int.Parse(dataNumbers[0]));
						tempMinAmounts.Add(int.Parse(dataNumbers[1]));
						tempMaxAmounts.Add(int.Parse(dataNumbers[2]));
					}
				}
				jobLevel.Add(tempJobPlaceLevel);
				jobIngredientMinAmounts.Add(tempMinAmounts);
				jobIngredientMaxAmounts.Add(tempMaxAmounts);
			}
		}
		catch(System.Exception error) {
			Debug.LogError("ObjectValues Sheet Line: " + currentLineCounter);
			Debug.LogError(error.StackTrace);
		}
	}	

	void LoadLevelXpValues() {
		TextAsset bindata= Resources.Load("GoogleSheets/levelValues",typeof(TextAsset)) as TextAsset;
		
		string[] data = bindata.text.Split (new char[] {'\n'});
		string currentLine = string.Empty;
		int currentLineCounter = 1;
		try {
			for(int i = 1; i < data.Length; i++)
			{
				currentLineCounter++;
				currentLine = data[i];
				string[] columnData = currentLine.Split(new char[] {','});
				// Each level-indexed list gets one entry per data row, the first at index 0.
				// Column 1 is XP and column 2 is the job order cap.
				levelXpAmounts.Add(int.Parse(columnData[1]));
				jobMaxOrders.Add(int.Parse(columnData[2]));
				
				string[] barnUpgrade = columnData[6].Split('-');
				barnUpgradeAmounts.Add(int.Parse(barnUpgrade[0]));
				barnUpgradeLimits.Add(int.Parse(barnUpgrade[1]));
				
				string[] siloUpgrade = columnData[7].Split('-');
				siloUpgradeAmounts.Add(int.Parse(siloUpgrade[0]));
				siloUpgradeLimits.Add(int.Parse(siloUpgrade[1]));
				
				// Optional column: the entry is added only when the column is present and
				// non-empty. Its index counts only such rows, not levels.
				if(columnData.Length >= 10 && columnData[9] != string.Empty && columnData[9] != null) {
					shopRatingGemAmounts.Add(int.Parse(columnData[9]));
				}
				
				string[] unlockLevelTypes = columnData[3].Split('-');
				
				
				List<MapController.ObjectTypes> tempJobTypes = new List<MapController.ObjectTypes>();
				// A dash-joined id list. Each id minus two becomes an ObjectTypes value, and an
				// empty cell gives an empty list.
				if(unlockLevelTypes[0] != string.Empty) {
					for(int j = 0; j < unlockLevelTypes.Length; j++){
						tempJobTypes.Add((MapController.ObjectTypes)( int.Parse(unlockLevelTypes[j]) - 2));
					}
				}
				jobUnlockTypes.Add(tempJobTypes);
					
				
				string[] levelCost = columnData[4].Split('-');
				int tempCost = 0;
				int tempGems = 0;
				// "120-3" gives cost 120 and 3 gems. An empty cell stores 0 and 0, so these lists
				// stay aligned with the level rows.
				if(levelCost[0] != string.Empty) {
					tempCost = int.Parse(levelCost[0]);
					tempGems = int.Parse(levelCost[1]);
				}
				
				costPerLevel.Add(tempCost);
				gemsPerLevel.Add(tempGems);
				
				
				string[] toBuy = columnData[5].Split('-');
				List<MapController.ObjectTypes> tempIngredientTypes = new List<MapController.ObjectTypes>();
				List<int> tempIngredientAmounts = new List<int>();
				
				// Same type=amount format and minus-two shift as the object sheet's ingredients.
				if(toBuy[0] != string.Empty) {
					for(int j = 0; j < toBuy.Length; j++){
						string[] dataNumbers = toBuy[j].Split('=');
						tempIngredientTypes.Add((MapController.ObjectTypes) (int.Parse(dataNumbers[0]) - 2));
						tempIngredientAmounts.Add(int.Parse(dataNumbers[1]));
					}
				}
				objectsPerLevelType.Add(tempIngredientTypes);
				objectsPerLevelAmounts.Add(tempIngredientAmounts);
				
				string[] popupItems = columnData[8].Split('-');
				List<MapController.ObjectTypes> tempPopupTypes = new List<MapController.ObjectTypes>();
				// A dash-joined id list, shifted down by two like the others.
				if(popupItems[0] != string.Empty) {
					for(int j = 0; j < popupItems.Length; j++){
						tempPopupTypes.Add((MapController.ObjectTypes) (int.Parse(popupItems[j]) - 2));
					}
				}
				
				levelPopupItems.Add(tempPopupTypes);
			}
		}
		catch(System.Exception error) {
			Debug.LogError("LevelValues Sheet Line: " + currentLineCounter);
			Debug.LogError(error.StackTrace);
		}
	}
	
	void LoadMetalDetectorValues() {
		TextAsset bindata= Resources.Load("GoogleSheets/metalDetector",typeof(TextAsset)) as TextAsset;
		
		string[] data = bindata.text.Split (new char[] {'\n'});
		string currentLine = string.Empty;
		int currentLineCounter = 1;
		try {
			for(int i = 1; i < data.Length; i++)
			{
				currentLineCounter++;
				currentLine = data[i];
				string[] columnData = currentLine.Split(new char[] {','});
				
				// Each of the four columns is optional per row. An empty cell adds nothing to that
				// pool.
				if(!string.IsNullOrEmpty(columnData[0])) {
					normalItems.Add((MapController.ObjectTypes) (int.Parse(columnData[0]) - 2));
				}
				
				if(!string.IsNullOrEmpty(columnData[1])) {
					rareItems.Add( (MapController.ObjectTypes) (int.Parse(columnData[1]) - 2));
				}

				if(!string.IsNullOrEmpty(columnData[2])) {
					superRareItems.Add( (MapController.ObjectTypes) (int.Parse(columnData[2]) - 2));
				}

				// A cell holding only a carriage return, left by splitting rows on '\n' alone, is
				// also skipped for this column.
				if(!string.IsNullOrEmpty(columnData[3]) && !columnData[3].Equals("\r")) {
					riggedItems.Add( (MapController.ObjectTypes) (int.Parse(columnData[3]) - 2));
				}
			}
		}
		catch(System.Exception error) {
			Debug.LogError("MetalDetector Sheet Line: " + currentLineCounter);
			Debug.LogError(error.StackTrace);
		}
	}

	void LoadBugHouseValues() {
		TextAsset bindata= Resources.Load("GoogleSheets/bugResearch",typeof(TextAsset)) as TextAsset;
		
		string[] data = bindata.text.Split (new char[] {'\n'});
		string currentLine = string.Empty;
		int currentLineCounter = 1;
		try {
			for(int i = 1; i < data.Length; i++)
			{
				currentLineCounter++;
				currentLine = data[i];
				string[] columnData = currentLine.Split(new char[] {','});
				
				bugObjectType.Add( (MapController.ObjectTypes) (int.Parse(columnData[0]) - 2));
				bugDescription.Add(columnData[3]);
				
				if(columnData[5] == "TRUE") {
					bugLevelUnlock.Add(true);
				}
				else {
					bugLevelUnlock.Add(false);
				}
				
				// Pair order is reversed from the object sheet: amount-type, joined by '='.
				// "10-7=5-9" gives amounts 10 and 5 and types 5 and 7. There is no empty check, so
				// the cell must hold at least one pair.
				string[] lvlRequirementData = columnData[1].Split('=');
				
				List<int> tempTypesList = new List<int>();
				List<int> tempAmountList = new List<int>();
				for(int j = 0; j < lvlRequirementData.Length; j++){
					string[] lvlData = lvlRequirementData[j].Split('-');
					tempAmountList.Add(int.Parse(lvlData[0]));
					tempTypesList.Add(int.Parse(lvlData[1]) - 2);
				}
				levelRequirementsType.Add(tempTypesList);
				levelRequirementsAmount.Add(tempAmountList);
				
				string[] lvlRewardData = columnData[2].Split('=');
				List<int> tempRewardTypesList = new List<int>();
				List<int> tempRewardAmountList = new List<int>();
				for(int j = 0; j < lvlRewardData.Length; j++){
					string[] lvlData = lvlRewardData[j].Split('-');
					tempRewardAmountList.Add(int.Parse(lvlData[0]));
					tempRewardTypesList.Add(int.Parse(lvlData[1]) - 2);
				}
				levelRewardsType.Add(tempRewardTypesList);
				levelRewardsAmount.Add(tempRewardAmountList);
				
				// One time per research level, joined by '-': "60-120-300" gives three entries.
				string[] researchTimeData = columnData[4].Split('-');
				List<int> researchTimePerLvl = new List<int>();
				for(int j = 0; j < researchTimeData.Length; j++){
					researchTimePerLvl.Add(int.Parse(researchTimeData[j]));
				}
				researchTimes.Add(researchTimePerLvl);
			}
		}
		catch(System.Exception error) {
			Debug.LogError("BugResearch Sheet Line: " + currentLineCounter);
			Debug.LogError(error.StackTrace);
		}
	}

	public List <MapController.ObjectTypes> GetLevelPopupList(int currentLevel) {
		// Indexed by level. An index past the table throws ArgumentOutOfRangeException.
		return levelPopupItems[currentLevel];
	}

	/// <summary>
	/// These getters return the stored list itself, not a copy, so a caller that changes it changes
	/// later lookups too.
	/// </summary>
	public List <MapController.ObjectTypes> GetNormalItems() {
		return normalItems;
	}

	public List <MapController.ObjectTypes> GetRareItems() {
		return rareItems;
	}

	public List <MapController.ObjectTypes> GetSuperRareItems() {
		return superRareItems;
	}

	public List <MapController.ObjectTypes> GetRiggedItems() {
		return riggedItems;
	}

	public bool GetBugLevelUnlock(int selectedBugID) { 
		return bugLevelUnlock[selectedBugID];
	}

	public string GetBugDescription(int selectedBugID) {
		return bugDescription[selectedBugID];
	}

	public MapController.ObjectTypes GetBugType(int selectedBugID) {
		return bugObjectType[selectedBugID];
	}

	public List<int> GetBugRequirementAmounts(int selectedBugID) { 
		return levelRequirementsAmount[selectedBugID];
	}

	public List<int> GetBugRequirementTypes(int selectedBugID) {
		return levelRequirementsType[selectedBugID];
	}

	public List<int> GetBugRewardTypes(int selectedBugID) {
		return levelRewardsType[selectedBugID];
	}

	public List<int> GetBugRewardAmounts(int selectedBugID) {
		return levelRewardsAmount[selectedBugID];
	}

	public List<int> GetResearchTimes(int selectedBugID) {
		return researchTimes[selectedBugID];
	}

	public List <MapController.ObjectTypes> GetJobUnlockTypes(int levelNew) {
		return jobUnlockTypes[levelNew];
	}

	public int GetJobMaxOrders() {
		// Uses LevelUpSystem's current level rather than a parameter.
		return jobMaxOrders[LevelUpSystem.Instance().currentLevel];
	}

	public List <MapController.ObjectTypes> GetPerLevelType(int levelNew) {
		return objectsPerLevelType[levelNew];
	}

	public List <int> GetPerLevelAmount(int levelNew) {
		return objectsPerLevelAmounts[levelNew];
	}

	public int GetPerLevelCost(int levelNew) {
		return costPerLevel[levelNew];
	}

	public int GetPerLevelGems(int levelNew) {
		return gemsPerLevel[levelNew];
	}

	public int GetXpAmount(MapController.ObjectTypes objectType) {
		return xpAmounts[(int) objectType];
	}

	public int GetCostAmount(MapController.ObjectTypes objectType) {
		// While LevelCheat's freeEverything flag is set, every object costs 0.
		if(LevelCheat.Instance().freeEverything) {
			return 0;
		}
		return costAmounts[(int) objectType];
	}

	public int GetUnlockLevel(MapController.ObjectTypes objectType) {
		return unlockLevel[(int) objectType];
	}

	public int GetShopRatingGemAmounts(int currentRating) {
		// Ratings past the table reuse the last entry: with 3 entries, rating 5 reads index 2.
		if(currentRating < shopRatingGemAmounts.Count) {
			return shopRatingGemAmounts[currentRating];
		}
		else { //if it's above what we have the price for, just use the last price off the list
			return shopRatingGemAmounts[shopRatingGemAmounts.Count - 1];
		}
	}

	public int GetBuildTime(MapController.ObjectTypes objectType) {
		// While LevelCheat's instantBuild flag is set, a fixed 10 is returned for every object.
		if(LevelCheat.Instance().instantBuild) {
			return 10;
		}
		return buildTime[(int) objectType];
	}

	public List<int> GetIngredientAmount(MapController.ObjectTypes objectType) {
		return ingredientAmounts[(int) objectType];
	}

	public List<MapController.ObjectTypes> GetIngredientType(MapController.ObjectTypes objectType) {
		return ingredientTypes[(int) objectType];
	}
	
	public int GetXpLevelAmounts() {
		return levelXpAmounts[LevelUpSystem.Instance().currentLevel];
	}

	public int GetXpForLevel(int level) {
		// Levels beyond the table return 0 rather than throwing.
		if(level < levelXpAmounts.Count) {
			return levelXpAmounts[level];
		}
		else {
			return 0;
		}
	}

	public int GetGemCost(MapController.ObjectTypes objectType) {
		return gemCost[(int) objectType];
	}

	public int GetShopMaxCost(MapController.ObjectTypes objectType) {
		return shopMaxCost[(int) objectType];
	}

	public int GetShopMinCost(MapController.ObjectTypes objectType) {
		return shopMinCost[(int) objectType];
	}

	public int GetBuildingPlaceAmount(MapController.ObjectTypes objectType) {
		// While LevelCheat's unlimitedBuildings flag is set, the limit is a fixed 1000.
		if(LevelCheat.Instance().unlimitedBuildings) {
			return 1000;
		}
		
		if(buildingPlaceLevel[(int) objectType].Count > 0) {
			// Scans tiers from last to first and returns the amount of the first tier whose level
			// is at most the current level. With "1=1-5=2-10=3" at level 7, level 10 is skipped
			// and level 5 gives 2.
			for(int j = buildingPlaceLevel[(int) objectType].Count - 1; j >= 0; j--) {
				if(buildingPlaceLevel[(int) objectType][j] <= LevelUpSystem.Instance().currentLevel) {
					return buildingPlaceLevelAmounts[(int) objectType][j];
				}
			}
		}
		// Reached when no tier is defined or none is reached yet. The object type is printed and 0
		// is returned.
		MonoBehaviour.print("No Building Amount: " + objectType);
		return 0;
	}
	
	public int GetMinJobIngredientAmount(MapController.ObjectTypes objectType) {
		if(jobLevel[(int) objectType].Count > 0) {
			// Same backward tier search as GetBuildingPlaceAmount, over the job thresholds. A
			// level before the first threshold gives 0.
			for(int j = jobLevel[(int) objectType].Count - 1; j >= 0; j--) {
				if(jobLevel[(int) objectType][j] <= LevelUpSystem.Instance().currentLevel) {
					return jobIngredientMinAmounts[(int) objectType][j];
				}
			}
		}
		return 0;
	}
	
	public int GetMaxJobIngredientAmount(MapController.ObjectTypes objectType) {
		if(jobLevel[(int) objectType].Count > 0) {
			// Same search, returning the max amount of the selected tier.
			for(int j = jobLevel[(int) objectType].Count - 1; j >= 0; j--) {
				if(jobLevel[(int) objectType][j] <= LevelUpSystem.Instance().currentLevel) {
					return jobIngredientMaxAmounts[(int) objectType][j];
				}
			}
		}
		return 0;
	}

	public bool CanMoveBuilding(MapController.ObjectTypes buildingObjectType) {
		return canMoveBuilding[(int) buildingObjectType];
	}

	public string GetSpriteName (MapController.ObjectTypes objectType) {
		return spriteName[(int) objectType];
	}

	public ObjectGroupType GetObjectGroup (MapController.ObjectTypes objectType) {
		return objectGroup[(int) objectType];
	}

	public string GetObjectName(MapController.ObjectTypes objectType) {
		return objectName[(int) objectType];
	}

	public int GetBarnUpgradeAmount(int levelNew) {
		return barnUpgradeAmounts[levelNew];
	}

	public int GetBarnUpgradeLimit(int levelNew) {
		// Levels past the table reuse the last limit.
		if(levelNew < barnUpgradeLimits.Count) {
			return barnUpgradeLimits[levelNew];
		}
		else {
			return barnUpgradeLimits[barnUpgradeLimits.Count - 1];
		}
	}

	public int GetSiloUpgradeAmount(int levelNew) {
		return siloUpgradeAmounts[levelNew];
	}

	public int GetSiloUpgradeLimit(int levelNew) {
		// Levels past the table reuse the last limit.
		if(levelNew < siloUpgradeLimits.Count) {
			return siloUpgradeLimits[levelNew];
		}
		else {
			return siloUpgradeLimits[siloUpgradeLimits.Count - 1];
		}
	}

	public int GetDiamondSpeedUpCost(float timeRemaining) { //TIME IS IN SECONDS
		int diamondCost = 0;
		// The cast applies to timeRemaining before the integer division, so minutes are truncated:
		// 239.9 seconds gives 3 minutes and a cost of 1.
		int minRemaining = (int) timeRemaining/ 60;
		
		if(minRemaining < 4) {
			diamondCost = 1;
		}
		else if(minRemaining < 15) {
			diamondCost = 2;
		}
		else if(minRemaining < 30) {
			diamondCost = 3;
		}
		else if(minRemaining < 60) {
			diamondCost = 4;
		}
		else if(minRemaining < 90) {
			diamondCost = 5;
		}
		else if(minRemaining < 120) {
			diamondCost = 6;
		}
		else if(minRemaining < 180) {
			diamondCost = 7;
		}
		else {
			// From 180 minutes on, the cost is 5 plus whole hours: 180 minutes gives 8, and 250
			// minutes gives 9.
			diamondCost = 5 + minRemaining/60;
		}
		return diamondCost;
	}

	/// <summary>
	/// Values match column 9 of the objectValues sheet by their integer order.
	/// </summary>
	public enum ObjectGroupType {
		Crop, Produce, Building, Neutral
	}
	
}
