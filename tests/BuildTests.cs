/*
 * Builds through the build menu, moves a held building, and checks the grid and the save across
 * restarts. The tests read MapController's grid cells through Tile to see which object type each
 * tile holds. Placement goes through BuildingPlacer directly or through the menu's ok button.
 * Timed construction sites are checked live, after a restart, and after time away written into the
 * save.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BuildTests
{
	/// <summary>
	/// Each build menu tab's list is this path plus the tab index, as in list + "1" for Tab1.
	/// </summary>
	const string list = "Panel(Hud)/Menus/BuildMenu/List";
	/// <summary>
	/// Taps confirm the placement shown by the CreateBuilding cursor.
	/// </summary>
	const string ok = "Panel(Map)/CreateBuilding/OkButton";
	/// <summary>
	/// Prefix of the ghost copy a held building becomes while it is being moved.
	/// </summary>
	const string ghost = "Panel(Map)/BuildingMoveObject/";

	// Closes the level-up popups and the welcome message a new farm shows.
	static MapController.ObjectTypes Tile(int x, int y)
	{
		// The grid is stored row by row, so Tile(2, 20) reads mapGrid[20 * MainScene.mapSize + 2].
		return MapController.Instance().mapGrid[y * MainScene.mapSize + x];
	}

	[Fact]
	public void TheMenuBuildsForThePriceOnATimedSiteAndFencesSideBySideJoin()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		// Level 3 is reached so the menu's costs and unlock labels can be read at that level.
		Farm.AtLevel(loop, 3);
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		Assert.Equal("250", Farm.Text(list + "0/Content/BakeryShop/Cost"));
		Assert.Equal("Unlock At 14", Farm.Text(list + "0/Content/DogHouse/Unlock"));

		loop.Tap("Panel(Hud)/Menus/BuildMenu/Tab1");
		loop.Tap(list + "1/Content/CowHouse");
		int coins = levels.coinsAmount, gems = levels.diamondsAmount;
		loop.Tap(ok);
		// Confirming the cow house takes 150 coins at once, before the site finishes.
		Assert.Equal(150, coins - levels.coinsAmount);
		loop.Wait(1);
		const string site = "Panel(Map)/Buildings/BuildingConstruction(Clone)/MapObjects/";
		// One second into the construction, the site's timer reads 29s.
		Assert.Equal("29s", Farm.Text(site + "TimeRemaining"));
		// The timer and the speed-up sit just above the site, on the screen.
		float siteY = GameObject.Find(site + "BuildingConstruction").transform.position.y;
		foreach(string above in new[] { "TimeRemaining", "ConstructSpeedUpButton" }){
			// Each element must sit 0.1 to 0.5 world units above the site and inside the screen's
			// height.
			Assert.InRange(GameObject.Find(site + above).transform.position.y - siteY, 0.1f, 0.5f);
			Assert.InRange(PlayerLoop.ScreenPoint(site + above).y, 0, Screen.height);
		}
		Vector3 speedup = PlayerLoop.ScreenPoint(site + "ConstructSpeedUpButton");
		loop.Tap(speedup.x, speedup.y);
		Assert.True(levels.diamondsAmount < gems);
		Assert.NotNull(GameObject.Find("Panel(Map)/Buildings/CowBuilding1/Animal"));
		// The finished pen marks nine grid cells as CowHouse.
		Assert.Equal(9, MapController.Instance().mapGrid.Count(type => type == MapController.ObjectTypes.CowHouse));

		// Fences keep the cursor open, one tile on, until the coins run out.
		levels.coinsAmount = 50;
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		loop.Tap("Panel(Hud)/Menus/BuildMenu/Tab3");
		loop.Tap(list + "3/Content/WoodFence");
		loop.Drag("Panel(Map)/CreateBuilding/BuildingImage", "Panel(Map)/Waypoints/MapEntrance");
		// With 50 coins, the first two fences take 20 each and leave 10. The third tap then asks
		// for 10 more, as the message title shows.
		loop.Tap(ok);
		loop.Tap(ok);
		loop.Tap(ok);
		Assert.Equal("You Need 10 Coins", AVMsgBox.Current.title);
		Assert.Equal(10, levels.coinsAmount);
		loop.Answer(true);
		loop.Wait(6);
		FenceObject[] fences = Object.FindObjectsOfType<FenceObject>();
		Assert.Equal(2, fences.Length);
		foreach(FenceObject fence in fences){
			// Two fences placed side by side each show their Straight piece.
			Assert.True(fence.transform.parent.Find("MapObjects").Find("Straight").gameObject.activeSelf);
		}
		Farm.NoExceptions();
	}

	[Fact]
	public void AHeldBuildingMovesOrGoesBackAndEachKindIsThereAfterARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		Farm.ClosePopups(loop);
		string[] kinds = { "CowBuilding", "FeedingBuilding", "FlowerBee", "BananaTree", "WoodFence", "Bench", "Soil" };
		for(int i = 0; i < kinds.Length; i++){
			// The first kind goes on tile (16, 24) and the rest on (5 * i, 32): BananaTree, i = 3,
			// goes on (15, 32). Tile positions are scaled by 320 into the placer's coordinates.
			BuildingPlacer.Instance().SpawnBuildingWithName(kinds[i], SceneMap.TileToWorld(i == 0 ? 16 : 5 * i, i == 0 ? 24 : 32) * 320, false);
		}
		// Two lone fences whose x and y run together alike, 1 23 and 12 3.
		BuildingPlacer.Instance().SpawnBuildingWithName("WoodFence", SceneMap.TileToWorld(1, 23) * 320, false);
		BuildingPlacer.Instance().SpawnBuildingWithName("WoodFence", SceneMap.TileToWorld(12, 3) * 320, false);
		loop.Wait(1);
		string[] pieces = { "Right", "Left", "Bottom", "Top", "Single", "Straight" };
		foreach(FenceObject fence in Object.FindObjectsOfType<FenceObject>()){
			Transform fenceMap = fence.transform.parent.Find("MapObjects");
			// Every fence here stands alone, including the one in kinds at (30, 32), so Single is
			// its only active piece.
			Assert.Equal(new[] { "Single" }, pieces.Where(piece => fenceMap.Find(piece).gameObject.activeSelf));
		}

		const string pen = "Panel(Map)/Buildings/CowBuilding0/MapObjects/MapSprite";
		// Holding the pen for 1.2 s turns it into the ghost, which is then dragged.
		loop.Hold(pen, 1.2f);
		loop.Drag(ghost + "BuildingMove", "Panel(Map)/Waypoints/MapEntrance");
		loop.Tap(ghost + "BuildMoveCancelButton");
		Assert.Equal(MapController.ObjectTypes.CowHouse, Tile(16, 24));
		// The cancel restores the pen's old cells and leaves its target cells empty.
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(2, 20));
		loop.Hold(pen, 1.2f);
		loop.Drag(ghost + "BuildingMove", "Panel(Map)/Waypoints/MapEntrance");
		loop.Tap(ghost + "BuildMoveOkButton");
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(16, 24));
		Assert.Equal(MapController.ObjectTypes.CowHouse, Tile(2, 20));
		// The move is saved with the pen on its new tiles.
		Assert.Contains("<bP>CowBuilding,1,19,", File.ReadAllText(Path.Combine(folder, "save.xml")));
		// A soil (size 1) left as a site at the quit.
		Farm.AtLevel(loop, 3);
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		loop.Tap(list + "0/Content/Soil");
		loop.Drag("Panel(Map)/CreateBuilding/BuildingImage", "Panel(Map)/Plane/PlaneBase");
		loop.Tap(ok);
		loop.Wait(1);
		// The site is found as the indexes of BuildingConstruct cells; a size-1 soil gives exactly
		// one.
		int[] site = Enumerable.Range(0, MainScene.mapSize * MainScene.mapSize).Where(i => MapController.Instance().mapGrid[i] == MapController.ObjectTypes.BuildingConstruct).ToArray();
		Assert.Single(site);
		loop.Quit();

		loop = Farm.Start(folder);
		loop.Wait(1);
		Assert.Equal(MapController.ObjectTypes.CowHouse, Tile(2, 20));
		for(int i = 1; i < kinds.Length; i++){
			// Each kind after the first is read back by GetTypeFromName at its spawn tile.
			Assert.Equal(GlobalConstants.GetTypeFromName(kinds[i]), Tile(5 * i, 32));
		}
		// The fence at (12, 3) must be restored as its own, not as the one at (1, 23).
		Assert.Equal(MapController.ObjectTypes.WoodFence, Tile(12, 3));
		Farm.ClosePopups(loop);
		// The site is still under construction after the restart and becomes soil within 30 s.
		// That gives two soil cells, counting the one spawned from kinds.
		Assert.All(site, i => Assert.Equal(MapController.ObjectTypes.BuildingConstruct, MapController.Instance().mapGrid[i]));
		loop.Wait(30);
		Assert.Equal(MapController.ObjectTypes.Soil, MapController.Instance().mapGrid[site[0]]);
		Assert.Equal(2, MapController.Instance().mapGrid.Count(type => type == MapController.ObjectTypes.Soil));

		// A bakery site (20 s a frame) 6 s in and 20 s away: the first frame takes 14, the next 6.
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		loop.Tap(list + "0/Content/BakeryShop");
		loop.Drag("Panel(Map)/CreateBuilding/BuildingImage", "Panel(Map)/Waypoints/RoadEast");
		loop.Tap(ok);
		loop.Wait(6.5f);
		loop.Quit();
		Farm.Away(folder, 20);
		loop = Farm.Start(folder);
		loop.Wait(1);
		Assert.Contains(Farm.Text("Panel(Map)/Buildings/BuildingConstruction(Clone)/MapObjects/TimeRemaining"), new[] { "32s", "33s" });
		Farm.NoExceptions();
	}
}
