/*
 * Manages the shop's item slots and its rating. Each entry of queueButtons drives the ShopQueueUI
 * at the same index. A click opens the item menu for an empty slot, a gem unlock for a locked one
 * (isSpeedUp), or a gem removal for a stocked one, and SetObject fills the slot clicked last.
 * Customers call RemoveRandomItem to buy one unit from a random stocked slot, and
 * GetStartingCoinAmount for their wallet size; both depend on the rating that AddPoints raises.
 * SaveObject and LoadObject keep the slots, the rating and the sales count as XML.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class ShopBuilding : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs key for the all-time sold count read in Awake.
	/// </summary>
	const string SOLD_AMOUNT_KEY = "totalSold";
	public ButtonHandler[] queueButtons;

	public GameObject objectSelectMenu;

	public GameObject shopBackButton;

	public ShopQueueUI[] shopQueueButtons;

	public GameObject[] starRatingObjects;

	private float currentFarmRating = 0; // a value between 0 - 10 only
	/// <summary>
	/// Summed gem cost of added items. It is compared with the threshold for the current rating and
	/// is not reset when the rating rises.
	/// </summary>
	private float currentFarmPoints = 0;
	/// <summary>
	/// Set while the remove-item dialog is open, so further clicks don't open another one.
	/// </summary>
	private bool isWaitingForResponse = false;
	/// <summary>
	/// Slot index that SetObject writes to, updated on every button click.
	/// </summary>
	private int currentSelectedButton;

	private ObjectValues objectValues;

	public GameObject alert;

	public float lastBoughtTime;
	public int soldItemsAmount;

	void Awake()
	{
		// GetInt gives 0 when the key is absent.
		soldItemsAmount = PlayerPrefs.GetInt (SOLD_AMOUNT_KEY);
	}

	void Start () 
	{
		objectValues = ObjectValues.Instance();
		Transform mapObjectsFolder = transform.parent.FindChild("MapObjects");
		BuildingPlacer.Instance().PlaceInitalBuilding(MapController.ObjectTypes.Shop,"ShopBuilding",mapObjectsFolder);
		foreach(ShopQueueUI shopUI in shopQueueButtons)
		{
			shopUI.speedupCost.text = GlobalConstants.gemCostSlot.ToString();
		}

		// IDs match array positions, so ActivateButton's buttonID also indexes shopQueueButtons.
		for(int i = 0; i< queueButtons.Length; i++)
		{
			queueButtons[i].buttonHandlerID = i;
			queueButtons[i].buttonClickEventCustom+=ActivateButton;
		}

	}

	/// <summary>
	/// The slot's objectTypeAmount decides the branch: 0 or less means an empty or locked slot,
	/// more means a stocked one.
	/// </summary>
	void ActivateButton(int buttonID)
	{
		currentSelectedButton = buttonID;
		if(shopQueueButtons[buttonID].objectTypeAmount<=0)
		{
			if(!isWaitingForResponse)
			{
				if(!shopQueueButtons[buttonID].isSpeedUp)
				{
					objectSelectMenu.SetActive(true);
					shopBackButton.SetActive(true);
					// Hides the slot's button group while the item menu is open.
					queueButtons[buttonID].transform.parent.gameObject.SetActive(false);
				}
				else
				{
					AVMsgBox.Show("Unlock Slot?", "Cost "+GlobalConstants.gemCostSlot.ToString()+" Gems",AVMsgBoxType.YES_NO, (AVMsgBoxResponse response)=>{
						if(response == AVMsgBoxResponse.YES)
						{
							// The slot unlocks only if ShowDiamondsBox reports success; otherwise
							// the purchase location is recorded for analytics.
							if(LevelUpSystem.Instance().ShowDiamondsBox(GlobalConstants.gemCostSlot))
							{
								SetShopUIObjects(shopQueueButtons[buttonID],false,true,false);
								shopQueueButtons[buttonID].isSpeedUp = false;
							}
							else
							{
								AnalayticManager.lastTransactionLocationGems = "ShopUnlockSlot";
							}
						}
						return;
					});
				}

			}

		}
		else
		{
			// Skips when any dialog is already showing or one from this shop is still pending.
			if(!AVMsgBox.IsShowingDialog() && !isWaitingForResponse)
			{
				isWaitingForResponse = true;
				AVMsgBox.Show("Remove Item?", "Cost "+GlobalConstants.removeGemCost.ToString()+" Gems",AVMsgBoxType.YES_NO, (AVMsgBoxResponse response)=>{
					if(response == AVMsgBoxResponse.YES)
					{

						if(LevelUpSystem.Instance().ShowDiamondsBox(GlobalConstants.removeGemCost))
						{
							// SetObject acts on currentSelectedButton: this slot again, as another
							// slot may have been clicked while the box was up.
							currentSelectedButton = buttonID;
							// Clearing resets type, count and cost, which SetObject shows as the
							// empty panel.
							SetObject(0,0,MapController.ObjectTypes.Netural);
							isWaitingForResponse = false;
						}
						else
						{
							AnalayticManager.lastTransactionLocationGems = "ShopRemoveItem";
							TileMenus.Instance().HideMenus();
							isWaitingForResponse = false;
						}

					}
					else if(response == AVMsgBoxResponse.NO)
					{
						TileMenus.Instance().HideMenus();
						isWaitingForResponse = false;
					}
					return;
				},new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,-0.4f));
			}
		}

	}
	
	/// <summary>
	/// Raises the rating by at most one step per call, when the points plus the item's gem cost
	/// reach the threshold for the current rating, and caps it at 10. Points keep accumulating only
	/// below 10. Example: with points 40, gem cost 15 and a threshold of 50, the rating rises and
	/// the points become 55.
	/// </summary>
	public void AddPoints(MapController.ObjectTypes buildingType)
	{
		if(currentFarmPoints+objectValues.GetGemCost(buildingType)>= objectValues.GetShopRatingGemAmounts((int)currentFarmRating))
		{
			currentFarmRating+=1;
			if(currentFarmRating > 10)
			{
				currentFarmRating = 10;
			}
		}

		UpdateStars();

		if(currentFarmRating < 10)
		{
			currentFarmPoints+=objectValues.GetGemCost(buildingType);
		}

	}

	void UpdateStars()
	{
		// The wallet cap follows the rating, so rating 3 allows 400 coins.
		GlobalConstants.maxWalletAmount = (((int)currentFarmRating + 1)*100);
		// Turns on the first currentFarmRating stars, so starRatingObjects needs at least 10
		// entries.
		for(int i = 0; i < currentFarmRating; i++)
		{
			starRatingObjects[i].SetActive(true);
		}
	}

	public int GetStartingCoinAmount()
	{
		// Example: rating 0 gives coinAmountForRating, and rating 4 gives five times that.
		return (((int)currentFarmRating + 1)*GlobalConstants.coinAmountForRating);
	}

	private void SetShopUIObjects(ShopQueueUI shopUI, bool fullB, bool emptyB, bool speedupB)
	{
		shopUI.fullObject.SetActive(fullB);
		shopUI.emptyObject.SetActive(emptyB);
		shopUI.speedupObject.SetActive(speedupB);
	}

	/// <summary>
	/// Writes to the slot clicked last; amount 0 with type Netural clears it. The cost label shows
	/// the total, so 3 items at 20 show 60. A locked slot keeps its unlock panel whatever it holds.
	/// </summary>
	public void SetObject(int objectAmount, int objectCost, MapController.ObjectTypes objectType)
	{
		ShopQueueUI currentQueue = shopQueueButtons[currentSelectedButton];
		currentQueue.objectTypesQueue = objectType;
		currentQueue.objectTypeAmount = objectAmount;
		currentQueue.objectTypeCost = objectCost;

		if(currentQueue.objectTypesQueue == MapController.ObjectTypes.Netural)
		{
			currentQueue.objectImage.SetSprite("missingFile");
		}
		else
		{
			currentQueue.objectImage.SetSprite(objectValues.GetSpriteName(objectType));
		}

		if(currentQueue.isSpeedUp)
		{
			SetShopUIObjects(currentQueue,false,false,true);
		}
		else
		{
			if(objectAmount <= 0)
			{
				SetShopUIObjects(currentQueue,false,true,false);
			}
			else
			{
				SetShopUIObjects(currentQueue,true,false,false);
			}
		}

		currentQueue.objectAmountLabel.text = "x"+objectAmount.ToString();
		currentQueue.objectCostLabel.text = (objectAmount*objectCost).ToString();

	}

	/// <summary>
	/// Picks the k-th stocked slot for a random k, so each stocked slot is equally likely; with
	/// none stocked, nothing is found and 0 is returned. A sale also needs an unlocked slot, a 1 in
	/// buyInShopProbability draw, and walletSize strictly greater than the cost, so a wallet of 20
	/// can't buy a 20-coin item. Returns the unit cost on a sale and 0 otherwise.
	/// </summary>
	public int RemoveRandomItem(int walletSize)
	{
		int availableQueues = 0;
		for(int i = 0; i < shopQueueButtons.Length; i++)
		{
			if(shopQueueButtons[i].objectTypeAmount > 0)
			{
				availableQueues++;
			}
		}
		int randomItemID = Random.Range(0,availableQueues);


		int itemInLoop = 0;
		ShopQueueUI currentShopItem = null;
		for(int i = 0; i < shopQueueButtons.Length; i++)
		{
			if(shopQueueButtons[i].objectTypeAmount > 0)
			{
				// Example: with stocked slots 0 and 2 and k = 1, slot 2 is chosen.
				if(itemInLoop >= randomItemID)
				{
					currentShopItem = shopQueueButtons[i];
					break;
				}
				itemInLoop++;
			}
		}
		if(currentShopItem != null && !currentShopItem.isSpeedUp)
		{
		
			bool buyItem =  Random.Range(0,GlobalConstants.buyInShopProbability) == 0;
			if(buyItem && currentShopItem != null && currentShopItem.objectTypeAmount > 0)
			{

				

				int currentItemCost = currentShopItem.objectTypeCost;

				if(walletSize - currentItemCost > 0)
				{
					currentShopItem.objectTypeAmount--;
					if(currentShopItem.objectTypeAmount <= 0)
					{
						currentShopItem.objectTypeAmount = 0;
						SetShopUIObjects(currentShopItem,false,true,false);
						currentShopItem.objectAmountLabel.text = "x0";
						currentShopItem.objectCostLabel.text = "0";
						// Shows the shop alert once a slot sells out.
						alert.SetActive(true);
					}
					else
					{
						currentShopItem.objectCostLabel.text = (currentShopItem.objectTypeAmount*currentShopItem.objectTypeCost).ToString();
						currentShopItem.objectAmountLabel.text = "x"+currentShopItem.objectTypeAmount.ToString();
					}
					// Each sale also advances SellItems missions by one and feeds the sold-item
					// achievements.
					MissionManager.Instance().UpdateMission(1,currentShopItem.objectTypesQueue,SubMission.SubMissionType.SellItems);

					lastBoughtTime = Time.time;

					soldItemsAmount++;
					FarmAchievementManager.SoldItemInShop(soldItemsAmount);
					return currentItemCost;

				}
			}
		}



		return 0;
	}

	/// <summary>
	/// Expects the layout written by SaveObject. Slots are filled from index 0 in the document
	/// order of the sHQ elements. A slot whose fourth field is 1 is marked unlocked; otherwise its
	/// isSpeedUp flag is left as it was.
	/// </summary>
	public void LoadObject(XmlDocument xmlDoc)
	{

		XmlNodeList shopRootA = xmlDoc.GetElementsByTagName("sH");
		int i =0;
		foreach(XmlNode root in shopRootA)
		{
			//Queue Loading
			XmlNodeList shopQueueA =  xmlDoc.GetElementsByTagName("sHQ");
			foreach(XmlNode node in shopQueueA)
			{

				if(node.Name == "sHQ")
				{
					ShopQueueUI objectQueueUI = shopQueueButtons[i];
					string[] queueData = node.InnerText.Split(","[0]);
					objectQueueUI.objectTypesQueue = (MapController.ObjectTypes)int.Parse(queueData[0]);
					objectQueueUI.objectTypeAmount = int.Parse(queueData[1]);
					objectQueueUI.objectTypeCost = int.Parse(queueData[2]);
					if(objectQueueUI.objectTypesQueue == MapController.ObjectTypes.Netural)
					{
						objectQueueUI.objectImage.SetSprite("missingFile");
					}
					else
					{
						objectQueueUI.objectImage.SetSprite(objectValues.GetSpriteName(objectQueueUI.objectTypesQueue));
					}

					if(int.Parse(queueData[3]) == 1)
					{
						objectQueueUI.isSpeedUp = false;

						if(objectQueueUI.objectTypeAmount <= 0)
						{
							SetShopUIObjects(objectQueueUI,false,true,false);
							objectQueueUI.emptyObject.SetActive(true);
							objectQueueUI.fullObject.SetActive(false);
							objectQueueUI.speedupObject.SetActive(false);
						}
						else
						{
							SetShopUIObjects(objectQueueUI,true,false,false);
						}

					}

					objectQueueUI.objectAmountLabel.text = "x"+objectQueueUI.objectTypeAmount.ToString();
					objectQueueUI.objectCostLabel.text = (objectQueueUI.objectTypeAmount*objectQueueUI.objectTypeCost).ToString();


					i++;
				}
			}

			//Rating Loading
			XmlNodeList shopRatingA = xmlDoc.GetElementsByTagName("sRS");
			foreach(XmlNode node in shopRatingA)
			{
				if(node.Name == "sRS")
				{
					string[] ratingData = node.InnerText.Split(","[0]);
					// Rating and points were saved as integers.
					currentFarmRating = int.Parse(ratingData[0]);
					currentFarmPoints = int.Parse(ratingData[1]);
					UpdateStars();
				}

			}


			XmlNodeList shopSoldsA = xmlDoc.GetElementsByTagName("sTS");
			foreach(XmlNode node in shopSoldsA)
			{
				if(node.Name == "sTS")
				{
					string[] ratingData = node.InnerText.Split(","[0]);
					int loaded = int.Parse(ratingData[0]);
					// Keeps the larger of the saved count and the PlayerPrefs count.
					if(loaded > soldItemsAmount)
					{
						soldItemsAmount = loaded;
					}

					Debug.Log("Loaded Total Sales "+soldItemsAmount);
				}
			}

		}


	}
	
	/// <summary>
	/// Writes one sH element holding one sHQ per slot (type, amount, unit cost, and 1 if unlocked),
	/// an sRS with rating and points, and an sTS with the sold count. Any exception is caught and
	/// only logged; if it comes before the final append, sH is not added.
	/// </summary>
	public void SaveObject(XmlDocument xmlDoc)
	{

		try
		{
			XmlElement rootElement = xmlDoc.DocumentElement;
			XmlElement shopElement = xmlDoc.CreateElement("sH");
			for(int i = 0; i < shopQueueButtons.Length; i++)
			{
				ShopQueueUI shopQueueUI = shopQueueButtons[i];
				int isUnlocked = 1;
				if(shopQueueUI.isSpeedUp)
					isUnlocked = 0;
				
				XmlElement shopElement2 = xmlDoc.CreateElement("sHQ");

				shopElement2.InnerText = ((int)shopQueueUI.objectTypesQueue).ToString()+","+shopQueueUI.objectTypeAmount.ToString()+","+shopQueueUI.objectTypeCost.ToString()+","+isUnlocked.ToString();
				shopElement.AppendChild(shopElement2);
			}


			XmlElement shopElement3 = xmlDoc.CreateElement("sRS");
			
			shopElement3.InnerText = ((int)currentFarmRating).ToString()+","+((int)currentFarmPoints).ToString();
			shopElement.AppendChild(shopElement3);


			XmlElement shopElement4 = xmlDoc.CreateElement("sTS");

			
			shopElement4.InnerText = (soldItemsAmount).ToString();
			shopElement.AppendChild(shopElement4);

			rootElement.AppendChild(shopElement);

			Debug.Log("Saved Total Sales "+soldItemsAmount);
		}
		catch
		{
			print("Unable to Save");
		}
	}

	public bool CanBuyItem()
	{
		// Returns true unconditionally, so shoppers always wait out their shop time.
		return true;
	}
}
