/*
 * Build lays out the HUD from top to bottom: the top bar, the menu buttons, the menus they open,
 * then the popups. Each created piece goes to the manager field that uses it. Layers differ by
 * local z and come nearer the camera as z falls: bar and buttons at 0, menus at -0.2, popups at
 * -0.4, the tutorial arrow at -0.5. The helper methods are all called from Build. Several steps
 * read objects made earlier in Build, so the order of the calls matters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The main scene's HUD, "Panel(Hud)" under the camera (it moves with it, in front of the map):
/// the level, XP, coins and gems, the menu buttons and the menus and popups they open, the chests,
/// the video ad, the message box and the tutorial popups. Objects the map binds are kept in the
/// static fields.
/// </summary>
public class SceneHud
{
	public static GameObject farmHouseMenu;
	/// <summary>
	/// buildButton must be set before BuildBuildMenu runs, because that method hangs the build
	/// alert on it.
	/// </summary>
	public static GameObject buildButton;
	public static GameObject buildCancelButton;
	public static GameObject buildModeLabel;
	public static GameObject farmButton;
	/// <summary>
	/// Set inside BuildBuildMenu, so it stays null until that call; Build reads it right after for
	/// ForegroundMenus and LevelUpSystem.
	/// </summary>
	public static BuildMenu buildMenu;
	public static ShopBuildingLimitsUI barnLimits;
	public static ShopBuildingLimitsUI siloLimits;

	public static void Build(Transform cameraTransform, LevelUpSystem levelUpSystem, ForegroundMenus foregroundMenus, HUDController hudController,
		MissionManager missionManager, JobManager jobManager, AchivementManager achivementManager, MessagesManager messagesManager,
		TutorialManager tutorialManager, ObjectFlySpawner objectFlySpawner, MoveBuilding moveBuilding, Transform managers)
	{
		Transform hud = SceneBuilder.Child(cameraTransform, "Panel(Hud)", 0, 0, 1).transform;

		Transform topBar = SceneBuilder.Child(hud, "TopBar").transform;
		SceneBuilder.Sprite(topBar, "LevelStar", "starHUD", -1.35f, 0.9f);
		// Each label takes the x and y of the sprite or bar it belongs to and sits 0.01 nearer the
		// camera, so it draws over it.
		levelUpSystem.levelAmountLabel = SceneBuilder.Text(topBar, "LevelLabel", "1", -1.35f, 0.9f, -0.01f);
		levelUpSystem.xpProgressBar = SceneBuilder.Bar(topBar, "XPBar", -0.95f, 0.9f);
		levelUpSystem.xpAmountLabel = SceneBuilder.Text(topBar, "XPLabel", "", -0.95f, 0.9f, -0.01f);
		objectFlySpawner.coinLocation = SceneBuilder.Sprite(topBar, "CoinIcon", "coinIcon", -0.1f, 0.9f).transform;
		levelUpSystem.coinsAmountLabel = SceneBuilder.Text(topBar, "CoinsLabel", "", 0.1f, 0.9f);
		objectFlySpawner.gemLocation = SceneBuilder.Sprite(topBar, "GemIcon", "gemIcon", 0.5f, 0.9f).transform;
		levelUpSystem.diamondAmountLabel = SceneBuilder.Text(topBar, "GemsLabel", "", 0.7f, 0.9f);

		Transform buttons = SceneBuilder.Child(hud, "Buttons").transform;
		// Names and places pair by index, in the same order as menuObjects further down, so each
		// button shares its index with its menu (MissionsButton with the farm house).
		string[] buttonNames = { "CoinButton", "GemButton", "OptionsButton", "BuildButton", "MissionsButton", "ShopInfoButton", "ShopButton" };
		Vector2[] buttonPlaces = { new Vector2(0.35f, 0.9f), new Vector2(0.95f, 0.9f), new Vector2(1.35f, -0.85f), new Vector2(1.35f, -0.55f),
			new Vector2(-1.35f, -0.85f), new Vector2(-1.05f, -0.85f), new Vector2(-0.75f, -0.85f) };
		foregroundMenus.openMenuButton = new ButtonHandler[buttonNames.Length];
		for(int i = 0; i < buttonNames.Length; i++){
			// Every menu button is 0.25 x 0.2 units, which is 80 x 64 pixels at 320 a unit.
			foregroundMenus.openMenuButton[i] = SceneBuilder.Button(buttons, buttonNames[i], buttonPlaces[i].x, buttonPlaces[i].y, 0.25f, 0.2f);
		}
		// Indexes 3 and 4 are BuildButton and MissionsButton; reordering buttonNames changes which
		// objects these fields get.
		buildButton = foregroundMenus.openMenuButton[3].gameObject;
		farmButton = foregroundMenus.openMenuButton[4].gameObject;
		missionManager.alertObject = SceneBuilder.Inactive(SceneBuilder.Sprite(farmButton.transform, "Alert", "alert", 0.1f, 0.1f, -0.01f).gameObject);
		SceneMotion.HudAlert(missionManager.alertObject);
		// In the build button's place while building, in front of it.
		buildCancelButton = SceneBuilder.Inactive(SceneBuilder.Button(buttons, "BuildCancelButton", 1.35f, -0.55f, 0.25f, 0.2f).gameObject);
		// Button leaves it at local z 0, like the build button, so it is pulled 0.01 nearer to
		// draw over it.
		buildCancelButton.transform.localPosition += new Vector3(0f, 0f, -0.01f);
		buildModeLabel = SceneBuilder.Inactive(SceneBuilder.Text(buttons, "BuildModeLabel", "Build Mode", 0f, 0.7f).gameObject);
		// The label flies in from above the screen each time build mode starts.
		MovePoints flyIn = buildModeLabel.AddComponent<MovePoints>();
		// With the camera's half-height of 1, y 1.2 starts the label above the top edge. It ends
		// at (0, 0.7), the place Text gave it, read here before anything moves it.
		flyIn.localPosition0 = new Vector3(0f, 1.2f, 0f);
		flyIn.localPosition1 = buildModeLabel.transform.localPosition;
		flyIn.moveTime = 0.3;
		// Hiding the HUD switches only these two; the chest and video buttons, the menus and the
		// popups are other children of the HUD and keep their state.
		hudController.hudObjects = new GameObject[] { topBar.gameObject, buttons.gameObject };

		moveBuilding.buildModeLabel = buildModeLabel;
		moveBuilding.farmButton = farmButton;
		moveBuilding.buildMenuObject = buildButton;
		moveBuilding.buildCancelMenuButton = buildCancelButton;
		moveBuilding.hudMoveCancelButton = buildCancelButton.GetComponent<ButtonHandler>();

		Transform menus = SceneBuilder.Child(hud, "Menus", 0, 0, -0.2f).transform;
		GameObject coinMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "IAPCoinMenu"));
		InAppPurchases inAppPurchases = coinMenu.AddComponent<InAppPurchases>();
		// Products and labels pair by index: UpdateCoinPrices writes product i's price into label
		// i, so a label must exist for each product. The labels sit at x -0.6, 0 and 0.6.
		inAppPurchases.coinProductIDs = new string[] { "coins_small", "coins_medium", "coins_large" };
		inAppPurchases.coinPriceLabels = new tk2dTextMesh[3];
		for(int i = 0; i < 3; i++){
			inAppPurchases.coinPriceLabels[i] = SceneBuilder.Text(coinMenu.transform, "Price" + i, "", -0.6f + 0.6f * i, -0.3f);
		}
		GameObject gemMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "IAPGemsMenu"));
		GameObject optionsMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "OptionsMenu"));
		optionsMenu.AddComponent<RestorePurchaseButton>().restorePurchaseButton = SceneBuilder.Button(optionsMenu.transform, "RestorePurchases", 0f, 0f, 0.6f, 0.2f);
		// Found by the child name MainScene gave it, since Build only gets the managers' parent.
		FacebookManager facebookManager = managers.FindChild("FacebookManager").GetComponent<FacebookManager>();
		facebookManager.signInButton = SceneBuilder.Button(optionsMenu.transform, "SignIn", 0f, 0.3f, 0.6f, 0.2f);
		SceneBuilder.Button(optionsMenu.transform, "AchievementsButton", -0.35f, -0.3f, 0.6f, 0.2f).buttonReleaseEventCustom += id => FarmAchievementManager.OpenAchievements();
		SceneBuilder.Button(optionsMenu.transform, "LeaderboardsButton", 0.35f, -0.3f, 0.6f, 0.2f).buttonReleaseEventCustom += id => FarmAchievementManager.OpenLeaderBoard();
		GameObject buildMenuObject = SceneBuilder.Inactive(SceneBuilder.Child(menus, "BuildMenu"));
		// Runs after buildButton is set and sets the static buildMenu that is read just below.
		BuildBuildMenu(buildMenuObject);
		farmHouseMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "FarmHouseMenu"));
		BuildFarmHouse(farmHouseMenu.transform, missionManager, jobManager, achivementManager);
		GameObject shopInfoMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "ShopInfoMenu"));
		// Only the barn's limits set isBarn, and the silo's keeps the field's default. Each limits
		// object gets its text mesh on itself.
		barnLimits = SceneBuilder.Component<ShopBuildingLimitsUI>(shopInfoMenu.transform, "BarnLimits", 0f, 0.2f);
		barnLimits.isBarn = true;
		barnLimits.limitsText = barnLimits.gameObject.AddComponent<tk2dTextMesh>();
		siloLimits = SceneBuilder.Component<ShopBuildingLimitsUI>(shopInfoMenu.transform, "SiloLimits", 0f, -0.2f);
		siloLimits.limitsText = siloLimits.gameObject.AddComponent<tk2dTextMesh>();
		GameObject openShopMenu = SceneBuilder.Inactive(SceneBuilder.Child(menus, "OpenShopMenu"));
		foregroundMenus.menuObjects = new GameObject[] { coinMenu, gemMenu, optionsMenu, buildMenuObject, farmHouseMenu, shopInfoMenu, openShopMenu };
		foregroundMenus.farmMenu = farmHouseMenu;
		foregroundMenus.inappPurchaseMenu = inAppPurchases;
		foregroundMenus.buildMenu = buildMenu;
		levelUpSystem.buildMenu = buildMenu;

		Transform popups = SceneBuilder.Child(hud, "Popups", 0, 0, -0.4f).transform;
		// The chest and video ad managers are made here under managers, not in MainScene.
		BuildChests(hud, popups, managers);
		BuildVideoAd(hud, popups, managers);

		GameObject levelUpObject = SceneBuilder.Inactive(SceneBuilder.Child(popups, "LevelUpPopup"));
		// On an inactive object, AddComponent holds back LevelUpPopup's Awake until the popup is
		// first shown. So the closeButton assigned below is in place when Awake subscribes Close,
		// and OnEnable refills both labels each time the popup shows.
		LevelUpPopup levelUpPopup = levelUpObject.AddComponent<LevelUpPopup>();
		levelUpPopup.levelLabel = SceneBuilder.Text(levelUpObject.transform, "LevelLabel", "", 0f, 0.3f);
		levelUpPopup.unlockedLabel = SceneBuilder.Text(levelUpObject.transform, "UnlockedLabel", "", 0f, 0f);
		levelUpPopup.closeButton = SceneBuilder.Button(levelUpObject.transform, "CloseButton", 0f, -0.5f, 0.4f, 0.2f);
		levelUpSystem.levelUpObject = levelUpObject;

		GameObject messageBox = SceneBuilder.Inactive(SceneBuilder.Child(popups, "MessageBox"));
		messagesManager.messageMenu = messageBox;
		messagesManager.boxTitle = SceneBuilder.Text(messageBox.transform, "Title", "", 0f, 0.4f);
		messagesManager.boxDescription = SceneBuilder.Text(messageBox.transform, "Description", "", 0f, 0.1f);
		// MessagesManager places the animal in pixels, 320 to a unit.
		Transform pixels = SceneBuilder.Child(messageBox.transform, "Pixels").transform;
		// 190 and -169 pixels under a 1/320 scale put the animal at about (0.594, -0.528) units
		// from the box centre. Setting the scale after making the sprite still applies, because
		// the sprite's position is local to this parent.
		messagesManager.boxAnimal = SceneBuilder.Sprite(pixels, "Animal", "cowMessage", 190f, -169f);
		pixels.localScale = Vector3.one / 320;
		messagesManager.closeButton = SceneBuilder.Button(messageBox.transform, "CloseButton", 0f, -0.5f, 0.4f, 0.2f);

		// One popup per TutorialType name, in enum order. The cast (TutorialType)i and
		// tutorialObjects[i] take the values to run 0, 1, 2 in that order, so tutorialObjects is
		// indexed by value.
		string[] tutorialNames = System.Enum.GetNames(typeof(TutorialManager.TutorialType));
		tutorialManager.tutorialObjects = new GameObject[tutorialNames.Length];
		for(int i = 0; i < tutorialNames.Length; i++){
			GameObject popup = SceneBuilder.Inactive(SceneBuilder.Child(popups, tutorialNames[i] + "Tutorial"));
			SceneBuilder.Text(popup.transform, "Description", tutorialNames[i], 0f, 0.2f);
			TutorialNextButton nextButton = popup.AddComponent<TutorialNextButton>();
			nextButton.nextTutorialButton = SceneBuilder.Button(popup.transform, "NextButton", 0f, -0.5f, 0.4f, 0.2f);
			nextButton.tutorialMenu = popup;
			nextButton.tutorialID = (TutorialManager.TutorialType)i;
			tutorialManager.tutorialObjects[i] = popup;
			// Only the PlaceBuilding and CowFeed popups get a hand, and only CowFeed's throws a
			// feed.
			if(nextButton.tutorialID == TutorialManager.TutorialType.PlaceBuilding || nextButton.tutorialID == TutorialManager.TutorialType.CowFeed){
				Hand(popup.transform, nextButton.nextTutorialButton.gameObject, nextButton.tutorialID == TutorialManager.TutorialType.CowFeed);
			}
		}
		// At z -0.5 the arrow is nearer than the popups at -0.4, so it draws over them.
		tutorialManager.arrowHUD = SceneBuilder.Inactive(SceneBuilder.Sprite(hud, "ArrowHUD", "arrow", 0f, 0f, -0.5f).gameObject).transform;
		// Turned as the button it points at, the arrow bobs along its own axis.
		BobUpDownRelative arrowBob = tutorialManager.arrowHUD.gameObject.AddComponent<BobUpDownRelative>();
		arrowBob.speed = 6;
		arrowBob.bobAmount = 0.005f;

		GameObject serverLoadPopup = SceneBuilder.Inactive(SceneBuilder.Child(popups, "ServerLoadMenu"));
		ServerLoadMenu serverLoadMenu = serverLoadPopup.AddComponent<ServerLoadMenu>();
		serverLoadMenu.YesButton = SceneBuilder.Button(serverLoadPopup.transform, "YesButton", -0.3f, -0.5f, 0.4f, 0.2f);
		serverLoadMenu.NoButton = SceneBuilder.Button(serverLoadPopup.transform, "NoButton", 0.3f, -0.5f, 0.4f, 0.2f);
		// Label rows step down by 0.2 from y 0.4 (0.4, 0.2, 0, -0.2), with server values at x -0.4
		// and current values at 0.4. The assignments below read both arrays in rows order.
		string[] rows = { "Level", "Coin", "Gem", "XP" };
		tk2dTextMesh[] serverLabels = new tk2dTextMesh[4];
		tk2dTextMesh[] currentLabels = new tk2dTextMesh[4];
		for(int i = 0; i < rows.Length; i++){
			serverLabels[i] = SceneBuilder.Text(serverLoadPopup.transform, "Server" + rows[i], "", -0.4f, 0.4f - 0.2f * i);
			currentLabels[i] = SceneBuilder.Text(serverLoadPopup.transform, "Current" + rows[i], "", 0.4f, 0.4f - 0.2f * i);
		}
		serverLoadMenu.serverLevelLabel = serverLabels[0];
		serverLoadMenu.serverCoinLabel = serverLabels[1];
		serverLoadMenu.serverGemLabel = serverLabels[2];
		serverLoadMenu.serverXPLabel = serverLabels[3];
		serverLoadMenu.currentLevelLabel = currentLabels[0];
		serverLoadMenu.currentCoinLabel = currentLabels[1];
		serverLoadMenu.currentGemLabel = currentLabels[2];
		serverLoadMenu.currentXPLabel = currentLabels[3];
		facebookManager.serverLoadMenu = serverLoadMenu;
	}

	// Five tabs (production, animals, trees, decorations, flowers: GlobalConstants.GetTabIndex),
	// each a scroll list of the types it offers: every objectValues row with place limits (row i
	// is type i).
	static void BuildBuildMenu(GameObject menu)
	{
		// Kept in the static field so Build can hand it on once this returns.
		buildMenu = menu.AddComponent<BuildMenu>();
		const int tabs = 5;
		List<MapController.ObjectTypes>[] tabTypes = new List<MapController.ObjectTypes>[tabs];
		for(int tab = 0; tab < tabs; tab++){
			tabTypes[tab] = new List<MapController.ObjectTypes>();
		}
		string[] rows = (Resources.Load("GoogleSheets/objectValues", typeof(TextAsset)) as TextAsset).text.Split('\n');
		// Row 0 of the sheet is the header, so row i describes type i - 1 and the first data row
		// is type 0. A type is offered only when column 6, the seventh comma-separated field, is
		// not blank after trimming.
		for(int i = 1; i < rows.Length; i++){
			MapController.ObjectTypes type = (MapController.ObjectTypes)(i - 1);
			if(rows[i].Split(',')[6].Trim() != ""){
				tabTypes[GlobalConstants.GetTabIndex(type)].Add(type);
			}
		}
		buildMenu.scrollButtons = new ButtonHandler[tabs];
		buildMenu.scrollButtonFront = new tk2dSprite[tabs];
		buildMenu.scrollButtonBackdrop = new tk2dSprite[tabs];
		buildMenu.tabAlerts = new GameObject[tabs];
		buildMenu.scrollObjects = new tk2dUIScrollableArea[tabs];
		buildMenu.scrollContentObjects = new GameObject[tabs];
		List<ButtonHandler> listButtons = new List<ButtonHandler>();
		List<MapController.ObjectTypes> listTypes = new List<MapController.ObjectTypes>();
		for(int tab = 0; tab < tabs; tab++){
			// Tab buttons run from x -1 in steps of 0.5 to x 1, each 0.45 wide, which leaves 0.05
			// between them.
			ButtonHandler tabButton = SceneBuilder.Button(menu.transform, "Tab" + tab, -1f + 0.5f * tab, 0.7f, 0.45f, 0.2f);
			buildMenu.scrollButtons[tab] = tabButton;
			buildMenu.scrollButtonFront[tab] = tabButton.GetComponent<tk2dSprite>();
			buildMenu.scrollButtonBackdrop[tab] = SceneBuilder.Sprite(tabButton.transform, "Backdrop", "tabBackdrop", 0f, 0f, 0.01f);
			buildMenu.tabAlerts[tab] = SceneBuilder.Inactive(SceneBuilder.Sprite(tabButton.transform, "Alert", "alert", 0.2f, 0.1f, -0.01f).gameObject);
			SceneMotion.TabAlert(buildMenu.tabAlerts[tab], tab);
			Transform content;
			buildMenu.scrollObjects[tab] = SceneBuilder.ScrollArea(menu.transform, "List" + tab, out content);
			buildMenu.scrollContentObjects[tab] = content.gameObject;
			if(tab > 0){
				buildMenu.scrollObjects[tab].gameObject.SetActive(false);
			}
			for(int i = 0; i < tabTypes[tab].Count; i++){
				MapController.ObjectTypes type = tabTypes[tab][i];
				// Six items a row: item i goes to column i % 6 and row i / 6 (integer division),
				// so item 7 lands at x -1.2 + 0.48 = -0.72, y 0.3 - 0.55 = -0.25.
				ButtonHandler item = SceneBuilder.Button(content, type.ToString(), -1.2f + 0.48f * (i % 6), 0.3f - 0.55f * (i / 6), 0.44f, 0.5f);
				BuildUpdate buildUpdate = item.gameObject.AddComponent<BuildUpdate>();
				buildUpdate.buildMenu = buildMenu;
				buildUpdate.buildingType = type;
				buildUpdate.buildingAmount = SceneBuilder.Text(item.transform, "Amount", "", 0f, 0.2f, -0.01f);
				buildUpdate.unlockMenu = SceneBuilder.Text(item.transform, "Unlock", "", 0f, 0f, -0.01f);
				buildUpdate.costAmount = SceneBuilder.Text(item.transform, "Cost", "", 0.05f, -0.2f, -0.01f);
				buildUpdate.costSprite = SceneBuilder.Sprite(item.transform, "CostIcon", "coin", -0.15f, -0.2f, -0.01f);
				buildUpdate.alertObject = SceneBuilder.Inactive(SceneBuilder.Sprite(item.transform, "Alert", "alert", 0.2f, 0.25f, -0.01f).gameObject);
				// Buttons and types are added together across all tabs in tab order, so
				// scrollListButtons[k] and buildingTypes[k] name the same item.
				listButtons.Add(item);
				listTypes.Add(type);
			}
		}
		buildMenu.scrollListButtons = listButtons.ToArray();
		buildMenu.buildingTypes = listTypes.ToArray();
		buildMenu.hudAlert = SceneBuilder.Inactive(SceneBuilder.Sprite(buildButton.transform, "Alert", "alert", 0.1f, 0.1f, -0.01f).gameObject);
		SceneMotion.HudAlert(buildMenu.hudAlert);
	}

	// The farm house: missions, orders and the four achievement lists, one tab each under
	// MiddleRight/GameObject/Tabs (TutorialManager and AirPlane open the Orders tab by that path).
	static void BuildFarmHouse(Transform menu, MissionManager missionManager, JobManager jobManager, AchivementManager achivementManager)
	{
		// A single title shared by all tabs; each tab's ButtonTabMenu gets it with its own name as
		// menuTitleText.
		tk2dTextMesh title = SceneBuilder.Text(menu, "Title", "Missions", 0f, 0.85f);
		Transform tabs = SceneBuilder.Child(SceneBuilder.Child(SceneBuilder.Child(menu, "MiddleRight", 1.2f, 0f).transform, "GameObject").transform, "Tabs").transform;
		string[] tabNames = { "Missions", "Orders", "Crops", "Animals", "Produce", "Bugs" };
		missionManager.tabObjects = new GameObject[tabNames.Length];
		GameObject[] pages = new GameObject[tabNames.Length];
		// Page i pairs with tab button i, and only page 0 starts active, matching isInitalMenu on
		// tab 0. Tab buttons step down 0.25 from y 0.6, so the sixth sits at -0.65.
		for(int i = 0; i < tabNames.Length; i++){
			pages[i] = SceneBuilder.Child(menu, tabNames[i] + "Page", -0.2f, 0f);
			if(i > 0){
				pages[i].SetActive(false);
			}
			ButtonHandler tabButton = SceneBuilder.Button(tabs, tabNames[i], 0f, 0.6f - 0.25f * i, 0.3f, 0.2f);
			ButtonTabMenu tabMenu = tabButton.gameObject.AddComponent<ButtonTabMenu>();
			tabMenu.menuTitleText = tabNames[i];
			tabMenu.menuTitle = title;
			tabMenu.tabBackSprite = SceneBuilder.Sprite(tabButton.transform, "Back", "tabBack", 0f, 0f, 0.01f);
			tabMenu.menuToOpen = pages[i];
			tabMenu.isInitalMenu = i == 0;
			// Tab alerts go into missionManager.tabObjects by index; the Orders alert, index 1,
			// also goes to JobManager.
			missionManager.tabObjects[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(tabButton.transform, "Alert", "alert", 0.12f, 0.08f, -0.01f).gameObject);
		}

		pages[0].AddComponent<MenuUpdater>();
		Transform missionContent;
		missionManager.missionScrollArea = SceneBuilder.ScrollArea(pages[0].transform, "MissionList", out missionContent, 0f, 0.6f);
		missionManager.missionScrollContent = missionContent;

		pages[1].AddComponent<JobUpdater>();
		Transform jobContent;
		jobManager.scrollView = SceneBuilder.ScrollArea(pages[1].transform, "OrderList", out jobContent, 0f, 0.6f);
		jobManager.scrollContent = jobContent;
		jobManager.UnlockLabel = SceneBuilder.Text(pages[1].transform, "UnlockLabel", "More orders at level 3", 0f, -0.8f);
		jobManager.tabAlertObject = missionManager.tabObjects[1];

		// Sheet i fills page i + 2 and is cast to AchivementType i, so that enum's first four
		// values must follow Crop, Animals, Produce, Bugs.
		string[] sheets = { "Crop", "Animals", "Produce", "Bugs" };
		achivementManager.achivementLists = new AchivementList[sheets.Length];
		for(int i = 0; i < sheets.Length; i++){
			GameObject page = pages[i + 2];
			AchivementList list = page.AddComponent<AchivementList>();
			list.achivementType = (AchivementList.AchivementType)i;
			Transform content;
			list.scrollView = SceneBuilder.ScrollArea(page.transform, "AchivementList", out content, 0f, 0.6f);
			list.scrollContent = content;
			page.AddComponent<AchivementUpdater>().achivementList = list;
			// All four loaders go on AchivementManager's own object, each bound to its list and
			// sheet.
			AchivementSheetLoader loader = achivementManager.gameObject.AddComponent<AchivementSheetLoader>();
			loader.achivementList = list;
			loader.sheetName = sheets[i];
			achivementManager.achivementLists[i] = list;
		}
	}

	// The hand of a how-to popup: it moves to the item, presses, drags it across and lets go, then
	// the popup's button shows (and, for the feed, a feed is thrown) and the round starts again.
	static void Hand(Transform popup, GameObject closeButton, bool spawnThrow)
	{
		TutorialHand hand = SceneBuilder.Sprite(popup, "Hand", "handIcon", 0f, -0.2f, -0.02f).gameObject.AddComponent<TutorialHand>();
		hand.dragSprite = SceneBuilder.Sprite(popup, "DragItem", "dragItem", -0.4f, 0f, -0.01f).gameObject;
		Transform start = SceneBuilder.Child(popup, "HandStart", -0.4f, 0f).transform;
		Transform end = SceneBuilder.Child(popup, "HandEnd", 0.4f, 0f).transform;
		// The two arrays pair step by step, so both need five entries. Steps 0 to 2 use start and
		// steps 3 and 4 use end, 0.4 either side of the centre.
		hand.handPositions = new Transform[] { start, start, start, end, end };
		hand.handStates = new TutorialHand.HandState[] { TutorialHand.HandState.HandMoving, TutorialHand.HandState.HandClick,
			TutorialHand.HandState.HandDragSpriteOn, TutorialHand.HandState.HandMoving, TutorialHand.HandState.HandDragSpriteOff };
		// The popup's button starts inactive and shows only when TutorialHand brings it back.
		hand.closeButton = SceneBuilder.Inactive(closeButton);
		hand.spawnThrow = spawnThrow;
	}

	// The interval and daily chest buttons and the chest panel (ChestManager).
	static void BuildChests(Transform hud, Transform popups, Transform managers)
	{
		ChestManager chestManager = SceneBuilder.Component<ChestManager>(managers, "ChestManager");
		// Both chest buttons sit at x -1.35, at y 0.5 and 0.2, each with its label 0.15 below it.
		chestManager.intervalChestButton = SceneBuilder.Button(hud, "ChestButton", -1.35f, 0.5f, 0.25f, 0.25f);
		chestManager.intervalChestLabel = SceneBuilder.Text(chestManager.intervalChestButton.transform, "Label", "", 0f, -0.15f, -0.01f);
		chestManager.dailyChestButton = SceneBuilder.Button(hud, "DailyChestButton", -1.35f, 0.2f, 0.25f, 0.25f);
		chestManager.dailyTimerLabel = SceneBuilder.Text(chestManager.dailyChestButton.transform, "Label", "", 0f, -0.15f, -0.01f);

		GameObject panel = SceneBuilder.Child(popups, "ChestPanel");
		chestManager.openChestPanel = panel;
		chestManager.titleLabel = SceneBuilder.Text(panel.transform, "Title", "", 0f, 0.6f);
		chestManager.timeLabel = SceneBuilder.Text(panel.transform, "Time", "", 0f, 0.4f);
		// Three reward slots at x -0.6, 0 and 0.6, each stacking sprite, amount and description
		// downward.
		chestManager.chestRewardItem = new ChestGUIRewardItem[3];
		for(int i = 0; i < 3; i++){
			ChestGUIRewardItem item = SceneBuilder.Component<ChestGUIRewardItem>(panel.transform, "Reward" + i, -0.6f + 0.6f * i, 0f);
			item.rewardSprite = SceneBuilder.Sprite(item.transform, "Sprite", "", 0f, 0.1f);
			item.amountLabel = SceneBuilder.Text(item.transform, "Amount", "", 0f, -0.1f);
			item.descriptionLabel = SceneBuilder.Text(item.transform, "Description", "", 0f, -0.2f);
			chestManager.chestRewardItem[i] = item;
		}
		chestManager.intervalChestTakeButton = SceneBuilder.Button(panel.transform, "TakeButton", 0f, -0.5f, 0.4f, 0.2f);
		chestManager.closebutton = SceneBuilder.Button(panel.transform, "CloseButton", 0.6f, 0.6f, 0.2f, 0.2f);
		chestManager.coinParticles = SceneBuilder.Component<ParticleSystem>(panel.transform, "CoinParticles");
	}

	// The video ad button and its reward panel (UnityAdManager).
	static void BuildVideoAd(Transform hud, Transform popups, Transform managers)
	{
		UnityAdManager adManager = SceneBuilder.Component<UnityAdManager>(managers, "UnityAdManager");
		// Uses the buildMenuButton sprite instead of Button's default, placed at (1.35, 0.3) above
		// the build button.
		adManager.hudVideoButton = SceneBuilder.Button(hud, "VideoButton", 1.35f, 0.3f, 0.25f, 0.25f, "buildMenuButton");
		GameObject panel = SceneBuilder.Child(popups, "VideoRewardPanel");
		adManager.claimRewardPanel = panel;
		adManager.claimAmount = SceneBuilder.Text(panel.transform, "Amount", "", 0f, 0.2f);
		adManager.cannotClaimRewardLabel = SceneBuilder.Text(panel.transform, "CannotClaim", "", 0f, 0f);
		adManager.claimRewardButton = SceneBuilder.Button(panel.transform, "ClaimButton", 0f, -0.4f, 0.4f, 0.2f);
		adManager.coinParticles = SceneBuilder.Component<ParticleSystem>(panel.transform, "CoinParticles");
	}
}
