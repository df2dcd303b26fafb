using UnityEngine;

/// <summary>
/// The motion scripts that the scene and the prefabs attach to more than one object: the alerts'
/// pulses and a building menu's pop-in with its building's jump.
/// </summary>
public static class SceneMotion
{
	// An alert over a building on the map grows, holds, and snaps back (ScalingAnimation).
	public static void MapAlert(GameObject alert)
	{
		ScalingAnimation scaling = alert.AddComponent<ScalingAnimation>();
		scaling.startScale = Vector3.one;
		scaling.endScale = new Vector3(1.3f, 1.3f, 1f);
		scaling.scaleSpeed = 2;
	}

	// An alert on a HUD button swings between its size and a larger one (ScalePingPingAnimation).
	public static void HudAlert(GameObject alert)
	{
		ScalePingPingAnimation scaling = alert.AddComponent<ScalePingPingAnimation>();
		scaling.startScale = Vector3.one;
		scaling.endScale = new Vector3(1.2f, 1.2f, 1f);
		scaling.scaleSpeed = 5;
	}

	// A building's menu pops in to the scale TileMenus gives it (Bounce), and while it is open the
	// building's map sprite jumps once from where it rests, JumpBase (BuildingJump).
	public static void BuildingMenu(GameObject menu, Transform mapObjects, int size)
	{
		Bounce bounce = menu.AddComponent<Bounce>();
		bounce.scaleSmall = 0.4f;
		bounce.scaleTarget = MapController.globalScale;
		bounce.useOnEnable = true;
		BuildingJump jump = menu.AddComponent<BuildingJump>();
		jump.mapObject = mapObjects.FindChild("MapSprite").gameObject;
		jump.originalMapPos = SceneBuilder.Child(mapObjects, "JumpBase", 0f, 0.05f * size).transform;
	}
}
