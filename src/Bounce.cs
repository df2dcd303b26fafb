/*
 * Grows the object's uniform scale from scaleSmall to scaleTarget over moveTime (0.1 s) after
 * StartAnimation stamps the start time, then holds it at the target. With useMapScaleZoom both
 * ends are multiplied by MapController.GetScaleZoom(); otherwise only the start is.
 */
using UnityEngine;

public class Bounce : MonoBehaviour {

	public float scaleSmall;
	public float scaleTarget;
	public bool useOnEnable;
	public bool useMapScaleZoom =true;

	double lastTime;
	double moveTime =0.1;


	// Use this for initialization
	void Start () 
	{

	}

	void OnEnable()
	{
		if(useOnEnable)
		{
			StartAnimation();
		}
		// Every enable snaps to the small size; without useOnEnable, the next Update jumps to the
		// target once moveTime has passed.
		float scaleSmallFloat = scaleSmall*MapController.GetScaleZoom();
		transform.localScale = new Vector3(scaleSmallFloat, scaleSmallFloat, scaleSmallFloat);

	}

	public void StartAnimation()
	{
		lastTime = Time.time;
	}

	// Update is called once per frame
	void Update () {
	
		if(useMapScaleZoom)
		{
			if(Time.time-lastTime <moveTime)
			{
				// Example: scaleSmall 0.5, scaleTarget 1, zoom 2, 0.05 s in gives Lerp(1, 2, 0.5)
				// = 1.5.
				float scaleValue = Mathf.Lerp(scaleSmall*MapController.GetScaleZoom(),scaleTarget*MapController.GetScaleZoom() ,(Time.time-(float)lastTime)/(float)moveTime);
				transform.localScale = new Vector3(scaleValue,scaleValue,scaleValue);
			}
			else
			{
				float scaleValue = scaleTarget*MapController.GetScaleZoom();
				transform.localScale = new Vector3(scaleValue,scaleValue,scaleValue);
			}
		}
		else
		{
			if(Time.time-lastTime <moveTime)
			{
				float scaleValue = Mathf.Lerp(scaleSmall*MapController.GetScaleZoom(),scaleTarget ,(Time.time-(float)lastTime)/(float)moveTime);
				transform.localScale = new Vector3(scaleValue,scaleValue,scaleValue);
			}
			else
			{
				float scaleValue = scaleTarget;
				transform.localScale = new Vector3(scaleValue,scaleValue,scaleValue);
			}
		}
	}
}
