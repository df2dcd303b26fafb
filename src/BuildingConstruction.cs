/*
 * Runs one timed construction site on the map. SpawnConstruction, which needs Start to have cached
 * the singletons, marks the footprint tiles, registers the object, charges new builds and starts
 * the timer. Update steps a frame-based animation, while ChangeTime applies time that passed
 * elsewhere. After the last frame, FinishConstruction clears the footprint, has BuildingPlacer
 * place the real building, and destroys the site.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingConstruction : MonoBehaviour 
{
    public tk2dTextMesh speedupLabel;
    public int diamondCost;
    public string  buildingName;
	
	/// <summary>
	/// Name passed to PlaceBuilding; new builds set it to buildingName plus the type's count, so a
	/// count of 3 appends "3".
	/// </summary>
	public string buildingNameCustom = string.Empty;
	
    public string  buildingPrefabName;
    public MapController.ObjectTypes objectType;
	public int buildingSize;
    public bool isBuilding;
	public bool wasLoadedFromFile = false;
	
    public string buildingSpriteName;
    public tk2dSprite buildingSprite;
    public tk2dTextMesh timeRemaining;
	
	public int animationFrameCount;
    public int animationID;
    /// <summary>
    /// Seconds per animation frame: buildTime divided by animationFrameCount, so 300 s over 5
    /// frames gives 60 s.
    /// </summary>
    double animationFrameTime;
    double buildTime;
    /// <summary>
    /// Time.time at which the current frame started; moved back to credit time that passed
    /// elsewhere.
    /// </summary>
    public double lastTime;
	
	BuildingPlacer buildingPlacer;
	BuildingSave buildingSave;
	MapController mapController;
	
	public void Start()
	{
		buildingPlacer = BuildingPlacer.Instance();
		buildingSave = BuildingPlacer.Instance().GetComponent<BuildingSave>();
		mapController = MapController.Instance();
	}
	
	public void SpawnConstruction() 
	{
		MissionManager.Instance().UpdateMission(1, objectType, SubMission.SubMissionType.CollectBuilding);
		
		buildTime = ObjectValues.Instance().GetBuildTime(objectType);
		animationFrameTime = buildTime / animationFrameCount;
	
		string buildingName = ObjectValues.Instance().GetObjectName(objectType);
		NotificationManager.Instance().AddNotification(
			NotificationManager.TimeNotificationTypes.BuildingComplete, buildTime, buildingName, string.Empty);
		
		Vector2 pivotPos = mapController.GetPivotWorldPos(new Vector2(transform.position.x, transform.position.y) * 
													mapController.scaleValue, buildingSize);
        Vector2 tilePosition = mapController.GetWorldToTile(pivotPos);
	
		
		float maxGridSize = (mapController.mapWidth * mapController.mapHeight);
		for(int x = 0; x < buildingSize; x++)
		{
			for(int z = 0; z < buildingSize; z++)
			{
				// Footprint cells are row-major: tile (3,4) with mapWidth 20 and size 2 covers 83,
				// 84, 103 and 104; indexes outside the grid are skipped.
				int i = (((int)tilePosition.y + x) * (int)mapController.mapWidth + ((int)tilePosition.x + z));
				if(i >= 0 && i < maxGridSize)
				{
					mapController.mapGrid[i] = MapController.ObjectTypes.BuildingConstruct;
					mapController.buildingNames[i] = string.Empty;
				}
			}
        }
		
        buildingSpriteName = "construction";
		
		Debug.Log("place Construction Location: " + transform.FindChild("BuildingConstruction").position);
		
        transform.FindChild("BuildingConstruction").localScale = new Vector3(buildingSize * 0.5f, buildingSize * 0.5f, buildingSize * 0.5f);
        // The site sprite takes the tile's world depth; the speedup button and timer use that
        // depth offset by NumberDepth(2) and NumberDepth(1).
        transform.FindChild("BuildingConstruction").position += new Vector3(0.0f, 0.0f, -DepthCalculator.WorldDepth(tilePosition, mapController.mapWidth));
		transform.FindChild("ConstructSpeedUpButton").position += new Vector3(0.0f, 0.0f, -DepthCalculator.WorldDepth(tilePosition, mapController.mapWidth) + DepthCalculator.NumberDepth(2));
		this.timeRemaining.transform.position += new Vector3(0.0f, 0.0f, -DepthCalculator.WorldDepth(tilePosition, mapController.mapWidth) + DepthCalculator.NumberDepth(1));
        ObjectAmounts.Instance().AddObject(objectType, 1, wasLoadedFromFile);
		
		// Only a new build pays its cost and starts the clock; with wasLoadedFromFile set,
		// lastTime and the custom name are kept as assigned.
		if(wasLoadedFromFile == false)
		{
			if(GlobalConstants.IsGemCost(objectType) == false)
			{
				LevelUpSystem.Instance().coinsAmount -= ObjectValues.Instance().GetCostAmount(objectType);
			}
			else
			{
				LevelUpSystem.Instance().diamondsAmount -= ObjectValues.Instance().GetCostAmount(objectType);
			}
			
			lastTime = Time.time;
			buildingNameCustom = this.buildingName + ObjectAmounts.Instance().GetObject(objectType);
		}
	}

    /// <summary>
    /// Applies time that passed elsewhere. Each finished frame consumes what was left of it, and
    /// the leftover moves lastTime back. With 60 s frames, 20 s into the current one and 150 s
    /// elapsed, two frames advance (40 s and 60 s) and lastTime moves back 50 s.
    /// </summary>
    public void ChangeTime(double secondDifference)
    {
		double secondsLeft = secondDifference;
		
        for(int i = animationID; i < animationFrameCount; i++)
        {
            if((Time.time - lastTime) + secondsLeft >= animationFrameTime)
            {
				animationID++;
				secondsLeft -= (animationFrameTime - (Time.time - lastTime));
                lastTime = Time.time;

                if(animationID > animationFrameCount - 1)
                {
                    FinishConstruction();
                }
            }
            else
            {
				if(secondsLeft > 0.0)
				{
					lastTime -= secondsLeft;	
				}
				
                return;
            }
        }
    }

    public void FinishConstruction()
    {
		
		// Saves first, then resets the footprint cells to Netural before PlaceBuilding is called
		// at the same pivot.
		SaveSystem.Instance().SaveGame();
		
		buildingPlacer.buildingName = buildingName;
		buildingPlacer.buildingPrefabName = buildingPrefabName;
		buildingPlacer.objectType = objectType;
		buildingPlacer.buildingSize = buildingSize;
		buildingPlacer.isBuilding = isBuilding;
		
		Vector2 pivotPos = mapController.GetPivotWorldPos(new Vector2(transform.position.x, transform.position.y) * 
													mapController.scaleValue, buildingSize);
        Vector2 tilePosition = mapController.GetWorldToTile(pivotPos);
		
		float maxGridSize = (mapController.mapWidth * mapController.mapHeight);
		for(int x = 0; x < buildingSize; x++)
		{
			for(int z = 0; z < buildingSize; z++)
			{
				int i = (((int)tilePosition.y + x) * (int)mapController.mapWidth + ((int)tilePosition.x + z));
				if(i >= 0 && i < maxGridSize)
				{
					mapController.mapGrid[i] = MapController.ObjectTypes.Netural;
				}
			}
        }
		buildingPlacer.PlaceBuilding(pivotPos, false, buildingNameCustom, wasLoadedFromFile);
		
		// Leaves the save list and destroys the parent object along with this component, so
		// nothing may use the site afterwards.
		buildingSave.buildingConstructs.Remove(this);
		
		Destroy(gameObject.transform.parent.gameObject);
	}
	
	void Update() 
	{	
        // Remaining seconds are the build time minus finished frames and the current frame's
        // elapsed time; 300 s, frame 2 of 60 s and 15 s in gives 165. The diamond cost is
        // recomputed from it every frame.
        float timeDisplay = Mathf.Round(((float)buildTime - ((animationID * (float)animationFrameTime) + (Time.time - (float)lastTime))));
        timeRemaining.text = TimeCalculator.GetDayHourSecTime(timeDisplay);
        buildingSprite.SetSprite(buildingSpriteName + animationID);
		diamondCost = ObjectValues.Instance().GetDiamondSpeedUpCost(timeDisplay);
        speedupLabel.text = diamondCost.ToString();
		
	
		// When a frame's time runs out the clock restarts and the next sprite, such as
		// construction3, follows; on the last frame construction finishes instead.
		if((Time.time - lastTime) >= animationFrameTime)
        {
            lastTime = Time.time;
			if(animationID < animationFrameCount - 1)
			{
				animationID++;
			}
			else
			{
				FinishConstruction();
			}
		}
		
	}
}
