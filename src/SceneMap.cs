/*
 * Builds the main scene's map at run time through SceneBuilder, then wires the new objects into
 * the managers passed to Build and into SceneHud's static fields. Build first sets tileMenus, map
 * and farm, which the helper methods build under, and then calls the helpers in an order that some
 * of them rely on. Tile coordinates become positions through TileToWorld. Each starting building
 * goes through StartingBuilding, which adds one entry to each of TileMenus' parallel building
 * lists. Build reads SceneHud's barn and silo limits, build menu, buttons and farm-house menu, so
 * these must exist before it runs.
 */
using UnityEngine;
using System.Collections.Generic;
using Step = TutorialObjective.TutorialObjectiveTypes;

/// <summary>
/// The main scene's map, "Panel(Map)": the buildings parent, the visitors and their walking graph,
/// the starting buildings (Barn, Silo, Shop, the jobs board, the bug lab, the metal detector) with
/// their menus, a locked land area with scenery, the sea, the plane, the build and move cursors and
/// the unlock warning. Objects the save system binds are kept in the static fields.
/// </summary>
public class SceneMap
{
	/// <summary>
	/// Each of these is set by Build and stays null until Build runs; running Build again replaces
	/// them.
	/// </summary>
	public static BugBuilding bugBuilding;
	public static MetalDetectorMenu metalDetector;
	public static ShopBuilding shopBuilding;
	public static SceneryObject sceneryObject;

	/// <summary>
	/// The helper methods share these instead of taking them as arguments. Build sets tileMenus and
	/// map before any helper runs, and sets farm only after the crop menus and the walking graph
	/// are built.
	/// </summary>
	static TileMenus tileMenus;
	static Transform map;
	static Transform farm;

	// The world position of tile (x, y) at zoom 1.
	public static Vector3 TileToWorld(float x, float y, float z = 0)
	{
		// Each step in x moves 0.1 right and 0.05 up, and each step in y moves 0.1 right and 0.05
		// down; tile (10, 12) lands at (2.2, -0.1).
		return new Vector3((x + y) * 0.1f, (x - y) * 0.05f, z);
	}

	public static void Build(MapController mapController, ObjectAmounts objectAmounts, LevelUpSystem levelUpSystem, BuildingPlacer buildingPlacer,
		TileMenus menus, MoveController moveController, GiveRandomItem giveRandomItem, JobManager jobManager, TutorialManager tutorialManager,
		MoveBuilding moveBuilding, ForegroundMenus foregroundMenus)
	{
		// StartingBuilding and BuildLand add entries to these menus, so this is assigned before
		// any building is made.
		tileMenus = menus;
		// This is a root object that MoveController receives as panelMap. Every later object is
		// built under it, except the unlock warning.
		map = SceneBuilder.Child(null, "Panel(Map)").transform;
		moveController.panelMap = map.gameObject;
		buildingPlacer.panelObject = SceneBuilder.Child(map, "Buildings");
		SceneBuilder.Child(map, "AI Characters");
		BuildingPrefabs.CropMenus(map, tileMenus);
		BuildPaths(levelUpSystem);
		// Not the map itself: TileMenus takes a menu whose grandparent holds "CropMenus" for a
		// soil tile's.
		farm = SceneBuilder.Child(map, "Farm").transform;

		// The barn and silo are built before the HUD limits and the random-item giver point at
		// them. BuildShop runs before BuildCreateBuilding, which copies shopBuilding.
		// BuildJobsBoard runs before BuildTutorial, which looks up JobBuilding under farm.
		BarnBuilding barn = BuildBarn();
		SiloBuilding silo = BuildSilo();
		objectAmounts.barnBuilding = barn;
		objectAmounts.siloBuilding = silo;
		giveRandomItem.barn = barn;
		// Build dereferences SceneHud.barnLimits and siloLimits here, so both must already be set.
		SceneHud.barnLimits.barnBuilding = barn;
		SceneHud.siloLimits.siloBuilding = silo;
		shopBuilding = BuildShop();
		BuildJobsBoard(jobManager);
		bugBuilding = BuildBugLab();
		metalDetector = BuildMetalDetector();
		BuildLand();
		BuildSea();
		BuildCreateBuilding(tutorialManager);
		BuildMoveBuilding(moveBuilding);
		// The arrow's parent starts hidden, 0.5 nearer the camera than the map plane.
		tutorialManager.arrowWorld = SceneBuilder.Inactive(SceneBuilder.Child(map, "ArrowWorld", 0f, 0f, -0.5f)).transform;
		// The arrow bobs about the place the tutorial moves its parent to.
		BobUpDown arrowBob = SceneBuilder.Sprite(tutorialManager.arrowWorld, "Arrow", "arrow").gameObject.AddComponent<BobUpDown>();
		arrowBob.speed = 6;
		arrowBob.bobAmount = 0.05f;
		// This runs last among the map builders because its stages point at the jobs board and at
		// SceneHud's build button.
		BuildTutorial(tutorialManager);

		// The warning is created with no parent, so it is a scene root and not a child of the map.
		// Its text starts empty.
		GameObject unlockWarning = SceneBuilder.Text(null, "UnlockWarningObj", "").gameObject;
		unlockWarning.AddComponent<UnlockWarning>();
		// The warning rises and fades out, then hides itself until the next one.
		MoveFade fade = unlockWarning.AddComponent<MoveFade>();
		fade.moveDirection = new Vector3(0f, 0.2f, 0f);
		fade.fadeTime = 1.5;
	}

	// The visitors' walking graph along the road on row 20, entered at MapEntrance.
	static void BuildPaths(LevelUpSystem levelUpSystem)
	{
		Transform paths = SceneBuilder.Child(map, "Waypoints").transform;
		// names[i] is placed at tiles[i] on row 20, so the two arrays must stay the same length.
		// MapEntrance at tile (2, 20) lands at (2.2, -0.9, -0.05).
		string[] names = { "MapEntrance", "RoadWest", "ShopEntrance", "RoadEast", "RightCorner" };
		int[] tiles = { 2, 8, 14, 26, 38 };
		GameObject[] nodes = new GameObject[names.Length];
		for(int i = 0; i < names.Length; i++){
			nodes[i] = SceneBuilder.Child(paths, names[i]);
			nodes[i].transform.position = TileToWorld(tiles[i], 20, -0.05f);
			nodes[i].tag = "Waypoints";
		}
		// Each node links only to its neighbours, which makes a chain: MapEntrance leads only to
		// RoadWest, ShopEntrance to RoadWest and RoadEast, and RightCorner back to RoadEast.
		for(int i = 0; i < nodes.Length; i++){
			List<GameObject> links = new List<GameObject>();
			if(i > 0){
				links.Add(nodes[i - 1]);
			}
			if(i < nodes.Length - 1){
				links.Add(nodes[i + 1]);
			}
			nodes[i].AddComponent<NodeConnection>().nodeConnections = links.ToArray();
		}
		// Only ShopEntrance (index 2) gets a trigger box, 0.1 square. Reordering names would move
		// the trigger to a different node.
		SceneBuilder.Box(nodes[2], 0.1f, 0.1f).isTrigger = true;
		// The level-up system's spawnPoint is the first node in the chain, MapEntrance.
		levelUpSystem.spawnPoint = nodes[0].transform;
	}

	// A starting building: root "name" with "MapObjects" at its footprint's tile (the map sprite
	// with a box tagged Building, and CenterCamera), the inactive "Menu", registered with TileMenus.
	static Transform StartingBuilding(string name, MapController.ObjectTypes type, int size, int tileX, int tileY, out GameObject menu)
	{
		Transform root = SceneBuilder.Child(farm, name).transform;
		Transform mapObjects = SceneBuilder.Child(root, "MapObjects").transform;
		// The footprint shifts right by 0.1 for each tile of size beyond one. The barn, size 3 at
		// (10, 12), gets (2.2, -0.1) plus 0.2, which is (2.4, -0.1, 0).
		mapObjects.position = TileToWorld(tileX, tileY) + new Vector3((size - 1) * 0.1f, 0f, 0f);
		// The sprite name is the building's name, so each starting building needs a sprite with
		// that name. The sprite rises 0.05 per tile of size, which is 0.15 for size 3.
		tk2dSprite sprite = SceneBuilder.Sprite(mapObjects, "MapSprite", name, 0f, 0.05f * size);
		sprite.gameObject.tag = "Building";
		// The box is 0.2 per tile wide and 0.1 per tile plus 0.1 high, so a size-3 building gets a
		// 0.6 by 0.4 box.
		SceneBuilder.Box(sprite.gameObject, 0.2f * size, 0.1f * size + 0.1f);
		Transform centerCamera = SceneBuilder.Child(mapObjects, "CenterCamera").transform;
		menu = SceneBuilder.Inactive(SceneBuilder.Child(root, "Menu"));
		SceneMotion.BuildingMenu(menu, mapObjects, size);
		// These five TileMenus lists are parallel: each call appends one entry to every list, so a
		// building has the same index in all five. Appending to only some of them would misalign
		// every later building.
		tileMenus.menuObjects.Add(menu);
		tileMenus.objectTileIDs.Add(type);
		tileMenus.menuCenterCam.Add(centerCamera);
		tileMenus.isBuildingMenu.Add(true);
		tileMenus.buildingNames.Add(name);
		return root;
	}

	static StorageUpdate StorageList(Transform menu, ObjectValues.ObjectGroupType type)
	{
		Transform content;
		// Places a scroll area 0.2 above the menu's centre with StorageUpdate on it, and the
		// area's Content child holds the grid. The type and sprite lists are given new empty
		// lists, so they are not null.
		tk2dUIScrollableArea area = SceneBuilder.ScrollArea(menu, "Storage", out content, 0f, 0.2f);
		StorageUpdate storage = area.gameObject.AddComponent<StorageUpdate>();
		storage.storageType = type;
		storage.scrollList = area;
		storage.gridListObject = content.gameObject;
		storage.objectTypes = new List<MapController.ObjectTypes>();
		storage.objectSpriteName = new List<string>();
		return storage;
	}

	/// <summary>
	/// Both labels are returned through out parameters, so a caller can write them straight into
	/// its building's fields. The two buttons sit 0.5 either side of a block that is 0.6 below the
	/// menu's centre.
	/// </summary>
	static UpgradeSiloBarn UpgradeButtons(Transform menu, out tk2dTextMesh upgradeLabel, out tk2dTextMesh upgradeAmountLabel)
	{
		Transform upgrade = SceneBuilder.Child(menu, "Upgrade", 0f, -0.6f).transform;
		upgradeLabel = SceneBuilder.Text(upgrade, "UpgradeLabel", "", 0f, 0.1f);
		upgradeAmountLabel = SceneBuilder.Text(upgrade, "UpgradeAmountLabel", "", 0f, -0.05f);
		UpgradeSiloBarn upgradeSiloBarn = upgrade.gameObject.AddComponent<UpgradeSiloBarn>();
		upgradeSiloBarn.upgradeButton = SceneBuilder.Button(upgrade, "UpgradeButton", 0.5f, 0f, 0.3f, 0.2f);
		upgradeSiloBarn.secondUpgradeButton = SceneBuilder.Button(upgrade, "TabletUpgradeButton", -0.5f, 0f, 0.3f, 0.2f);
		return upgradeSiloBarn;
	}

	static BarnBuilding BuildBarn()
	{
		GameObject menu;
		Transform root = StartingBuilding("BarnBuilding", MapController.ObjectTypes.Barn, 3, 10, 12, out menu);
		BarnBuilding barn = SceneBuilder.Component<BarnBuilding>(root, "Barn");
		barn.progressBar = SceneBuilder.Bar(menu.transform, "ProgressBar", 0f, 0.7f);
		barn.progressLabel = SceneBuilder.Text(menu.transform, "ProgressLabel", "", 0f, 0.7f, -0.01f);
		barn.storageAmounts = StorageList(menu.transform, ObjectValues.ObjectGroupType.Produce);
		// The out arguments write the two labels directly into the barn's upgradeLabel and
		// upgradeAmountLabel fields.
		UpgradeSiloBarn upgrade = UpgradeButtons(menu.transform, out barn.upgradeLabel, out barn.upgradeAmountLabel);
		upgrade.barn = barn;
		// Only the barn's upgrade block sets isBarn; the silo's block sets its silo field instead.
		upgrade.isBarn = true;
		return barn;
	}

	static SiloBuilding BuildSilo()
	{
		GameObject menu;
		Transform root = StartingBuilding("SiloBuilding", MapController.ObjectTypes.Silo, 3, 10, 16, out menu);
		SiloBuilding silo = SceneBuilder.Component<SiloBuilding>(root, "Silo");
		silo.progressBar = SceneBuilder.Bar(menu.transform, "ProgressBar", 0f, 0.7f);
		silo.progressLabel = SceneBuilder.Text(menu.transform, "ProgressLabel", "", 0f, 0.7f, -0.01f);
		// The silo's storage list is not stored in a field. Its StorageUpdate component lives on
		// the scroll area under the silo's menu.
		StorageList(menu.transform, ObjectValues.ObjectGroupType.Crop);
		UpgradeSiloBarn upgrade = UpgradeButtons(menu.transform, out silo.upgradeLabel, out silo.upgradeAmountLabel);
		upgrade.silo = silo;
		return silo;
	}

	// The shop: four slots on the front store, the star rating, and the screen that picks an
	// item from the barn or the silo to sell.
	static ShopBuilding BuildShop()
	{
		GameObject menu;
		// The shop is size 2 at tile (14, 18), which shares its x tile with ShopEntrance at (14,
		// 20) on the visitors' road.
		Transform root = StartingBuilding("ShopBuilding", MapController.ObjectTypes.Shop, 2, 14, 18, out menu);
		ShopBuilding shop = SceneBuilder.Component<ShopBuilding>(root, "Shop");
		// The alert is a hidden sprite on the shop's map sprite, 0.3 up and just in front of it.
		shop.alert = SceneBuilder.Inactive(SceneBuilder.Sprite(root.FindChild("MapObjects"), "Alert", "alert", 0.1f, 0.3f, -0.01f).gameObject);
		SceneMotion.MapAlert(shop.alert);
		GameObject front = SceneBuilder.Child(menu.transform, "ShopFront");
		// Both arrays hold one entry per slot and are matched by index.
		shop.queueButtons = new ButtonHandler[4];
		shop.shopQueueButtons = new ShopQueueUI[4];
		for(int i = 0; i < 4; i++){
			// Slot i sits at x = -0.75 + 0.5i, which gives -0.75, -0.25, 0.25 and 0.75. Each slot
			// is 0.45 wide, leaving 0.05 between neighbours.
			ButtonHandler slot = SceneBuilder.Button(front.transform, "Slot" + i, -0.75f + 0.5f * i, 0f, 0.45f, 0.6f);
			ShopQueueUI slotUI = slot.gameObject.AddComponent<ShopQueueUI>();
			// The full, empty and locked views are children 0.01 in front of the slot sprite. Each
			// slot starts with only its empty or its locked view active.
			slotUI.fullObject = SceneBuilder.Inactive(SceneBuilder.Child(slot.transform, "Full", 0f, 0f, -0.01f));
			slotUI.objectImage = SceneBuilder.Sprite(slotUI.fullObject.transform, "Image", "missingFile");
			slotUI.objectAmountLabel = SceneBuilder.Text(slotUI.fullObject.transform, "Amount", "", 0f, -0.15f);
			slotUI.objectCostLabel = SceneBuilder.Text(slotUI.fullObject.transform, "Cost", "", 0f, -0.25f);
			slotUI.emptyObject = SceneBuilder.Sprite(slot.transform, "Empty", "emptySlot", 0f, 0f, -0.01f).gameObject;
			slotUI.speedupObject = SceneBuilder.Inactive(SceneBuilder.Child(slot.transform, "Locked", 0f, 0f, -0.01f));
			slotUI.speedupCost = SceneBuilder.Text(slotUI.speedupObject.transform, "Cost", "");
			// The last two slots start locked, to be unlocked for gems.
			slotUI.isSpeedUp = i > 1;
			slotUI.emptyObject.SetActive(!slotUI.isSpeedUp);
			slotUI.speedupObject.SetActive(slotUI.isSpeedUp);
			shop.queueButtons[i] = slot;
			shop.shopQueueButtons[i] = slotUI;
		}
		// Ten stars, all hidden, sit 0.5 above the front store at x from -0.45 to 0.45 in steps of
		// 0.1.
		shop.starRatingObjects = new GameObject[10];
		for(int i = 0; i < 10; i++){
			shop.starRatingObjects[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(front.transform, "Star" + i, "star", -0.45f + 0.1f * i, 0.5f).gameObject);
		}
		shop.shopBackButton = SceneBuilder.Inactive(SceneBuilder.Child(menu.transform, "ShopBackButton", -0.9f, 0.6f));
		shop.objectSelectMenu = SceneBuilder.Inactive(SceneBuilder.Child(menu.transform, "SelectMenu"));

		ShopSelectBuilding select = SceneBuilder.Component<ShopSelectBuilding>(shop.objectSelectMenu.transform, "SelectItem");
		select.shopBuilding = shop;
		// The screen's backdrop takes the taps that miss its controls, so they don't close it.
		SceneBuilder.Box(select.gameObject, 2.4f, 1.6f).center = new Vector3(0.1f, 0.1f, 0.01f);
		select.shopObject = front;
		select.shopBackButton = shop.shopBackButton;
		// This is the shop's own CenterCamera, which StartingBuilding created under MapObjects.
		select.centerCamera = root.FindChild("MapObjects/CenterCamera").gameObject;
		select.backToFrontStoreButton = SceneBuilder.Button(shop.shopBackButton.transform, "BackButton", 0f, 0f, 0.2f, 0.2f);
		// The two tabs span x -0.7 to -0.3 and -0.25 to 0.15. Each tab's Back sprite sits 0.01
		// behind it.
		select.changeToBarnButton = SceneBuilder.Button(select.transform, "BarnTab", -0.5f, 0.7f, 0.4f, 0.15f);
		select.changeToSiloButton = SceneBuilder.Button(select.transform, "SiloTab", -0.05f, 0.7f, 0.4f, 0.15f);
		select.barnButtonBack = SceneBuilder.Sprite(select.changeToBarnButton.transform, "Back", "tabBack", 0f, 0f, 0.01f);
		select.siloButtonBack = SceneBuilder.Sprite(select.changeToSiloButton.transform, "Back", "tabBack", 0f, 0f, 0.01f);
		select.barnSelect = StorageSelect(select.transform, "BarnSelect", ObjectValues.ObjectGroupType.Produce);
		select.siloSelect = StorageSelect(select.transform, "SiloSelect", ObjectValues.ObjectGroupType.Crop);
		// Only the barn list is hidden here, so at build time the silo list is the one shown.
		select.barnSelect.SetActive(false);
		select.objectTypeSprite = SceneBuilder.Sprite(select.transform, "ItemSprite", "", 0.8f, 0.4f);
		select.objectTypeLabel = SceneBuilder.Text(select.transform, "ItemName", "", 0.8f, 0.2f);
		select.objectAmountLabel = SceneBuilder.Text(select.transform, "Amount", "", 0.8f, 0f);
		select.objectMoneyLabel = SceneBuilder.Text(select.transform, "Price", "", 0.8f, -0.2f);
		select.visitorsLabel = SceneBuilder.Text(select.transform, "Visitors", "", 0.8f, 0.6f);
		// The minus and plus buttons sit 0.25 either side of x 0.8, where the amount and price
		// labels are, each on its label's row.
		select.minusAmountButton = SceneBuilder.Button(select.transform, "MinusAmount", 0.55f, 0f, 0.12f, 0.12f);
		select.addAmountButton = SceneBuilder.Button(select.transform, "AddAmount", 1.05f, 0f, 0.12f, 0.12f);
		select.minusMoneyButton = SceneBuilder.Button(select.transform, "MinusPrice", 0.55f, -0.2f, 0.12f, 0.12f);
		select.addMoneyButton = SceneBuilder.Button(select.transform, "AddPrice", 1.05f, -0.2f, 0.12f, 0.12f);
		select.addToShopButton = SceneBuilder.Button(select.transform, "AddToShop", 0.8f, -0.5f, 0.4f, 0.15f);
		return shop;
	}

	static GameObject StorageSelect(Transform parent, string name, ObjectValues.ObjectGroupType type)
	{
		Transform content;
		// This uses the same layout as StorageList but with ShopStorageList, placed 0.3 left and
		// 0.5 up. The caller receives the area's object so it can show or hide it as a tab.
		tk2dUIScrollableArea area = SceneBuilder.ScrollArea(parent, name, out content, -0.3f, 0.5f);
		ShopStorageList list = area.gameObject.AddComponent<ShopStorageList>();
		list.storageType = type;
		list.scrollList = area;
		list.gridListObject = content.gameObject;
		list.objectTypes = new List<MapController.ObjectTypes>();
		list.objectSpriteName = new List<string>();
		return area.gameObject;
	}

	// The jobs board: its menu opens the farm house on the Orders tab; the plane flies the orders.
	static void BuildJobsBoard(JobManager jobManager)
	{
		GameObject menu;
		Transform root = StartingBuilding("JobBuilding", MapController.ObjectTypes.JobsBoard, 3, 16, 10, out menu);
		// The JobBuilding component goes on a child named JobsBoard under the root, not on
		// MapObjects.
		SceneBuilder.Child(root, "JobsBoard").AddComponent<JobBuilding>();
		// SceneHud.farmHouseMenu must already be set, because it is handed over here as
		// menuToOpen.
		menu.AddComponent<OpenMenuEnable>().menuToOpen = SceneHud.farmHouseMenu;

		Transform planes = SceneBuilder.Child(map, "Plane").transform;
		Transform planeBase = SceneBuilder.Child(planes, "PlaneBase").transform;
		// Tile (18, 6) gives (2.4, 0.6). PlaneFlyAway at (40, -10) gives (3.0, 2.5) and
		// PlaneFlyBack at (0, 30) gives (3.0, -1.5). All three sit 0.1 in front of the map.
		planeBase.position = TileToWorld(18, 6, -0.1f);
		Transform flyAway = SceneBuilder.Child(planes, "PlaneFlyAway").transform;
		flyAway.position = TileToWorld(40, -10, -0.1f);
		Transform flyBack = SceneBuilder.Child(planes, "PlaneFlyBack").transform;
		flyBack.position = TileToWorld(0, 30, -0.1f);
		ButtonHandler planeButton = SceneBuilder.Button(planes, "AirPlane", 0f, 0f, 0.3f, 0.15f, "plane");
		// Button builds the plane at local (0, 0); setting its world position here puts it on its
		// base.
		planeButton.transform.position = planeBase.position;
		AirPlane airPlane = planeButton.gameObject.AddComponent<AirPlane>();
		airPlane.planeBase = planeBase;
		airPlane.planeFlyAway = flyAway;
		airPlane.planeFlyBack = flyBack;
		airPlane.planeButton = planeButton;
		airPlane.planePropAnimation = SceneBuilder.Component<tk2dSpriteAnimator>(planeButton.transform, "Propeller");
		// The shadow is a sibling of the plane, not a child, and FollowTransform makes it follow
		// the plane button.
		SceneBuilder.Sprite(planes, "PlaneShadow", "planeShadow").gameObject.AddComponent<FollowTransform>().followTransform = planeButton.transform;
		jobManager.airPlane = airPlane;
	}

	// The bug lab: research of the five bugs (in the bugResearch sheet's order), six levels each.
	static BugBuilding BuildBugLab()
	{
		GameObject menu;
		// The bug lab is size 2 at tile (20, 14), which gives a footprint box of 0.4 by 0.3.
		Transform root = StartingBuilding("BugLab", MapController.ObjectTypes.BugBuilding, 2, 20, 14, out menu);
		BugBuildingSpawn spawn = SceneBuilder.Component<BugBuildingSpawn>(root, "BugBuilding");
		spawn.alert = SceneBuilder.Inactive(SceneBuilder.Sprite(root.FindChild("MapObjects"), "Alert", "alert", 0.1f, 0.3f, -0.01f).gameObject);
		SceneMotion.MapAlert(spawn.alert);
		// BugBuilding goes on the menu object itself, and the backdrop box below is added to that
		// same object.
		BugBuilding lab = menu.AddComponent<BugBuilding>();
		spawn.bugBuilding = lab;
		Transform menuT = menu.transform;
		// The backdrop takes the taps that miss the controls, so they don't close the lab.
		SceneBuilder.Box(menu, 2.4f, 1.8f).center = new Vector3(0f, 0f, 0.01f);
		// bugs, the length of bugTypes, sets the size of the arrays built from it. bugCapacity and
		// bugLocked are written out as five entries each, so adding a sixth type also needs a
		// sixth entry in those two.
		lab.bugTypes = new MapController.ObjectTypes[] { MapController.ObjectTypes.Bee, MapController.ObjectTypes.Butterfly,
			MapController.ObjectTypes.LadyBug, MapController.ObjectTypes.Cricket, MapController.ObjectTypes.Spider };
		int bugs = lab.bugTypes.Length;
		lab.bugCapacity = new int[] { 10, 10, 10, 10, 10 };
		// Every level starts at zero, as the new array's default.
		lab.bugLevel = new int[bugs];
		lab.bugLocked = new bool[] { true, true, true, true, true };
		Transform content;
		SceneBuilder.ScrollArea(menuT, "BugList", out content, -0.9f, 0.6f);
		lab.scrollContentObject = content.gameObject;
		lab.bugButtons = new ButtonHandler[bugs];
		lab.unlockLabels = new tk2dTextMesh[bugs];
		lab.bugSprites = new GameObject[bugs];
		lab.bugItems = new GameObject[bugs];
		for(int i = 0; i < bugs; i++){
			// Buttons run down the scroll content 0.3 apart, from y 0 to -1.2 for five bugs, and
			// each is named after its bug type.
			lab.bugButtons[i] = SceneBuilder.Button(content, lab.bugTypes[i].ToString(), 0f, -0.3f * i, 0.4f, 0.25f);
			lab.bugItems[i] = lab.bugButtons[i].gameObject;
			lab.unlockLabels[i] = SceneBuilder.Text(lab.bugButtons[i].transform, "Label", "", 0f, -0.1f, -0.01f);
			// Each bug's large sprite is a hidden child of the menu, not of its button, and is
			// named with its type plus "Sprite".
			lab.bugSprites[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(menuT, lab.bugTypes[i] + "Sprite", lab.bugTypes[i].ToString(), 0f, 0.4f).gameObject);
		}
		lab.levelRewardLabels = new tk2dTextMesh[6];
		lab.levelRewardSprites = new tk2dSprite[6];
		lab.tickObjects = new GameObject[6];
		// Six reward sprites sit at x -0.3 to 0.7 in steps of 0.2. Each tick, at z -0.02, sits in
		// front of its amount label at -0.01.
		for(int i = 0; i < 6; i++){
			lab.levelRewardSprites[i] = SceneBuilder.Sprite(menuT, "Reward" + i, "", -0.3f + 0.2f * i, -0.1f);
			lab.levelRewardLabels[i] = SceneBuilder.Text(lab.levelRewardSprites[i].transform, "Amount", "", 0f, -0.08f, -0.01f);
			lab.tickObjects[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(lab.levelRewardSprites[i].transform, "Tick", "tick", 0f, 0f, -0.02f).gameObject);
		}
		lab.bugLabel = SceneBuilder.Text(menuT, "BugName", "", 0.3f, 0.7f);
		lab.bugDescription = SceneBuilder.Text(menuT, "Description", "", 0.3f, 0.55f);
		lab.currentLevelLabel = SceneBuilder.Text(menuT, "CurrentLevel", "", 0.3f, 0.2f);
		lab.capacityUpgradeButton = SceneBuilder.Button(menuT, "CapacityButton", 0.9f, 0.7f, 0.3f, 0.15f);
		lab.capacityButton = SceneBuilder.Text(lab.capacityUpgradeButton.transform, "Label", "", 0f, 0f, -0.01f);
		// The Start, Timer and ClaimReward blocks share the spot (0.3, -0.5). Their buttons end up
		// at y -0.6, -0.8 and -0.4 in the menu. Only Timer and ClaimReward start hidden.
		lab.startResearchObject = SceneBuilder.Child(menuT, "StartResearch", 0.3f, -0.5f);
		lab.requirementLabel = SceneBuilder.Text(lab.startResearchObject.transform, "Requirement", "", 0f, 0.15f);
		lab.startResearchButton = SceneBuilder.Button(lab.startResearchObject.transform, "StartButton", 0f, -0.1f, 0.5f, 0.15f);
		lab.researchLevelButton = SceneBuilder.Text(lab.startResearchButton.transform, "Label", "", 0f, 0f, -0.01f);
		lab.timerObject = SceneBuilder.Inactive(SceneBuilder.Child(menuT, "Timer", 0.3f, -0.5f));
		lab.timerLabel = SceneBuilder.Text(lab.timerObject.transform, "TimeLabel", "", 0f, 0.15f);
		lab.timerProgressBar = SceneBuilder.Bar(lab.timerObject.transform, "TimeBar", 0f, 0.05f);
		// Start, speed-up and collect show in turn, each on its own spot: one press never hits the next.
		lab.speedupButton = SceneBuilder.Button(lab.timerObject.transform, "SpeedupButton", 0f, -0.3f, 0.4f, 0.15f);
		lab.speedupLabel = SceneBuilder.Text(lab.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		lab.claimRewardObject = SceneBuilder.Inactive(SceneBuilder.Child(menuT, "ClaimReward", 0.3f, -0.5f));
		lab.collectButton = SceneBuilder.Button(lab.claimRewardObject.transform, "CollectButton", 0f, 0.1f, 0.4f, 0.15f);
		return lab;
	}

	// The metal detector: its map sprite toggles the dig menu, and dragged onto the map it digs.
	static MetalDetectorMenu BuildMetalDetector()
	{
		Transform root = SceneBuilder.Child(map, "MetalDetector").transform;
		// Tile (20, 24) gives (4.4, -0.2), 0.02 in front of the map. The detector is a child of
		// map, not of farm, and does not go through StartingBuilding, so TileMenus has no entry
		// for it.
		root.position = TileToWorld(20, 24, -0.02f);
		MetalDetectorMenu detector = root.gameObject.AddComponent<MetalDetectorMenu>();
		detector.menuButton = SceneBuilder.Button(root, "MapSprite", 0f, 0.05f, 0.2f, 0.15f, "metalDetector");
		detector.centerCamera = SceneBuilder.Child(root, "CenterCamera");
		// The menu starts hidden, 0.3 up and 0.3 in front of the detector.
		detector.menuObject = SceneBuilder.Inactive(SceneBuilder.Child(root, "Menu", 0f, 0.3f, -0.3f));
		detector.tryRemainingLabel = SceneBuilder.Text(detector.menuObject.transform, "TriesLeft", "", 0f, 0.1f);
		// The timer and the speed-up show only while the detector waits.
		detector.timerLabel = SceneBuilder.Text(detector.menuObject.transform, "Timer", "", 0f, 0f);
		detector.timerLabel.gameObject.SetActive(false);
		detector.speedupButton = SceneBuilder.Button(detector.menuObject.transform, "SpeedupButton", 0f, -0.12f, 0.3f, 0.12f);
		detector.speedupButton.gameObject.SetActive(false);
		detector.diamondSpeedupLabel = SceneBuilder.Text(detector.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		// MetalDetectorUse shares the MapSprite object with the button, because DragButton's
		// raycast must hit a box on its own object. A single press therefore reaches the
		// ButtonHandler and also starts a drag.
		MetalDetectorUse use = detector.menuButton.gameObject.AddComponent<MetalDetectorUse>();
		use.metalDetector = detector;
		// The drag sprite is a hidden child of the button. DragButton shows it on press and
		// records its starting position and scale in DragStart.
		use.dragSprite = SceneBuilder.Sprite(detector.menuButton.transform, "DragSprite", "metalDetector", 0f, 0f, -0.01f);
		use.dragSprite.gameObject.SetActive(false);
		return detector;
	}

	// A locked land area east of the farm with two pieces of scenery, and a rock on the farm that
	// is an obstacle. The tools clear scenery once its land is bought.
	static void BuildLand()
	{
		Transform landAreas = SceneBuilder.Child(map, "LandAreas").transform;
		LandArea land = SceneBuilder.Component<LandArea>(landAreas, "LandArea1");
		// The area covers tiles 28 to 37 by 4 to 13. Its zone sprite and camera point sit at (33,
		// 9), the start plus half the size, which is (4.2, 1.2).
		land.startLandTile = new Vector2(28, 4);
		land.landSizeX = 10;
		land.landSizeY = 10;
		land.unlockLevel = 2;
		land.coinCost = 200;
		land.landAreaNumber = 1;
		land.zoneObject = SceneBuilder.Sprite(land.transform, "Zone", "lockedZone", 0f, 0f, -0.01f).gameObject;
		land.zoneObject.transform.position = TileToWorld(33, 9, -0.01f);
		land.camObject = SceneBuilder.Child(land.transform, "CamPoint").transform;
		land.camObject.position = TileToWorld(33, 9);
		land.menuObject = SceneBuilder.Inactive(SceneBuilder.Child(land.transform, "Menu"));
		// UnlockLand hides its grandparent, the menu, once the land is bought.
		UnlockLand unlockLand = SceneBuilder.Component<UnlockLand>(SceneBuilder.Child(land.menuObject.transform, "Panel").transform, "Unlock");
		unlockLand.landArea = land;
		unlockLand.costMenu = SceneBuilder.Text(unlockLand.transform, "Cost", "", 0f, 0.1f);
		unlockLand.unlockMenu = SceneBuilder.Text(unlockLand.transform, "UnlockLevel", "", 0f, -0.05f);
		// The buy button sits under the cost and unlock-level labels, inside the hidden menu.
		unlockLand.buttonHandler = SceneBuilder.Button(unlockLand.transform, "BuyButton", 0f, -0.2f, 0.4f, 0.15f);
		tileMenus.unlockLand = unlockLand;

		Transform sceneries = SceneBuilder.Child(land.transform, "Sceneries").transform;
		// Both pieces lie inside the area: the tree at (30, 6) and the rock at (34, 10).
		land.landSceneryObjects = new DestroyableScenery[] {
			Scenery(sceneries, "BigTree1", MapController.ObjectTypes.BigTree, MapController.ObjectTypes.Axe, 30, 6),
			Scenery(sceneries, "BigRock1", MapController.ObjectTypes.BigRock, MapController.ObjectTypes.Pickaxe, 34, 10) };
		// This rock sits on the farm at (22, 18), outside the land area, as an Obstacle of size 3
		// under FarmScenery.
		tk2dSprite farmRock = SceneBuilder.Sprite(SceneBuilder.Child(map, "FarmScenery").transform, "SmallRock1", "SmallRock");
		farmRock.transform.position = TileToWorld(22, 18);
		farmRock.gameObject.AddComponent<Obstacle>().buildingSize = 3;

		sceneryObject = SceneBuilder.Component<SceneryObject>(map, "SceneryObject");
		// SceneryObject receives each piece's root, BigTree1 and BigRock1, which is the parent of
		// its DestroyableScenery object. They are in the same order as landSceneryObjects.
		sceneryObject.sceneryObjects = new GameObject[] { land.landSceneryObjects[0].transform.parent.gameObject,
			land.landSceneryObjects[1].transform.parent.gameObject };
	}

	// A piece of scenery: root "name" with "Scenery" (DestroyableScenery; its "MapSprite" has a
	// box tagged Scenery) and the inactive "Menu" holding the drag tool that clears it.
	static DestroyableScenery Scenery(Transform parent, string name, MapController.ObjectTypes type, MapController.ObjectTypes tool, int tileX, int tileY)
	{
		Transform root = SceneBuilder.Child(parent, name).transform;
		// Within this method, this local variable hides the static sceneryObject field.
		GameObject sceneryObject = SceneBuilder.Child(root, "Scenery");
		// Only the Scenery child is placed at the tile; the root stays at its parent's origin,
		// next to its Menu.
		sceneryObject.transform.position = TileToWorld(tileX, tileY);
		tk2dSprite mapSprite = SceneBuilder.Sprite(sceneryObject.transform, "MapSprite", type.ToString(), 0f, 0.05f);
		mapSprite.gameObject.tag = "Scenery";
		mapSprite.scale = new Vector3(64, 64, 1);
		SceneBuilder.Box(mapSprite.gameObject, 0.2f, 0.2f);
		DestroyableScenery scenery = sceneryObject.AddComponent<DestroyableScenery>();
		scenery.tileType = type;
		scenery.menuObject = SceneBuilder.Inactive(SceneBuilder.Child(root, "Menu"));
		// The tool type's name is used as both the button's sprite and the drag sprite.
		tk2dSprite toolButton = SceneBuilder.Sprite(scenery.menuObject.transform, "ToolButton", tool.ToString(), 0f, 0.2f);
		SceneBuilder.Box(toolButton.gameObject, 0.2f, 0.2f);
		// SceneryDestroy's drag starts from this button; the box above is what DragButton's
		// raycast hits.
		SceneryDestroy destroy = toolButton.gameObject.AddComponent<SceneryDestroy>();
		destroy.dragSprite = SceneBuilder.Sprite(toolButton.transform, "DragSprite", tool.ToString(), 0f, 0f, -0.01f);
		destroy.mapSprite = mapSprite;
		destroy.menuObject = scenery.menuObject;
		destroy.sceneryObjectType = tool;
		destroy.buildingObjectType = type;
		SceneryButtonUpdate amount = toolButton.gameObject.AddComponent<SceneryButtonUpdate>();
		amount.sceneryCutObject = tool;
		amount.buttonAmountLabel = SceneBuilder.Text(toolButton.transform, "Amount", "", 0.08f, -0.08f, -0.02f);
		scenery.sceneryDestroy = destroy;
		return scenery;
	}

	static void BuildSea()
	{
		ButtonHandler seaClick = SceneBuilder.Button(map, "Sea", 0f, 0f, 2f, 1f, "sea");
		// Tile (-6, 40) gives (3.4, -2.3). z 0.5 puts the sea behind the map, since nearer objects
		// have a smaller z.
		seaClick.transform.position = TileToWorld(-6, 40, 0.5f);
		seaClick.gameObject.AddComponent<Sea>().seaClick = seaClick;
	}

	// The build cursor (CreateBuilding): the building image that follows the drag, its OK and
	// Cancel buttons, and a preview for each building the build menu offers.
	static void BuildCreateBuilding(TutorialManager tutorialManager)
	{
		GameObject cursor = SceneBuilder.Inactive(SceneBuilder.Child(map, "CreateBuilding"));
		CreateBuilding create = cursor.AddComponent<CreateBuilding>();
		Transform buildingsParent = SceneBuilder.Child(cursor.transform, "BuildingsParent").transform;
		tk2dSprite image = SceneBuilder.Sprite(cursor.transform, "BuildingImage", "buildingPlacer", 0f, 0f, -0.5f);
		create.buildingImage = image.transform;
		create.buildingsParent = buildingsParent;
		// The image gets a ButtonHandler without going through Button, so its box is added by hand
		// below.
		create.buildingButton = image.gameObject.AddComponent<ButtonHandler>();
		// A footprint's box once CreateBuilding scales the image by 1.5 x size: OK and Cancel stay
		// outside it.
		SceneBuilder.Box(image.gameObject, 0.13f, 0.07f);
		create.buildOkButton = SceneBuilder.Button(cursor.transform, "OkButton", 0.3f, 0.3f, 0.15f, 0.15f, "ok");
		create.buildCancelButton = SceneBuilder.Button(cursor.transform, "CancelButton", -0.3f, 0.3f, 0.15f, 0.15f, "cancel");
		// The cursor and its buttons sit in front of the map, at menu depth.
		create.buildOkButton.transform.localPosition += new Vector3(0f, 0f, -0.5f);
		create.buildCancelButton.transform.localPosition += new Vector3(0f, 0f, -0.5f);
		create.okButton = create.buildOkButton.gameObject;
		create.cancelButton = create.buildCancelButton.gameObject;
		create.hudCancelButton = SceneHud.buildCancelButton.GetComponent<ButtonHandler>();
		create.buildMenuButton = SceneHud.buildButton;
		create.buildCancelMenuButton = SceneHud.buildCancelButton;
		create.buildModeLabel = SceneHud.buildModeLabel;
		create.farmButton = SceneHud.farmButton;
		create.shopBuilding = shopBuilding;
		// buildingSpriteTypes is the same array as the build menu's buildingTypes, not a copy.
		// Entry i of buildingSprites is therefore the preview for the build menu's entry i.
		MapController.ObjectTypes[] previews = SceneHud.buildMenu.buildingTypes;
		create.buildingSprites = new GameObject[previews.Length];
		create.buildingSpriteTypes = previews;
		for(int i = 0; i < previews.Length; i++){
			// Each preview is a hidden sprite named after its type and drawn with the sprite of
			// that name.
			create.buildingSprites[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(buildingsParent, previews[i].ToString(), previews[i].ToString()).gameObject);
		}
		tutorialManager.createBuilding = create;
		SceneHud.buildMenu.createBuilding = create;
	}

	// MoveBuilding's ghost of the building being moved, with its OK and Cancel buttons, and the
	// bar that fills while a building is held.
	static void BuildMoveBuilding(MoveBuilding moveBuilding)
	{
		// The ghost is a hidden child of the map, 0.5 in front, and its sprite sits 0.5 further in
		// front inside it.
		GameObject ghost = SceneBuilder.Inactive(SceneBuilder.Child(map, "BuildingMoveObject", 0f, 0f, -0.5f));
		moveBuilding.buildingMoveObject = ghost;
		// MoveBuilding sets the ghost's z; its sprite, and so the buttons MoveBuilding places by it,
		// stay in front of the buildings.
		moveBuilding.buildingMoveSprite = SceneBuilder.Sprite(ghost.transform, "BuildingMove", "buildingPlacer", 0f, 0f, -0.5f);
		moveBuilding.buildingButton = moveBuilding.buildingMoveSprite.gameObject.AddComponent<ButtonHandler>();
		// This is the same 0.13 by 0.07 box as the build cursor's image.
		SceneBuilder.Box(moveBuilding.buildingMoveSprite.gameObject, 0.13f, 0.07f);
		moveBuilding.buildMoveOkButton = SceneBuilder.Button(ghost.transform, "BuildMoveOkButton", 0.3f, 0.3f, 0.15f, 0.15f, "ok");
		moveBuilding.buildMoveCancelButton = SceneBuilder.Button(ghost.transform, "BuildMoveCancelButton", -0.3f, 0.3f, 0.15f, 0.15f, "cancel");
		// The holding bar is a child of the map, not of the ghost; it starts hidden, 0.6 in front.
		moveBuilding.holdingBarObject = SceneBuilder.Inactive(SceneBuilder.Child(map, "HoldingBar", 0f, 0f, -0.6f));
		moveBuilding.holdingBar = SceneBuilder.Bar(moveBuilding.holdingBarObject.transform, "Bar");
	}

	// The first-run tutorial (messages by their row in the Messages sheet, the first being 2):
	// the welcome and the arrow to the jobs board, whose orders earn level 2; then the build menu
	// and a soil patch where the tutorial moves the cursor, planting it, a cow house built and its
	// cow fed (brushing and milking follow from the cow's own popups), the feed mill's queue, and
	// last the orders.
	static void BuildTutorial(TutorialManager tutorialManager)
	{
		Transform soil = SceneBuilder.Child(map, "TutorialSoil").transform;
		// Tile (6, 15) gives (2.1, -0.45).
		soil.position = TileToWorld(6, 15);
		// MoveToLocation puts the cursor 314 x 145 pixels below and left of its target.
		Transform cursorSpot = SceneBuilder.Child(soil, "CursorSpot", 314f / 320, 145f / 320).transform;
		Transform cowSpot = SceneBuilder.Child(map, "TutorialCowHouse").transform;
		// Tile (23, 14) gives (3.7, 0.45).
		cowSpot.position = TileToWorld(23, 14);
		// This needs BuildJobsBoard to have run first: a missing JobBuilding makes the first
		// FindChild return null, and the second call then throws.
		Transform jobsBoard = farm.FindChild("JobBuilding").FindChild("MapObjects");
		// levelUnlockTutorial is 1 for Welcome and 2 for every later stage. Cow and FeedMill pass
		// null for both arrowPoint and cameraTarget.
		tutorialManager.tutorailStages = new List<TutorialStage> {
			Stage("Welcome", 1, MapController.ObjectTypes.Netural, jobsBoard, null, Objective(Step.ShowMessage, 2), Objective(Step.ShowArrowWorld),
				Objective(Step.EnableGame)),
			Stage("Build", 2, MapController.ObjectTypes.Netural, SceneHud.buildButton.transform, cursorSpot, Objective(Step.ShowArrowHUD),
				Objective(Step.OpenMenu), Objective(Step.DisableArrow), Objective(Step.CenterCamera), Objective(Step.MoveBuildingPlacer),
				Objective(Step.ShowTutorial, 2, TutorialManager.TutorialType.PlaceBuilding)),
			Stage("Plant", 2, MapController.ObjectTypes.Soil, soil, null, Objective(Step.ShowArrowWorld), Objective(Step.ShowMessage, 3),
				Objective(Step.OpenMenu), Objective(Step.DisableArrow)),
			// The camera waits for the soil's menu to close.
			Stage("CowHouse", 2, MapController.ObjectTypes.CowHouse, cowSpot, cowSpot, Objective(Step.CenterCamera), Objective(Step.ShowArrowWorld),
				Objective(Step.ShowMessage, 4), Objective(Step.OpenMenu), Objective(Step.DisableArrow)),
			Stage("Cow", 2, MapController.ObjectTypes.CowHouse, null, null, Objective(Step.ShowTutorial, 2, TutorialManager.TutorialType.CowFeed),
				Objective(Step.CloseMenu), Objective(Step.DisableHUD), Objective(Step.CenterCamera), Objective(Step.ShowArrowWorld),
				Objective(Step.ShowMessage, 5), Objective(Step.EnableHUD), Objective(Step.DisableArrow)),
			Stage("FeedMill", 2, MapController.ObjectTypes.FeedBuilding, null, null, Objective(Step.ShowMessage, 6), Objective(Step.OpenMenu),
				Objective(Step.CloseMenu), Objective(Step.ShowMessage, 7), Objective(Step.OpenOrdersMenu)) };
	}

	static TutorialStage Stage(string name, int level, MapController.ObjectTypes buildingType, Transform arrowPoint, Transform cameraTarget,
		params TutorialObjective[] objectives)
	{
		TutorialStage stage = new TutorialStage();
		stage.tutorialNameEditor = name;
		stage.levelUnlockTutorial = level;
		stage.buildingType = buildingType;
		stage.arrowPoint = arrowPoint;
		stage.cameraTarget = cameraTarget;
		// The params array is copied into a new list, so the stage does not share the caller's
		// array.
		stage.objectives = new List<TutorialObjective>(objectives);
		return stage;
	}

	/// <summary>
	/// The defaults give message row 2 and tutorial type 0, so an objective that needs neither
	/// passes only its step.
	/// </summary>
	static TutorialObjective Objective(Step type, int messageID = 2, TutorialManager.TutorialType tutorialID = 0)
	{
		TutorialObjective objective = new TutorialObjective();
		objective.tutorialType = type;
		objective.messageID = messageID;
		objective.tutorialID = tutorialID;
		return objective;
	}
}
