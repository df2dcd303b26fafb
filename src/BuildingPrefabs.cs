/*
 * Builds the game's buildings, crops and thrown objects in code and registers each builder with
 * PlayerLoop under a path key. Register walks the static tables below and a few fixed name lists,
 * and Kind binds each name to a per-kind builder. Most builders start from Root, which makes the
 * map sprite with its box and an inactive Menu, and they use Tool for each draggable menu button.
 * Each builder then fills the fields of the game components it adds with the children it makes.
 * Several names must agree across builders: the feed prefab key, the MapSprite name and the insect
 * prefab key.
 */
using UnityEngine;
using UnityStandIn;
using System;
using System.Collections.Generic;
using ObjectTypes = MapController.ObjectTypes;

/// <summary>
/// The building prefabs the game loads by path ("Buildings/<name>" for each placeable kind: soil,
/// production buildings, animal houses, flowers, trees, fences and decorations; each animal's thrown
/// feed; the construction site), and the soil tiles' shared crop menus, which the scene builds
/// under the map: no prefab registers a soil tile's own menu with TileMenus.
/// </summary>
public class BuildingPrefabs
{
	/// <summary>
	/// The plant menu gets one button per entry, placed at x = -0.2 + 0.4 * index (Wheat at -0.2,
	/// Corn at 0.2), and each entry is also registered with the crop progress menu.
	/// </summary>
	static readonly MapController.ObjectTypes[] crops = { MapController.ObjectTypes.Wheat, MapController.ObjectTypes.Corn };
	/// <summary>
	/// Also the feeds that the cow, chicken and pig houses take in the animals table; the beehive's
	/// food, SunFlower, is not made here.
	/// </summary>
	static readonly MapController.ObjectTypes[] feeds = { MapController.ObjectTypes.CowFeed, MapController.ObjectTypes.ChickenFeed, MapController.ObjectTypes.PigFeed };

	// The production buildings (BuildQueue) with the products they make.
	static readonly Dictionary<string, ObjectTypes[]> productions = new Dictionary<string, ObjectTypes[]> {
		{ "FeedingBuilding", feeds },
		{ "BakeryBuilding", new[] { ObjectTypes.Bread, ObjectTypes.BananaBread, ObjectTypes.ApplePie } },
		{ "SugarBuilding", new[] { ObjectTypes.Sugar, ObjectTypes.CornSyrup, ObjectTypes.FrostingSugar } },
		{ "CafeBuilding", new[] { ObjectTypes.Milkshake, ObjectTypes.Donut, ObjectTypes.Waffle } },
		{ "CandyHutBuilding", new[] { ObjectTypes.CandyFloss, ObjectTypes.MarshMallows, ObjectTypes.ToffeeApple } },
		{ "CheeseryBuilding", new[] { ObjectTypes.Cheddar } },
		{ "RestrauntBuilding", new[] { ObjectTypes.FullEnglish, ObjectTypes.Spaghetti, ObjectTypes.Pizza } },
		{ "PotionBuilding", new[] { ObjectTypes.CowPotion, ObjectTypes.ChickenPotion, ObjectTypes.PigPotion, ObjectTypes.SunrisePotion } },
		{ "DyeBuilding", new[] { ObjectTypes.RedDye, ObjectTypes.BlueDye, ObjectTypes.GreenDye, ObjectTypes.PinkDye } } };
	// The animal houses (Animal) with their animal's feed, product and special drop.
	static readonly Dictionary<string, ObjectTypes[]> animals = new Dictionary<string, ObjectTypes[]> {
		{ "CowBuilding", new[] { ObjectTypes.CowFeed, ObjectTypes.Milk, ObjectTypes.Leather } },
		{ "ChickenBuilding", new[] { ObjectTypes.ChickenFeed, ObjectTypes.Eggs, ObjectTypes.Feather } },
		{ "PigBuilding", new[] { ObjectTypes.PigFeed, ObjectTypes.Bacon, ObjectTypes.Trotter } },
		{ "BeehiveBuilding", new[] { ObjectTypes.SunFlower, ObjectTypes.Honey, ObjectTypes.HoneyComb } } };
	// The flowers (FlowerBuilding), each named after the insect it draws.
	static readonly string[] flowers = { "FlowerBee", "FlowerButterfly", "FlowerCricket", "FlowerLadyBug", "FlowerSpider" };
	// The fruit trees (TreeBuilding) with their fruit.
	static readonly Dictionary<string, ObjectTypes> trees = new Dictionary<string, ObjectTypes> {
		{ "BananaTree", ObjectTypes.Banana }, { "AppleTree", ObjectTypes.Apple }, { "BerryBushTree", ObjectTypes.Berry } };

	/// <summary>
	/// The flower loop registers each flower's insect under "Animal/&lt;insect&gt;", and the
	/// animals loop registers each house's thrown feed under "Animal/&lt;Animal&gt;FoodThrow"; the
	/// other kinds go under "Buildings/".
	/// </summary>
	public static void Register()
	{
		PlayerLoop.RegisterPrefab("Buildings/Soil", BuildSoil);
		Kind(BuildProduction, productions.Keys);
		Kind(BuildAnimalHouse, animals.Keys);
		Kind(BuildFlower, flowers);
		foreach(string flower in flowers){
			// Strips the prefix: "FlowerBee" gives "Bee", the same name BuildFlower puts in
			// insectPrefabName, so "Animal/Bee" is the prefab that flower spawns.
			string insect = flower.Substring("Flower".Length);
			PlayerLoop.RegisterPrefab("Animal/" + insect, () => BuildInsect(insect));
		}
		Kind(BuildTree, trees.Keys);
		Kind(BuildFence, new[] { "WoodFence", "HedgeFence", "BrickWall", "GoldWall" });
		Kind(BuildDecoration, new[] { "Bench", "Lamppost", "Haybail", "Fountain", "Statue", "DogBuilding" });
		foreach(string name in animals.Keys){
			// "CowBuilding" gives "CowFoodThrow", the same string BuildAnimalHouse stores in the
			// feed button's prefabName. If either derivation changes, the throw finds no prefab.
			string food = name.Replace("Building", "") + "FoodThrow";
			// The sprite is the animal's food icon, read from the table only when the prefab is
			// built: CowFeed gives "cowFeedIcon".
			PlayerLoop.RegisterPrefab("Animal/" + food, () => BuildFoodThrow(food, Icon(animals[name][0])));
		}
		PlayerLoop.RegisterPrefab("Other/BuildingConstruction", BuildConstructionSite);
	}

	// One builder per kind, registered under "Buildings/<name>" for each name of that kind.
	static void Kind(Func<string, GameObject> build, IEnumerable<string> names)
	{
		// Each lambda captures its own loop name, so every key builds its own building rather than
		// the last name of the list.
		foreach(string name in names){
			PlayerLoop.RegisterPrefab("Buildings/" + name, () => build(name));
		}
	}

	/// <summary>
	/// Builds three inactive menus under a new CropMenus child of the map: the plant buttons, the
	/// growth progress with its gem speed-up, and the sickle. It then registers them with TileMenus
	/// by tile type and returns the container.
	/// </summary>
	public static GameObject CropMenus(Transform map, TileMenus tileMenus)
	{
		Transform cropMenus = SceneBuilder.Child(map, "CropMenus").transform;
		GameObject plantMenu = SceneBuilder.Inactive(SceneBuilder.Child(cropMenus, "PlantMenu"));
		CropMenuUpdater updater = plantMenu.AddComponent<CropMenuUpdater>();
		// cropLabelTypes and cropLabels share indices with crops, so the label at index i shows
		// the stock of crops[i].
		updater.cropLabelTypes = crops;
		updater.cropLabels = new tk2dTextMesh[crops.Length];
		for(int i = 0; i < crops.Length; i++){
			PlantCrop plantCrop = Tool<PlantCrop>(plantMenu.transform, crops[i].ToString(), Icon(crops[i]), -0.2f + 0.4f * i, 0.3f);
			plantCrop.cropType = crops[i];
			plantCrop.cropMenuUpdater = updater;
			// The same text mesh is stored on the button and in the updater's array, so the
			// updater can refresh the amount under each plant button.
			plantCrop.cropLabel = updater.cropLabels[i] = SceneBuilder.Text(plantCrop.transform, "Amount", "0", 0.08f, -0.08f, -0.02f);
		}

		GameObject progressMenu = SceneBuilder.Inactive(SceneBuilder.Child(cropMenus, "CropProgress"));
		CropProgress progress = progressMenu.AddComponent<CropProgress>();
		progress.timeLeftLabel = SceneBuilder.Text(progressMenu.transform, "TimeLeft", "", 0f, 0.4f);
		progress.progressBar = SceneBuilder.Bar(progressMenu.transform, "ProgressBar", 0f, 0.3f);
		progress.speedupButton = SceneBuilder.Button(progressMenu.transform, "SpeedupButton", 0f, 0.15f, 0.3f, 0.12f);
		progress.speedupLabel = SceneBuilder.Text(progress.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);

		GameObject harvestMenu = SceneBuilder.Inactive(SceneBuilder.Child(cropMenus, "HarvestMenu"));
		Tool<HarvestCrop>(harvestMenu.transform, "Sickle", "sickle", 0f, 0.3f);

		AddCropMenu(tileMenus, plantMenu, MapController.ObjectTypes.Soil, cropMenus);
		AddCropMenu(tileMenus, harvestMenu, MapController.ObjectTypes.CropComplete, cropMenus);
		// One progress menu object is registered once per crop type, so a growing Wheat tile and a
		// growing Corn tile share one CropProgress.
		foreach(MapController.ObjectTypes crop in crops){
			AddCropMenu(tileMenus, progressMenu, crop, cropMenus);
		}
		return cropMenus.gameObject;
	}

	/// <summary>
	/// Appends one entry to each of five parallel lists on TileMenus; they are read by a shared
	/// index, so every entry must add to all five. Every crop menu centres on the CropMenus
	/// container and is marked as not a building menu.
	/// </summary>
	static void AddCropMenu(TileMenus tileMenus, GameObject menu, MapController.ObjectTypes type, Transform cropMenus)
	{
		tileMenus.menuObjects.Add(menu);
		tileMenus.objectTileIDs.Add(type);
		tileMenus.menuCenterCam.Add(cropMenus);
		tileMenus.isBuildingMenu.Add(false);
		tileMenus.buildingNames.Add(cropMenus.name);
	}

	/// <summary>
	/// Soil has no Root: no Menu, no MapSprite box and no CenterCamera; its menus are the shared
	/// crop menus. The Crop on the SoilBuilding child gets its own Timer and the soil sprite to
	/// swap.
	/// </summary>
	static GameObject BuildSoil()
	{
		GameObject soil = new GameObject("Soil");
		tk2dSprite sprite = SceneBuilder.Sprite(soil.transform, "Soil", "soil");
		GameObject soilBuilding = SceneBuilder.Child(soil.transform, "SoilBuilding");
		Crop crop = soilBuilding.AddComponent<Crop>();
		crop.timer = soilBuilding.AddComponent<Timer>();
		crop.tileSprite = sprite;
		return soil;
	}

	/// <summary>
	/// Takes the animal's three types from the animals table: for "CowBuilding", CowFeed is the
	/// food, Milk the output and Leather the drop. The map sprite is "cow" and the menu sprite
	/// "cowMenu".
	/// </summary>
	static GameObject BuildAnimalHouse(string name)
	{
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		Animal animal = SceneBuilder.Component<Animal>(root.transform, "Animal");
		animal.buildingType = GlobalConstants.GetTypeFromName(name);
		animal.animalFoodType = animals[name][0];
		animal.animalOutputType = animals[name][1];
		animal.animalCollectDropType = animals[name][2];
		string animalName = name.Replace("Building", "");
		// The two walk points sit on either side of the pen's centre, and the map sprite starts on
		// Walk0.
		animal.walk0 = SceneBuilder.Child(mapObjects, "Walk0", -0.1f, 0.02f).transform;
		animal.walk1 = SceneBuilder.Child(mapObjects, "Walk1", 0.1f, -0.02f).transform;
		tk2dSprite cowMap = SceneBuilder.Sprite(mapObjects, "CowMap", Lower(animalName), -0.1f, 0.02f, -0.001f);
		cowMap.scale = new Vector3(64f, 48f, 1f);
		animal.cowMap = cowMap.gameObject.AddComponent<tk2dSpriteAnimator>();
		animal.alertObject = SceneBuilder.Sprite(mapObjects, "Alert", "alert", 0f, 0.4f, -0.01f).gameObject;
		SceneMotion.MapAlert(animal.alertObject);

		tk2dSprite cowMenu = SceneBuilder.Sprite(menu, "CowMenu", Lower(animalName) + "Menu", 0f, 0.15f);
		cowMenu.scale = new Vector3(192f, 144f, 1f);
		animal.cowMenu = cowMenu.gameObject.AddComponent<tk2dSpriteAnimator>();

		// The feed is thrown toward the pen's centre, inside the MapSprite box it has to hit.
		ThrowButton feed = Tool<ThrowButton>(menu, "FeedButton", Icon(animal.animalFoodType), -0.7f, -0.35f);
		// Must match the key Register builds at the top of this class, e.g. "CowFoodThrow".
		feed.prefabName = animalName + "FoodThrow";
		// Root's map sprite is named MapSprite; AnimalFood climbs from it two parents to this root
		// and finds the Animal child made above, so these names and depths must not change.
		feed.collisionName = "MapSprite";
		feed.objectType = animal.animalFoodType;
		feed.ballFirePos = mapObjects.FindChild("CenterCamera");
		feed.ballArrow = SceneBuilder.Inactive(SceneBuilder.Sprite(feed.transform, "Arrow", "arrow", 0f, 0f, -0.02f).gameObject);
		// The feed count is shown on the feed button but kept up to date through the Animal.
		animal.foodAmountGUI = SceneBuilder.Text(feed.transform, "Amount", "0", 0.08f, -0.08f, -0.02f);

		// The feed, brush and collect tools share one spot at (-0.7, -0.35), so they overlap.
		AnimalBrush brush = Tool<AnimalBrush>(menu, "BrushButton", "brush", -0.7f, -0.35f);
		brush.animal = animal;
		brush.sprite = cowMap;
		brush.bigSprite = cowMenu;
		// The stars sit under the brush's drag sprite, so they move with the brush while it is
		// dragged.
		brush.brushStars = SceneBuilder.Component<ParticleSystem>(brush.dragSprite.transform, "BrushStars");

		AnimalCollect collect = Tool<AnimalCollect>(menu, "CollectButton", "bucket", -0.7f, -0.35f);
		collect.animal = animal;
		collect.sprite = cowMap;
		collect.bigSprite = cowMenu;
		// Only the feed button starts active, so just one of the three overlapping tools shows and
		// takes presses at first.
		animal.stateButtons = new GameObject[] { feed.gameObject, SceneBuilder.Inactive(brush.gameObject), SceneBuilder.Inactive(collect.gameObject) };

		// The heart bar is made through the brush and also held by the Animal, and it starts
		// hidden.
		brush.heart = SceneBuilder.Bar(menu, "Heart", 0f, 0.45f);
		animal.heart = SceneBuilder.Inactive(brush.heart.gameObject);
		animal.timeBackdrop = SceneBuilder.Inactive(SceneBuilder.Sprite(menu, "TimeBackdrop", "timeBackdrop", 0.6f, -0.2f).gameObject);
		animal.timeRemaining = SceneBuilder.Text(animal.timeBackdrop.transform, "TimeRemaining", "", 0f, 0f, -0.01f);
		animal.animalSpeedupObject = SceneBuilder.Inactive(SceneBuilder.Child(menu, "Speedup", 0.6f, -0.4f));
		animal.speedupButton = SceneBuilder.Button(animal.animalSpeedupObject.transform, "SpeedupButton", 0f, 0f, 0.3f, 0.12f);
		animal.animalSpeedupDiamonds = SceneBuilder.Text(animal.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		tk2dUITextInput nameInput = SceneBuilder.Component<tk2dUITextInput>(menu, "NameInput", 0f, 0.6f);
		nameInput.inputLabel = SceneBuilder.Text(nameInput.transform, "Label", "", 0f, 0f, -0.01f);
		animal.animalNameInput = nameInput.gameObject;
		return root;
	}

	/// <summary>
	/// Built with no parent. The 40 by 40 trigger box and the gravity-free Rigidbody let it float
	/// while Unity raises OnTriggerEnter on AnimalFood, since trigger events need a Rigidbody on
	/// one side.
	/// </summary>
	static GameObject BuildFoodThrow(string name, string spriteName)
	{
		GameObject food = SceneBuilder.Sprite(null, name, spriteName).gameObject;
		SceneBuilder.Box(food, 40f, 40f).isTrigger = true;
		food.AddComponent<Rigidbody>().useGravity = false;
		food.AddComponent<AnimalFood>();
		return food;
	}

	/// <summary>
	/// Every production building opens with startSlots queue slots, and AddQueueButton can open
	/// more up to maxSlots. Its products come from the productions table.
	/// </summary>
	static GameObject BuildProduction(string name)
	{
		const int startSlots = 2, maxSlots = 5;
		ObjectTypes[] products = productions[name];
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		BuildQueue buildQueue = SceneBuilder.Component<BuildQueue>(root.transform, "BuildQueue");
		buildQueue.queueTimer = buildQueue.gameObject.AddComponent<Timer>();
		// With two starting slots this is 1.
		buildQueue.currentQueueButtonSize = startSlots - 1;
		// Awake sizes the other slot lists but not this one.
		buildQueue.objectTypes = new List<MapController.ObjectTypes>();
		// Fills three entries (startSlots + 1) with Netural.
		for(int i = 0; i < startSlots + 1; i++){
			buildQueue.objectTypes.Add(MapController.ObjectTypes.Netural);
		}
		buildQueue.particleBuilding = SceneBuilder.Sprite(mapObjects, "Working", "smoke", 0f, 0.45f, -0.01f).gameObject;
		buildQueue.finishedIngredientButtons = new GameObject[products.Length];
		for(int i = 0; i < products.Length; i++){
			// The finished buttons sit in a row above the building at x = -0.15 + 0.15 * i, which
			// for three products is -0.15, 0 and 0.15; the next line pulls them in front of the
			// map sprite.
			ButtonHandler finished = SceneBuilder.Button(mapObjects, products[i] + "Finished", -0.15f + 0.15f * i, 0.55f, 0.12f, 0.12f, Icon(products[i]));
			finished.transform.localPosition += new Vector3(0f, 0f, -0.02f);
			CollectionButton collection = finished.gameObject.AddComponent<CollectionButton>();
			collection.objectType = products[i];
			collection.amountLabel = SceneBuilder.Text(finished.transform, "AmountLabel", "0", 0.05f, -0.05f, -0.01f);
			// Each starts hidden, and CollectionButton.CollectItem hides it again once its units
			// are in storage.
			buildQueue.finishedIngredientButtons[i] = SceneBuilder.Inactive(finished.gameObject);
		}

		BuildQueueUpdater updater = menu.gameObject.AddComponent<BuildQueueUpdater>();
		updater.buildQueue = buildQueue;
		// The menu first shows the building's first product.
		updater.objectType = products[0];
		updater.title = SceneBuilder.Text(menu, "Title", "", 0f, 0.7f);
		updater.growTime = SceneBuilder.Text(menu, "GrowTime", "", 0.6f, 0.05f);
		buildQueue.buildQueueUpdater = updater;
		buildQueue.buildTimeLabels = SceneBuilder.Text(menu, "BuildTime", "", -0.6f, 0.55f);
		buildQueue.speedupButton = SceneBuilder.Button(menu, "SpeedupButton", 0.6f, 0.55f, 0.3f, 0.12f);
		buildQueue.queueSpeedupLabel = SceneBuilder.Text(buildQueue.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		SceneBuilder.Inactive(buildQueue.speedupButton.gameObject);
		buildQueue.ingredientSprites = new tk2dSprite[3];
		buildQueue.ingredientLabels = new tk2dTextMesh[3];
		// Three ingredient icons with their amounts, at x = -0.4, 0 and 0.4; their sprite names
		// start empty.
		for(int i = 0; i < 3; i++){
			buildQueue.ingredientSprites[i] = SceneBuilder.Sprite(menu, "Ingredient" + i, "", -0.4f + 0.4f * i, 0.1f);
			buildQueue.ingredientLabels[i] = SceneBuilder.Text(buildQueue.ingredientSprites[i].transform, "Amount", "", 0f, -0.1f, -0.01f);
		}

		tk2dSprite[] slots = new tk2dSprite[maxSlots];
		tk2dSprite[] items = new tk2dSprite[maxSlots];
		// Five slots at x = -0.6 + 0.3 * i (-0.6 to 0.6). Each item sprite starts fully
		// transparent, and slots from index startSlots on start inactive.
		for(int i = 0; i < maxSlots; i++){
			slots[i] = SceneBuilder.Sprite(menu, "Slot" + i, "queueSlot", -0.6f + 0.3f * i, 0.35f);
			slots[i].scale = new Vector3(160f, 160f, 1f);
			items[i] = SceneBuilder.Sprite(slots[i].transform, "Item", "", 0f, 0f, -0.01f);
			items[i].color = new Color(1f, 1f, 1f, 0f);
			if(i >= startSlots){
				SceneBuilder.Inactive(slots[i].gameObject);
			}
		}
		// The queue sees only the two open item sprites, while AddQueueButton gets all five below
		// so it can open the rest.
		buildQueue.buildSprites = new List<tk2dSprite>(items).GetRange(0, startSlots);
		// The drop box spans the slot row (1.5 wide at y 0.35) and sits slightly behind the slots.
		GameObject dropZone = SceneBuilder.Child(menu, "DropZone", 0f, 0.35f, 0.01f);
		SceneBuilder.Box(dropZone, 1.5f, 0.3f);

		// Placed at the first closed slot's x, which is 0 for slot 2.
		Transform addQueue = SceneBuilder.Child(menu, "AddQueue", slots[startSlots].transform.localPosition.x, 0.35f, -0.02f).transform;
		AddQueueButton addQueueButton = SceneBuilder.Button(addQueue, "AddQueueButton", 0f, 0f, 0.2f, 0.2f, "addSlot").gameObject.AddComponent<AddQueueButton>();
		addQueueButton.queueButton = addQueueButton.GetComponent<ButtonHandler>();
		addQueueButton.gemCostLabel = SceneBuilder.Text(addQueue, "GemCost", "", 0f, -0.12f, -0.01f);
		addQueueButton.buildQueue = buildQueue;
		addQueueButton.buildSprites = items;
		addQueueButton.buildIconSprites = slots;
		addQueueButton.maximumQueueButtons = maxSlots;
		addQueueButton.objectButtons = new QueueItems[products.Length];
		buildQueue.addQueueButton = addQueueButton;

		// Product buttons at x = -0.4, 0 and 0.4. buttonTypeID is the product's index, and
		// GetRange gives each button its own lists of the open slots and items.
		for(int i = 0; i < products.Length; i++){
			QueueItems queueItem = Tool<QueueItems>(menu, products[i].ToString(), Icon(products[i]), -0.4f + 0.4f * i, -0.35f);
			queueItem.objectType = products[i];
			queueItem.buttonTypeID = i;
			queueItem.buildQueue = buildQueue;
			queueItem.buildQueueUpdater = updater;
			queueItem.buildQueueBackground = new List<tk2dSprite>(slots).GetRange(0, startSlots);
			queueItem.buildQueueObjects = new List<tk2dSprite>(items).GetRange(0, startSlots);
			queueItem.dropZone = dropZone;
			addQueueButton.objectButtons[i] = queueItem;
		}
		return root;
	}

	// A flower (FlowerBuilding): an insect of the type its name ends in comes every bugTime seconds.
	static GameObject BuildFlower(string name)
	{
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		FlowerBuilding flower = SceneBuilder.Component<FlowerBuilding>(root.transform, "FlowerBuilding");
		// "FlowerBee" gives "Bee". Enum.Parse throws an ArgumentException when the suffix is not
		// an ObjectTypes name, so each flower name must end in one.
		flower.insectPrefabName = name.Substring("Flower".Length);
		flower.insectType = (ObjectTypes)Enum.Parse(typeof(ObjectTypes), flower.insectPrefabName);
		flower.mapObject = mapObjects.gameObject;
		// The insect's landing point sits on the flower's map sprite.
		flower.bugPoint = SceneBuilder.Child(mapObjects.FindChild("MapSprite"), "BugPoint", 0f, 0.05f).transform;
		flower.flowerProgress = SceneBuilder.Child(menu, "Progress", 0.6f, -0.2f);
		flower.bugTimer = SceneBuilder.Text(flower.flowerProgress.transform, "BugTimer", "", 0f, 0.1f);
		flower.speedupButton = SceneBuilder.Button(flower.flowerProgress.transform, "SpeedupButton", 0f, -0.1f, 0.3f, 0.12f);
		flower.gemLabel = SceneBuilder.Text(flower.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		NetButton net = Tool<NetButton>(menu, "NetButton", "net", -0.7f, -0.35f);
		net.bugType = flower.insectType;
		net.netPos = net.dragSprite.transform;
		// The drag hides the menu, and it catches over the FlowerNets found active: each flower's
		// insects are held by a net beside the flower, which is never pressed.
		NetButton insects = flower.gameObject.AddComponent<NetButton>();
		// Sets the tag of the FlowerBuilding object this NetButton is on.
		insects.tag = "FlowerNets";
		insects.flowerBuilding = flower;
		insects.bugType = flower.insectType;
		// Shares the menu net's drag sprite, so that sprite shows the catch.
		insects.dragSprite = net.dragSprite;
		insects.flowerProgress = flower.flowerProgress;
		flower.netButton = insects;
		return root;
	}

	/// <summary>
	/// An insect prefab, e.g. "Bee" with sprite "bee": InsectFly on the root, and a Flying child of
	/// the same sprite that flies a distance of 10.
	/// </summary>
	static GameObject BuildInsect(string name)
	{
		// The net's hit box is a quarter of the sprite's scale (its size in pixels) over the map scale.
		tk2dSprite insect = SceneBuilder.Sprite(null, name, Lower(name));
		insect.scale = new Vector3(64f, 64f, 1f);
		insect.gameObject.AddComponent<InsectFly>();
		SceneBuilder.Sprite(insect.transform, "Flying", Lower(name)).gameObject.AddComponent<InsectFlying>().flyDistance = 10;
		return insect.gameObject;
	}

	// A fruit tree (TreeBuilding): three fruit in its menu, picked with the hand, and their copies
	// on the map; the regrow time label and gem speed-up.
	static GameObject BuildTree(string name)
	{
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		TreeBuilding tree = SceneBuilder.Component<TreeBuilding>(root.transform, "TreeBuilding");
		// The fruit comes from the trees table: "AppleTree" gives Apple, so the sprites are
		// "apple" in the menu and "appleMap" on the map.
		tree.treeCatchObject = trees[name];
		tree.menuObject = menu.gameObject;
		string fruit = Lower(tree.treeCatchObject.ToString());
		tree.catchObjects = new tk2dSprite[3];
		tree.catchMapObjects = new GameObject[3];
		for(int i = 0; i < 3; i++){
			// Menu fruit at x = -0.3, 0 and 0.3, with i % 2 lifting the middle one to y 0.4; the
			// map copies sit close together at x = -0.04, 0 and 0.04.
			tree.catchObjects[i] = SceneBuilder.Sprite(menu, "Fruit" + i, fruit, -0.3f + 0.3f * i, 0.3f + 0.1f * (i % 2));
			tree.catchMapObjects[i] = SceneBuilder.Sprite(mapObjects, "Fruit" + i, fruit + "Map", -0.04f + 0.04f * i, 0.08f, -0.01f).gameObject;
		}
		// The tree keeps only the hand's drag sprite.
		tree.handSprite = Tool<TreeHand>(menu, "Hand", "hand", -0.7f, -0.35f).dragSprite;
		tree.timerRemainingLabel = SceneBuilder.Text(menu, "TimeRemaining", "", 0.6f, -0.2f);
		tree.speedupButton = SceneBuilder.Button(menu, "SpeedupButton", 0.6f, -0.4f, 0.3f, 0.12f);
		// Both fields hold the same button, one as its ButtonHandler and one as its GameObject.
		tree.speedUpButton = tree.speedupButton.gameObject;
		tree.diamondSpeedupLabel = SceneBuilder.Text(tree.speedupButton.transform, "Label", "", 0f, 0f, -0.01f);
		return root;
	}

	// A fence or wall cell (FenceObject): the pieces it picks from its neighbours.
	static GameObject BuildFence(string name)
	{
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		SceneBuilder.Component<FenceObject>(root.transform, "FenceBuilding").fenceType = GlobalConstants.GetTypeFromName(name);
		// All six pieces are stacked at one spot, named from the fence, e.g. "woodFenceRight".
		foreach(string piece in new[] { "Right", "Left", "Bottom", "Top", "Single", "Straight" }){
			SceneBuilder.Sprite(mapObjects, piece, Lower(name) + piece, 0f, 0.05f, -0.001f);
		}
		return root;
	}

	static GameObject BuildDecoration(string name)
	{
		Transform mapObjects, menu;
		GameObject root = Root(name, out mapObjects, out menu);
		// A decoration has no game component, only this empty marker child under its root.
		SceneBuilder.Child(root.transform, "DecorationBuilding");
		return root;
	}

	static GameObject BuildConstructionSite()
	{
		GameObject root = new GameObject("BuildingConstruction");
		GameObject mapObjects = SceneBuilder.Child(root.transform, "MapObjects");
		BuildingConstruction construction = mapObjects.AddComponent<BuildingConstruction>();
		// The sprite starts on "construction0", with three frames in all.
		construction.animationFrameCount = 3;
		construction.buildingSprite = SceneBuilder.Sprite(mapObjects.transform, "BuildingConstruction", "construction0");
		// These offsets are in pixels: the speed-up sits 80 up at 64 by 40, and the time label 120
		// up.
		ButtonHandler speedup = SceneBuilder.Button(mapObjects.transform, "ConstructSpeedUpButton", 0f, 80f, 64f, 40f, "speedup");
		// The speed-up script gets the ButtonHandler on its own object.
		speedup.gameObject.AddComponent<BuildConstructionSpeedup>().constructSpeedup = speedup;
		construction.speedupLabel = SceneBuilder.Text(speedup.transform, "Label", "", 0f, 0f, -1f);
		construction.timeRemaining = SceneBuilder.Text(mapObjects.transform, "TimeRemaining", "", 0f, 120f);
		// Scaled once its children are in, so they keep their pixel offsets under it.
		root.transform.localScale = Vector3.one / 320f;
		return root;
	}

	// A building's root "name" with its MapObjects (the map sprite, its name's, with a box tagged
	// Building over its footprint, and CenterCamera) and its inactive Menu.
	static GameObject Root(string name, out Transform mapObjects, out Transform menu)
	{
		// The map sprite rises 0.05 per unit of size, and the box is 0.2 * size wide by 0.1 * size
		// + 0.1 tall: size 2 gives y 0.1 and a 0.4 by 0.3 box.
		int size = GlobalConstants.GetBuildingSize(name);
		GameObject root = new GameObject(name);
		mapObjects = SceneBuilder.Child(root.transform, "MapObjects").transform;
		tk2dSprite sprite = SceneBuilder.Sprite(mapObjects, "MapSprite", Lower(name), 0f, 0.05f * size);
		// The map sprite is tagged Building.
		sprite.gameObject.tag = "Building";
		SceneBuilder.Box(sprite.gameObject, 0.2f * size, 0.1f * size + 0.1f);
		SceneBuilder.Child(mapObjects, "CenterCamera");
		menu = SceneBuilder.Inactive(SceneBuilder.Child(root.transform, "Menu")).transform;
		// SceneMotion.BuildingMenu gets the inactive menu together with the map objects and the
		// building size.
		SceneMotion.BuildingMenu(menu.gameObject, mapObjects, size);
		return root;
	}

	/// <summary>
	/// A tool button: a sprite with a 0.25 square box and a T on it, plus a DragSprite child of the
	/// same sprite just in front. DragButton.DragStart records that child's start position and
	/// scale, and the sprite returns to them when a drag ends.
	/// </summary>
	static T Tool<T>(Transform parent, string name, string spriteName, float x, float y) where T : DragButton
	{
		tk2dSprite sprite = SceneBuilder.Sprite(parent, name, spriteName, x, y);
		SceneBuilder.Box(sprite.gameObject, 0.25f, 0.25f);
		T tool = sprite.gameObject.AddComponent<T>();
		tool.dragSprite = SceneBuilder.Sprite(sprite.transform, "DragSprite", spriteName, 0f, 0f, -0.01f);
		return tool;
	}

	static string Icon(MapController.ObjectTypes type)
	{
		// Wheat gives "wheatIcon".
		return Lower(type.ToString()) + "Icon";
	}

	static string Lower(string name)
	{
		// Lowercases only the first letter, e.g. "BananaTree" gives "bananaTree"; an empty name
		// throws IndexOutOfRangeException at name[0].
		return char.ToLower(name[0]) + name.Substring(1);
	}
}
