/*
 * Each LateUpdate, places this object at followTransform's position pushed 0.9 along z.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {

	public Transform followTransform;
	// Use this for initialization
	void Start () {
	
	}

	void LateUpdate()
	{
		transform.position = followTransform.position+new Vector3(0,0,0.9f);
	}
}
