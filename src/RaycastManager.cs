using UnityEngine;

/// <summary>
/// What the pointer is over this frame: the nearest collider under Input.mousePosition, seen from
/// the main camera.
/// </summary>
public class RaycastManager : MonoBehaviour
{
	public static bool didHit;
	public static GameObject hitObject;

	void Update()
	{
		RaycastHit hit;
		didHit = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f);
		hitObject = didHit ? hit.collider.gameObject : null;
	}
}
