/*
 * Holds one delivery order: two object types with their amounts, the coin and XP rewards, and a
 * waiting state timed from lastTime.
 */
using UnityEngine;

public class Job 
{
	public enum JobState
	{
		Normal,
		Waiting
	};
	public MapController.ObjectTypes objectType0;
	public MapController.ObjectTypes objectType1;
	
	public int objectType0Max = 0;
	public int objectType1Max = 0;
	
	public int coinRewardAmount = 0;
	public int xpRewardAmount = 0;
	
	public JobState jobState = JobState.Normal;
	
	public double lastTime;
}
