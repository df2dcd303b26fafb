/*
 * Drives the build-mode preview: while this object is active, it shows a tinted ghost of the
 * selected building that the player drags across the tile map, and OK turns it into a construction
 * site. The caller sets objectType, buildingName, buildingPrefabName, buildingSize and isBuilding,
 * then activates the object. OnEnable then snaps the preview to the tile under the camera and
 * shows the matching preview sprite. BuildingButton starts a drag, and Update moves the preview by
 * mouse deltas and re-tests it with BuildingPlacer.CanPlaceBuilding; the result in
 * canPlaceBuilding gates BuildOkButton. BuildOkButton checks currency and the placement limit
 * before SpawnBuilding hands the data to a BuildingConstruction, and DisableCreating deactivates
 * the object and restores the HUD.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateBuilding : MonoBehaviour 
{
    public ButtonHandler   buildingButton;
    public ButtonHandler   buildOkButton;
    public ButtonHandler   buildCancelButton;
    public ButtonHandler   hudCancelButton;
    /// <summary>
    /// Preview objects, parallel to buildingSpriteTypes: entry i is shown when objectType equals
    /// buildingSpriteTypes[i].
    /// </summary>
    public GameObject[]    buildingSprites;

	public MapController.ObjectTypes[] buildingSpriteTypes;
    [HideInInspector]
    public GameObject      lastBuilding;
    public Transform       buildingsParent;
    public Transform       buildingImage;
    public GameObject      buildMenuButton;
    public GameObject      buildCancelMenuButton;
    public GameObject      buildModeLabel;
    public GameObject      farmButton;
    public GameObject      cancelButton;
    public GameObject      okButton;
	/// <summary>
	/// Static flag, true from OnEnable until DisableCreating.
	/// </summary>
	public static bool     isInCreating = false;



    tk2dSprite  buildingSprite;
	
	MapController mapController;
	BuildingSave buildingSave;
	GameObject   buildingsObject;
    LevelUpSystem levelUpSystem;
    ObjectValues objectValues;

	/// <summary>
	/// Result of the latest CanPlaceBuilding test; the preview is tinted white when true and red
	/// when false.
	/// </summary>
	bool         canPlaceBuilding;
	
	/// <summary>
	/// Pivot world position last passed to CanPlaceBuilding.
	/// </summary>
	Vector2      worldSpace;
	Vector2      buildingTilePos;
	/// <summary>
	/// Drag state in the 320-scaled space: the preview position accumulated from mouse deltas, and
	/// below it the mouse position from the previous frame.
	/// </summary>
	Vector3      lastBuildingPos;
	Vector3      lastMousePos;
	Vector3      initalBuildingPos;
	
	bool         isHoldingBuilding;
	public MapController.ObjectTypes objectType;
    public string                    buildingPrefabName;
    public string                    buildingName;
    public int                       buildingSize;
	public bool                      isBuilding;
	
	public ShopBuilding shopBuilding;

    void Start()
    {
        // Only wires up the button events; the references those handlers use are cached in
        // OnEnable, which Unity runs before Start on an active object.
        buildingButton.buttonClickEventCustom += BuildingButton;
        buildOkButton.buttonReleaseEventCustom += BuildOkButton;
        buildCancelButton.buttonReleaseEventCustom += BuildCancelButton;
        hudCancelButton.buttonReleaseEventCustom += BuildCancelButton;
    }

    void BuildingButton (int buttonID)
    {
        // Starts a drag from the preview's current position; both positions are taken in the same
        // 320-scaled space, so Update can add raw mouse deltas.
        isHoldingBuilding = true;
        lastBuildingPos = mapController.GetPivotWorldPos(new Vector2(transform.position.x, transform.position.y) * 320, buildingSize);
        lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * 320;
    }
	
	void BuildOkButton(int buttonID)
	{		  
		// Nothing happens unless the latest placement test passed.
		if (canPlaceBuilding)
        {
            // The type decides whether its cost is checked against diamonds (gems) or coins.
            bool isGem = GlobalConstants.IsGemCost(objectType);
            bool isLess = false;

            if (!isGem)
            {
                isLess = levelUpSystem.coinsAmount < objectValues.GetCostAmount(objectType);
            }
            else
            {
                isLess = levelUpSystem.diamondsAmount < objectValues.GetCostAmount(objectType);
            }

            if (isLess)
            {
                // needAmount is the cost minus the balance; for example, a cost of 500 with 320
                // coins shows "You Need 180 Coins".
                int needAmount = 0;

                if (!isGem)
                {
                    if (objectValues.GetCostAmount(objectType) - levelUpSystem.coinsAmount >= 0)
                   {
                       needAmount = objectValues.GetCostAmount(objectType) - levelUpSystem.coinsAmount;
                    
                    }
                    else
                    {
                        needAmount = objectValues.GetCostAmount(objectType);
                    }

                }
                else
                {
                    if (objectValues.GetCostAmount(objectType) - levelUpSystem.diamondsAmount >= 0)
                    {
                        needAmount = objectValues.GetCostAmount(objectType) - levelUpSystem.diamondsAmount;
                    }
                    else
                    {
                        needAmount = objectValues.GetCostAmount(objectType);
                    }
                }

                // Below the unlock level, a shortage produces no message at all.
                if (levelUpSystem.currentLevel >= objectValues.GetUnlockLevel(objectType))
                {
                    if (!isGem)
                    {
                        if (!AVMsgBox.IsShowingDialog())
                        {
                            AVMsgBox.Show("You Need " + needAmount.ToString() + " Coins", "Press Ok to Continue");
                        }
                    }
                    else
                    {
                        if (!AVMsgBox.IsShowingDialog())
                        {
                            AVMsgBox.Show("You Need " + needAmount.ToString() + " Gems", "Press Ok to Continue");
                        }
                    }
                }



            }
            else if (ObjectAmounts.Instance().GetObject(objectType) >= objectValues.GetBuildingPlaceAmount(objectType))
            {
                // Reached only when the building is affordable: if the stored count has reached
                // the type's place amount, a dialog at the camera's x and y is shown, and
                // dismissing it ends build mode.
                if (!AVMsgBox.IsShowingDialog())
                {
                    AVMsgBox.Show("No Building Slots", "Press Ok to Continue", AVMsgBoxType.OK, delegate (AVMsgBoxResponse response) { DisableCreating(); }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
                }
            }
            else
            {
                SpawnBuilding();
            }
		} 
	}
    
    void BuildCancelButton(int buttonID)
    {
        // Also wired to the HUD cancel button, so both buttons leave build mode the same way.
        DisableCreating();
        buildModeLabel.SetActive(false);
        farmButton.SetActive(true);
    }

    void OnEnable()
    {
        // Runs on every activation, so each time build mode opens it re-caches references and
        // recomputes the preview from the camera.
        buildingSprite = transform.FindChild("BuildingImage").GetComponent<tk2dSprite>();
		mapController = MapController.Instance();
		buildingSave = BuildingPlacer.Instance().GetComponent<BuildingSave>();
		buildingsObject = GameObject.Find("Buildings");
        objectValues = ObjectValues.Instance();
        levelUpSystem = LevelUpSystem.Instance();

        isInCreating = true;

        // The preview scale grows with the footprint; for example, size 2 gives 3 on each axis.
        buildingSprite.transform.localScale = new Vector3(buildingSize, buildingSize, buildingSize) * 1.5f;

        buildMenuButton.gameObject.SetActive(false);
        buildCancelMenuButton.gameObject.SetActive(true);

        // The OK and cancel buttons sit diagonally above the preview, offset by a per-size factor
        // times the size and zoom: at zoom 1, size 1 gives (±0.45, 0.45) and size 3 gives 0.24*3 =
        // 0.72.
        float placebyScale = 0.24f;

        if (buildingSize <= 1)
        {
            placebyScale = 0.45f;
        }

        okButton.transform.position = buildingSprite.transform.position + new Vector3(1, 1, 0) * placebyScale * buildingSize * MapController.GetScaleZoomRaw();
        cancelButton.transform.position = buildingSprite.transform.position + new Vector3(-1, 1, 0) * placebyScale * buildingSize * MapController.GetScaleZoomRaw();

        // Starts at the camera's centre, then snaps: the position times 320 goes to GetTileToWorld
        // for the tile centre, then to GetPivotWorldPos for the pivot that CanPlaceBuilding
        // expects.
        transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
		
		Vector2 worldSpaceCenter = mapController.GetTileToWorld (transform.position * 320, buildingSize);
        worldSpace = mapController.GetPivotWorldPos(worldSpaceCenter, buildingSize);

		if (BuildingPlacer.Instance().CanPlaceBuilding(worldSpace, false, buildingSize))
		{
			buildingSprite.color =  new Color(1, 1, 1);
			canPlaceBuilding = true;
		}
		else
		{
			buildingSprite.color = new Color(1, 0, 0);
			canPlaceBuilding = false;
		}
		
		
        buildModeLabel.SetActive(true);
        farmButton.SetActive(false);

        // The preview sits at the snapped centre divided by scaleValue.
        transform.position = new Vector3(worldSpaceCenter.x, worldSpaceCenter.y, 0) / mapController.scaleValue;
		
		buildingTilePos = mapController.GetWorldToTile(Camera.main.transform.position * mapController.scaleValue);
		
		initalBuildingPos = transform.position;
		
		if (lastBuilding != null)
        {
            lastBuilding.SetActive(false);
        }

        // If no preview matches, the old preview stays hidden and lastBuilding is left unchanged.
        int previewIndex = GetPreviewIndex();

        if (previewIndex != -1)
        {
            buildingSprites[previewIndex].SetActive(true);
            lastBuilding = buildingSprites[previewIndex];
        }
    }

	int GetPreviewIndex ()
	{
		// Linear search that returns the first matching index, or -1 after logging the type.
		for (int i=0; i < buildingSpriteTypes.Length; i++)
		{
			if (objectType == buildingSpriteTypes [i])
			{
				return i;
			}
		}
		print ("Can't Find in List (CreateBuilding): " + objectType);

		return -1;
	}

    void Update()
    {
        // While MoveBuilding reports a move in progress, both the drag and the mouse-up release
        // check are skipped.
        if (!MoveBuilding.isInMoving)
        {
            if (isHoldingBuilding)
            {
                // Adds this frame's mouse movement to the accumulated position; only the copy
                // below is snapped, so lastBuildingPos keeps sub-tile movement and small drags add
                // up across frames.
                lastBuildingPos += Camera.main.ScreenToWorldPoint(Input.mousePosition) * 320 - lastMousePos;
                lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * 320;

                Vector2 worldSpaceCenter = mapController.GetTileToWorld(lastBuildingPos, buildingSize);
                worldSpace = mapController.GetPivotWorldPos(worldSpaceCenter, buildingSize);

                if (BuildingPlacer.Instance().CanPlaceBuilding(worldSpace, false, buildingSize))
                {
                    buildingSprite.color = new Color(1, 1, 1);
                    canPlaceBuilding = true;
                }
                else
                {
                    buildingSprite.color = new Color(1, 0, 0);
                    canPlaceBuilding = false;
                }


                transform.position = new Vector3(worldSpaceCenter.x, worldSpaceCenter.y, 0) / mapController.scaleValue;

                buildingTilePos = mapController.GetWorldToTile();

                // Sets MoveController's shared isScrolling flag on every frame of a drag.
                MoveController.isScrolling = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                isHoldingBuilding = false;
            }
        }
    }

    public void MoveToLocation(Transform moveToTransform)
    {
        if (gameObject.activeSelf)
        {
            // Converts the target into the 320-scaled drag space and shifts it by fixed offsets of
            // -314 in x and -145 in y; both drag positions are reset to it, so a later drag
            // measures from here.
            Vector3 mousePos = moveToTransform.position * 320;
            mousePos.x += -320 + 6;
            mousePos.y += -136 + -9;

            lastBuildingPos = mousePos;
            lastMousePos = mousePos;

            Vector2 worldSpaceCenter = mapController.GetTileToWorld(lastBuildingPos, buildingSize);
            worldSpace = mapController.GetPivotWorldPos(worldSpaceCenter, buildingSize);

            if (BuildingPlacer.Instance().CanPlaceBuilding(worldSpace, false, buildingSize))
            {
                buildingSprite.color = new Color(1, 1, 1);
                canPlaceBuilding = true;
            }
            else
            {
                buildingSprite.color = new Color(1, 0, 0);
                canPlaceBuilding = false;
            }


            transform.position = new Vector3(worldSpaceCenter.x, worldSpaceCenter.y, 0) / mapController.scaleValue;

            // The mouse is elsewhere: the tile is the one moved to.
            buildingTilePos = mapController.GetWorldToTile(worldSpace);
            MoveController.isScrolling = true;

        }

    }

    void DisableCreating()
    {
        isInCreating = false;

        // Deactivating the object makes the next activation run OnEnable again.
        gameObject.SetActive(false);

        buildModeLabel.SetActive(false);
        farmButton.SetActive(true);

        buildMenuButton.gameObject.SetActive(true);
        buildCancelMenuButton.gameObject.SetActive(false);
    }
	
    void SpawnBuilding()
    {
        // Re-derives the spot from the preview's current transform instead of reusing worldSpace,
        // and re-tests it, so nothing spawns on a blocked spot.
        lastBuildingPos = mapController.GetPivotWorldPos(new Vector2(transform.position.x, transform.position.y) * 320, buildingSize);

        Vector2 worldSpaceCenter = mapController.GetTileToWorld(lastBuildingPos, buildingSize);
        worldSpace = mapController.GetPivotWorldPos(worldSpaceCenter, buildingSize);

        if (BuildingPlacer.Instance().CanPlaceBuilding(worldSpace, false, buildingSize))
        {
			GameObject buildingUnderConstruct = Instantiate(Resources.Load("Other/BuildingConstruction")) as GameObject;
			
			buildingUnderConstruct.transform.parent = buildingsObject.transform;
			buildingUnderConstruct.transform.localScale = new Vector3(0.003125f, 0.003125f, 0.003125f);

            Vector2 constructionCenter = mapController.GetTileToWorld(worldSpace, buildingSize);

            buildingUnderConstruct.transform.FindChild("MapObjects").transform.position = new Vector3(constructionCenter.x, constructionCenter.y, 0) / mapController.scaleValue;
			
			BuildingConstruction buildingConstruct = buildingUnderConstruct.transform.FindChild ("MapObjects").GetComponent<BuildingConstruction>();

            AnalayticManager.LogEvent("Building Upgrade", objectType.ToString(), ObjectAmounts.Instance().GetObject(objectType).ToString(), 0);
			
            // Copies this component's placement fields onto the construction and marks it as not
            // loaded from file.
            buildingConstruct.buildingName = buildingName;
            buildingConstruct.buildingPrefabName = buildingPrefabName;
            buildingConstruct.buildingSize = buildingSize;
            buildingConstruct.objectType = objectType;
            buildingConstruct.isBuilding = isBuilding;
            buildingConstruct.wasLoadedFromFile = false;
			
			if (isBuilding)
            {
                // Shop points are added only when isBuilding is true.
                shopBuilding.AddPoints(objectType);
            }
			
			// Start is called directly so that its setup is done before SpawnConstruction in the
			// same frame; otherwise Unity would call Start later.
			buildingConstruct.Start ();
			buildingConstruct.SpawnConstruction();

			buildingSave.buildingConstructs.Add(buildingConstruct);
			
			// When the type does not close the shop after buying, the preview moves one footprint
			// along tile x and is re-tested; for example, tile (10,4) with size 2 moves to (12,4),
			// and OK can place another.
			if (!GlobalConstants.ShouldCloseBuy(objectType))
			{
				Vector2 worldPosToResetPos = mapController.GetTilePosToWorld(buildingTilePos + new Vector2(buildingSize, 0), buildingSize);
                worldSpace = mapController.GetPivotWorldPos(worldPosToResetPos, buildingSize);

                if (BuildingPlacer.Instance().CanPlaceBuilding(worldSpace, false, buildingSize))
                {
                    buildingSprite.color = new Color(1, 1, 1);
                    canPlaceBuilding = true;
                }
                else
                {
                    buildingSprite.color = new Color(1, 0, 0);
                    canPlaceBuilding = false;
                }


                transform.position = new Vector3(worldPosToResetPos.x, worldPosToResetPos.y, 0) / mapController.scaleValue;
				
				buildingTilePos = mapController.GetWorldToTile(worldSpace);
			}
			else
			{
				buildModeLabel.SetActive (false);
				farmButton.SetActive(true);
				DisableCreating();
			}
        }    
    }

    void LateUpdate () 
	{
        Vector2 tilePosGridToWorld = new Vector2(buildingImage.position.x, buildingImage.position.y) * mapController.scaleValue;

        Vector2 buildPosTile       = MapController.Instance().GetWorldToTile(MapController.Instance().GetPivotWorldPos(tilePosGridToWorld, buildingSize));

        float setBuildingDepth = -DepthCalculator.WorldDepth (new Vector2 (-2, 0) + buildPosTile, mapController.mapWidth);

        buildingsParent.transform.position = new Vector3(transform.position.x, transform.position.y, setBuildingDepth);
	}
}
