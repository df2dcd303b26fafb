/*
 * Ties a scenery object in the scene to the tile map by setting its depth, marking its footprint
 * in MapController, and registering its menu. Start sets the depth, sprite order and tileName.
 * CreateScenery writes tileType and the parent's name into every footprint cell and gives
 * SceneryDestroy its tile. CreateMenu adds the object to the TileMenus lists.
 */
using UnityEngine;

public class DestroyableScenery : MonoBehaviour 
{
	public SceneryDestroy sceneryDestroy;
	public GameObject     menuObject;
	public MapController.ObjectTypes tileType;
	/// <summary>
	/// The parent object's name, used as both the tile name and the menu name; only Start and
	/// CreateScenery set it.
	/// </summary>
	string                tileName;
	void Awake ()
	{
	}

	// Use this for initialization
	void Start () 
	{
		MapController mapController = MapController.Instance();
		ObjectValues objectValues   = ObjectValues.Instance();
		float buildingSize          = GlobalConstants.GetBuildingSize(objectValues.GetObjectName(tileType));
		
		GameObject gameObjectCached          = gameObject;
		Vector3 worldPosCenterToTile         = gameObjectCached.transform.position * mapController.scaleValue;
		Vector2 tileIntPos          = mapController.GetWorldToTile(worldPosCenterToTile);
		
		// x and y are multiplied by scaleValue and then divided by 320, and z becomes the negated
		// WorldDepth of the tile.
		transform.position   = new Vector3(worldPosCenterToTile.x / 320, worldPosCenterToTile.y / 320, -DepthCalculator.WorldDepth(tileIntPos, mapController.mapWidth));
        transform.FindChild("MapSprite").GetComponent<tk2dSprite>().SortingOrder = -2;
		tileName = transform.parent.name;

    }
	
	/// <summary>
	/// Appends one entry to each parallel TileMenus list, with this transform as the camera centre.
	/// </summary>
	public void CreateMenu ()
	{
		TileMenus tileMenu = TileMenus.Instance();
		
		tileMenu.menuObjects.Add (menuObject);
		tileMenu.objectTileIDs.Add(tileType);
		tileMenu.menuCenterCam.Add (transform);
		tileMenu.isBuildingMenu.Add(true);
		tileMenu.buildingNames.Add(tileName);
    }
	
	public void CreateScenery ()
	{
		MapController mapController = MapController.Instance();
		ObjectValues objectValues   = ObjectValues.Instance();
		float buildingSize          = GlobalConstants.GetBuildingSize(objectValues.GetObjectName(tileType));
		
		GameObject gameObjectCached          = gameObject;
		Vector3 worldPosCenterToTile         = gameObjectCached.transform.position * mapController.scaleValue;
		Vector2 tileIntPos          = mapController.GetWorldToTile(worldPosCenterToTile);
		
		float mapIntAmount          = mapController.mapWidth * mapController.mapHeight;
		tileName                    = transform.parent.name;
        
		// Modify grid around items
		for (int y=0; y < buildingSize; y++)
		{
			for (int x=0; x < buildingSize; x++)
			{
				// Row-major flat index, the same layout BuildingPlacer uses; indices outside the
				// map are skipped.
				int mapInt = ((int)tileIntPos.y + y) * (int)mapController.mapWidth + (int)tileIntPos.x + x;
				
				if (mapInt >= 0 && mapInt < mapIntAmount)
				{
					mapController.mapGrid[mapInt] = tileType;
					mapController.buildingNames[mapInt] = tileName;

				}
			}
		}
		
		// SceneryDestroy receives the footprint's origin tile.
		sceneryDestroy.mapPos = tileIntPos;

        transform.position = new Vector3(worldPosCenterToTile.x / 320, worldPosCenterToTile.y / 320, -DepthCalculator.WorldDepth(tileIntPos, mapController.mapWidth));
		transform.FindChild("MapSprite").GetComponent<tk2dSprite>().SortingOrder = -2;
	}
}
