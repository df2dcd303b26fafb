/*
 * Slides the local position from localPosition0 to localPosition1 over moveTime seconds,
 * restarting on each enable or StartAnimation call. When time runs out, EndAnimation snaps to the
 * end point and raises animationCompleteEvent.
 */
using UnityEngine;
using System;

public delegate void AnimationComplete();


public class MovePoints : MonoBehaviour {

	public event AnimationComplete animationCompleteEvent;

	public Vector3 localPosition0;
	public Vector3 localPosition1;
	public double moveTime;
	
	private double lastTime;
	private bool isMoving;
	
	
	void Start () {
	
	}

	void OnEnable()
	{
		StartAnimation();
	}
	
	protected virtual void OnChanged(EventArgs e)
	{
		if(animationCompleteEvent !=null)
		{
			animationCompleteEvent();
		}
	}
	
	public void StartAnimation()
	{
		lastTime = Time.time;
		isMoving = true;
		transform.localPosition = localPosition0;
	}

	/// <summary>
	/// If called early, only isMoving is cleared, so Update keeps lerping until moveTime elapses.
	/// </summary>
	public void EndAnimation()
	{
		transform.localPosition = localPosition1;
		isMoving = false;
		OnChanged(EventArgs.Empty);
	}
	
	void Update () {
		
		if(Time.time-lastTime <moveTime)
		{
			// progress runs from 0 to 1 over moveTime.
			float progress =(Time.time-(float)lastTime)/(float)moveTime;
			transform.localPosition = Vector3.Lerp(localPosition0, localPosition1,progress);
			
		}
		else if(isMoving)
		{

			// Runs once after moveTime has passed, so animationCompleteEvent fires once per move.
			EndAnimation();
		}
		
	}
}
