/*
 * Moves the object over moveTime seconds from where it stood at StartAnimation toward position0,
 * or position1 after AnimationDirection(true), then snaps to the end, raises
 * animationFinishedEvent and disables itself.
 */
using UnityEngine;
using System;

public delegate void AnimationFinished(object sender, EventArgs e);

public class MoveBetweenPositions : MonoBehaviour {

	public event AnimationFinished animationFinishedEvent;

	public Transform position0;
	public Transform position1;
	public Transform midPosition;
	public double moveTime;

	private double lastTime;
	private bool isInverted;


	void Start () {
	
	}

	protected virtual void OnChanged(EventArgs e)
	{
		if(animationFinishedEvent !=null)
		{
			animationFinishedEvent(this, e);
		}
	}

	public bool GetInverted()
	{
		return isInverted;
	}

	public void StartAnimation()
	{
		lastTime = Time.time;

		// Copies the local position into midPosition, which Update reads back in world space as
		// the start point.
		midPosition.localPosition = transform.localPosition;
	}

	public void AnimationDirection(bool isInvertedIn)
	{
		isInverted = isInvertedIn;
	}

	void Update () {
	
		if(Time.time-lastTime <moveTime)
		{
			if(isInverted)
			{
				transform.position = Vector3.Lerp(midPosition.position, position1.position ,(Time.time-(float)lastTime)/(float)moveTime);
			}
			else
			{
				transform.position = Vector3.Lerp(midPosition.position, position0.position ,(Time.time-(float)lastTime)/(float)moveTime);
			}

		}
		else
		{
			if(isInverted)
			{
				transform.position = position1.position ;
			}
			else
			{
				transform.position = position0.position ;
			}
			OnChanged(EventArgs.Empty);
			// Disabling stops Update, so the event fires once; StartAnimation alone does not
			// re-enable the script.
			this.enabled = false;
		}

	}
}
