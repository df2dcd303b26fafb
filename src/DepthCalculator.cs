using UnityEngine;

/// <summary>
/// Depth values that keep the isometric drawing order. Callers place objects at z = -depth, so a
/// larger depth is nearer the camera. A tile's row on screen rises with x - y, so tiles lower on
/// the screen (larger y - x) come in front. NumberDepth gives fixed layers above the map: menus,
/// warnings and visitors.
/// </summary>
public class DepthCalculator
{
	public const float tileDepth = 0.001f;
	public const float numberDepth = 0.0001f;

	public static float WorldDepth(Vector2 tilePosition, float mapWidth)
	{
		return (tilePosition.y - tilePosition.x + mapWidth) * tileDepth;
	}

	public static float NumberDepth(int layer)
	{
		return layer * numberDepth;
	}
}
