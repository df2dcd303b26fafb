/*
 * Plants wheat on soil tiles through the crop menus, watches the growth sprites, speeds up and
 * harvests into the silo. Soil tiles are placed by setting BuildingPlacer's fields directly, and
 * the Sprite helper reads each tile's current growth sprite name. The second test covers planting
 * without seed and harvesting into a full silo, each answered through a message box.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class CropTests
{
	const MapController.ObjectTypes Wheat = MapController.ObjectTypes.Wheat;
	const string Menus = "Panel(Map)/CropMenus/";

	/// <summary>
	/// Each field is set before PlaceBuilding, because the placer places whatever these fields
	/// describe.
	/// </summary>
	static GameObject Soil(int x, int y)
	{
		BuildingPlacer placer = BuildingPlacer.Instance();
		placer.buildingName = "Soil";
		placer.buildingPrefabName = "Buildings/Soil";
		placer.buildingSize = 1;
		placer.objectType = MapController.ObjectTypes.Soil;
		placer.isBuilding = false;
		return placer.PlaceBuilding(SceneMap.TileToWorld(x, y) * 320, false, false);
	}

	static string Sprite(GameObject soil)
	{
		// Names run "soil", then "wheat0", "wheat1" and "wheat2" as the crop grows.
		return soil.transform.FindChild("Soil").GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	static void Plant(PlayerLoop loop, GameObject a, GameObject b)
	{
		loop.Tap(a.name);
		// Tapping a opens the plant menu, and the seed is dragged across both tiles in one stroke.
		loop.Drag(Menus + "PlantMenu/Wheat", a.name, b.name);
	}

	[Fact]
	public void CropsPlantedOverTwoTilesGrowSpeedUpAndHarvestIntoTheSilo()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(2);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		amounts.AddObject(Wheat, 3, true);
		// Tile (21,6) comes first, and its name must not be taken for tile (2,16)'s.
		Soil(21, 6);
		GameObject a = Soil(2, 16), b = Soil(2, 17);
		loop.Wait(1);

		Plant(loop, a, b);
		// Planting two tiles uses two of the three seeds, leaving 1.
		Assert.Equal(1, amounts.GetObject(Wheat));
		Assert.Equal("wheat0", Sprite(b));
		loop.Wait(12);
		Assert.Equal("wheat1", Sprite(b));

		loop.Tap(a.name);
		loop.Wait(1);
		// Thirteen seconds after planting, 6 s of growth remain.
		Assert.Equal("6s", Farm.Text(Menus + "CropProgress/TimeLeft"));
		int gems = LevelUpSystem.Instance().diamondsAmount;
		// The speed-up ripens only the tapped tile and costs gems, while b ripens by itself 9 s
		// later.
		loop.Tap(Menus + "CropProgress/SpeedupButton");
		Assert.Equal("wheat2", Sprite(a));
		Assert.True(LevelUpSystem.Instance().diamondsAmount < gems);
		loop.Wait(9);
		Assert.Equal("wheat2", Sprite(b));

		int silo = amounts.siloBuilding.totalCrops;
		loop.Tap(a.name);
		loop.Drag(Menus + "HarvestMenu/Sickle", a.name, b.name);
		Assert.Equal(silo + 4, amounts.siloBuilding.totalCrops);
		// Two tiles put 4 into the silo, so the wheat count goes from 1 to 5.
		Assert.Equal(5, amounts.GetObject(Wheat));
		Assert.Equal("4 / 10", Farm.Text("Panel(Hud)/TopBar/XPLabel"));
		Assert.Equal("soil", Sprite(a));

		Plant(loop, a, b);
		// Replanting both tiles uses two of the five seeds, leaving 3.
		Assert.Equal(3, amounts.GetObject(Wheat));
		Assert.Equal("wheat0", Sprite(b));
		Farm.NoExceptions();
	}

	[Fact]
	public void WithNoSeedPlantingOffersToBuyOneAndWithTheSiloFullHarvestingOffersTheUpgrade()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(2);
		GameObject a = Soil(2, 16), b = Soil(2, 17);
		loop.Wait(1);
		Plant(loop, a, b);
		// With no wheat stored, planting brings the "No Crop" box, and answering yes leaves one
		// seed.
		Assert.Equal("No Crop", AVMsgBox.Current.title);
		Assert.Equal("soil", Sprite(a));
		loop.Answer(true);
		Assert.Equal(1, ObjectAmounts.Instance().GetObject(Wheat));

		// With that one seed, only the first tile of the stroke is planted.
		loop.Drag(Menus + "PlantMenu/Wheat", a.name, b.name);
		Assert.Equal("wheat0", Sprite(a));
		Assert.Equal("soil", Sprite(b));
		loop.Wait(21);
		SiloBuilding silo = ObjectAmounts.Instance().siloBuilding;
		// The limit leaves room for a single crop, so the harvest is refused and the tile stays
		// ripe.
		silo.totalLimit = silo.totalCrops + 1;
		loop.Tap(a.name);
		loop.Drag(Menus + "HarvestMenu/Sickle", a.name);
		Assert.Equal("Silo Full!", AVMsgBox.Current.title);
		Assert.Equal("wheat2", Sprite(a));
		Farm.NoExceptions();
	}
}
