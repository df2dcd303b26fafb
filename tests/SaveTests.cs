/*
 * Checks that a changed farm survives quit and reload: added coins, corn less the one planted, a
 * cow house with its animal and a growing corn crop return, and the crop's timer moves on by the
 * time away. Place, which other test classes share, sets every BuildingPlacer field before calling
 * PlaceBuilding, so the building type, prefab and size all agree.
 */
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class SaveTests
{
	public static GameObject Place(string name, MapController.ObjectTypes type, bool isBuilding, int tileX, int tileY)
	{
		BuildingPlacer placer = BuildingPlacer.Instance();
		placer.buildingName = name;
		placer.buildingPrefabName = "Buildings/" + name;
		placer.buildingSize = GlobalConstants.GetBuildingSize(name);
		placer.objectType = type;
		placer.isBuilding = isBuilding;
		// TileToWorld gives the tile's world position, which is scaled by 320 before placement.
		return placer.PlaceBuilding(SceneMap.TileToWorld(tileX, tileY) * 320, false, false);
	}

	[Fact]
	public void AChangedFarmIsTheSameAfterQuitAndItsTimersMoveOnByTheTimeAway()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		LevelUpSystem.Instance().addCoin(250);
		ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Corn, 3, false);
		GameObject pen = Place("CowBuilding", MapController.ObjectTypes.CowHouse, true, 20, 24);
		GameObject soil = Place("Soil", MapController.ObjectTypes.Soil, false, 24, 16);
		loop.Wait(1);
		loop.Tap(soil.name);
		loop.Drag("Panel(Map)/CropMenus/PlantMenu/Corn", soil.name);
		Crop crop = soil.transform.FindChild("SoilBuilding").GetComponent<Crop>();
		Assert.True(crop.hasBeenPlanted);
		loop.Wait(2);
		loop.Quit();
		Farm.NoExceptions();

		// The timer asserted below has run about 2 s before the quit, 20 s away and 1 s after
		// restart, about 23 s, hence the range 23 to 30.
		Farm.Away(folder, 20);

		loop = Farm.Start(folder);
		loop.Wait(1);
		Assert.Equal("750", Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
		// Three corn added, one planted.
		Assert.Equal(2, ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Corn));
		Assert.NotNull(GameObject.Find(pen.name).transform.FindChild("Animal").GetComponent<Animal>());
		crop = GameObject.Find(soil.name).transform.FindChild("SoilBuilding").GetComponent<Crop>();
		Assert.Equal("Corn", crop.cropName);
		Assert.False(crop.isFinished);
		Assert.InRange(crop.timer.timePassed, 23, 30);
		Farm.NoExceptions();
	}
}
