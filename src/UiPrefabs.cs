/*
 * Register hands every load path, with its builder method, to PlayerLoop.RegisterPrefab. Each
 * builder call makes a new GameObject tree through SceneBuilder. It stores the parts it makes in
 * the fields of the component the prefab carries: Character, MissionScrollUI, JobScrollUI,
 * AchivementUI, SandPile, or ShopStoragePrefab on the shop tile. Within a card, layers are set by
 * local z: backgrounds at 0.01, labels and buttons at -0.01, and alerts at -0.02. Parts shown only
 * in some states pass through SceneBuilder.Inactive when they are made.
 */
using UnityEngine;
using UnityStandIn;

/// <summary>
/// The UI and small prefabs the game loads by path: the visitor, the flying pickup icon, the
/// barn/silo storage tiles, the mission, order and achievement cards, and the metal detector's
/// sand pile. The cards and tiles are in scene units (their lists place them 0.35 to 0.9 apart);
/// the flying icon is in pixels. The visitor's root is 384 so that LevelUpSystem's /320 leaves it
/// at 1.2, the x scale Character.Update keeps writing; its CharacterSprite undoes that to pixels.
/// </summary>
public class UiPrefabs
{
	/// <summary>
	/// Each path string has to match exactly the one the game loads, "FarmHouse/AchivementScroll"
	/// included.
	/// </summary>
	public static void Register()
	{
		PlayerLoop.RegisterPrefab("Scenery/Character", BuildCharacter);
		PlayerLoop.RegisterPrefab("Other/ObjectFly", BuildObjectFly);
		PlayerLoop.RegisterPrefab("Buildings/BarnSiloItem", BuildBarnSiloItem);
		PlayerLoop.RegisterPrefab("Buildings/BarnSiloItemShop", BuildBarnSiloItemShop);
		PlayerLoop.RegisterPrefab("FarmHouse/MissionScroll", BuildMissionScroll);
		PlayerLoop.RegisterPrefab("FarmHouse/OrdersScroll", BuildOrdersScroll);
		PlayerLoop.RegisterPrefab("FarmHouse/AchivementScroll", BuildAchivementScroll);
		PlayerLoop.RegisterPrefab("Buildings/SandPile", BuildSandPile);
	}

	/// <summary>
	/// Whatever z SceneBuilder.Button gives the button, this overwrites it with -0.01, one step in
	/// front of a 0.01 background, while keeping the x and y passed in.
	/// </summary>
	static ButtonHandler Button(Transform parent, string name, float x, float y, float width, float height, string spriteName = "button")
	{
		ButtonHandler button = SceneBuilder.Button(parent, name, x, y, width, height, spriteName);
		button.transform.localPosition = new Vector3(x, y, -0.01f);
		return button;
	}

	static GameObject BuildCharacter()
	{
		// One pixel in the root's local units. With the root scaled by 384, 24 * px becomes 24
		// units, so the collider and sprite offsets below can be written in pixels.
		const float px = 1f / 384;
		GameObject root = new GameObject("Character");
		root.transform.localScale = new Vector3(384, 384, 1);
		Character character = root.AddComponent<Character>();
		character.characterAnimation = root.AddComponent<Animation>();
		// A 24 by 24 pixel box, raised 12 pixels so its bottom edge sits at the root's origin, at
		// the character's feet.
		BoxCollider box = SceneBuilder.Box(root, 24 * px, 24 * px);
		box.center = new Vector3(0, 12 * px, 0);
		// Kinematic and without gravity, so physics never moves the character; only code moves its
		// transform.
		Rigidbody body = root.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		Transform sprites = SceneBuilder.Child(root.transform, "CharacterSprite").transform;
		// Scaling the sprite holder by px cancels the root's 384, so the sprite offsets below are
		// pixels: the head at y 46 ends 46 units above the feet.
		sprites.localScale = new Vector3(px, px, 1);
		// Depth runs legs (default z), then body at -1, arms at -2 and head at -3, so the head is
		// the frontmost. The limbs sit mirrored at x ±5 for the legs and ±11 for the arms.
		character.leftLegSprite = SceneBuilder.Sprite(sprites, "LeftLeg", "leg01", -5, 8);
		character.rightLegSprite = SceneBuilder.Sprite(sprites, "RightLeg", "leg01", 5, 8);
		character.bodySprite = SceneBuilder.Sprite(sprites, "Body", "top01", 0, 26, -1);
		character.leftArmSprite = SceneBuilder.Sprite(sprites, "LeftArm", "rightArm01White", -11, 26, -2);
		character.rightArmSprite = SceneBuilder.Sprite(sprites, "RightArm", "leftArm01White", 11, 26, -2);
		character.headSprite = SceneBuilder.Sprite(sprites, "Head", "head02", 0, 46, -3);
		return root;
	}

	static GameObject BuildObjectFly()
	{
		GameObject root = new GameObject("ObjectFly");
		root.AddComponent<tk2dSprite>();
		root.AddComponent<FinishedObject>();
		return root;
	}

	static GameObject BuildBarnSiloItem()
	{
		GameObject root = new GameObject("BarnSiloItem");
		// The background is raised 0.03, and the label sits 0.15 right and 0.12 down, just in
		// front of it.
		SceneBuilder.Sprite(root.transform, "Background", "", 0f, 0.03f);
		SceneBuilder.Text(root.transform, "Label", "", 0.15f, -0.12f, -0.01f);
		return root;
	}

	static GameObject BuildBarnSiloItemShop()
	{
		GameObject root = new GameObject("BarnSiloItemShop");
		root.AddComponent<ShopStoragePrefab>();
		// The root's 0.55 by 0.35 box stays enabled. The same-sized box on the ItemShop sprite is
		// disabled at once, leaving the root's box as the only active collider of the two.
		SceneBuilder.Box(root, 0.55f, 0.35f).center = new Vector3(0f, 0f, -0.01f);
		tk2dSprite item = SceneBuilder.Sprite(root.transform, "ItemShop", "", 0f, 0.03f, -0.02f);
		SceneBuilder.Box(item.gameObject, 0.55f, 0.35f).enabled = false;
		// At -0.03 the label draws over the item sprite at -0.02.
		SceneBuilder.Text(root.transform, "Label", "", 0.15f, -0.12f, -0.03f);
		return root;
	}

	/// <summary>
	/// Puts a tk2dSpriteAnimation on a new child, with exactly one clip named "Idle" and no frames
	/// set here.
	/// </summary>
	static tk2dSpriteAnimation AnimalAnimation(Transform parent, string name)
	{
		tk2dSpriteAnimation library = SceneBuilder.Component<tk2dSpriteAnimation>(parent, name);
		library.clips = new tk2dSpriteAnimationClip[] { new tk2dSpriteAnimationClip { name = "Idle" } };
		return library;
	}

	static GameObject BuildMissionScroll()
	{
		GameObject root = new GameObject("MissionScroll");
		Transform card = root.transform;
		MissionScrollUI ui = root.AddComponent<MissionScrollUI>();
		// The 2.2 by 0.8 box covers the whole card.
		SceneBuilder.Box(root, 2.2f, 0.8f);
		SceneBuilder.Sprite(card, "Background", "missionScroll", 0f, 0f, 0.01f);

		// The animation libraries and sprite collections sit under an inactive Art child; only
		// their references go to MissionScrollUI.
		Transform art = SceneBuilder.Inactive(SceneBuilder.Child(card, "Art")).transform;
		ui.cowAnimation = AnimalAnimation(art, "CowAnimation");
		ui.chickenAnimation = AnimalAnimation(art, "ChickenAnimation");
		ui.pigAnimation = AnimalAnimation(art, "PigAnimation");
		ui.buildingCollection = SceneBuilder.Component<tk2dSpriteCollectionData>(art, "BuildingCollection");
		ui.produceCollection = SceneBuilder.Component<tk2dSpriteCollectionData>(art, "ProduceCollection");
		ui.soilCollection = SceneBuilder.Component<tk2dSpriteCollectionData>(art, "SoilCollection");
		ui.backdropCollection = SceneBuilder.Component<tk2dSpriteCollectionData>(art, "BackdropCollection");
		ui.animalCollection = SceneBuilder.Component<tk2dSpriteCollectionData>(art, "AnimalCollection");

		ui.missionTitleLabel = SceneBuilder.Text(card, "Title", "", -0.5f, 0.28f, -0.01f);
		ui.rewardSpriteLabel = SceneBuilder.Sprite(card, "RewardSprite", "coinIcon", 0.4f, 0.28f, -0.01f);
		ui.rewardValueLabel = SceneBuilder.Text(card, "RewardValue", "", 0.55f, 0.28f, -0.01f);
		ui.alertObject = SceneBuilder.Inactive(SceneBuilder.Sprite(card, "Alert", "alert", -1.0f, 0.32f, -0.02f).gameObject);
		// The button is made active so its Label can be attached, then hidden. The label, being
		// its child, hides with it.
		ui.collectButton = Button(card, "CollectButton", 0.85f, 0.28f, 0.3f, 0.15f);
		SceneBuilder.Text(ui.collectButton.transform, "Label", "Collect", 0f, 0f, -0.01f);
		ui.collectButton.gameObject.SetActive(false);

		// Four objective slots. x = -0.75 + 0.5 * i gives -0.75, -0.25, 0.25 and 0.75, centred on
		// the card and 0.5 apart.
		ui.objectivesUI = new MissionScrollUI.ObjectiveUI[4];
		for(int i = 0; i < ui.objectivesUI.Length; i++){
			Transform slot = SceneBuilder.Child(card, "Objective" + i, -0.75f + 0.5f * i, -0.1f, -0.01f).transform;
			MissionScrollUI.ObjectiveUI objective = new MissionScrollUI.ObjectiveUI();
			objective.title = SceneBuilder.Text(slot, "Title", "", 0f, 0.14f);
			objective.collectObject = SceneBuilder.Sprite(slot, "CollectObject", "", -0.16f, 0f);
			objective.amountToCollect = SceneBuilder.Text(slot, "Amount", "", 0.08f, 0f);
			// The speed-up group starts hidden. Its button and label are children, so they show
			// and hide with it.
			objective.speedUp = SceneBuilder.Inactive(SceneBuilder.Child(slot, "SpeedUp", 0.05f, -0.2f));
			objective.speedUpButton = Button(objective.speedUp.transform, "SpeedUpButton", 0f, 0f, 0.3f, 0.12f);
			objective.speedUpLabel = SceneBuilder.Text(objective.speedUpButton.transform, "Label", "", 0f, 0f, -0.01f);
			// The hidden tick takes the same spot as the Amount text, x 0.08 at the slot's centre
			// height.
			objective.completed = SceneBuilder.Inactive(SceneBuilder.Sprite(slot, "Completed", "tick", 0.08f, 0f).gameObject);
			ui.objectivesUI[i] = objective;
		}
		return root;
	}

	static GameObject BuildOrdersScroll()
	{
		GameObject root = new GameObject("OrdersScroll");
		Transform card = root.transform;
		JobScrollUI ui = root.AddComponent<JobScrollUI>();
		SceneBuilder.Sprite(card, "Background", "orderScroll", 0f, 0f, 0.01f);
		ui.alertObject = SceneBuilder.Inactive(SceneBuilder.Sprite(card, "Alert", "alert", -0.52f, 0.12f, -0.02f).gameObject);

		// The card has two state groups: Normal starts active, and Waiting starts inactive.
		ui.normalObject = SceneBuilder.Child(card, "Normal");
		Transform normal = ui.normalObject.transform;
		// Two collect slots at x -0.42 and -0.17, each with its amount 0.12 below the sprite.
		ui.objectCollectSprite0 = SceneBuilder.Sprite(normal, "Object0", "", -0.42f, 0.03f, -0.01f);
		ui.objectCollectText0 = SceneBuilder.Text(normal, "Amount0", "", -0.42f, -0.09f, -0.01f);
		ui.objectCollectSprite1 = SceneBuilder.Sprite(normal, "Object1", "", -0.17f, 0.03f, -0.01f);
		ui.objectCollectText1 = SceneBuilder.Text(normal, "Amount1", "", -0.17f, -0.09f, -0.01f);
		// The XP and coin icons are fixed art, so only their reward texts are kept. The XP row
		// sits at y 0.06, above the coin row at -0.06.
		SceneBuilder.Sprite(normal, "XpIcon", "starHUD", 0.03f, 0.06f, -0.01f);
		ui.rewardValueText0 = SceneBuilder.Text(normal, "XpReward", "", 0.13f, 0.06f, -0.01f);
		SceneBuilder.Sprite(normal, "CoinIcon", "coinIcon", 0.03f, -0.06f, -0.01f);
		ui.rewardValueText1 = SceneBuilder.Text(normal, "CoinReward", "", 0.13f, -0.06f, -0.01f);
		ui.completeButton = Button(normal, "CompleteButton", 0.38f, -0.05f, 0.22f, 0.12f);
		SceneBuilder.Text(ui.completeButton.transform, "Label", "Deliver", 0f, 0f, -0.01f);
		// A 0.1 square using the "close" sprite, at the card's top right.
		ui.closeButton = Button(normal, "CloseButton", 0.5f, 0.1f, 0.1f, 0.1f, "close");

		ui.waitingObject = SceneBuilder.Inactive(SceneBuilder.Child(card, "Waiting"));
		Transform waiting = ui.waitingObject.transform;
		ui.timeLeft = SceneBuilder.Text(waiting, "TimeLeft", "", -0.2f, 0f, -0.01f);
		ui.speedupButton = Button(waiting, "SpeedupButton", 0.35f, 0f, 0.3f, 0.12f);
		ui.speedupCost = SceneBuilder.Text(ui.speedupButton.transform, "Cost", "", 0f, 0f, -0.01f);
		return root;
	}

	static GameObject BuildAchivementScroll()
	{
		GameObject root = new GameObject("AchivementScroll");
		Transform card = root.transform;
		AchivementUI ui = root.AddComponent<AchivementUI>();
		SceneBuilder.Sprite(card, "Background", "achivementScroll", 0f, 0f, 0.01f);
		ui.objectSprite = SceneBuilder.Sprite(card, "ObjectSprite", "", -0.9f, 0f, -0.01f);
		ui.achivementTitle = SceneBuilder.Text(card, "Title", "", -0.3f, 0.2f, -0.01f);
		ui.achivementDescription = SceneBuilder.Text(card, "Description", "", -0.3f, 0.06f, -0.01f);
		// The bar and its label share the point (-0.3, -0.15); the label's -0.01 puts it over the
		// bar.
		ui.progressScroll = SceneBuilder.Bar(card, "ProgressBar", -0.3f, -0.15f);
		ui.progressLabel = SceneBuilder.Text(card, "ProgressLabel", "", -0.3f, -0.15f, -0.01f);
		ui.rewardType = SceneBuilder.Sprite(card, "RewardType", "", 0.55f, 0.18f, -0.01f);
		ui.rewardValue = SceneBuilder.Text(card, "RewardValue", "", 0.7f, 0.18f, -0.01f);
		// One hidden star per achievement level, at x = 0.45 + 0.12 * i: 0.45, 0.57, 0.69 and so
		// on, however many levels GlobalConstants.achivementMaxLevel gives.
		ui.starObjects = new GameObject[GlobalConstants.achivementMaxLevel];
		for(int i = 0; i < ui.starObjects.Length; i++){
			ui.starObjects[i] = SceneBuilder.Inactive(SceneBuilder.Sprite(card, "Star" + i, "star", 0.45f + 0.12f * i, 0.02f, -0.01f).gameObject);
		}
		// The collect button sits at the origin of the hidden Completed group, so it appears only
		// with that group.
		ui.completedObject = SceneBuilder.Inactive(SceneBuilder.Child(card, "Completed", 0.7f, -0.15f));
		ui.collectButton = Button(ui.completedObject.transform, "CollectButton", 0f, 0f, 0.35f, 0.15f);
		SceneBuilder.Text(ui.collectButton.transform, "Label", "Collect", 0f, 0f, -0.01f);
		return root;
	}

	static GameObject BuildSandPile()
	{
		GameObject root = new GameObject("SandPile");
		SandPile sandPile = root.AddComponent<SandPile>();
		// The pile is itself the button, drawn with the "sandPile" sprite. The reward sprite is
		// its child, 0.05 above it and in front.
		sandPile.collectButton = Button(root.transform, "CollectButton", 0f, 0.03f, 0.12f, 0.08f, "sandPile");
		sandPile.rewardSprite = SceneBuilder.Sprite(sandPile.collectButton.transform, "RewardSprite", "", 0f, 0.05f, -0.01f);
		return root;
	}
}
