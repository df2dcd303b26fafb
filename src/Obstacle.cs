/*
 * Marks a map obstacle's square footprint in the shared map grid and name list once at start,
 * counts it in ObjectAmounts and then disables this component.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	private void Start()
	{
		this.mapController = MapController.Instance();
		float scaleValue = this.mapController.scaleValue;
		Vector2 scaledPos = new Vector2(base.transform.position.x * scaleValue, base.transform.position.y * scaleValue);
		// Converts the scaled scene position to the footprint's top-left tile before marking it.
		Vector2 worldPos = this.mapController.GetPivotWorldPos(scaledPos, this.buildingSize);
		Vector2 worldToTile = this.mapController.GetWorldToTile(worldPos);
		float mapSize = this.mapController.mapWidth * this.mapController.mapHeight;
		for (int i = 0; i < this.buildingSize; i++)
		{
			for (int j = 0; j < this.buildingSize; j++)
			{
				int tileIndex = ((int)worldToTile.y + i) * (int)this.mapController.mapWidth + ((int)worldToTile.x + j);
				// Tiles outside width*height, or past the map's right edge, are skipped.
				if (tileIndex >= 0 && tileIndex < mapSize && (int)worldToTile.x + j < (int)this.mapController.mapWidth)
				{
					this.mapController.mapGrid[tileIndex] = MapController.ObjectTypes.MapObstacle;
					this.mapController.buildingNames[tileIndex] = base.transform.name;
				}
			}
		}
		// Counts one obstacle however many tiles it covers.
		ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.MapObstacle, 1, true);
		base.enabled = false;
	}

	public int buildingSize;

	private MapController mapController;
}
