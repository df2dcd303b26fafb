using UnityEngine;

/// <summary>
/// The motion scripts that the scene and the prefabs attach to more than one object: the alerts'
/// pop-ins and pulses, and a building's jump when its menu opens.
/// </summary>
public static class SceneMotion
{
	// An alert over a building on the map pops in when shown and keeps its size on the screen
	// whatever the zoom (Bounce).
	public static void MapAlert(GameObject alert)
	{
		Bounce bounce = alert.AddComponent<Bounce>();
		bounce.scaleSmall = 0.5f;
		bounce.scaleTarget = 1;
		bounce.useOnEnable = true;
	}

	// An alert on a HUD button swings between its size and a larger one (ScalePingPingAnimation).
	public static void HudAlert(GameObject alert)
	{
		ScalePingPingAnimation scaling = alert.AddComponent<ScalePingPingAnimation>();
		scaling.startScale = Vector3.one;
		scaling.endScale = new Vector3(1.2f, 1.2f, 1f);
		scaling.scaleSpeed = 5;
	}

	// The build menu's tab alerts grow, hold and snap back, each tab a step after the one before
	// (ScalingAnimation).
	public static void TabAlert(GameObject alert, int tab)
	{
		ScalingAnimation scaling = alert.AddComponent<ScalingAnimation>();
		scaling.startScale = Vector3.one;
		scaling.endScale = new Vector3(1.3f, 1.3f, 1f);
		scaling.scaleSpeed = 2;
		scaling.offsetTime = tab;
	}

	// While a building's menu is open, its map sprite jumps once from where it rests, JumpBase
	// (BuildingJump).
	public static void BuildingMenu(GameObject menu, Transform mapObjects, int size)
	{
		BuildingJump jump = menu.AddComponent<BuildingJump>();
		jump.mapObject = mapObjects.FindChild("MapSprite").gameObject;
		jump.originalMapPos = SceneBuilder.Child(mapObjects, "JumpBase", 0f, 0.05f * size).transform;
	}
}
