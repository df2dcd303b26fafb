using UnityEngine;

public class ScalePingPingAnimation : MonoBehaviour
{

	public Vector3 startScale;
	public Vector3 endScale;
	public float scaleSpeed;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// 0.5 + 0.5 sin stays in 0 to 1, so the scale swings between startScale and endScale.
		transform.localScale = Vector3.Lerp(startScale, endScale, 0.5f + 0.5f * Mathf.Sin(Time.time * scaleSpeed));
	}
}
