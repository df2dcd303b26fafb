using UnityEngine;

/// <summary>
/// The thrown feed: on reaching the object its ThrowButton names (a pen's map sprite), it feeds
/// that pen's animal and is gone; other buildings it passes over are left alone.
/// </summary>
public class AnimalFood : MonoBehaviour
{
	public string collisionName;

	void OnTriggerEnter(Collider other)
	{
		if(other.name == collisionName && other.transform.parent.parent.FindChild("Animal") != null)
		{
			other.transform.parent.parent.FindChild("Animal").GetComponent<Animal>().Feed();
			Destroy(gameObject);
		}
	}
}
