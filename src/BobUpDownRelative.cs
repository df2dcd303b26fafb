using UnityEngine;

public class BobUpDownRelative : MonoBehaviour {

	
	public float speed;
	public float bobAmount;
	private Vector3 initalPos;
	// Use this for initialization
	void Start () {
		initalPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

		// The offset follows the object's right axis, with the x part ten times the y part.
		Vector3 bobPos = new Vector3(transform.right.x*bobAmount*10,transform.right.y*bobAmount,0);
		transform.localPosition = initalPos+bobPos*Mathf.Sin(Time.time *speed);
	}
}
