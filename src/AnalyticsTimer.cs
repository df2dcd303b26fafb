using UnityEngine;

/// <summary>
/// Reports how long the player took to reach each level.
/// </summary>
public class AnalyticsTimer : MonoBehaviour
{
	public static AnalyticsTimer managerInstance;

	private float lastLevelTime;

	public static AnalyticsTimer Instance() {
		if(managerInstance == null){
			Debug.LogError("Havn't Assigned AnalyticsTimer");
		}
		return managerInstance;
	}

	void Awake() {
		managerInstance = this;
		lastLevelTime = Time.time;
	}

	public void LeveledUp(int level) {
		AnalayticManager.LogEvent("Level", "Time to level", level.ToString(), Mathf.RoundToInt(Time.time - lastLevelTime));
		lastLevelTime = Time.time;
	}
}
