/*
 * Gives mapObject a short hop on each enable: from originalMapPos's position captured in OnEnable,
 * y rises by lerpTime*sin(lerpTime*3.2)*0.2 as lerpTime climbs to 1, and OnDisable restores x and
 * y.
 */
using UnityEngine;
using System.Xml.Serialization;

public class BuildingJump : MonoBehaviour
{
	public GameObject mapObject;
	public Transform originalMapPos;

	float lerpTime;
	bool alreadyActivated;
	Vector3 mapOriginalPosZoom;

	void OnStart()
	{
	}

	// Use this for initialization
	void OnEnable()
	{


		if(!alreadyActivated)
		{

			alreadyActivated = true;
		}

		mapOriginalPosZoom = originalMapPos.position;
		lerpTime = 0;
	}

	void OnDisable()
	{
		mapObject.transform.position = new Vector3(originalMapPos.position.x,originalMapPos.position.y,mapObject.transform.position.z);
	}

	// Update is called once per frame
	void Update()
	{

		if(lerpTime<1)
		{
			mapObject.transform.position = Vector3.Lerp(mapOriginalPosZoom, 
			    new Vector3(mapOriginalPosZoom.x,mapOriginalPosZoom.y+Mathf.Sin(lerpTime*3.2f)*0.2f,mapObject.transform.position.z),
			    lerpTime);
			// Steps per frame, not per second, so the hop lasts 19 frames whatever the frame rate.
			lerpTime+=0.055f;
		}
	}
}
