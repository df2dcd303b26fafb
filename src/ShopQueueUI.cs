/*
 * Holds one shop slot's data (item type, count, unit cost, locked flag) and the sprite, labels and
 * panels ShopBuilding switches to show it.
 */
using UnityEngine;

public class ShopQueueUI : MonoBehaviour 
{

	public MapController.ObjectTypes objectTypesQueue = MapController.ObjectTypes.Netural;
	public int objectTypeAmount;
	public int objectTypeCost;
	public bool isSpeedUp = false;

	public tk2dSprite objectImage;
	public tk2dTextMesh objectAmountLabel;
	public tk2dTextMesh objectCostLabel;
	public tk2dTextMesh speedupCost;
	public GameObject fullObject;
	public GameObject emptyObject;
	public GameObject speedupObject;


}
