using UnityEngine;

/// <summary>
/// Drag button (the sickle) that harvests finished crops: every CropComplete tile the pointer
/// crosses puts its crop into the silo and goes back to plain soil.
/// </summary>
public class HarvestCrop : DragButton
{
	// A planted seed comes back as two crops.
	const int harvestAmount = 2;

	private MapController mapController;
	private SiloBuilding siloBuilding;

	protected override void OnButtonHold()
	{
		int mapOffset = mapController.GetWorldToTileOffset(Camera.main.ScreenToWorldPoint(Input.mousePosition) * mapController.scaleValue);
		if(!mapController.isInGrid() || mapController.mapGrid[mapOffset] != MapController.ObjectTypes.CropComplete){
			return;
		}
		if(!siloBuilding.canAddCrop(harvestAmount)){
			if(!AVMsgBox.IsShowingDialog()){
				TileMenus.Instance().BarnSiloAskToUpgrade(false);
			}
			return;
		}
		GameObject soil = GameObject.Find("Soil" + mapController.roundedX + "_" + mapController.roundedY);
		Crop crop = soil.transform.FindChild("SoilBuilding").GetComponent<Crop>();
		MapController.ObjectTypes cropType = crop.originalType;
		ObjectAmounts.Instance().AddObject(cropType, harvestAmount, false);
		MissionManager.Instance().UpdateMission(harvestAmount, cropType, SubMission.SubMissionType.CollectCrop);
		AchivementManager.Instance().AddObjectToList(cropType, AchivementManager.AchivementTypes.Crop, harvestAmount);
		ObjectFlySpawner.Instance().SpawnObject(soil.transform.position, cropType);
		GiveRandomItem.Instance().GiveItem(GiveRandomItem.Instance().GetCropDropChanceForLevel(LevelUpSystem.Instance().currentLevel), true, soil.transform.position);

		// The tile is plain soil again, and its crop no longer counts as planted.
		mapController.SetMapCell(mapOffset, MapController.ObjectTypes.Soil);
		crop.isFinished = false;
		crop.originalType = MapController.ObjectTypes.Soil;
		crop.tileSprite.SetSprite("soil");
		SaveSystem.Instance().SaveGame();
	}

	protected override void OnButtonExit()
	{
		TileMenus.Instance().HideMenus();
	}

	void Start()
	{
		mapController = MapController.Instance();
		siloBuilding = ObjectAmounts.Instance().siloBuilding;
		DragStart();
	}

	void Update()
	{
		DragUpdate();
	}
}
