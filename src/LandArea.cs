/*
 * Locks a rectangular block of map tiles until it is bought, then frees the tiles and rebuilds the
 * block's scenery. Start marks matching tiles LandRestricted and registers the area's menu with
 * TileMenus. LoadObject and RemoveLandRestriction unlock the area. SaveObject writes an element
 * only once the area is unlocked, so the element's presence alone is the saved state.
 * isLocationInArea tells whether a flat tile index falls inside the block.
 */
using UnityEngine;

public class LandArea : MonoBehaviour 
{
    public Vector2 startLandTile;

    bool hasUnlockedLand = false;

    public int landSizeX = 10;
    public int landSizeY = 10;

    public DestroyableScenery[] landSceneryObjects;

    public int unlockLevel = 1;
    public int coinCost = 10;

    public GameObject zoneObject;

    public GameObject menuObject;

    public Transform camObject;

    public int landAreaNumber = 0;

    public MapController.ObjectTypes[] sceneryTypes = new MapController.ObjectTypes[] { MapController.ObjectTypes.Netural };

    void Awake()
    {
    }

	// Use this for initialization
	void Start () 
    {
        for (int x = 0; x < landSceneryObjects.Length; x++)
        {
            landSceneryObjects[x].CreateScenery();
        }

        SetLandRestricted();

        TileMenus tileMenus = TileMenus.Instance();
        // The five TileMenus lists are appended together, so one index refers to the same menu in
        // each list.
        tileMenus.menuObjects.Add(menuObject);
        tileMenus.objectTileIDs.Add(MapController.ObjectTypes.LandRestricted);
        tileMenus.menuCenterCam.Add(camObject);
        tileMenus.isBuildingMenu.Add(false);
        tileMenus.buildingNames.Add(transform.name);
	}


    public void LoadObject(System.Xml.XmlDocument xmlDoc)
    {
		// Only the element's presence matters; its text is never read.
		System.Xml.XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("lA"+transform.name);
		foreach(System.Xml.XmlNode xmlNode in xmlNodeList)
		{
			if(xmlNode.Name == "lA"+transform.name)
			{
				hasUnlockedLand = true;
				RemoveLandRestriction();
			}
		}
    }

    public void SaveObject(System.Xml.XmlDocument xmlDoc)
    {
        if (hasUnlockedLand == true)
        {
            //XML Element
            System.Xml.XmlElement xmlRoot = xmlDoc.DocumentElement;
            System.Xml.XmlElement identityRoot = xmlDoc.CreateElement("lA" + transform.name);
            // The string saved
            identityRoot.InnerText = "unlocked";

            //Append XML
            xmlRoot.AppendChild(identityRoot);
        }
    }


    public void SetLandRestricted()
    {
        MapController mapController = MapController.Instance();

        float mapMax = mapController.mapWidth*mapController.mapHeight;


        for (int x = 0; x < landSizeX; x++)
        {
            for (int y = 0; y < landSizeY; y++)
            {
                // Tiles are stored row by row: a block starting at (5,2) on a 40-wide map has its
                // first tile at 2·40+5 = 85.
                int arrayPos = ((int)startLandTile.y+y) * (int)mapController.mapWidth + ((int)startLandTile.x+x); 

                
                if (arrayPos >= 0 && arrayPos < mapMax) // If inside bounds
                {
                    for (int z = 0; z < sceneryTypes.Length; z++)
                    {
                        // Only tiles whose type appears in sceneryTypes are locked; other types
                        // inside the block are left as they are.
                        if (mapController.mapGrid[arrayPos] == sceneryTypes[z])
                        {
                            mapController.mapGrid[arrayPos] = MapController.ObjectTypes.LandRestricted;
                            mapController.buildingNames[arrayPos] = transform.parent.name;
                            break;
                        }
                    }
                }
            }
        }
    }

    public void RemoveLandRestriction()
    {
        
        MapController mapController = MapController.Instance();

        float mapMax = mapController.mapWidth * mapController.mapHeight;

        hasUnlockedLand = true;
        zoneObject.SetActive(false);
        FarmAchievementManager.UnlockedLandArea(landAreaNumber);
        for (int x = 0; x < landSizeX; x++)
        {   
            for (int y = 0; y < landSizeY; y++)
            {
                int arrayPos = ((int)startLandTile.y+y) * (int)mapController.mapWidth + ((int)startLandTile.x+x); 
                
                // Only tiles that are still LandRestricted are reset to Netural, so anything
                // placed over them keeps its type.
                if (arrayPos >= 0 && arrayPos < mapMax && mapController.mapGrid[arrayPos] == MapController.ObjectTypes.LandRestricted)
                {
                   mapController.mapGrid[arrayPos] = MapController.ObjectTypes.Netural;
                   mapController.buildingNames[arrayPos] = string.Empty;
                }
            }
        }

        for (int x = 0; x < landSceneryObjects.Length; x++)
        {	
            // Scenery is created again once the tiles are free, and the scenery menus are created
            // only on this path.
            landSceneryObjects[x].CreateScenery();
            landSceneryObjects[x].CreateMenu();
        }
    }

    public bool isLocationInArea(int pos)
    {
        MapController mapController = MapController.Instance();
        // This reverses the row-by-row index: 85 on a 40-wide map gives x 5 and y 2, inside a
        // block starting at (5,2).
        int x = pos % (int)mapController.mapWidth;
        int y = pos / (int)mapController.mapWidth;
        Vector2 currentPos = new Vector2(x, y);

        // The bounds are half-open, so a 10-wide block starting at x 5 covers x 5 to 14.
        if (startLandTile.x <= currentPos.x && startLandTile.x + landSizeX > currentPos.x  && startLandTile.y <= currentPos.y && startLandTile.y + landSizeY > currentPos.y)
        {
            return true;
        }

        return false;
    }

    public bool isUnlocked()
    {
        return hasUnlockedLand;
    }
}
