/*
 * Keeps the farm map as a flat, row-major list of tile types, with a parallel list of building
 * names, and converts between screen or world positions and isometric tile coordinates. Every
 * conversion scales the tile size by the static zoomLevel, which MoveController changes through
 * the static zoom methods, so results depend on the zoom at the moment of the call. Awake sizes
 * both lists to mapWidth times mapHeight and registers the shared instance, so it must run before
 * the grid is read. Each frame, Update finds the tile under the pointer, stores it in roundedX,
 * roundedY and mapOffset, and shows it on the labels. Pressing Escape runs the close-or-quit
 * chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MapController : MonoBehaviour
{
	/// <summary>
	/// Base tile footprint in the same units as positions after they are multiplied by scaleValue;
	/// the conversions below multiply it by zoomLevel.
	/// </summary>
	public int gridSizeWidth;
	public int gridSizeHeight;
	/// <summary>
	/// Map size in tiles. Every use casts it to int, so any fraction is dropped.
	/// </summary>
	public float mapHeight;
	public float mapWidth;
	/// <summary>
	/// Factor that converts camera world coordinates into the units of gridSizeWidth and
	/// gridSizeHeight before projecting.
	/// </summary>
	public float scaleValue = 320;	
	public static MapController managerInstance;		
	
	public GameObject mapTileObject;
	
	/// <summary>
	/// Indexed by the offset y * mapWidth + x. It always has the same length as buildingNames, and
	/// both lists share that index.
	/// </summary>
	public List<ObjectTypes> mapGrid = new List<ObjectTypes>();

	public tk2dTextMesh currentTileLabel;
	public tk2dTextMesh currentTileTypeLabel;
	public tk2dTextMesh currentTileBuildingLabel;

	public List<string> buildingNames = new List<string>();
	
	/// <summary>
	/// Written by Update, and also by isInGrid and GetWorldToTileOffset, so a read gives the result
	/// of whichever of these ran last.
	/// </summary>
	public int mapOffset;
	public int roundedX;
	public int roundedY;
	
	System.Collections.ArrayList originalGrid = new System.Collections.ArrayList();

	/// <summary>
	/// Static, so every conversion in this class and every zoom change from MoveController share
	/// one value.
	/// </summary>
	private static float zoomLevel = 1f;
	public static float globalScale = 0.8f;	
	
	/// <summary>
	/// Each member's position is its integer value. ObjectAmounts uses that value as a list index
	/// and saves counts in this order, so inserting a member in the middle shifts every later value
	/// and misreads older saves.
	/// </summary>
	public enum ObjectTypes {
		CropComplete, //0 Crop complete
		Netural, //1 Normal Ground		
		Coin, //2
		
		Barn,//3 - Array 0
		Silo, //4	- Array 1
		
		FeedBuilding, //5 - Feed Mill
		BakeryShop, //6 - Bakery
		CowHouse, //7 - Cow House		
		      
		Soil, //8
		
		JobsBoard, //9  - Job Board	
		DogHouse, //10 Dog House		
		Shop, //11 Shop
		ChickenHouse, //12 - Chicken Coop
		SugarBuilding, // 13 Sugar Mill
		Flower, //14
		Flower2, //15
		CafeBuilding, //16 Cafe
		CandyHut, //17 Candy Factory
		PigHouse, //18 Pig House
		BeeHive, //19 Bee House
		CheeseryBuilding, //20 Cheese House	
		Restraunt, //21 Restaurant
		PotionShop, // 22 Potion Shop	
		BugBuilding, //23 Bug Factory
		 //24 -Environment Decor
		BigTree, //24
		SmallTree, //25
		BigRock, //26
		SmallRock, //27
		
		Wheat, //28 - Crops - Start
		Corn, //29		
		Milk, //30
		Bread, //31
		Milkshake, //32
		CowFeed, //33
		Banana, //34
		Berry, //35
		Grass, //36
		Sugar, //37
		SugarCane, //38
		Donut, //39
		Butterfly, //40
		Honey, //41
		Eggs, //42
		ChickenFeed, //43
		Bacon, //44
		Waffle, //45
		FullEnglish, //46
		CornSyrup, //47
		CandyFloss, //48
		MarshMallows, //49
		ToffeeApple, //50
		Apple, //51
		PigFeed, //52
		Bee, //53
		Cheddar, //54
		SunFlower, //55
		Spaghetti, //56
		Pizza, //57
		Tomato, //58
		Peppers, //59		
		HoneyComb, //60
		Leather, //61
		Feather, //62
		Trotter, //63

		ButterflyDust, //64

		CowPotion, //65
		ChickenPotion, //66
		PigPotion, //67
		SunrisePotion, //68		
		BananaBread,
		ApplePie,
		FrostingSugar,
		
		BuildingConstruct,
		
		MapObstacle, //73
		BlueDye, //74 Dye
		GreenDye, //75 Dye
		PinkDye, //76 Dye
		RedDye, //77 Dye
		DyeBuilding, // 78 Dye Factory
		
		MetalDetector, //79 Tool
		Hammer, //80
		Gem, //81
		Pickaxe, //82
		Jackhammer, //83
		
		Axe, //84 Tool
		Chainsaw, //85
		Spanner, //86
		
		WoodFence, //87
		HedgeFence, //88
		BrickWall, //89
		GoldWall, //90

		Bench, //91
		Lamppost, //92
		Haybail, //93
		Fountain, //94
		Statue, //95

		Cricket, //96
		LadyBug, //97
		Spider, //98
		
		Flower3,
		Flower4,
		Flower5,
		
		BananaTree,
		AppleTree,
		BerryBush,
		
		LandRestricted,
		LadybugSpots,
		
		SpiderWeb,
		GreenShell,
	};
	
	
	
	/// <summary>
	/// Logs an error when no instance has registered yet, but still returns the null field.
	/// </summary>
	public static MapController Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned Map Controller");			
		}
		return managerInstance;
	}
	

	/// <summary>
	/// Returns the reciprocal of the zoom, so a zoom of 2 gives 0.5 and a zoom of 0.8 gives 1.25.
	/// </summary>
	public static float GetScaleZoom(){
		return 1/zoomLevel;		
	}
	
	public static float GetScaleZoomRaw(){
		return zoomLevel;		
	}
	
	/// <summary>
	/// Adds to the zoom without any limit; MoveController does the clamping before it calls this.
	/// </summary>
	public static void AddScaleZoomRaw(float addAmount){
		zoomLevel += addAmount;		
	}
	
	public static void SetScaleZoom(float newScale){
		zoomLevel = newScale;		
	}		

	// Use this for initialization
	void Awake () {
		managerInstance = this;	
		
				// Each dimension is truncated to an int before multiplying. A 40 by 30 map gives
				// 1200 cells.
				int mapSize = (int)mapWidth * (int)mapHeight;
		
				// Runs mapSize times, starting every cell as plain ground with no building name.
				for(int i = 1; i < mapSize+1; i++){
					mapGrid.Add(ObjectTypes.Netural);//Land Object			
					buildingNames.Add(string.Empty);
				}
				
				for(int j = 0; j < mapSize; j++){
					originalGrid.Add(mapGrid[j]);
				}
	}	

	// Grid System.
	public Vector2 GetWorldToTile() {
		
		// Uses the live mouse position through the main camera, so this overload only makes sense
		// during input handling.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		// Inverse isometric projection. With a 64x32 tile at zoom 1, the point (64, 0) gives tileX
		// = (2 + 0) / 2 = 1 and tileY = -(0 - 2) / 2 = 1, which is tile (1,1).
		float tileX = ((worldPos.x / (tileWidth/2)) + (worldPos.y / (tileHeight/2))) / 2;
		float tileY = -((worldPos.y / (tileHeight/2)) - (worldPos.x / (tileWidth/2))) / 2;
		
		return new Vector2(Mathf.Round(tileX), Mathf.Round(tileY));		
	}
	
	/// <summary>
	/// Same projection as the parameterless overload, but takes a position already in scaled units;
	/// a Vector3 passed in loses its z.
	/// </summary>
	public Vector2 GetWorldToTile(Vector2 pos) {
		
		Vector3 worldPos = pos;
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		float tileX = ((worldPos.x / (tileWidth/2)) + (worldPos.y / (tileHeight/2))) / 2;
		float tileY = -((worldPos.y / (tileHeight/2)) - (worldPos.x / (tileWidth/2))) / 2;
		
		return new Vector2(Mathf.Round(tileX), Mathf.Round(tileY));		
	}
	
	/// <summary>
	/// Rounds to the nearest tile, then turns it into a list index. With mapWidth 40, tile (3,2)
	/// gives 2 * 40 + 3 = 83. The offset is not range-checked, and roundedX and roundedY are
	/// overwritten as a side effect.
	/// </summary>
	public int GetWorldToTileOffset(Vector2 pos) {
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		float tileX = ((pos.x / (tileWidth/2)) + (pos.y / (tileHeight/2))) / 2;
		float tileY = -((pos.y / (tileHeight/2)) - (pos.x / (tileWidth/2))) / 2;
		
		roundedX = (int)Mathf.Round(tileX);
		roundedY = (int)Mathf.Round(tileY);

		return roundedY * (int)mapWidth + roundedX;
	}
	
	/// <summary>
	/// Snaps the mouse to the nearest tile, then projects that tile back, giving the tile's anchor
	/// rather than the raw pointer.
	/// </summary>
	public Vector2 GetTileToWorld(int objectScale) {
		
		Vector2 tilePos = GetWorldToTile(Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue);

		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		Vector2 newPos;	
		// Forward isometric projection, the inverse of GetWorldToTile. With a 64x32 tile at zoom
		// 1, tile (1,1) gives x = 2 * 32 = 64 and y = 0.
		newPos.x = (tilePos.x + tilePos.y) * tileWidth/2;
		newPos.y = (tilePos.x - tilePos.y) * tileHeight/2;
		
		// Shifts wider objects right by half a tile for each extra tile of size. At zoom 1 with a
		// tile width of 64, objectScale 3 adds 2 * 32 = 64.
		newPos.x += (objectScale-1)*(tileWidth/2);
		
		return newPos;
	}
	
	/// <summary>
	/// Snaps an arbitrary scaled position to its tile first, then projects it like the overload
	/// above.
	/// </summary>
	public Vector2 GetTileToWorld(Vector3 tilePosition, int objectScale) {
		
		Vector2 tilePos = GetWorldToTile(tilePosition);

		float tileWidth = zoomLevel* gridSizeWidth ;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		Vector2 newPos;	
		newPos.x = (tilePos.x + tilePos.y) * tileWidth/2;
		newPos.y = (tilePos.x - tilePos.y) * tileHeight/2;
		
		newPos.x += (objectScale-1)*(tileWidth/2);
		
		return newPos;
	}
	
	/// <summary>
	/// Takes tile coordinates directly, with no snapping, so fractional tiles give fractional
	/// positions.
	/// </summary>
	public Vector2 GetTilePosToWorld(Vector3 tilePosition, int objectScale) {		
		Vector2 tilePos = tilePosition;
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		Vector2 newPos;	
		newPos.x = (tilePos.x + tilePos.y) * tileWidth/2;
		newPos.y = (tilePos.x - tilePos.y) * tileHeight/2;
		
		newPos.x += (objectScale-1)*(tileWidth/2);
		
		return newPos;
	}


	//Get Pivot Point.
	public Vector2 GetPivotWorldPos(Vector2 centerPos, int objectScale ){		
		// Undoes the objectScale shift added by the GetTileToWorld methods, returning to the
		// unshifted tile anchor; objectScale 1 returns centerPos unchanged.
		return new Vector2(centerPos.x - ((objectScale-1) * (zoomLevel*gridSizeWidth/2)), centerPos.y);
	}
	
	public Vector2 GetPivotWorldPosConstruction(Vector2 centerPos, int objectScale){
				
		// Always removes half a tile width, the same as GetPivotWorldPos with objectScale 2,
		// whatever objectScale is passed.
		return new Vector2(centerPos.x - (zoomLevel*gridSizeWidth/2), centerPos.y);
	}
	/// <summary>
	/// Each Escape press closes only the first open layer, checked in this order; the quit dialog
	/// appears only when none of them is open.
	/// </summary>
	void OpenApplicationQuit () {
	
		if(TileMenus.Instance().isInMenu){
			TileMenus.Instance().HideMenus();
			return;
		}
		
		if(ForegroundMenus.Instance().isMenusOpen){
			ForegroundMenus.Instance().HideMenus();
			return;
		}
		
		if(LevelUpSystem.Instance().levelUpObject.activeSelf){
			LevelUpSystem.Instance().levelUpObject.GetComponent<LevelUpPopup>().Close(0);
			return;
		}

		if(TutorialManager.Instance().isMenuIsOpen()){
			TutorialManager.Instance().HideAllTutorial();
			return;
		}
		
		if(MessagesManager.Instance().isShowing()){
			MessagesManager.Instance().CompletedMessage(0);
			return;
		}
			
		// Quitting happens only inside the callback, after the player answers yes.
		AVMsgBox.Show("Quit?", "Would you like to Quit Farm All Day?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response){
			if(response == AVMsgBoxResponse.YES){
				Application.Quit();
			}
		});		
				
	}	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) ){
			OpenApplicationQuit();			
		}
	
		// Repeats the GetWorldToTile projection inline, because the unrounded results are needed
		// to fill the shared rounded fields.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		float tileX = ((worldPos.x / (tileWidth/2)) + (worldPos.y / (tileHeight/2))) / 2;
		float tileY = -((worldPos.y / (tileHeight/2)) - (worldPos.x / (tileWidth/2))) / 2;
		
		roundedX = (int)Mathf.Round(tileX);
		roundedY = (int)Mathf.Round(tileY);
		
		mapOffset = (roundedY * (int)mapWidth) + roundedX;
		
		currentTileLabel.text = roundedX + "," + roundedY;
		
		// Guards the list lookups, since a pointer off the map gives a negative offset or one past
		// the end.
		if(mapOffset >= 0 && mapOffset < mapGrid.Count){
			
			currentTileTypeLabel.text =  mapGrid[mapOffset].ToString();
			
			currentTileBuildingLabel.text = buildingNames[mapOffset].ToString();
		}else{
			currentTileTypeLabel.text =  "Out of Range";
			
			currentTileBuildingLabel.text = "Out of Range";
		}
	}
	
	public bool isInGrid(){
		
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * scaleValue;
		
		float tileWidth = zoomLevel* gridSizeWidth;
		float tileHeight = zoomLevel* gridSizeHeight;
		
		float tileX = ((worldPos.x / (tileWidth/2)) + (worldPos.y / (tileHeight/2))) / 2;
		float tileY = -((worldPos.y / (tileHeight/2)) - (worldPos.x / (tileWidth/2))) / 2;
		
		roundedX = (int)Mathf.Round(tileX);
		roundedY = (int)Mathf.Round(tileY);
						
		// Checks each axis separately against the map size in whole tiles, as Awake made the grid.
		return ((roundedX >= 0 && roundedX < (int)mapWidth) && (roundedY >= 0 && roundedY < (int)mapHeight));
	}
	
	public bool isInGrid(Vector2 aPosition) {
				
		// Casting drops the fraction, so coordinates already rounded by GetWorldToTile pass
		// through unchanged. Like the parameterless overload, this overwrites roundedX and
		// roundedY.
		roundedX = (int)aPosition.x;
		roundedY = (int)aPosition.y;
						
		return ((roundedX >= 0 && roundedX < (int)mapWidth) && (roundedY >= 0 && roundedY < (int)mapHeight));
	}
	

	/// <summary>
	/// No bounds check here; an offset outside 0 to mapGrid.Count - 1 makes the list indexer throw.
	/// buildingNames is left unchanged.
	/// </summary>
	public void SetMapCell(int tileOffset, MapController.ObjectTypes mapCellID){		
		mapGrid[tileOffset] = mapCellID;
	}	
}
