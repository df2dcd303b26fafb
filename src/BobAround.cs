using UnityEngine;

public class BobAround : MonoBehaviour {
	Vector3 initalPos;
	public float bobAmount = 1;
	public float bobTime = 1;

	// Use this for initialization
	void Start () {
		initalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Circles the start position at radius bobAmount; bobTime is radians per second.
		transform.localPosition = initalPos + new Vector3(Mathf.Sin(Time.time*bobTime),Mathf.Cos(Time.time*bobTime), 0)*bobAmount;
	}
}
