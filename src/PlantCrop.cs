/*
 * Plants crops by dragging from a crop menu over soil tiles. A click records the soil tile under
 * the open tile menu and highlights it. If the crop is out of stock, the click disables planting
 * and offers to buy one with gems. While the drag is held, the first crop can only go on that
 * recorded tile. After that first crop, any soil tile in the grid that the drag passes over is
 * planted. Each planting sets the grid cell to the crop type, configures that tile's Crop
 * component and spends one crop. The exit hook either closes the menu or restores the highlight.
 */
using UnityEngine;

public class PlantCrop : DragButton 
{
    public CropMenuUpdater cropMenuUpdater;
	public tk2dTextMesh cropLabel;
	public MapController.ObjectTypes cropType;
	
	/// <summary>
	/// Grid offset and tile of the soil whose menu was opened; the first planting must match the
	/// offset, and the exit hook uses the tile to reset the sprite.
	/// </summary>
	private int mapOffsetSoil;
	private Vector2 soilPos;
	private string cropName;
	private double cropDuration;
	private bool disableCrop;
	/// <summary>
	/// Reset on each click; once set, planting no longer has to start on the clicked tile.
	/// </summary>
	private bool hasPlacedInitalCrop;
	
	private MapController mapController;
	private ObjectAmounts objectAmounts;
	private ObjectValues objectValues;
	
	private Vector3 lastMovePos = Vector3.zero;

	protected override void OnButtonClick() 
    {
        hasPlacedInitalCrop = false;
        // Build time is read per click and copied into every crop planted during this drag.
        cropDuration = objectValues.GetBuildTime(cropType);

        float scaleValue = mapController.scaleValue;
        mapOffsetSoil = mapController.GetWorldToTileOffset(TileMenus.Instance().selectedMenuWorldPos * scaleValue);
        soilPos = mapController.GetWorldToTile(TileMenus.Instance().selectedMenuWorldPos * scaleValue);
        GameObject soilGridSpot = GameObject.Find("Soil" + soilPos.x + "_" + soilPos.y);
        tk2dSprite soilSprite = soilGridSpot.transform.FindChild("Soil").GetComponent<tk2dSprite>();
        // The soil object is found by name built from the tile coordinates, Soil then x, an
        // underscore and y.
        soilSprite.SetSprite("soilSelected");
		
		// With no stock, the hold hook does nothing until a purchase or a later planting clears
		// disableCrop.
		if (objectAmounts.GetObject(cropType) <= 0)
        {
            disableCrop = true;
			cropLabel.color = new Color(1, 0, 0, 1);
			
			if (!AVMsgBox.IsShowingDialog())
            {
                AVMsgBox.Show("No Crop", "Would You Like to Buy More?\n" + objectValues.GetGemCost(cropType) + " Gem", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response) {
                    if (response == AVMsgBoxResponse.YES) 
                    {
                        // On a successful gem purchase, one crop is added and the menu refreshed;
                        // disableCrop stays set until the next click or planting check.
                        if (LevelUpSystem.Instance().ShowDiamondsBox(objectValues.GetGemCost(cropType)))
                        {
                            objectAmounts.AddObject(cropType, 1, false);
                            cropMenuUpdater.UpdateCrops();
                        }
                        else
                        {
                            // When the purchase does not go through, the location is recorded for
                            // analytics and the drag ends.
                            AnalayticManager.lastTransactionLocationGems = "BuyCropMenu" + cropType.ToString();
                            TileMenus.Instance().HideMenus();
                            isHolding = false;
                        }
                    }
                    else if (response == AVMsgBoxResponse.NO)
                    {
                        isHolding = false;
                    }
                }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
            }
        }
        else
        {
            disableCrop = false;
            cropLabel.color = new Color(1, 1, 1, 1);
        }

		lastMovePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
	}
	
	protected override void OnButtonHold()
    {
        // Planting is skipped entirely while disabled, which also leaves the stock label
        // unchanged.
        if (!disableCrop)
        {
            float scaleValue = mapController.scaleValue;
            int mapOffset = mapController.GetWorldToTileOffset(Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue);
            Vector3 newLastMovePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
            float movePosDistance = Vector3.Distance(newLastMovePos, lastMovePos);

            if (hasPlacedInitalCrop)
            {
                if (mapController.isInGrid())
                {
                    PlantCropOnMap(mapOffset);
                    lastMovePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
                }
            }
            else
            {
                // The first crop is planted only when the pointer is back over the tile that was
                // clicked.
                if (mapOffsetSoil == mapOffset && mapController.isInGrid())
                {
                    hasPlacedInitalCrop = true;
                    PlantCropOnMap(mapOffset);
                }
            }
            // The label is refreshed on every hold frame, so it shows the stock after any planting
            // this frame.
            cropLabel.text = "" + objectAmounts.GetObject(cropType);
        }
	}
	
	void PlantCropOnMap(int mapOffset)
    {
		// Only Soil cells are planted. Planting sets the cell to the crop type, so dragging over
		// the same tile again does nothing.
		if (mapController.mapGrid[mapOffset] == MapController.ObjectTypes.Soil)
        {
            // The stock is checked again on each planting, so running out mid-drag turns the label
            // red and stops further planting.
            if (objectAmounts.GetObject(cropType) <= 0)
            {
                disableCrop = true;
                cropLabel.color = new Color(1, 0, 0, 1);
                return;
            }
            else
            {
                disableCrop = false;
                cropLabel.color = new Color(1, 1, 1, 1);
            }

            mapController.mapGrid[mapOffset] = cropType;
			
			// The tile object is found by name from the controller's roundedX and roundedY, not
			// from mapOffset.
			GameObject objectForLoad = GameObject.Find("Soil" + mapController.roundedX + "_" + mapController.roundedY);
			Crop cropForLoad = objectForLoad.transform.FindChild("SoilBuilding").GetComponent<Crop>();
            cropForLoad.cropName = cropName;
			cropForLoad.cropDuration = cropDuration;
			cropForLoad.animationLevels = 2;
			cropForLoad.tileOffset = mapOffset;
			// The Crop is configured before OnLoad, and its timer is restarted after it.
			cropForLoad.OnLoad();
            cropForLoad.timer.Restart();
            cropForLoad.hasBeenPlanted = true;
			
			// One crop is spent per planted tile.
			objectAmounts.RemoveObject(cropType, 1);
		}
	}
	
	protected override void OnButtonExit()
    {
        // The menu closes once the drag has planted; if nothing was planted, the soil highlight
        // set on click is undone.
        if (hasPlacedInitalCrop)
        {
            TileMenus.Instance().HideMenus();
        }
        else
        {
            GameObject soilGridSpot = GameObject.Find("Soil" + soilPos.x + "_" + soilPos.y);
            tk2dSprite soilSprite = soilGridSpot.transform.FindChild("Soil").GetComponent<tk2dSprite>();
            soilSprite.SetSprite("soil");
            // The game is saved here, after the highlight is reset.
            SaveSystem.Instance().SaveGame();
        }
	}
	
	// Use this for initialization
	void Start ()
    {
        mapController = MapController.Instance();
        objectAmounts = ObjectAmounts.Instance();
        objectValues =  ObjectValues.Instance();
		// The name is cached once and given to every Crop this button plants.
		cropName = objectValues.GetObjectName(cropType);
		DragStart();
	}
	
	// Update is called once per frame
	void Update () 
    {
		DragUpdate();
	}
}
