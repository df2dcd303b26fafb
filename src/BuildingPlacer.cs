/*
 * Places buildings, decorations and soil tiles on the isometric tile map kept by MapController,
 * and records them for saving and for menus. A caller first sets the placement fields (objectType,
 * buildingName, buildingPrefabName, buildingSize, isBuilding), either directly or through
 * SpawnBuildingWithName. PlaceBuilding then reads those fields to mark mapGrid and buildingNames,
 * spawn the prefab, and register it with TileMenus and BuildingSave. CanPlaceBuilding is the
 * read-only test that callers run before placing. PlaceInitalBuilding marks the grid for a
 * building whose sprite already exists in the scene. Instance returns the component only after
 * Awake or StartPublic has run; before that it logs an error and returns null.
 */
using UnityEngine;

public class BuildingPlacer : MonoBehaviour
{
	/// <summary>
	/// Set to the last instance whose Awake ran and read through Instance.
	/// </summary>
	public static BuildingPlacer managerInstance;
	/// <summary>
	/// Picks PlaceBuilding's branch: true spawns buildingPrefabName and writes tile names, false
	/// spawns the soil prefab and leaves buildingNames unchanged.
	/// </summary>
	public bool isBuilding = true;
	
	public BuildingSave       buildingSave;
    
	public MapController.ObjectTypes objectType;
    public string                    buildingPrefabName;
    public string                    buildingName;
    /// <summary>
    /// Unscaled width and height of one tile, in the same units as worldPosition; CanPlaceBuilding
    /// multiplies both by the zoom and truncates them to int.
    /// </summary>
    public Vector2                   gridElementSize;
    /// <summary>
    /// Side length in tiles of the square footprint that PlaceBuilding marks.
    /// </summary>
    public int                       buildingSize;
    public GameObject                buildingPanelObject;
	
	/// <summary>
	/// Parent of every object PlaceBuilding spawns.
	/// </summary>
	public GameObject panelObject;
	
	private MapController mapController;
	private ObjectAmounts objectAmounts;
	private ObjectValues  objectValues;
	
	
	public static BuildingPlacer Instance ()
	{
		if (managerInstance == null)
		{
			Debug.LogError("Havn't Assigned BuildingPlacer");
		}
		
		return managerInstance;
	}
	
	/// <summary>
	/// Runs the same setup as Awake on demand; each call rebinds managerInstance and re-reads the
	/// cached singletons.
	/// </summary>
	public void StartPublic()
	{
		Awake();
	}
	
	void Awake ()
	{
		// Publishes this component and caches the MapController, ObjectAmounts and ObjectValues
		// instances that every placement method uses; buildingPanelObject is found by the scene
		// object name "Buildings".
		managerInstance    = this;
        mapController      = MapController.Instance();
		objectAmounts      = ObjectAmounts.Instance();
		objectValues       = ObjectValues.Instance();
        buildingPanelObject = GameObject.Find("Buildings");

    }


	// Use this for initialization
	void Start () 
	{
	
	}
	
	/// <summary>
	/// Returns true only if every tile of the newBuildSize by newBuildSize square starting at
	/// worldPosition's tile lies in the grid, and every matching mapGrid cell is Netural.
	/// </summary>
	public bool CanPlaceBuilding(Vector3 worldPosition, bool isMoving, int newBuildSize)
	{
		Vector2 buildingTilePos = mapController.GetWorldToTile(worldPosition);
		bool isAllGrid = true;
		
		// The first pass checks bounds in tile coordinates; it does not stop early and only clears
		// isAllGrid.
		for (int y=0; y < newBuildSize; y++)
		{
			for (int x=0; x < newBuildSize; x++)
			{
				if (!mapController.isInGrid(buildingTilePos + new Vector2(x, y)))
				{
					isAllGrid = false;
				}
			}
		}
		
		if (isAllGrid)
        {
            bool isResult = true;

            // The zoom-scaled tile size is truncated to int before use; for example, a width of 64
            // at zoom 1.5 gives 96.
            int scaledGridElementWidth = (int)((gridElementSize.x * MapController.GetScaleZoomRaw()));
            int scaledGridElementHeight = (int)((gridElementSize.y * MapController.GetScaleZoomRaw()));
            
            for (int y = 0; y < newBuildSize; y++)
            {
                for (int x = 0; x < newBuildSize; x++)
                {
                    Vector2 worldPositionNew;
                    // Walks the footprint in world space along the isometric axes: each step in x
                    // adds half a tile to x and half to y, and each step in y adds half to x and
                    // subtracts half from y. With a 64 by 32 scaled tile, x=1,y=0 gives (+32,+16)
                    // and x=0,y=1 gives (+32,-16). The division is integer arithmetic, so a width
                    // of 63 gives 31.
                    worldPositionNew.x = worldPosition.x + ((x + y)) * scaledGridElementWidth / 2;
                    worldPositionNew.y = worldPosition.y + ((x -  y)) * scaledGridElementHeight / 2;
                    
                    int mapInt = mapController.GetWorldToTileOffset(worldPositionNew);

                    // An offset outside 0 to width*height-1 counts as blocked, the same as an
                    // occupied tile.
                    if (mapInt >= 0 && mapInt < mapController.mapWidth * mapController.mapHeight)
                    {
                        if (mapController.mapGrid[mapInt] != MapController.ObjectTypes.Netural)
                        {
                            isResult = false;
                            // break leaves only the inner loop; the outer loop keeps running, but
                            // isResult cannot become true again.
                            break;
                        }
                    }
                    else
                    {
                        isResult = false;
                        break;
                    }
                }
            }
            
            return isResult;
        }
        else
        {
            return false;
        }
	}
	
	/// <summary>
	/// Passing string.Empty makes the four-argument overload build the name from buildingName plus
	/// the current object count.
	/// </summary>
	public GameObject PlaceBuilding(Vector3 worldPosition, bool addToSilo, bool loadedFromFile)
	{
		return PlaceBuilding(worldPosition, addToSilo, string.Empty, loadedFromFile);

	}


	public GameObject PlaceBuilding(Vector3 worldPosition, bool addToSilo, string buildingNameCustom, bool loadedFromFile)
	{
		
		// The game is saved before the grid or any list changes.
		SaveSystem.Instance ().SaveGame ();
		bool canPlace = CanPlaceBuilding(worldPosition, false, buildingSize);
		
		string buildingFinalName;
		
		if (buildingNameCustom == string.Empty)
		{
			// The suffix is the stored count for objectType before this placement; for example,
			// buildingName "Shed" with a count of 3 gives "Shed3".
			buildingFinalName = buildingName + objectAmounts.GetObject(objectType).ToString();
		}
		else
		{
			buildingFinalName = buildingNameCustom;
		}

        Vector2 buildingTilePos   = mapController.GetWorldToTile(worldPosition);
		Vector2 worldSpace = mapController.GetTileToWorld(worldPosition, buildingSize);
		// Marks the cell under worldPosition directly; the loop below then marks the whole
		// footprint from the tile origin.
		mapController.mapGrid [mapController.GetWorldToTileOffset(worldPosition)] = objectType;
		
		float mapIntAmount = mapController.mapWidth * mapController.mapHeight;
		
		// If Modify grid around items

		for (int y=0; y < buildingSize; y++)
		{
			for (int x=0; x < buildingSize; x++)
			{
				// Row-major flat index: row times mapWidth plus column. With mapWidth 20, tile
				// (3,5) and size 2, the cells are 103, 104, 123 and 124. Indices outside 0 to
				// width*height-1 are skipped.
				int mapInt = ((int)buildingTilePos.y + y) * (int)mapController.mapWidth + (int)buildingTilePos.x + x;
				
				if (mapInt >= 0 && mapInt < mapIntAmount)
				{
					mapController.mapGrid[mapInt] = objectType;
                    if (isBuilding)
                    {
                        mapController.buildingNames[mapInt] = buildingFinalName;
                    }
				}
			}
		}
	
		if (addToSilo)
		{
			// Called after buildingFinalName is built, so the name suffix uses the count from
			// before this call.
			objectAmounts.AddObject (objectType, 1, true);
		}
		
		float scaleValue = mapController.scaleValue;
		
		// If is a building or decoration
		if (isBuilding)
		{
            // Loads the prefab by its Resources path in buildingPrefabName, parents it under
            // panelObject, and multiplies its scale by the current zoom.
            GameObject buildingNew = Instantiate(Resources.Load(buildingPrefabName)) as GameObject;
			buildingNew.transform.parent = panelObject.transform;
            buildingNew.name = buildingFinalName;
			
            buildingNew.transform.localScale = buildingNew.transform.localScale*MapController.GetScaleZoomRaw();

            GameObject buildingNewMapObject = buildingNew.transform.FindChild("MapObjects").gameObject;
			
			// Only the MapObjects child is moved: x and y are divided by scaleValue, and z is the
			// negated WorldDepth of the building's origin tile.
			buildingNewMapObject.transform.position = new Vector3(worldSpace.x / scaleValue, worldSpace.y / scaleValue, -DepthCalculator.WorldDepth(buildingTilePos, mapController.mapWidth));
			
			TileMenus tileMenu = TileMenus.Instance();

			// The five TileMenus lists are appended together, one entry each, so a single index
			// refers to the same building in every list.
			tileMenu.menuObjects.Add (buildingNew.transform.FindChild("Menu").gameObject);
			tileMenu.objectTileIDs.Add(objectType);
			tileMenu.menuCenterCam.Add (buildingNewMapObject.transform.FindChild("CenterCamera"));
			tileMenu.isBuildingMenu.Add(true);
			tileMenu.buildingNames.Add(buildingFinalName);
			
			// Only the first matching child in this else-if chain is registered with BuildingSave;
			// a prefab with none of these children goes into none of its lists.
			if (buildingNew.transform.FindChild("BuildQueue") != null)
			{
                GameObject buildQueueObject = buildingNew.transform.FindChild("BuildQueue").gameObject;
				buildingSave.buildingQueues.Add(buildQueueObject.GetComponent<BuildQueue>());
			}
			else if (buildingNew.transform.FindChild("Animal") != null)
            {
                GameObject animalObject = buildingNew.transform.FindChild("Animal").gameObject;
                buildingSave.animalBuildings.Add(animalObject.GetComponent<Animal>());
            }
            else if (buildingNew.transform.FindChild("FlowerBuilding") != null)
            {
                GameObject flowerObject = buildingNew.transform.FindChild("FlowerBuilding").gameObject;
                buildingSave.flowerBuildings.Add(flowerObject.GetComponent<FlowerBuilding>());
            }	
			else if (buildingNew.transform.FindChild("FenceBuilding") != null)
            {
                buildingSave.fenceBuildings.Add(buildingNew.transform.FindChild("FenceBuilding").GetComponent<FenceObject>());
            }
			else if (buildingNew.transform.FindChild("DecorationBuilding") != null)
            {
                buildingSave.decorationBuildings.Add(buildingNew.transform.FindChild("DecorationBuilding").gameObject);
            }	
			else if (buildingNew.transform.FindChild("TreeBuilding") != null)
			{
				buildingSave.treeBuildings.Add(buildingNew.transform.FindChild("TreeBuilding").gameObject);
			}
            return buildingNew;
        }
		// Is a Soil type
		else
		{
            // Soil always uses the fixed Buildings/Soil prefab, whatever buildingPrefabName holds.
            GameObject soilNew = Instantiate(Resources.Load("Buildings/Soil")) as GameObject;
			
			soilNew.transform.parent = panelObject.transform;
            // The name joins the tile x and y with "_". For example, tile (4,7) gives "Soil4_7".
            soilNew.name = "Soil" + buildingTilePos.x + "_" + buildingTilePos.y;
			
            // Unlike the building branch, the soil scale is also divided by scaleValue.
            soilNew.transform.localScale = soilNew.transform.localScale / scaleValue * MapController.GetScaleZoomRaw();
			
			soilNew.transform.position = new Vector3(worldSpace.x / scaleValue, worldSpace.y / scaleValue, -DepthCalculator.WorldDepth(buildingTilePos, mapController.mapWidth));

            // Uses the same sorting order, -2, that DestroyableScenery gives its map sprites.
            soilNew.transform.FindChild("Soil").GetComponent<tk2dSprite>().SortingOrder = -2;
        	
			buildingSave.soilBuildings.Add (soilNew);
			
			return soilNew;

		}
		
	}
	
	/// <summary>
	/// Registers a building whose sprite is already in the scene. Its size comes from the type's
	/// name, and the sprite position is scaled by scaleValue and pivoted to find the footprint's
	/// origin tile. It writes both type and name into every footprint cell, sets depths, and always
	/// calls AddObject; it spawns nothing and leaves TileMenus and BuildingSave untouched.
	/// </summary>
	public void PlaceInitalBuilding (MapController.ObjectTypes buildingType, string buildingName, Transform buildingMapSprite)
	{
		int buildingSize   = GlobalConstants.GetBuildingSize(objectValues.GetObjectName(buildingType));
		Vector2 buildingPos = mapController.GetPivotWorldPos(new Vector2(buildingMapSprite.position.x, buildingMapSprite.position.y) * mapController.scaleValue, buildingSize);
		Vector2 buildingTilePos = mapController.GetWorldToTile(buildingPos);

		float mapIntAmount = mapController.mapWidth * mapController.mapHeight;
		
		// If Modify grid around items
		for (int y=0; y < buildingSize; y++)
		{
			for (int x=0; x < buildingSize; x++)
			{
				int mapInt = ((int)buildingTilePos.y + y) * (int)mapController.mapWidth + (int)buildingTilePos.x + x;
				
				if (mapInt >= 0 && mapInt < mapIntAmount)
				{
					mapController.mapGrid[mapInt] = buildingType;
					mapController.buildingNames[mapInt] = buildingName;
				}
			}
		}
		
		// The Menu sibling's z is offset by the depth rather than replaced, while the sprite's z
		// below is replaced outright.
		buildingMapSprite.parent.FindChild("Menu").transform.position += new Vector3(0, 0, -DepthCalculator.WorldDepth(buildingTilePos, mapController.mapWidth));
		Vector3 oldSpritePos = buildingMapSprite.transform.position;
		
		buildingMapSprite.transform.position = new Vector3(oldSpritePos.x, oldSpritePos.y, -DepthCalculator.WorldDepth(buildingTilePos, mapController.mapWidth));
		objectAmounts.AddObject (buildingType, 1, true);

	}
	
	
	/// <summary>
	/// Resolves a type from the given name and overwrites this component's placement fields with
	/// it, then calls PlaceBuilding with addToSilo true. The fields stay set after the call and are
	/// used by later PlaceBuilding calls.
	/// </summary>
	public GameObject SpawnBuildingWithName (string buildingNameNew, Vector3 worldPosNew, bool isLoadedFromFile)
	{
		MapController.ObjectTypes type = GlobalConstants.GetTypeFromName (buildingNameNew);
		string nameType = objectValues.GetObjectName(type);
		
		objectType       = type;
		buildingName     = nameType;
        buildingPrefabName   = "Buildings/" + nameType;
		buildingSize   = GlobalConstants.GetBuildingSize(nameType);
		
		// Any type that is Soil, or whose group is not Building, takes PlaceBuilding's soil
		// branch.
		isBuilding = type != MapController.ObjectTypes.Soil && objectValues.GetObjectGroup(type) == ObjectValues.ObjectGroupType.Building;

        // A Netural type returns null before anything is placed, but only after the fields above
        // have already been overwritten.
        if (type == MapController.ObjectTypes.Netural)
        {
            Debug.Log("Building Not Found");
            return null;
        }

		return PlaceBuilding (worldPosNew, true, isLoadedFromFile);
	}
}
