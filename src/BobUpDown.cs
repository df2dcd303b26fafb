using UnityEngine;

public class BobUpDown : MonoBehaviour {

	public float speed;
	public float bobAmount;
	private Vector3 initalPos;
	// Use this for initialization
	void Start () {
		initalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Moves between initalPos minus and plus bobAmount on y, at speed radians per second.
		transform.localPosition = initalPos+new Vector3(0,bobAmount,0)*Mathf.Sin(Time.time *speed);
	}
}
