/*
 * Builds a scrolling grid of stored items of one object group, storageType, that the shop
 * selection screen taps to choose what to sell. Start collects the matching enum types with their
 * sprite names, then lays out the grid. OnEnable redoes the layout after that first Start, so
 * counts refresh whenever the list reappears. UpdateStoredItems reuses existing entries by sprite
 * name, creates prefab instances for new ones, and destroys entries whose stock has dropped to
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopStorageList : MonoBehaviour {
    
    public GameObject gridListObject;
    public tk2dUIScrollableArea scrollList;
	public List<MapController.ObjectTypes> objectTypes;
    public List<string> objectSpriteName;

    public ObjectValues.ObjectGroupType storageType;

	/// <summary>
	/// Grid entries created so far; reused across refreshes and matched by their ItemShop sprite
	/// name.
	/// </summary>
	private List<GameObject> storeObjects = new List<GameObject>();

	private ObjectAmounts objectAmounts;

	/// <summary>
	/// Set after Start's first layout, so OnEnable refreshes only once objectTypes has been filled.
	/// </summary>
	private bool hasInilized;

    private const float SCROLL_PADDING = 0.5f;

	// Use this for initialization
	void Start () {
		objectAmounts = ObjectAmounts.Instance ();

        // Types come from casting each index from 0 to the enum's value count minus one. Each
        // match appends to both objectTypes and objectSpriteName, so one index refers to the same
        // type in both lists.
        int enumSize = System.Enum.GetValues(typeof(MapController.ObjectTypes)).Length;

        for (int i = 0; i < enumSize; i++) {
            if(ObjectValues.Instance().GetObjectGroup((MapController.ObjectTypes)i) == this.storageType) {
				objectTypes.Add ((MapController.ObjectTypes)i);
                objectSpriteName.Add(ObjectValues.Instance().GetSpriteName((MapController.ObjectTypes)i));
			}
		}

		UpdateStoredItems ();

		hasInilized = true;
	}

	void OnEnable() {
		if (hasInilized) {
			UpdateStoredItems ();
		}
	}

	void Update() {
        MoveController.isScrolling = true;
    }

	public void UpdateStoredItems() {
		float currentLinePosition = 0;
		int itemsPerRow = 0;
		int maxItemsPerRow = 3;
		int amount = 0;
		float rangeSize = 1.8f;
        // The offset is 1.8 / 3 = 0.6, so the three columns sit at x = -0.6, 0 and 0.6, and each
        // new row is 0.4 lower. The fourth shown item wraps to column 1 of row 1, at (-0.6, -0.4).
        float offSet = rangeSize / maxItemsPerRow;
		GameObject storageObj = null;

		// Sorting a copy keeps objectTypes aligned with objectSpriteName; the inner loop finds
		// each sorted type's index e in objectTypes to reach its sprite name.
		List<MapController.ObjectTypes> sortedObjectTypes = new List<MapController.ObjectTypes> (objectTypes);

		sortedObjectTypes.Sort (new System.Comparison<MapController.ObjectTypes> (StorageUpdate.SortByAmount));
		bool foundMatch = false;

	    for (int i = 0; i < sortedObjectTypes.Count; i++) {
			foundMatch = false;
			for (int e = 0; e < objectTypes.Count && !foundMatch; e++) {
				if (sortedObjectTypes [i] == objectTypes [e]) {
					foundMatch = true;
				    if (CanShowType (objectTypes [e])) {
                        amount = ObjectAmounts.Instance().GetObject(objectTypes[e]);
						storageObj = null;
						for (int k = 0; k < storeObjects.Count && (storageObj == null); k++) {
				         if (storeObjects [k] != null && storeObjects[k].transform.FindChild("ItemShop") != null) {
							tk2dSprite tempSprite = storeObjects [k].transform.FindChild ("ItemShop").GetComponent<tk2dSprite> ();
							     if ( tempSprite != null && tempSprite.CurrentSprite.name.Equals(objectSpriteName[e])) {
								    storageObj = storeObjects [k];
							      }
						    }
						}

                        // Only types in stock take a grid slot; a type at zero stock has its
                        // existing entry removed and destroyed.
                        if (amount > 0) {
                            itemsPerRow++;
							if (itemsPerRow > maxItemsPerRow) {
                                itemsPerRow = 1;
                                currentLinePosition++;
                            }
                            if (storageObj != null) {
								storageObj.transform.parent = gridListObject.transform;
                                storageObj.transform.localScale = new Vector3(1, 1, 1);
                                storageObj.transform.localPosition = new Vector3(itemsPerRow * offSet - offSet * 2, currentLinePosition * -0.4f, 0);
								storageObj.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = ObjectAmounts.Instance().GetObject(objectTypes[e]).ToString();
                            } else {
                                GameObject tempObj = (GameObject)Instantiate(Resources.Load("Buildings/BarnSiloItemShop"));
                                tempObj.transform.parent = gridListObject.transform;
                                tempObj.transform.localScale = new Vector3(1, 1, 1);
                                tempObj.transform.localPosition = new Vector3(itemsPerRow * offSet - offSet * 2, currentLinePosition * -0.4f, 0);
                                tempObj.GetComponent<ShopStoragePrefab>().objectType = objectTypes[e];
								tempObj.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = objectAmounts.GetObject(objectTypes[e]).ToString();
                                tempObj.transform.FindChild("ItemShop").GetComponent<tk2dSprite>().SetSprite(this.objectSpriteName[e]);
                                storeObjects.Add(tempObj);
                               
                                // Content length is remeasured, plus 0.5 padding, only when an
                                // entry is created.
                                scrollList.ContentLength = scrollList.MeasureContentLength() + SCROLL_PADDING;

							}
                        }
                        else if (storageObj != null) {
                              storeObjects.Remove(storageObj);
                              Destroy(storageObj);
                          }
                    }
				}
			}
		}
	}

    /// <summary>
    /// Spanner and Hammer never appear in the grid.
    /// </summary>
    public bool CanShowType(MapController.ObjectTypes type) {
        if (type == MapController.ObjectTypes.Spanner || type == MapController.ObjectTypes.Hammer) {
            return false;
        }
        return true;
    }

}
