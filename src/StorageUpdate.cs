/*
 * Shows a scrollable grid of tiles for each stored item of one group (storageType), with the
 * item's sprite and amount. Start collects the matching item types and sprite names.
 * UpdateStoredItems lays the items out by amount, largest first. It reuses tiles matched by
 * background sprite, creates tiles for new items and destroys tiles whose amount is zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageUpdate : MonoBehaviour
{
	/// <summary>
	/// Tiles created so far; a tile is identified by the name of its "Background" sprite.
	/// </summary>
	List<GameObject> barnObjects = new List<GameObject>();
	public GameObject gridListObject;
	public tk2dUIScrollableArea scrollList;

	public List<MapController.ObjectTypes> objectTypes;
	public List<string> objectSpriteName;
	public ObjectValues.ObjectGroupType storageType;

	bool hasInilized = false;

	void Start()
	{
		// Each integer from 0 to the enum's member count minus one is cast to an object type and
		// tested.
		int totalObjects = System.Enum.GetValues(typeof(MapController.ObjectTypes)).Length;
		// Entries set on the component are replaced, not added to.
		objectTypes.Clear();
		objectSpriteName.Clear();
		
		for(int i = 0; i < totalObjects; i++)
		{
			if(ObjectValues.Instance().GetObjectGroup((MapController.ObjectTypes)i) == storageType)
			{
				objectTypes.Add((MapController.ObjectTypes)i);

				objectSpriteName.Add(ObjectValues.Instance().GetSpriteName((MapController.ObjectTypes)i));
			}
		}

		UpdateStoredItems();
		hasInilized = true;
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start on the first enable, so that first refresh uses the
		// lists as set on the component.
		UpdateStoredItems();
	}

	public static int SortByAmount(MapController.ObjectTypes o1, MapController.ObjectTypes o2)
	{
		// The negated comparison puts larger amounts first.
		return -ObjectAmounts.Instance().GetObject(o1).CompareTo(ObjectAmounts.Instance().GetObject(o2));
	}
	
	public void UpdateStoredItems()
	{
		int gridColumn = 0;
		int maxSize = 3;
		int tempAmount = 0;
		float gridRow = 0;
		float maxX = 2.1f;
		// gridAdjust is 2.1/3 = 0.7, so columns 1 to 3 land at x = -0.7, 0 and 0.7, and each row
		// sits 0.4 lower.
		float gridAdjust = maxX/maxSize;
		GameObject foundObject = null;

		List<MapController.ObjectTypes> objTypesCopy = new List<MapController.ObjectTypes>(objectTypes);
		objTypesCopy.Sort(SortByAmount);

		bool foundType = false;

		for(int type = 0; type < objTypesCopy.Count; type++)
		{
			foundType = false;

			// Looks up the item's index in objectTypes to get its sprite name from the parallel
			// objectSpriteName list.
			for(int i = 0; i < objectTypes.Count && !foundType; i++)
			{
				if(objTypesCopy[type] == objectTypes[i])
				{
					tempAmount = ObjectAmounts.Instance().GetObject(objectTypes[i]);
					foundType = true;
					foundObject = null;
					
					for(int j = 0; j < barnObjects.Count && foundObject == null; j++)
					{
						if(barnObjects[j].transform.FindChild("Background").GetComponent<tk2dSprite>().CurrentSprite.name.Equals(objectSpriteName[i]))
						{
							foundObject = barnObjects[j];
						}
					}
					
					if(tempAmount > 0)
					{
						gridColumn++;
						// Example: the fourth shown item moves the column to 4, which wraps to
						// column 1 on row 1, placed at (-0.7, -0.4).
						if(gridColumn > maxSize)
						{
							gridColumn = 1;
							gridRow++;
						}
						
						if(foundObject != null)
						{
							foundObject.transform.parent = gridListObject.transform;
							foundObject.transform.localScale = new Vector3(1,1,1);
							foundObject.transform.localPosition = new Vector3(gridColumn*gridAdjust-(gridAdjust*2),-gridRow*0.4f,0);
							foundObject.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = ObjectAmounts.Instance().GetObject(objectTypes[i]).ToString();
						}
						else
						{
							GameObject newObject = (GameObject)Instantiate(Resources.Load("Buildings/BarnSiloItem"));
							newObject.transform.parent = gridListObject.transform;
							newObject.transform.localScale = new Vector3(1,1,1);
							newObject.transform.localPosition = new Vector3(gridColumn*gridAdjust-(gridAdjust*2),-gridRow*0.4f,0);
							newObject.transform.FindChild("Label").GetComponent<tk2dTextMesh>().text = ObjectAmounts.Instance().GetObject(objectTypes[i]).ToString();
							newObject.transform.FindChild("Background").GetComponent<tk2dSprite>().SetSprite(objectSpriteName[i]);

							barnObjects.Add(newObject);

							// Content length is remeasured only when a tile is added, not when one
							// is moved or destroyed.
							scrollList.ContentLength = scrollList.MeasureContentLength();
						}
					}
					else if(foundObject != null)
					{
						barnObjects.Remove(foundObject);
						Destroy(foundObject);
					}
				}
			}
		}
	}

	void Update()
	{
		// Sets the shared scrolling flag on every frame while this component is enabled.
		MoveController.isScrolling = true;
	}

}
