using UnityEngine;
using System;

/// <summary>
/// A production building's finished-product button: holds objectQueueAmount finished units of
/// objectType. Collecting (a tap, or opening the menu) moves them into storage when the barn (or
/// the silo, for crops) has room, else asks to upgrade.
/// </summary>
public class CollectionButton : MonoBehaviour
{
	public MapController.ObjectTypes objectType;
	public int objectQueueAmount = 0;
	public tk2dTextMesh amountLabel;

	void Start() {
		ButtonHandler button = GetComponent<ButtonHandler>();
		if(button != null){
			button.buttonClickEvent += Collect;
		}
	}

	void Collect(object sender, EventArgs e) {
		CollectItem();
	}

	public void CollectItem() {
		if(objectQueueAmount <= 0){
			return;
		}

		ObjectAmounts objectAmounts = ObjectAmounts.Instance();
		bool isCrop = ObjectValues.Instance().GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Crop;
		bool hasRoom = isCrop ? objectAmounts.siloBuilding.canAddCrop(objectQueueAmount) : objectAmounts.barnBuilding.canAddProduce(objectQueueAmount);
		if(!hasRoom){
			if(!AVMsgBox.IsShowingDialog()){
				TileMenus.Instance().BarnSiloAskToUpgrade(!isCrop);
			}
			return;
		}

		objectAmounts.AddObject(objectType, objectQueueAmount, false);
		ObjectFlySpawner.Instance().SpawnObject(transform.position, objectType);
		AchivementManager.Instance().AddObjectToList(objectType, AchivementManager.AchivementTypes.Produce, objectQueueAmount);
		objectQueueAmount = 0;
		amountLabel.text = "0";
		gameObject.SetActive(false);
		SaveSystem.Instance().SaveGame();
	}
}
