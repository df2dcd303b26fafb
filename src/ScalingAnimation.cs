using UnityEngine;

public class ScalingAnimation : MonoBehaviour {


	public Vector3 startScale;
	public Vector3 endScale;
	public float scaleSpeed;
	public float offsetTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Tan is unbounded but Vector3.Lerp clamps t to 0..1, so the scale holds at either end for
		// part of each π/scaleSpeed period.
		transform.localScale = Vector3.Lerp(startScale,endScale,1-(0.5f+0.5f*Mathf.Tan(Time.time *scaleSpeed+offsetTime)));
	}
}
