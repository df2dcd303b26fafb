/*
 * A collectable pile left by the metal detector. GenerateReward picks its reward when it is
 * spawned. Tapping it pays out coins or gems at once, or adds one crop or produce unit when the
 * silo or barn has room. A collected pile leaves SaveSystem.sandPiles, flies to the HUD through
 * ObjectFlySpawner, and is saved and destroyed. Each pile is saved as an "sP" element holding its
 * local position and reward type.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class SandPile : MonoBehaviour
{
	public MapController.ObjectTypes rewardType;
	public tk2dSprite rewardSprite;
	public ButtonHandler collectButton;

	private ObjectValues objectValues;
	private BarnBuilding barnBuilding;
	private SiloBuilding siloBuilding;

	public void Start()
	{
		collectButton.buttonReleaseEventCustom += CollectButton;
		objectValues = ObjectValues.Instance();

		siloBuilding = GameObject.Find("Silo").GetComponent<SiloBuilding>();
		barnBuilding = GameObject.Find("Barn").GetComponent<BarnBuilding>();
	}

	void CollectButton(int buttonID)
	{
		// Runs on every tap, including taps where a full silo or barn keeps the item from being
		// collected.
		MissionManager.Instance().UpdateMission(1, rewardType, SubMission.SubMissionType.FindItemMetalDetector);

		if(rewardType == MapController.ObjectTypes.Coin)
		{
       		// Unity's integer Random.Range excludes its maximum, so the coins granted run from x
       		// up to y minus one.
       		LevelUpSystem.Instance().coinsAmount += Random.Range((int)GlobalConstants.coinRandomMinMax.x, (int)GlobalConstants.coinRandomMinMax.y);
			PickupObject();
			Destroy(this.gameObject);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD);
		}
		else if(rewardType == MapController.ObjectTypes.Gem)
		{
			LevelUpSystem.Instance().diamondsAmount += Random.Range((int)GlobalConstants.gemRandomMinMax.x, (int)GlobalConstants.gemRandomMinMax.y);
			PickupObject();
			Destroy(this.gameObject);
			SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.GEM_REWARD);
		}
		else if(objectValues.GetObjectGroup(rewardType) == ObjectValues.ObjectGroupType.Crop)
		{
			BarnSiloPickup(siloBuilding.canAddCrop(1), "Silo");
		}
		else if(objectValues.GetObjectGroup(rewardType) == ObjectValues.ObjectGroupType.Produce)
		{
			BarnSiloPickup(barnBuilding.canAddProduce(1), "Barn");
		}
	}

	public void GenerateReward(int findItemsAmount)
	{
		// Called as the pile is spawned, before its Start.
		objectValues = ObjectValues.Instance();
		int tempReward = Random.Range(0,100);

		// While findItemsAmount is below the rigged item count, the Nth find gets rigged item N
		// and the roll is not used.
		if(findItemsAmount < ObjectValues.Instance().GetRiggedItems().Count)
		{
			List<MapController.ObjectTypes> tempItems = objectValues.GetRiggedItems();
			rewardType = tempItems[findItemsAmount];
			rewardSprite.SetSprite(objectValues.GetSpriteName(rewardType));

		}
		else if(tempReward >= 75)
		{
			List<MapController.ObjectTypes> tempItems = objectValues.GetSuperRareItems();
			rewardType = tempItems[Random.Range(0,tempItems.Count)];
			rewardSprite.SetSprite(objectValues.GetSpriteName(rewardType));
		}
		else if(tempReward >= 55)
		{
			List<MapController.ObjectTypes> tempItems = objectValues.GetRareItems();
			// Coin and Gem each become one extra entry in the uniform pick from the rare pool.
			tempItems.Add(MapController.ObjectTypes.Coin);
			tempItems.Add(MapController.ObjectTypes.Gem);
			rewardType = tempItems[Random.Range(0,tempItems.Count)];
			rewardSprite.SetSprite(objectValues.GetSpriteName(rewardType));
		}
		else
		{
			List<MapController.ObjectTypes> tempItems = objectValues.GetNormalItems();
			rewardType = tempItems[Random.Range(0,tempItems.Count)];
			rewardSprite.SetSprite(objectValues.GetSpriteName(rewardType));
		}
	}

	private void PickupObject()
	{
		// Removing the pile before SaveGame keeps it out of the save that follows.
		SaveSystem.Instance().sandPiles.Remove(this);
		ObjectFlySpawner.Instance().SpawnObject(this.transform.position, rewardType);
		SaveSystem.Instance().SaveGame();
	}

	private void BarnSiloPickup(bool canAdd, string buildingName)
	{
		if(canAdd)
		{
			ObjectAmounts.Instance().AddObject(rewardType, 1, false);
			PickupObject();
			Destroy(this.gameObject);
		}
		else if(!AVMsgBox.IsShowingDialog())
		{
			AVMsgBox.Show(buildingName+" Full!","Upgrade at "+buildingName+" Building");
		}
	}

	public static void LoadObject(XmlDocument xmlDoc, Transform metalDetectorObject, ObjectValues objectValues, SaveSystem saveSystem)
	{
		// GetElementsByTagName matches "sP" elements at any depth in the document.
		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("sP");
		foreach(XmlNode node1 in nodeList)
		{
			if(node1.Name == "sP")
			{
				string[] saveArray = node1.InnerText.Split(","[0]);
				GameObject newObject = (GameObject)Instantiate(Resources.Load("Buildings/SandPile"));
				newObject.transform.parent = metalDetectorObject;
				// Parsed with the invariant culture, as SaveObject writes them, so the decimal
				// point reads back the same under any locale.
				newObject.transform.localPosition = new Vector3(float.Parse(saveArray[0], CultureInfo.InvariantCulture), float.Parse(saveArray[1], CultureInfo.InvariantCulture), float.Parse(saveArray[2], CultureInfo.InvariantCulture));
				newObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
				SandPile sandPileObject = newObject.GetComponent<SandPile>();
				// The reward type is stored as its enum's integer value.
				sandPileObject.rewardType = (MapController.ObjectTypes)int.Parse(saveArray[3]);
				sandPileObject.rewardSprite.SetSprite(objectValues.GetSpriteName(sandPileObject.rewardType));
				saveSystem.sandPiles.Add(sandPileObject);
			}
		}
	}

	public void SaveObject(XmlDocument xmlDoc)
	{
		XmlElement sPTypeNode = xmlDoc.DocumentElement;
		Vector3 tempPos = this.transform.localPosition;
		XmlElement node = xmlDoc.CreateElement("sP");
		// Fields are x, y, z and reward type, the order LoadObject reads.
		node.InnerText = tempPos.x.ToString(CultureInfo.InvariantCulture)+","+tempPos.y.ToString(CultureInfo.InvariantCulture)+","+tempPos.z.ToString(CultureInfo.InvariantCulture)+","+((int)rewardType).ToString();
		sPTypeNode.AppendChild(node);
	}
}
