/*
 * Fills the barn and silo, checks that the barn lists its items by count, upgrades each store with
 * its tools, and checks the box shown when tools run out; after a restart the HUD's info menu
 * shows the upgraded limits. NewFarm, shared with ShopTests, starts a farm and clears its opening
 * popups so tests begin with the map free.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class StorageTests
{
	const string Barn = "Panel(Map)/Farm/BarnBuilding/";
	const string Silo = "Panel(Map)/Farm/SiloBuilding/";

	// A new farm, past the level 1 popup and the welcome message.
	public static PlayerLoop NewFarm(string folder)
	{
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		Farm.ClosePopups(loop);
		return loop;
	}

	[Fact]
	public void TheBarnListsItsItemsByCountAndBothUpgradeForTheirToolsOrShowTheGemBox()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = NewFarm(folder);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		ObjectValues values = ObjectValues.Instance();
		amounts.AddObject(MapController.ObjectTypes.Milk, 3, true);
		amounts.AddObject(MapController.ObjectTypes.Eggs, 7, true);
		amounts.AddObject(MapController.ObjectTypes.Hammer, values.GetBarnUpgradeAmount(0), true);
		// One upgrade's worth of hammers and spanners, so the first upgrade of each succeeds and
		// the second finds none.
		amounts.AddObject(MapController.ObjectTypes.Spanner, values.GetSiloUpgradeAmount(0), true);

		loop.Tap(Barn + "MapObjects/MapSprite");
		loop.Wait(1);
		Transform grid = GameObject.Find(Barn + "Menu/Storage/Content").transform;
		// Orders the grid's cells by -y * 10 + x, so a higher row sorts first and cells in a row
		// go left to right, before reading each cell's label.
		string[] counts = grid.Cast<Transform>().OrderBy(t => -t.localPosition.y * 10 + t.localPosition.x)
			.Select(t => t.FindChild("Label").GetComponent<tk2dTextMesh>().text).ToArray();
		Assert.Equal(new[] { "7", "3", "2", "2", "1" }, counts);

		loop.Tap(Barn + "Menu/Upgrade/UpgradeButton");
		// The upgrade spends all the hammers it took.
		Assert.Equal(0, amounts.GetObject(MapController.ObjectTypes.Hammer));
		int barnLimit = values.GetBarnUpgradeLimit(1);
		Assert.Equal("13 / " + barnLimit, Farm.Text(Barn + "Menu/ProgressLabel"));
		Assert.Equal(barnLimit + " to " + values.GetBarnUpgradeLimit(2), Farm.Text(Barn + "Menu/Upgrade/UpgradeAmountLabel"));
		loop.Tap(Barn + "Menu/Upgrade/UpgradeButton");
		Assert.Equal("No Hammers!", AVMsgBox.Current.title);
		loop.Answer(false);

		// The first tap closes the barn's menu, the second opens the silo's.
		loop.Tap(Silo + "MapObjects/MapSprite");
		loop.Tap(Silo + "MapObjects/MapSprite");
		loop.Wait(1);
		loop.Tap(Silo + "Menu/Upgrade/UpgradeButton");
		Assert.Equal(0, amounts.GetObject(MapController.ObjectTypes.Spanner));
		int siloLimit = values.GetSiloUpgradeLimit(1);
		Assert.Equal("0 / " + siloLimit, Farm.Text(Silo + "Menu/ProgressLabel"));
		loop.Tap(Silo + "Menu/Upgrade/UpgradeButton");
		Assert.Equal("No Spanners!", AVMsgBox.Current.title);
		Farm.NoExceptions();
		loop.Quit();

		loop = Farm.Start(folder);
		loop.Wait(2);
		loop.Tap("Panel(Hud)/Buttons/ShopInfoButton");
		loop.Wait(0.1f);
		// The limits read here come from the save, showing that both upgrades were kept.
		Assert.Equal("11 / " + barnLimit, Farm.Text("Panel(Hud)/Menus/ShopInfoMenu/BarnLimits"));
		Assert.Equal("0 / " + siloLimit, Farm.Text("Panel(Hud)/Menus/ShopInfoMenu/SiloLimits"));
		Farm.NoExceptions();
	}
}
