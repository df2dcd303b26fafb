/*
 * Spawns the "Other/ObjectFly" prefab under the HUD panel with the collected item's sprite. For
 * coins and gems only, it points the object's FinishedObject at the coin or gem location. Awake
 * sets the static instance returned by Instance, and Start finds the panel, so SpawnObject needs
 * both to have run.
 */
using UnityEngine;

public class ObjectFlySpawner : MonoBehaviour
{
	public static ObjectFlySpawner managerInstance;

	public Transform coinLocation, gemLocation;

	private GameObject panelObject;

	/// <summary>
	/// Logs an error when no instance has been assigned yet, but still returns the null reference.
	/// </summary>
	public static ObjectFlySpawner Instance()
	{
		if(managerInstance == null)
		{
			Debug.LogError("Havn't Assigned ObjectFlySpawner");
		}
		return managerInstance;
	}

	void Awake()
	{
		managerInstance = this;
	}


	void Start()
	{
		panelObject = GameObject.Find("Panel(Hud)");
	}

	public void SpawnObject(Vector3 position, MapController.ObjectTypes objectType)
	{
		GameObject newObject = (GameObject)Instantiate(Resources.Load("Other/ObjectFly"));
		// Position is set before parenting; assigning transform.parent keeps the world position,
		// so the object appears where the item was.
		newObject.transform.position = position;
		newObject.transform.parent = panelObject.transform;
		// Divides out the map's scale value and multiplies by the raw zoom scale, so the icon's
		// size follows the current map zoom.
		newObject.transform.localScale = (newObject.transform.localScale/MapController.Instance().scaleValue)*MapController.GetScaleZoomRaw();

		newObject.GetComponent<tk2dSprite>().SetSprite(ObjectValues.Instance().GetSpriteName(objectType));

		if(objectType == MapController.ObjectTypes.Coin)
		{
			newObject.GetComponent<FinishedObject>().targetPosition = coinLocation.gameObject;
		}
		else if(objectType == MapController.ObjectTypes.Gem)
		{
			newObject.GetComponent<FinishedObject>().targetPosition = gemLocation.gameObject;
		}
	}
	
	/// <summary>
	/// Same as the overload above, but also calls SetScaleOverTime with scaleTo and SetSpeed with
	/// 0.5 on the object's FinishedObject.
	/// </summary>
	public void SpawnObject(Vector3 position, MapController.ObjectTypes objectType, float scaleTo)
	{
		GameObject newObject = (GameObject)Instantiate(Resources.Load("Other/ObjectFly"));
		newObject.transform.position = position;
		newObject.transform.parent = panelObject.transform;
		newObject.transform.localScale = (newObject.transform.localScale/MapController.Instance().scaleValue)*MapController.GetScaleZoomRaw();
		
		newObject.GetComponent<tk2dSprite>().SetSprite(ObjectValues.Instance().GetSpriteName(objectType));

		FinishedObject finishedObject = newObject.GetComponent<FinishedObject>();

		finishedObject.SetScaleOverTime(scaleTo);
		finishedObject.SetSpeed(0.5f);

		if(objectType == MapController.ObjectTypes.Coin)
		{
			newObject.GetComponent<FinishedObject>().targetPosition = coinLocation.gameObject;
		}
		else if(objectType == MapController.ObjectTypes.Gem)
		{
			newObject.GetComponent<FinishedObject>().targetPosition = gemLocation.gameObject;
		}
	}
}
