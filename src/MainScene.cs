/*
 * Build lays out the main scene in one pass. It registers the prefab sets and makes the camera. It
 * then puts each manager on its own child of a root "Managers" object and fills the fields an
 * inspector would otherwise set. SceneHud.Build lays out the HUD under the camera before
 * SceneMap.Build lays out the map, because the map binds objects that SceneHud keeps in its static
 * fields. SaveSystem is made last, since some of its references are read from SceneMap's static
 * fields once the map is built.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's main scene as code: the camera with the HUD, the managers, and the map with its
/// starting buildings, land and visitors' paths. Objects are created and their inspector fields
/// set before any Awake runs, as a loaded scene is. The map is 40 x 40 tiles; tile (x, y) sits at
/// ((x + y) * 0.1, (x - y) * 0.05).
/// </summary>
public class MainScene
{
	/// <summary>
	/// Used for both width and height, so the map is square; by the position formula, tile (39, 0)
	/// sits at (3.9, 1.95) and tile (0, 39) at (3.9, -1.95).
	/// </summary>
	public const int mapSize = 40;

	public static void Build()
	{
		UiPrefabs.Register();
		BuildingPrefabs.Register();

		GameObject cameraObject = new GameObject("Main Camera");
		cameraObject.tag = "MainCamera";
		// An orthographic size of 1 shows scene y from -1 to 1 around the camera, which is why
		// SceneHud keeps its rows between about -0.85 and 0.9.
		cameraObject.AddComponent<Camera>().orthographicSize = 1;
		// With no rotation the camera looks along +z from z = -10, so anything at a greater z is
		// in front of it; the HUD, a child at local z 1, sits 9 units ahead.
		cameraObject.transform.position = new Vector3(3f, 0f, -10f);
		CameraMover cameraMover = cameraObject.AddComponent<CameraMover>();

		// Each manager gets its own child named after its type; SceneHud finds the FacebookManager
		// again by that child name, so renaming it breaks the lookup.
		Transform managers = SceneBuilder.Child(null, "Managers").transform;
		ObjectValues objectValues = SceneBuilder.Component<ObjectValues>(managers, "ObjectValues");
		MapController mapController = SceneBuilder.Component<MapController>(managers, "MapController");
		LevelCheat levelCheat = SceneBuilder.Component<LevelCheat>(managers, "LevelCheat");
		ObjectAmounts objectAmounts = SceneBuilder.Component<ObjectAmounts>(managers, "ObjectAmounts");
		LevelUpSystem levelUpSystem = SceneBuilder.Component<LevelUpSystem>(managers, "LevelUpSystem");
		SceneBuilder.Component<RaycastManager>(managers, "RaycastManager");
		SoundManager soundManager = SceneBuilder.Component<SoundManager>(managers, "SoundManager");
		SceneBuilder.Component<NotificationManager>(managers, "NotificationManager");
		HUDController hudController = SceneBuilder.Component<HUDController>(managers, "HUDController");
		SceneBuilder.Component<AnalyticsTimer>(managers, "AnalyticsTimer");
		BuildingPlacer buildingPlacer = SceneBuilder.Component<BuildingPlacer>(managers, "BuildingPlacer");
		// BuildingSave lives on the BuildingPlacer's object, and this one instance goes to both
		// BuildingPlacer and SaveSystem below.
		BuildingSave buildingSave = buildingPlacer.gameObject.AddComponent<BuildingSave>();
		TileMenus tileMenus = SceneBuilder.Component<TileMenus>(managers, "TileMenus");
		ForegroundMenus foregroundMenus = SceneBuilder.Component<ForegroundMenus>(managers, "ForegroundMenus");
		TutorialManager tutorialManager = SceneBuilder.Component<TutorialManager>(managers, "TutorialManager");
		MessagesManager messagesManager = SceneBuilder.Component<MessagesManager>(managers, "MessagesManager");
		MessagesSheetLoader messagesSheetLoader = messagesManager.gameObject.AddComponent<MessagesSheetLoader>();
		MissionManager missionManager = SceneBuilder.Component<MissionManager>(managers, "MissionManager");
		missionManager.gameObject.AddComponent<MissionSheetLoader>().missionManager = missionManager;
		JobManager jobManager = SceneBuilder.Component<JobManager>(managers, "JobManager");
		AchivementManager achivementManager = SceneBuilder.Component<AchivementManager>(managers, "AchivementManager");
		GiveRandomItem giveRandomItem = SceneBuilder.Component<GiveRandomItem>(managers, "GiveRandomItem");
		ObjectFlySpawner objectFlySpawner = SceneBuilder.Component<ObjectFlySpawner>(managers, "ObjectFlySpawner");
		ObjectTimeUpdater objectTimeUpdater = SceneBuilder.Component<ObjectTimeUpdater>(managers, "ObjectTimeUpdater");
		MoveController moveController = SceneBuilder.Component<MoveController>(managers, "MoveController");
		MoveBuilding moveBuilding = SceneBuilder.Component<MoveBuilding>(managers, "MoveBuilding");
		SceneBuilder.Component<FacebookManager>(managers, "FacebookManager");
		ServerSave serverSave = SceneBuilder.Component<ServerSave>(managers, "ServerSave");
		// ServerSave gets its user-creation component on its own object and the LevelCheat
		// switches through fields, not through a lookup.
		serverSave.serverCreateUser = serverSave.gameObject.AddComponent<ServerCreateUser>();
		serverSave.levelCheat = levelCheat;

		// These match a tile's size in pixels: a step in x moves (0.1, 0.05) and a step in y moves
		// (0.1, -0.05), so a tile spans 0.2 x 0.1 units. At 320 pixels a unit that is 64 x 32, the
		// same as BuildingPlacer's gridElementSize.
		mapController.gridSizeWidth = 64;
		mapController.gridSizeHeight = 32;
		mapController.mapWidth = mapSize;
		mapController.mapHeight = mapSize;
		// The tile labels hang under a parent made inactive first, so they exist for MapController
		// to write into but do not show.
		Transform tileLabels = SceneBuilder.Inactive(SceneBuilder.Child(managers, "TileLabels")).transform;
		mapController.currentTileLabel = SceneBuilder.Text(tileLabels, "Tile", "");
		mapController.currentTileTypeLabel = SceneBuilder.Text(tileLabels, "TileType", "");
		mapController.currentTileBuildingLabel = SceneBuilder.Text(tileLabels, "TileBuilding", "");

		messagesSheetLoader.sheetName = "Messages";
		messagesManager.messageSheetLoader = messagesSheetLoader;
		buildingPlacer.buildingSave = buildingSave;
		buildingPlacer.gridElementSize = new Vector2(64, 32);
		tileMenus.touchOpenTime = 0.5;
		moveController.touchMoveTime = 0.05;
		moveController.touchPinchTime = 0.05;

		soundManager.oneShotSource = soundManager.gameObject.AddComponent<AudioSource>();
		soundManager.repeatingSource = soundManager.gameObject.AddComponent<AudioSource>();
		// One clip per SoundClips name, in enum order, so clips[i] belongs to the value at index
		// i. Each is an empty clip (no samples, one channel, 44100 Hz) named after its value.
		string[] clipNames = System.Enum.GetNames(typeof(SoundManager.SoundClips));
		soundManager.clips = new AudioClip[clipNames.Length];
		for(int i = 0; i < clipNames.Length; i++){
			soundManager.clips[i] = AudioClip.Create(clipNames[i], 0, 1, 44100, false);
		}

		SceneHud.Build(cameraObject.transform, levelUpSystem, foregroundMenus, hudController, missionManager, jobManager, achivementManager, messagesManager, tutorialManager, objectFlySpawner, moveBuilding, managers);

		SceneMap.Build(mapController, objectAmounts, levelUpSystem, buildingPlacer, tileMenus, moveController, giveRandomItem, jobManager, tutorialManager, moveBuilding, foregroundMenus);

		tutorialManager.cameraMover = cameraMover;

		// Made after SceneMap.Build, because the building references it takes come from SceneMap's
		// static fields.
		SaveSystem saveSystem = SceneBuilder.Component<SaveSystem>(managers, "SaveSystem");
		saveSystem.buildingSave = buildingSave;
		saveSystem.bugBuilding = SceneMap.bugBuilding;
		saveSystem.metalDetectorBuilding = SceneMap.metalDetector;
		saveSystem.shopBuilding = SceneMap.shopBuilding;
		saveSystem.sceneryObject = SceneMap.sceneryObject;
		saveSystem.objectTimeUpdater = objectTimeUpdater;
		saveSystem.serverSave = serverSave;
	}
}
