/*
 * Clears a scenery object from the map by dragging an item onto it, or by paying gems when no item
 * is held. A click checks the stock and either enables the drag or hides the drag sprite and
 * offers a gem purchase. The hold and exit hooks both clear the object and save the game once the
 * drag sprite is inside mapSprite's box. DestroyBuilding resets every grid cell of the object's
 * square footprint, removes its menu and deactivates the object two parents up.
 */
using UnityEngine;

public class SceneryDestroy : DragButton 
{
	public tk2dSprite mapSprite;
	public GameObject menuObject;
	public MapController.ObjectTypes sceneryObjectType;
	public MapController.ObjectTypes buildingObjectType;
	[HideInInspector]
    public Vector2 mapPos;
	
	private GameObject centerMapSprite;
	/// <summary>
	/// Set by each click; while true, the hold and exit hooks ignore the drag.
	/// </summary>
	private bool isDisabled;

	protected override void OnButtonClick()
    {
        TileMenus.Instance().HideMenus();

        if (ObjectAmounts.Instance().GetObject(sceneryObjectType) > 0)
        {
            isDisabled = false;
        }
		else
        {
            isDisabled = true;
            dragSprite.gameObject.SetActive(false);

            if (!AVMsgBox.IsShowingDialog())
            {
                int gemCost = ObjectValues.Instance().GetGemCost(sceneryObjectType);
                AVMsgBox.Show("No Resources", "Buy For " + gemCost + " Gems", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response)
                {
                    if (response == AVMsgBoxResponse.YES) 
                    {
                        if (LevelUpSystem.Instance().ShowDiamondsBox(gemCost))
                        {
                            // A successful purchase clears the object without spending an item.
                            DestroyBuilding(true);
                            SaveSystem.Instance().SaveGame();
                        }
                        else
                        {
                            AnalayticManager.lastTransactionLocationGems = "SceneryDestroy" + sceneryObjectType.ToString();
                        }
                    }
                }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.1f) + new Vector3(0, 0, -0.04f));
            }
        }
	}

	protected override void OnButtonHold()
    {
        MapController mapController = MapController.Instance();

		if (!isDisabled)
        {
            Vector3 touchPos = dragSprite.transform.position;
            Vector3 spritePos = mapSprite.gameObject.transform.position;
            // Same double halving as the other drag buttons: scale 4 with scaleValue 1 gives a box
            // spanning 1 unit to each side.
            Vector3 mapSize = mapSprite.scale / (mapController.scaleValue) / 2;

            // A flipped sprite has a negative x scale, which would invert the box; with scale.x -2
            // and scaleValue 1, mapSize.x becomes 1 instead of -1.
            if (mapSize.x < 0)
                mapSize = new Vector3(-mapSize.x, mapSize.y, mapSize.z);

            if (touchPos.x >= spritePos.x - mapSize.x / 2 && touchPos.x <= spritePos.x + mapSize.x / 2 &&
                touchPos.y >= spritePos.y - mapSize.y / 2 && touchPos.y <= spritePos.y + mapSize.y / 2)
            {
                // Clearing happens during the hold, and the drag sprite is hidden and holding
                // stopped, so the release does not clear it a second time.
                DestroyBuilding(false);
                dragSprite.gameObject.SetActive(false);
                isHolding = false;
                SaveSystem.Instance().SaveGame();
            }
        }
	}

	protected override void OnButtonExit()
    {
        MapController mapController = MapController.Instance();

        if (!isDisabled)
        {
            Vector3 touchPos = dragSprite.transform.position;
            Vector3 spritePos = mapSprite.gameObject.transform.position;
            Vector3 mapSize = mapSprite.scale / (mapController.scaleValue) / 2;

            if (mapSize.x < 0)
                mapSize = new Vector3(-mapSize.x, mapSize.y, mapSize.z);

            if (touchPos.x >= spritePos.x - mapSize.x / 2 && touchPos.x <= spritePos.x + mapSize.x / 2 &&
                touchPos.y >= spritePos.y - mapSize.y / 2 && touchPos.y <= spritePos.y + mapSize.y / 2)
            {
                // Covers a release over the object when no hold frame registered the hit.
                DestroyBuilding(false);
                dragSprite.gameObject.SetActive(false);
                isHolding = false;
                SaveSystem.Instance().SaveGame();
            }
        }
	}
	
	public void DestroyBuilding(bool loadingDestroy)
    {
        MapController mapController = MapController.Instance();
		// The footprint is a square whose side is the building size looked up by the building
		// type's name.
		float objectSize = GlobalConstants.GetBuildingSize(ObjectValues.Instance().GetObjectName(buildingObjectType));
        float totalMap = mapController.mapWidth * mapController.mapHeight;

        for (int i = 0; i < objectSize; i++)
        {
            for (int j = 0; j < objectSize; j++)
            {
                // Row-major offset: with mapWidth 10, mapPos (3,2), i 1 and j 1, the offset is 3 ×
                // 10 + 3 + 1 = 34.
                int mapOffset = ((int)mapPos.y + i) * (int)mapController.mapWidth + (int)mapPos.x + j;
                // Offsets outside 0 to width × height are skipped.
                if (mapOffset >= 0 && mapOffset < totalMap)
                {
                    mapController.mapGrid[mapOffset] = MapController.ObjectTypes.Netural;
                    mapController.buildingNames[mapOffset] = string.Empty;
                }
            }
        }

        // With `loadingDestroy` (a load, or a clearing paid in gems) the tiles are cleared without
        // spending an item.
        if (!loadingDestroy)
        {
            ObjectAmounts.Instance().RemoveObject(sceneryObjectType, 1);
        }

        TileMenus.Instance().RemoveMenuObject(menuObject);
        // Deactivates the object two levels up from this button.
        transform.parent.parent.gameObject.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
    {
		DragStart();
	}
	
	// Update is called once per frame
	void Update () 
    {
		DragUpdate();
	}
}
