using UnityEngine;

/// <summary>
/// Counts from lastTime (a Time.time value) to maxTime seconds. Moving lastTime back adds time
/// already passed, as the offline catch-up does.
/// </summary>
public class Timer : MonoBehaviour
{
	public double maxTime;
	public double timePassed;
	public double lastTime;
	public bool isFinished;

	public void Update()
	{
		timePassed = Time.time - lastTime;
		if(timePassed >= maxTime){
			timePassed = maxTime;
			isFinished = true;
		}
	}

	public void Restart()
	{
		lastTime = Time.time;
		timePassed = 0;
		isFinished = false;
	}

	public double GetTimePassed()
	{
		return timePassed;
	}

	/// <summary>
	/// The lastTime to save: relative to a Time.time of 0, where the next session starts, so the
	/// time already passed carries over.
	/// </summary>
	public double GetNewLastTime()
	{
		return lastTime - Time.time;
	}
}
