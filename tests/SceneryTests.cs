/*
 * Buys a land area and clears its scenery with a tool and with gems, then checks after a restart
 * that the area and the cleared tiles stay open. Tile reads the map grid row by row, so tile (28,
 * 13) is index 13 * mapSize + 28. DragTool taps the scenery, waits for the camera, then drags the
 * tool button onto it.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SceneryTests
{
	const string Land = "Panel(Map)/LandAreas/LandArea1/";

	static MapController.ObjectTypes Tile(int x, int y)
	{
		return MapController.Instance().mapGrid[y * MainScene.mapSize + x];
	}

	// Opens the tool menu of a piece of scenery, lets the camera settle on it and drags the tool
	// onto it.
	static void DragTool(PlayerLoop loop, string scenery)
	{
		loop.Tap(scenery + "Scenery/MapSprite");
		loop.Wait(3);
		loop.Drag(scenery + "Menu/ToolButton", scenery + "Scenery/MapSprite");
	}

	[Fact]
	public void BoughtLandIsClearedWithToolsOrGemsAndStaysSoAfterARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		levels.addXp(ObjectValues.Instance().GetXpLevelAmounts());
		// 150 coins is 50 short of the area's 200, so the first purchase fails with No Coins.
		levels.coinsAmount = 150;
		// The area's first column, tile (28, 13).
		Vector3 tile = Camera.main.WorldToScreenPoint(SceneMap.TileToWorld(28, 13));
		loop.Tap(tile.x, tile.y);
		Assert.Equal("Click to Buy for Only 200 Coins!", Farm.Text(Land + "Menu/Panel/Unlock/Cost"));
		loop.Tap(Land + "Menu/Panel/Unlock/BuyButton");
		Assert.Equal("No Coins", AVMsgBox.Current.title);
		loop.Answer(true);
		// After that box the tile is still restricted: nothing was bought.
		Assert.Equal(MapController.ObjectTypes.LandRestricted, Tile(28, 13));
		// Fifty more makes exactly the 200 price, so the purchase leaves 0 coins.
		levels.addCoin(50);
		loop.Tap(tile.x, tile.y);
		loop.Tap(Land + "Menu/Panel/Unlock/BuyButton");
		Assert.Equal(0, levels.coinsAmount);
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(28, 13));

		// One axe, used up by the tree, which frees tile (31, 7).
		ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Axe, 1, false);
		DragTool(loop, Land + "Sceneries/BigTree1/");
		Assert.Equal(0, ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Axe));
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(31, 7));
		int gems = levels.diamondsAmount;
		// No pickaxe is held, so the rock shows No Resources and stays until Yes pays the
		// pickaxe's gem cost.
		DragTool(loop, Land + "Sceneries/BigRock1/");
		Assert.Equal("No Resources", AVMsgBox.Current.title);
		Assert.Equal(MapController.ObjectTypes.BigRock, Tile(35, 11));
		loop.Answer(true);
		Assert.Equal(gems - ObjectValues.Instance().GetGemCost(MapController.ObjectTypes.Pickaxe), levels.diamondsAmount);
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(35, 11));
		loop.Quit();
		Farm.NoExceptions();

		loop = Farm.Start(folder);
		loop.Wait(1);
		Assert.Null(GameObject.Find(Land + "Zone"));
		Assert.Null(GameObject.Find(Land + "Sceneries/BigTree1"));
		Assert.Null(GameObject.Find(Land + "Sceneries/BigRock1"));
		Assert.Equal(MapController.ObjectTypes.Netural, Tile(31, 7));
		Farm.NoExceptions();
	}
}
