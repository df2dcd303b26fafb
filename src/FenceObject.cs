/*
 * Picks each fence piece's sprite from the same-type fences in the four adjacent grid cells. When
 * a fence is enabled it names its parent after its tile and registers that name in the map's
 * building names. It then redraws each matching neighbour, and itself last. SetFence finds a fence
 * by that name and turns on a single post, a straight piece or corner pieces, depending on which
 * sides match.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class FenceObject : MonoBehaviour {

	public MapController.ObjectTypes fenceType;

	private MapController mapController;

	/// <summary>
	/// Unity calls OnEnable before Start on first enable; this flag makes that first call do
	/// nothing until Start has set the base name and runs it itself.
	/// </summary>
	private bool hasBeenInilized = false;
	private string initalName = string.Empty;

	private MapController.ObjectTypes GetFenceType(int xOffset, int yOffset, Vector2 cell){
		float mapSize = mapController.mapWidth * mapController.mapHeight;
		// Row-major flat index. Example: width 20, cell (3,2), offset (1,0) gives 2*20+4 = 44. An
		// index outside the grid, or a column past either edge of the row, reads as Netural.
		int column = (int)cell.x + xOffset;
		int placeInGrid = ((int)cell.y + yOffset) * (int)mapController.mapWidth + column;
		if (placeInGrid >= 0 && placeInGrid < mapSize && column >= 0 && column < (int)mapController.mapWidth) {
			return mapController.mapGrid [placeInGrid];
		} else {
			return MapController.ObjectTypes.Netural;
		}
	}

	/// <summary>
	/// Counts how many of the four side cells hold the same fence type; diagonals are ignored, so
	/// the result is 0 to 4.
	/// </summary>
	private int GetNeighbourCount(Vector2 cell){
		int count = 0;
		if (GetFenceType (1, 0, cell) == fenceType) {
			count++;
		}
		if (GetFenceType (-1, 0, cell) == fenceType) {
			count++;
		}
		if (GetFenceType (0, 1, cell) == fenceType) {
			count++;
		}
		if (GetFenceType (0, -1, cell) == fenceType) {
			count++;
		}
		return count;
	}

	private void SetFence(int neighbourCount, Vector2 cell){
		// Fences are found by base name plus x, "_" and y, the same form OnEnable gives its parent.
		GameObject fence = GameObject.Find (initalName + cell.x.ToString () + "_" + cell.y.ToString ());
		if (fence != null) {
			bool[] isNeighbours = new bool[4];
			// Side order: 0 is y+1, 1 is y-1, 2 is x+1, 3 is x-1.
			isNeighbours [0] = GetFenceType (0, 1, cell) == fenceType;
			isNeighbours [1] = GetFenceType (0, -1, cell) == fenceType;
			isNeighbours [2] = GetFenceType (1, 0, cell) == fenceType;
			isNeighbours [3] = GetFenceType (-1, 0, cell) == fenceType;

			Transform fenceMapObjects = fence.transform.FindChild ("MapObjects");
			GameObject cornerRight = fenceMapObjects.FindChild ("Right").gameObject;
			GameObject cornerLeft = fenceMapObjects.FindChild ("Left").gameObject;
			GameObject cornerBottom = fenceMapObjects.FindChild ("Bottom").gameObject;
			GameObject cornerTop = fenceMapObjects.FindChild ("Top").gameObject;
			GameObject single = fenceMapObjects.FindChild ("Single").gameObject;
			GameObject straight = fenceMapObjects.FindChild ("Straight").gameObject;
			tk2dSprite straightsprite = straight.GetComponent<tk2dSprite> ();

			cornerRight.SetActive (false);
			cornerLeft.SetActive (false);
			cornerBottom.SetActive (false);
			cornerTop.SetActive (false);
			single.SetActive (false);
			straight.SetActive (false);

			// No match gives a single post; one match gives the straight piece, flipped when the
			// neighbour is above or below (only x+1 matching gives FlipX false).
			if (neighbourCount <= 0) {
				single.SetActive (true);
			} else if (neighbourCount == 1) {
				straight.SetActive (true);
				if (isNeighbours [0] || isNeighbours [1]) {
					straightsprite.FlipX = true;
				} else {
					straightsprite.FlipX = false;
				}
			} else if (neighbourCount == 2) {
				// Two opposite neighbours keep the straight piece; two adjacent ones show the
				// corner pair for that bend.
				if (isNeighbours [0] && isNeighbours [1] || isNeighbours [2] && isNeighbours [3]) {
					straight.SetActive (true);
					if (isNeighbours [0] || isNeighbours [1]) {
						straightsprite.FlipX = true;
					} else {
						straightsprite.FlipX = false;
					}
				} else {
					if (isNeighbours [3] && isNeighbours [0]) {
						cornerRight.SetActive (true);
						cornerBottom.SetActive (true);
					}
					if (isNeighbours [0] && isNeighbours [2]) {
						cornerTop.SetActive (true);
						cornerRight.SetActive (true);
						Vector3 placement = cornerRight.transform.localPosition;
						// Moves this corner piece to z -0.54 for this bend, keeping its x and y.
						cornerRight.transform.localPosition = new Vector3(placement.x,placement.y,-0.54f);
					}
					if (isNeighbours [2] && isNeighbours [1]) {
						cornerLeft.SetActive (true);
						cornerTop.SetActive (true);
					}
					if (isNeighbours [1] && isNeighbours [3]) {
						cornerBottom.SetActive (true);
						cornerLeft.SetActive (true);
						Vector3 placement = cornerBottom.transform.localPosition;
						cornerBottom.transform.localPosition = new Vector3(placement.x,placement.y,-0.54f);
					}
				}
			} else {
				// Three or four matches combine the corner pairs of every adjacent pair of
				// matching sides: y+1, x+1 and x-1 turn on Right, Bottom and Top.
				if (isNeighbours [3] && isNeighbours [0]) {	
					cornerRight.SetActive (true);
					cornerBottom.SetActive (true);
				}
				if (isNeighbours [0] && isNeighbours [2]) {
					cornerTop.SetActive (true);
					cornerRight.gameObject.SetActive (true);
					Vector3 placement = cornerRight.transform.localPosition;
					cornerRight.transform.localPosition = new Vector3(placement.x,placement.y,-0.54f);
				}
				if (isNeighbours [2] && isNeighbours [1]) {
					cornerLeft.SetActive (true);
					cornerTop.SetActive (true);
				}
				if (isNeighbours [1] && isNeighbours [3]) {
					cornerBottom.SetActive (true);
					cornerLeft.SetActive (true);
					Vector3 placement = cornerBottom.transform.localPosition;
					cornerBottom.transform.localPosition = new Vector3(placement.x,placement.y,-0.54f);
				}
			}
		}

	}

	// Use this for initialization
	void Start () {
		hasBeenInilized = true;
		// Strips every digit from the parent's name to get the base for tile-based names.
		initalName = Regex.Replace (transform.parent.name, "[0-9]", string.Empty);
		OnEnable ();
	}

	private void OnEnable () {
		if (hasBeenInilized) {
			mapController = MapController.Instance ();

			Vector3 worldPosition = transform.parent.FindChild("MapObjects").position * mapController.scaleValue;
			Vector2 cell = mapController.GetWorldToTile (worldPosition);
			int neighbourCount = 0;
			// Base plus x_y, such as base + "3_2" for tile (3,2), is the name SetFence searches
			// for.
			transform.parent.name = initalName + cell.x.ToString () + "_" + cell.y.ToString ();
			mapController.buildingNames[mapController.GetWorldToTileOffset(worldPosition)] = transform.parent.name;
		
			// Each matching neighbour is redrawn with its own recount so it joins this fence; the
			// cell itself is drawn last with neighbourCount.
			if (GetFenceType (1, 0, cell) == fenceType) {
				neighbourCount++;
				Vector2 neighbourCell = cell + new Vector2 (1, 0);
				SetFence (GetNeighbourCount (neighbourCell), neighbourCell);
			}
			if (GetFenceType (-1, 0, cell) == fenceType) {
				neighbourCount++;
				Vector2 neighbourCell = cell + new Vector2 (-1, 0);
				SetFence (GetNeighbourCount (neighbourCell), neighbourCell);
			}
			if (GetFenceType (0, 1, cell) == fenceType) {
				neighbourCount++;
				Vector2 neighbourCell = cell + new Vector2 (0, 1);
				SetFence (GetNeighbourCount (neighbourCell), neighbourCell);
			}
			if (GetFenceType (0, -1, cell) == fenceType) {
				neighbourCount++;
				Vector2 neighbourCell = cell + new Vector2 (0, -1);
				SetFence (GetNeighbourCount (neighbourCell), neighbourCell);
			}
			SetFence (neighbourCount, cell);
		}
	}


}
