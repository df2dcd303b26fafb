/*
 * Drives one wandering customer. It walks from waypoint node to waypoint node toward one of three
 * named targets, and it may stop to shop or sunbathe when its trigger touches those objects. It
 * spends a coin wallet at the ShopBuilding. Update runs a small state machine, CalculatePath picks
 * the next node each time a segment ends, and OnTriggerEnter switches into Shopping or Sunbathe.
 * The wallet is reset from ShopBuilding.GetStartingCoinAmount on a timer, and
 * SaveObject/LoadObject keep the wallet and the time since the last reset. Start deactivates the
 * object once setup is done, so another component must activate it before it moves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Character : MonoBehaviour 
{
		
	[HideInInspector]
	public int characterID;

	/// <summary>
	/// Base speed; Start raises it to between two and three times this value, so 0.005 becomes
	/// somewhere from 0.010 to 0.015.
	/// </summary>
	public float walkSpeed = 0.005f;

	[HideInInspector]
	public int coinsAmount;

	/// <summary>
	/// Seconds between wallet resets, checked in Update and UpdateCoins.
	/// </summary>
	public double giveMoneyMaxTime = 120;

	public tk2dSprite headSprite;
	public tk2dSprite bodySprite;

	public tk2dSprite leftArmSprite;
	public tk2dSprite rightArmSprite;

	public tk2dSprite leftLegSprite;
	public tk2dSprite rightLegSprite;

	public Animation characterAnimation;

	private GameObject[] wayPoints;


	public enum CharacterState {Walking,Idling,Shopping,Sunbathe}

	/// <summary>
	/// Lerp progress gained per second on the current segment, set by CalculatePath from the
	/// segment's length.
	/// </summary>
	private float walkSpeedDistance;
	/// <summary>
	/// Segment endpoints are stored divided by the map zoom; Update multiplies them back each
	/// frame, so walking follows zoom changes.
	/// </summary>
	private Vector3 previousLocation;
	private Vector3 nextLocation;
	/// <summary>
	/// 0 at the start of a segment and 1 at its end; reaching 1 makes Update call CalculatePath.
	/// </summary>
	private float lerpTime;

	private float idleTime;
	private float idleLastTime;

	private float stopTime;
	private float stopLastTime;

	private float shopTime;
	private float shopLastTime;

	/// <summary>
	/// Time.time of the last wallet reset.
	/// </summary>
	private double lastMoneyGiven;

	/// <summary>
	/// Node the character is heading to; its nodeConnections are the candidates for the next step.
	/// </summary>
	private NodeConnection currentConnection;

	private Sunbed currentSunbed;

	private MapController mapController;

	private ShopBuilding shopBuilding;

	/// <summary>
	/// Indexed by selectedTarget and lastTargetID.
	/// </summary>
	private List<GameObject> allTargetLocations = new List<GameObject>();

	private Transform myTransform;
	public Transform targetLocation;
	private int selectedTarget;

	public CharacterState currentState;

	private Transform lastNode;

	int lastTargetID;
	/// <summary>
	/// Places the character on the nearest tagged waypoint node, picks a random first target and
	/// dresses it. lerpTime starts at 1, so the first Walking update calls CalculatePath at once.
	/// </summary>
	void Start ()
	{
		myTransform = transform;
		mapController = MapController.Instance();
		shopBuilding = GameObject.Find("Shop").GetComponent<ShopBuilding>();
		coinsAmount = shopBuilding.GetStartingCoinAmount();

		walkSpeed+=Random.Range(walkSpeed,walkSpeed*2);
		previousLocation = transform.position;
		nextLocation = transform.position;


		wayPoints = GameObject.FindGameObjectsWithTag("Waypoints");

		float distance = 1000000;
		for(int i = 0; i < wayPoints.Length; i++)
		{
			float curDistance = Vector3.Distance(transform.position,wayPoints[i].GetComponent<NodeConnection>().transform.position);
			if(curDistance < distance)
			{
				currentConnection = wayPoints[i].GetComponent<NodeConnection>();
				nextLocation = wayPoints[i].GetComponent<NodeConnection>().transform.position+new Vector3(0,0,-DepthCalculator.NumberDepth(50));
				distance = curDistance;

			}
		}
		lastNode = GameObject.Find("MapEntrance").transform;

		transform.position = nextLocation;
		lerpTime = 1; 
		allTargetLocations.Add(GameObject.Find("ShopEntrance"));

		allTargetLocations.Add(GameObject.Find("RightCorner"));
		allTargetLocations.Add(GameObject.Find("MapEntrance"));

		int rand = Random.Range(0,allTargetLocations.Count);
		targetLocation =  allTargetLocations[rand].transform;
		selectedTarget = rand;
		lastMoneyGiven = Time.time;

		SetupBody();

		// Setup runs while the object is active; afterwards the character stays hidden and still
		// until something activates it.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds sprite names by concatenation: a "girl" prefix when the draw is above 50 (49 of 100
	/// values), a head variant of 2 or 3, and one outfit number from 1 to 3 shared by top, legs and
	/// arms.
	/// </summary>
	private void SetupBody()
	{
		string prefix = string.Empty;
		if(Random.Range(0,100) > 50)
		{
			prefix = "girl";
		}



		int clothesRand = Random.Range(0,2)+2;
		headSprite.SetSprite(prefix+"head0"+clothesRand);

		int bodeRand = Random.Range(1,4);
		bodySprite.SetSprite(prefix+"top0"+bodeRand);

		leftLegSprite.SetSprite(prefix+"leg0"+bodeRand);
		rightLegSprite.SetSprite(prefix+"leg0"+bodeRand);

		if(clothesRand == 1 || clothesRand == 4)
		{
			leftArmSprite.SetSprite(prefix+"rightArm0"+bodeRand+"Black");
			rightArmSprite.SetSprite(prefix+"leftArm0"+bodeRand+ "Black");
		}
		else
		{
			leftArmSprite.SetSprite(prefix+"rightArm0"+bodeRand+"White");
			rightArmSprite.SetSprite(prefix+"leftArm0"+bodeRand+ "White");
		}

	}

	/// <summary>
	/// Resets the wallet only when the given elapsed time exceeds giveMoneyMaxTime; shorter times
	/// leave it as it is.
	/// </summary>
	public void UpdateCoins(float timeSince)
	{
		if(timeSince > giveMoneyMaxTime)
		{
			coinsAmount = shopBuilding.GetStartingCoinAmount();
		}
	}

	/// <summary>
	/// RemoveRandomItem returns 0 when nothing sold, otherwise the item's cost, already checked
	/// against the wallet. The earned coins go to LevelUpSystem and leave this wallet.
	/// </summary>
	private void BuyItemStore()
	{
		int itemCost = shopBuilding.RemoveRandomItem(coinsAmount);
		if(itemCost > 0 &&  coinsAmount-itemCost >= 0)
		{
			LevelUpSystem.Instance().addCoin(itemCost);
			coinsAmount-=itemCost;
			ObjectFlySpawner.Instance().SpawnObject(transform.position, MapController.ObjectTypes.Coin);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.CUSTOMER_STORE_PURCHASE);
		}

	}

	/// <summary>
	/// Passes a very large wallet value so the shop's affordability check passes. The cost is still
	/// subtracted from coinsAmount with no floor. Returns true only when an item sold.
	/// </summary>
	public bool BuyFreeItem()
	{
		int itemCost = shopBuilding.RemoveRandomItem(10000000);
		if(itemCost > 0)
		{
			LevelUpSystem.Instance().addCoin(itemCost);
			coinsAmount-=itemCost;
			ObjectFlySpawner.Instance().SpawnObject(transform.position, MapController.ObjectTypes.Coin);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.CUSTOMER_STORE_PURCHASE);
			return true;
		}
		return false;
	}
	void Update () 
	{
		if(currentState == CharacterState.Walking)
		{
			if (lerpTime < 1)
			{
				// Example: with walkSpeedDistance 0.5, lerpTime reaches 1 after about two seconds.
				lerpTime += walkSpeedDistance * Time.deltaTime;
			}	
			else
			{
				CalculatePath();
			}

			// Both endpoints are rescaled by the current zoom every frame.
			Vector3 pos = Vector3.Lerp(previousLocation*MapController.GetScaleZoomRaw(), nextLocation*MapController.GetScaleZoomRaw(), lerpTime);
			myTransform.position = new Vector3(pos.x,pos.y,pos.z);

			// Mirrors the sprite horizontally while moving toward smaller x.
			if((previousLocation.x-nextLocation.x) > 0)
			{
				myTransform.localScale = new Vector3(-1.2f,myTransform.localScale.y ,myTransform.localScale.z);
			}
			else
			{
				myTransform.localScale = new Vector3(1.2f,myTransform.localScale.y,myTransform.localScale.z);
			}

		}
		else if(currentState == CharacterState.Idling)
		{
			if((Time.time - idleLastTime) > idleTime)
			{
				// Integer Random.Range excludes its maximum, so this picks Walking or Idling only.
				currentState = (CharacterState)Random.Range(0,2);
				stopTime = Random.Range(0,10);
				stopLastTime = Time.time;
			}

		}
		else if(currentState == CharacterState.Shopping)
		{
			// Waits shopTime seconds, then tries one purchase and resumes walking with a fresh
			// path and the walk animation.
			if(shopBuilding.CanBuyItem())
			{
				if((Time.time - shopLastTime) > shopTime)
				{
					BuyItemStore();
					currentState = CharacterState.Walking;
					CalculatePath();
					characterAnimation.Play();
					stopLastTime = Time.time;
				}
			}
			else
			{
				currentState = CharacterState.Walking;
				CalculatePath();
				characterAnimation.Play();
				stopLastTime = Time.time;
			}
		}
		else if(currentState == CharacterState.Sunbathe)
		{
			if((Time.time - stopLastTime) > stopTime)
			{
				// Frees the sunbed and shows the sprite again, undoing what OnTriggerEnter set up.
				currentState = CharacterState.Walking;
				currentSunbed.isFree = true;
				transform.FindChild("CharacterSprite").gameObject.SetActive(true);
			}
		}


		// Resets rather than adds: the wallet becomes the shop's starting amount, so rating 2
		// gives 3 × coinAmountForRating.
		if((Time.time - lastMoneyGiven) >= giveMoneyMaxTime)
		{
			lastMoneyGiven = Time.time;
			coinsAmount = shopBuilding.GetStartingCoinAmount();

		}
	}
	/// <summary>
	/// Adds coins but clamps the total to GlobalConstants.maxWalletAmount, which ShopBuilding sets
	/// to (rating + 1) × 100.
	/// </summary>
	private void AddToWallet(int moneyGenerateAmount)
	{
		if(coinsAmount + moneyGenerateAmount > GlobalConstants.maxWalletAmount)
		{
			coinsAmount = GlobalConstants.maxWalletAmount;
		}
		else
		{
			coinsAmount+=moneyGenerateAmount;
		}
	}

	/// <summary>
	/// Recognises trigger objects by their GameObject name.
	/// </summary>
	void OnTriggerEnter(Collider collider) 
	{
		if(collider.gameObject.name == "ShopEntrance")
		{
			// Draws of 41–99 pass, so about 59% of entries start shopping, for 0 to 4 seconds.
			if(Random.Range(0,100) > 40)
			{
				shopTime = Random.Range(0,4f);
				shopLastTime = Time.time;
				currentState = CharacterState.Shopping;
				characterAnimation.Stop();
			}
		}
		else if(collider.gameObject.name == "Sunbed")
		{
			currentSunbed = collider.gameObject.GetComponent<Sunbed>();
			// Only a free sunbed, and then a draw of 71–99 (about 29%), leads to sunbathing for 10
			// to 19 whole seconds. Meanwhile the sunbed is marked taken and the sprite child is
			// hidden.
			if(currentSunbed.isFree && Random.Range(0,100) > 70)
			{
				currentState = CharacterState.Sunbathe;
				currentSunbed.isFree = false;
				stopLastTime = Time.time;
				stopTime = Random.Range(10,20);
				transform.FindChild("CharacterSprite").gameObject.SetActive(false);
			}

		}
	}

	/// <summary>
	/// Chooses the next node greedily: among the current node's neighbours, it takes the one whose
	/// tile position has the smallest Manhattan distance to the target. When the character is
	/// within 0.1 units of the target on x and y, it first draws a new target.
	/// </summary>
	private void CalculatePath()
	{
		int currentConnectionID = 0;
		float closestDistance = 1000000;

		if(Vector3.Distance(new Vector3(transform.position.x,transform.position.y,0),new Vector3(targetLocation.position.x,targetLocation.position.y,0))<=0.1f)
		{
			List<int> idList = new List<int>();
			for(int i =0 ; i < allTargetLocations.Count; i++)
			{
				idList.Add(i);
			}
			// Removes the current target from the candidates, so with three targets two remain.
			idList.RemoveAt(selectedTarget);
			int randID = idList[Random.Range(0,idList.Count)];
			selectedTarget = randID;
			if(lastTargetID != randID)
			{
				targetLocation = allTargetLocations[randID].transform;
				lastTargetID = randID;
			}
			else
			{
				randID = idList[Random.Range(0,idList.Count)];
				selectedTarget = randID;
				targetLocation = allTargetLocations[randID].transform;
				lastTargetID = randID;
			}



		}
		
		//get shortest distance to targetLocation
		Vector3 targetLocationScale = targetLocation.position*320;
		// Target and node positions are both multiplied by 320 before tile conversion, so both are
		// compared on the same tile grid.
		Vector2 targetTilePosition = mapController.GetWorldToTile(new Vector2(targetLocationScale.x,targetLocationScale.y));
		for(int i = 0; i < currentConnection.nodeConnections.Length; i++)
		{
			Vector3 nodeLocationScale = currentConnection.nodeConnections[i].transform.position*320;
			Vector2 nodeTilePosition = mapController.GetWorldToTile(new Vector2(nodeLocationScale.x,nodeLocationScale.y));

			float nodeYDistance = nodeTilePosition.y-targetTilePosition.y;
			float nodeXDistance = nodeTilePosition.x-targetTilePosition.x;

			if(nodeYDistance < 0)
			{
				nodeYDistance *=-1;
			}
			if(nodeXDistance < 0)
			{
				nodeXDistance*=-1;
			}
			// Example: a node at tile (5,3) and a target at (2,7) give 3 + 4 = 7.
			float totalDistance = nodeYDistance + nodeXDistance;

			if(totalDistance < closestDistance)
			{
				closestDistance = totalDistance;
				currentConnectionID = i;
			}
		}

		lastNode = currentConnection.nodeConnections[currentConnectionID].transform;
		previousLocation = transform.position;
		nextLocation = currentConnection.nodeConnections[currentConnectionID].transform.position;
		currentConnection = currentConnection.nodeConnections[currentConnectionID].GetComponent<NodeConnection>();
		lerpTime=0;
		// Evaluates as (walkSpeed / length) × zoom, so the world speed is walkSpeed × zoom per
		// second for any segment length. Example: walkSpeed 0.012, length 0.6 and zoom 1 give 0.02
		// per second.
		walkSpeedDistance = walkSpeed/Vector3.Distance(previousLocation,nextLocation)*MapController.GetScaleZoomRaw();

		// Stored unzoomed because Update multiplies both endpoints by the zoom again.
		previousLocation/=MapController.GetScaleZoomRaw();
		nextLocation/=MapController.GetScaleZoomRaw();

	}


	/// <summary>
	/// Reads the element cH&lt;characterID&gt; written by SaveObject: the seconds since the last
	/// reset, then the coins. Rebasing lastMoneyGiven on the current Time.time keeps the reset
	/// countdown where it was.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc)
	{
		XmlNodeList characterNodeA =  xmlDoc.GetElementsByTagName("cH"+characterID);
		foreach(XmlNode node in characterNodeA)
		{
			if(node.Name == "cH"+characterID)
			{
				string[] splitTime = node.InnerText.Split(","[0]);
				lastMoneyGiven = Time.time-double.Parse(splitTime[0]);
				coinsAmount = int.Parse(splitTime[1]);
			}
		}

	}
	
	/// <summary>
	/// Appends cH&lt;characterID&gt; to the document root, holding the elapsed seconds (truncated
	/// to int) and the wallet, separated by a comma.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc)
	{
		XmlElement rootElement = xmlDoc.DocumentElement;
		XmlElement characterElement = xmlDoc.CreateElement("cH"+characterID);
		
		characterElement.InnerText = ((int)(Time.time-lastMoneyGiven)).ToString()+","+coinsAmount.ToString();
		rootElement.AppendChild(characterElement);
	}


}
