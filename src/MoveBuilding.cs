/*
 * Lets the player press and hold on a placed building or soil tile to pick it up, drag it over the
 * tile grid, and drop it or put it back. LateUpdate times the hold and calls SpawnBuilding, which
 * hides the real object, shows the move object with a translucent shadow copy and frees the old
 * footprint through ResetTiles. PlaceBuildingAtLocation then follows the pointer each frame and
 * tints the move sprite by whether the spot fits. The OK and cancel buttons reach PlaceBuilding,
 * which writes the footprint into the shared map grid and name list at the new or original spot,
 * reactivates the object and saves; the static isInMoving flag is true for the whole move.
 */
using System;
using UnityEngine;

public class MoveBuilding : MonoBehaviour
{
	/// <summary>
	/// Subscribes the four button handlers and caches the three singletons used by every later
	/// step.
	/// </summary>
	private void Awake()
	{
		this.buildingButton.buttonClickEventCustom += this.BuildingButton;
		this.buildMoveOkButton.buttonReleaseEventCustom += this.BuildMoveOkButton;
		this.buildMoveCancelButton.buttonReleaseEventCustom += this.BuildMoveCancelButton;
		this.hudMoveCancelButton.buttonReleaseEventCustom += this.HUDMoveCancelButton;
		this.mapController = MapController.Instance();
		this.buildingPlacer = BuildingPlacer.Instance();
		this.objectValues = ObjectValues.Instance();
	}

	/// <summary>
	/// Arms dragging; together with hasTouchedHeld this lets LateUpdate move the picked-up object
	/// each frame.
	/// </summary>
	private void BuildingButton(int buttonID)
	{
		// IsInputFree is true only while no menu, popup, map drag or creation is active.
		if (this.IsInputFree() && !TutorialManager.isTutorialBuildings)
		{
			this.isMovingBuilding = true;
		}
	}

	/// <summary>
	/// Confirms the move at the move object's current position.
	/// </summary>
	private void BuildMoveOkButton(int buttonID)
	{
		if (this.IsInputFree() && !TutorialManager.isTutorialBuildings)
		{
			this.PlaceBuilding(true);
		}
	}

	/// <summary>
	/// Both cancel buttons return the object to the spot it was picked up from.
	/// </summary>
	private void BuildMoveCancelButton(int buttonID)
	{
		if (this.IsInputFree() && !TutorialManager.isTutorialBuildings)
		{
			this.PlaceBuilding(false);
		}
	}

	private void HUDMoveCancelButton(int buttonID)
	{
		if (this.IsInputFree() && !TutorialManager.isTutorialBuildings)
		{
			this.PlaceBuilding(false);
		}
	}

	/// <summary>
	/// For buildings the stored position is the pivot of the MapObjects child; for soil it is the
	/// object's own position; both are multiplied by scaleValue.
	/// </summary>
	private void CalculateLastBuildPos(bool isBuilding)
	{
		if (isBuilding)
		{
			Vector3 worldPos = this.mapController.GetPivotWorldPos(this.mapObject.transform.position * this.mapController.scaleValue, this.buildingMapSize);
			this.lastBuildingPos = worldPos;
		}
		else
		{
			this.lastBuildingPos = this.buildingObject.transform.position * this.mapController.scaleValue;
		}
	}

	private bool IsInputFree()
	{
		// Also false while another component has set isAllowedToMove to false, until LateUpdate
		// below sets it back to true.
		return !TileMenus.Instance().isInMenu && !MoveController.isMovingOnMap && !CreateBuilding.isInCreating && MoveBuilding.isAllowedToMove && !ForegroundMenus.Instance().isPopupOpen && !ForegroundMenus.Instance().isMenusOpen;
	}

	/// <summary>
	/// Runs after other updates so it reads this frame's raycast and map offset results.
	/// </summary>
	private void LateUpdate()
	{
		if (!this.IsInputFree())
		{
			this.holdingBarObject.SetActive(false);
		}
		else
		{
			if (!TutorialManager.isTutorialBuildings)
			{
				if (Input.GetMouseButtonDown(0))
				{
					// Start of a possible hold; the pointer position is kept in scaled world units
					// like every other stored position.
					this.lastHoldTime = Time.time;
					this.lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * this.mapController.scaleValue;
				}
				if (Input.GetMouseButton(0))
				{
					// Moving onto another tile restarts the hold timer, so the hold has to stay on
					// one tile.
					if (this.mapOffset != this.mapController.mapOffset)
					{
						this.mapOffset = this.mapController.mapOffset;
						this.lastHoldTime = Time.time;
					}
					bool isOnObject = false;
					if (this.mapOffset < this.mapController.mapGrid.Count && this.mapOffset >= 0)
					{
						isOnObject = (this.mapController.mapGrid[this.mapController.mapOffset] != MapController.ObjectTypes.Netural);
					}
					if (RaycastManager.hitObject != null)
					{
						// A building sprite under the pointer counts even when the grid tile
						// itself reads as neutral.
						isOnObject |= (RaycastManager.hitObject.tag == "Building");
					}
					if (Input.GetMouseButton(0) && this.mapController.isInGrid() && this.mapOffset == this.mapController.mapOffset && isOnObject)
					{
						bool foundObject = false;
						MapController.ObjectTypes objectType = this.mapController.mapGrid[this.mapController.mapOffset];
						if (RaycastManager.didHit && RaycastManager.hitObject != null)
						{
							if (RaycastManager.hitObject.tag == "Building")
							{
								// Finds the first tile index whose stored name belongs to the hit
								// object's grandparent and makes it the current map offset, so the
								// lowest-index tile of that building is used.
								for (int i = 0; i < this.mapController.buildingNames.Count; i++)
								{
									if (!foundObject)
									{
										GameObject namedObject = GameObject.Find(this.mapController.buildingNames[i]);
										if (namedObject != null && namedObject.name.Equals(RaycastManager.hitObject.transform.parent.parent.name))
										{
											this.mapController.mapOffset = i;
											objectType = this.mapController.mapGrid[this.mapController.mapOffset];
											foundObject = true;
										}
									}
								}
							}
						}
						else if (objectType != MapController.ObjectTypes.Netural)
						{
							foundObject = true;
						}
						if (foundObject)
						{
							if (!this.hasTouchedHeld)
							{
								// Timing: after 0.5 s the progress bar appears, after 1.0 s the
								// object is picked up; at 0.75 s held the bar value is (0.75 -
								// 0.5) / 0.5 = 0.5.
								if (this.objectValues.CanMoveBuilding(objectType))
								{
									if (Time.time - this.lastHoldTime > 1.0)
									{
										if (this.mapController.isInGrid())
										{
											this.isBuilding = (this.objectValues.GetObjectGroup(objectType) == ObjectValues.ObjectGroupType.Building);
											this.isSoil = (objectType == MapController.ObjectTypes.Soil);
											bool hasSpawned = false;
											// Only building-group objects and soil can be picked
											// up; any other type leaves hasSpawned false.
											if (this.isBuilding && !this.isSoil)
											{
												hasSpawned = this.SpawnBuilding(false);
											}
											else if (this.isSoil)
											{
												hasSpawned = this.SpawnBuilding(true);
											}
											// Restores the idle build UI and clears the move state
											// when nothing could be picked up.
											if (!hasSpawned)
											{
												this.isMovingBuilding = false;
												this.holdingBarObject.SetActive(false);
												MoveBuilding.isInMoving = false;
												this.buildMenuObject.SetActive(true);
												this.buildCancelMenuButton.SetActive(false);
												this.buildModeLabel.SetActive(false);
												this.farmButton.SetActive(true);
												MoveBuilding.isAllowedToMove = true;
												this.holdingBarObject.SetActive(true);
												this.hasTouchedHeld = false;
												return;
											}
											// Remembered so PlaceBuilding can tell whether the
											// object was moved before OK.
											this.initalBuildingPos = this.buildingMoveObject.transform.localPosition;
											// Frees the old footprint so the object's own tiles do
											// not block placement checks while it is dragged.
											this.ResetTiles();
										}
									}
									else if (Time.time - this.lastHoldTime > 0.5)
									{
										this.holdingBar.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0f, 0f, 0.2f);
										this.holdingBar.Value = (float)((Time.time - this.lastHoldTime - 0.5) / 0.5);
										this.holdingBarObject.SetActive(true);
									}
								}
							}
						}
					}
					else
					{
						this.holdingBarObject.SetActive(false);
					}
				}
				if (Input.GetMouseButtonUp(0))
				{
					this.isMovingBuilding = false;
					this.holdingBarObject.SetActive(false);
				}
				// hasTouchedHeld stays true after pickup, so the object follows the pointer until
				// the move is confirmed or cancelled.
				if (this.isMovingBuilding && this.hasTouchedHeld)
				{
					MoveController.isScrolling = true;
					this.PlaceBuildingAtLocation();
				}
			}
		}
		MoveBuilding.isAllowedToMove = true;
	}

	/// <summary>
	/// Returns false only when a building's GameObject cannot be found by its stored tile name.
	/// </summary>
	private bool SpawnBuilding(bool isSoil)
	{
		this.buildModeLabel.SetActive(true);
		this.farmButton.SetActive(false);
		this.holdingBarObject.SetActive(false);
		// The tile coordinates, offset, type and name are captured here and used later by
		// PlaceBuilding and ResetTiles.
		this.mapLocation = new Vector2(this.mapController.roundedX, this.mapController.roundedY);
		this.mapOffset = this.mapController.mapOffset;
		this.mapBuildingType = this.mapController.mapGrid[this.mapOffset];
		this.mapBuildingName = this.mapController.buildingNames[this.mapOffset];
		MoveBuilding.isInMoving = true;
		this.buildMenuObject.SetActive(false);
		this.buildCancelMenuButton.SetActive(true);
		this.hasTouchedHeld = true;
		this.hasFinishedMoving = false;
		if (!isSoil)
		{
			this.buildingObject = GameObject.Find(this.mapController.buildingNames[this.mapOffset]);
			if (this.buildingObject == null)
			{
				return false;
			}
			this.mapObject = this.buildingObject.transform.Find("MapObjects");
		}
		else
		{
			// Soil objects are found by a name built from their tile coordinates, the same scheme
			// PlaceBuilding uses when renaming them.
			this.buildingObject = GameObject.Find("Soil" + this.mapLocation.x + "_" + this.mapLocation.y);
		}
		this.buildingMoveObject.SetActive(true);
		this.buildingObject.SetActive(false);
		this.buildingMapSize = GlobalConstants.GetBuildingSize(this.objectValues.GetObjectName(this.mapBuildingType));
		this.buildingPlacer.buildingSize = this.buildingMapSize;
		Transform moveTransform = this.buildingMoveObject.transform.FindChild("BuildingMove");
		// The move marker is scaled 1.5 times the footprint size on all three axes.
		moveTransform.localScale = new Vector3(this.buildingMapSize, this.buildingMapSize, this.buildingMapSize) * 1.5f;
		Transform okButtonTransform = this.buildingMoveObject.transform.FindChild("BuildMoveOkButton");
		Transform cancelButtonTransform = this.buildingMoveObject.transform.FindChild("BuildMoveCancelButton");
		// OK sits diagonally up-right and cancel up-left of the marker; a size-2 object gets an
		// offset of 0.48 times the zoom, while size 1 uses 0.45 instead of 0.24 so the buttons
		// clear the small marker.
		float buttonOffset = 0.24f * this.buildingMapSize * MapController.GetScaleZoomRaw();
		if (this.buildingMapSize <= 1)
		{
			buttonOffset = 0.45f * this.buildingMapSize * MapController.GetScaleZoomRaw();
		}
		okButtonTransform.position = moveTransform.position + new Vector3(1f, 1f, 0f) * buttonOffset;
		cancelButtonTransform.position = moveTransform.position + new Vector3(-1f, 1f, 0f) * buttonOffset;
		if (!isSoil)
		{
			Vector3 pivotPos = this.mapController.GetPivotWorldPos(this.mapObject.transform.position * this.mapController.scaleValue, this.buildingMapSize);
			// originalMapPos is the top-left tile of the footprint that ResetTiles clears.
			this.originalMapPos = this.mapController.GetWorldToTile(new Vector2(pivotPos.x, pivotPos.y));
			this.buildingMoveObject.transform.position = this.mapObject.transform.position;
			this.lastBuildingPos = pivotPos;
		}
		else
		{
			Vector3 tilePos = this.mapController.GetWorldToTile(this.mapLocation);
			this.originalMapPos = this.mapLocation;
			this.buildingMoveObject.transform.position = this.buildingObject.transform.position;
			this.lastBuildingPos = this.buildingObject.transform.position * this.mapController.scaleValue;
		}
		// Both pointer positions start here so the first drag frame adds no jump.
		this.lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * this.mapController.scaleValue;
		this.lastMouseWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition) * this.mapController.scaleValue;
		this.CreateShadowBuildingObject();
		return true;
	}

	/// <summary>
	/// Proceeds for cancel always; for OK when the last drag frame fitted or when the move object
	/// still sits at its pickup position.
	/// </summary>
	private void PlaceBuilding(bool isOkButton)
	{
		if ((isOkButton && this.canBuildHere) || !(isOkButton && this.initalBuildingPos != this.buildingMoveObject.transform.localPosition))
		{
			// The shadow copy is dropped before placement so a later pickup builds a fresh one.
			UnityEngine.Object.Destroy(this.shadowBuilding);
			this.shadowBuilding = null;
			this.CalculateLastBuildPos(this.isBuilding && !this.isSoil);
			Vector2 tileToWorld = this.mapController.GetTileToWorld(this.lastBuildingPos, this.buildingPlacer.buildingSize);
			Vector3 pivotWorldPos = this.mapController.GetPivotWorldPos(tileToWorld, this.buildingPlacer.buildingSize);
			// Only OK re-checks the dragged spot; cancel goes straight to restoring the object.
			if (!isOkButton || this.buildingPlacer.CanPlaceBuilding(pivotWorldPos, false, this.buildingPlacer.buildingSize))
			{
				if (this.hasTouchedHeld && this.buildingObject.transform != null)
				{
					this.buildModeLabel.SetActive(false);
					this.farmButton.SetActive(true);
					this.hasFinishedMoving = true;
					Vector3 placePos = Vector3.zero;
					// On cancel the position is the object's untouched original one, whose tiles
					// ResetTiles freed, so the check below passes there.
					if (isOkButton)
					{
						placePos = this.buildingMoveObject.transform.position;
					}
					else if (this.isSoil)
					{
						placePos = this.buildingObject.transform.position;
					}
					else
					{
						placePos = this.buildingObject.transform.FindChild("MapObjects").position;
					}
					this.buildingMapSize = GlobalConstants.GetBuildingSize(this.objectValues.GetObjectName(this.mapBuildingType));
					Vector3 worldPos = this.mapController.GetPivotWorldPos(new Vector2(placePos.x, placePos.y) * this.mapController.scaleValue, this.buildingMapSize);
					if (this.buildingPlacer.CanPlaceBuilding(worldPos, false, this.buildingMapSize))
					{
						Vector2 worldToTile = this.mapController.GetWorldToTile(worldPos);
						MoveBuilding.isInMoving = false;
						this.buildMenuObject.SetActive(true);
						this.buildCancelMenuButton.SetActive(false);
						this.hasTouchedHeld = false;
						this.isMovingBuilding = false;
						this.canBuildHere = false;
						// Clears the originally picked-up footprint once more before the new
						// footprint is written.
						this.ResetTiles();
						if (!this.isSoil)
						{
							if (this.isBuilding)
							{
								// Depth comes from the tile position, so objects lower on the map
								// draw in front.
								this.buildingObject.transform.Find("MapObjects").transform.position = new Vector3(placePos.x, placePos.y, -DepthCalculator.WorldDepth(worldToTile, this.mapController.mapWidth));
							}
						}
						else
						{
							this.buildingObject.transform.position = new Vector3(placePos.x, placePos.y, -DepthCalculator.WorldDepth(worldToTile, this.mapController.mapWidth));
							// Renamed to its new tile so a later pickup can find it with the
							// lookup in SpawnBuilding.
							this.buildingObject.transform.name = "Soil" + worldToTile.x + "_" + worldToTile.y;
						}
						// Marks a size by size block starting at the top-left tile, row by row;
						// with map width 20, tile (3,4) and size 2 it writes indices 83, 84, 103
						// and 104.
						for (int i = 0; i < this.buildingMapSize; i++)
						{
							for (int j = 0; j < this.buildingMapSize; j++)
							{
								int tileIndex = ((int)worldToTile.y + i) * (int)this.mapController.mapWidth + ((int)worldToTile.x + j);
								if (!this.isSoil)
								{
									this.mapController.mapGrid[tileIndex] = this.mapBuildingType;
								}
								else
								{
									this.mapController.mapGrid[tileIndex] = MapController.ObjectTypes.Soil;
								}
								if (!this.isSoil)
								{
									if (this.isBuilding)
									{
										this.mapController.buildingNames[tileIndex] = this.mapBuildingName;
									}
									else
									{
										this.mapController.buildingNames[tileIndex] = string.Empty;
									}
								}
								else
								{
									// Soil tiles get the fixed name CropMenus instead of an object
									// name.
									this.mapController.buildingNames[tileIndex] = "CropMenus";
								}
							}
						}
					}
					// Runs whether or not the final placement check passed, once the object is in place,
					// so its OnEnable (a fence's joining) sees its new tiles.
					this.buildingMoveObject.SetActive(false);
					this.buildingObject.SetActive(true);
					// Saved once the object and its tiles are in place.
					SaveSystem.Instance().SaveGame();
				}
			}
		}
	}

	/// <summary>
	/// Adds the pointer's movement since the last frame to the stored position, snaps it to the
	/// grid via GetTileToWorld, and marks the spot white and allowed or red and blocked.
	/// </summary>
	private void PlaceBuildingAtLocation()
	{
		this.lastBuildingPos += Camera.main.ScreenToWorldPoint(Input.mousePosition) * this.mapController.scaleValue - this.lastMousePos;
		this.lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition) * this.mapController.scaleValue;
		Vector2 tileToWorld = this.mapController.GetTileToWorld(this.lastBuildingPos, this.buildingPlacer.buildingSize);
		Vector3 pivotWorldPos = this.mapController.GetPivotWorldPos(tileToWorld, this.buildingPlacer.buildingSize);
		if (this.buildingPlacer.CanPlaceBuilding(pivotWorldPos, false, this.buildingPlacer.buildingSize))
		{
			this.buildingMoveSprite.color = Color.white;
			this.canBuildHere = true;
		}
		else
		{
			this.buildingMoveSprite.color = Color.red;
			this.canBuildHere = false;
		}
		// Dividing by scaleValue turns the scaled grid position back into scene units for the
		// transform.
		this.buildingMoveObject.transform.position = new Vector3(tileToWorld.x, tileToWorld.y, 0f) / this.mapController.scaleValue;
	}

	/// <summary>
	/// Sets the footprint at originalMapPos to neutral with no name; indices outside width times
	/// height are skipped.
	/// </summary>
	private void ResetTiles()
	{
		float mapSize = this.mapController.mapWidth * this.mapController.mapHeight;
		for (int i = 0; i < this.buildingMapSize; i++)
		{
			for (int j = 0; j < this.buildingMapSize; j++)
			{
				int tileIndex = ((int)this.originalMapPos.y + i) * (int)this.mapController.mapWidth + ((int)this.originalMapPos.x + j);
				if (tileIndex >= 0 && tileIndex < mapSize)
				{
					this.mapController.mapGrid[tileIndex] = MapController.ObjectTypes.Netural;
					this.mapController.buildingNames[tileIndex] = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Builds a translucent copy of the object under the move object only when none exists: the
	/// MapSprite child for buildings, the whole object for soil.
	/// </summary>
	private void CreateShadowBuildingObject()
	{
		Vector3 shadowPosition = new Vector3(0f, 0f, 0f);
		Vector3 shadowScale = new Vector3(1f, 1f, 1f);
		if (this.shadowBuilding == null)
		{
			if (!this.isSoil)
			{
				if (this.buildingObject != null)
				{
					Transform childTransform = this.buildingObject.transform.FindChild("MapObjects");
					if (childTransform != null)
					{
						childTransform = childTransform.FindChild("MapSprite");
						if (childTransform != null)
						{
							this.shadowBuilding = (UnityEngine.Object.Instantiate(childTransform.gameObject) as GameObject);
						}
					}
				}
			}
			else if (this.buildingObject != null)
			{
				this.shadowBuilding = (UnityEngine.Object.Instantiate(this.buildingObject) as GameObject);
			}
			if (this.shadowBuilding != null)
			{
				shadowPosition = this.shadowBuilding.transform.localPosition;
				shadowScale = this.shadowBuilding.transform.localScale;
				this.shadowBuilding.name = "ShadowBuilding";
				this.shadowBuilding.transform.parent = this.buildingMoveObject.transform;
				if (this.isSoil)
				{
					// Soil copies are centred and reset to unit scale; building copies keep their
					// own offset and scale. Both sit 1 lower in z than the move sprite.
					this.shadowBuilding.transform.localPosition = new Vector3(0f, 0f, this.buildingMoveSprite.transform.localPosition.z - 1f);
					this.shadowBuilding.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				else
				{
					this.shadowBuilding.transform.localPosition = new Vector3(shadowPosition.x, shadowPosition.y, this.buildingMoveSprite.transform.localPosition.z - 1f);
					this.shadowBuilding.transform.localScale = shadowScale;
				}
				this.shadowBuilding.SetActive(true);
				Transform mapObjectsTransform = this.shadowBuilding.transform.FindChild("MapObjects");
				if (mapObjectsTransform != null)
				{
					// Recentres a copied MapObjects child inside the shadow.
					mapObjectsTransform.localPosition = new Vector3(0f, 0f, 0f);
				}
				tk2dSprite[] shadowSprites = this.shadowBuilding.GetComponentsInChildren<tk2dSprite>();
				foreach (tk2dSprite sprite in shadowSprites)
				{
					Color color = sprite.color;
					// Each tk2d sprite in the copy is drawn at 80 percent opacity.
					color.a = 0.8f;
					sprite.color = color;
				}
			}
		}
	}

	/// <summary>
	/// True from pickup until a successful placement, readable by other components.
	/// </summary>
	public static bool isInMoving;

	public ButtonHandler buildingButton;

	public ButtonHandler buildMoveOkButton;

	public ButtonHandler buildMoveCancelButton;

	public ButtonHandler hudMoveCancelButton;

	public GameObject buildModeLabel;

	public GameObject farmButton;

	public tk2dUIProgressBar holdingBar;

	public GameObject holdingBarObject;

	public GameObject buildingMoveObject;

	public tk2dSprite buildingMoveSprite;

	public GameObject buildMenuObject;

	public GameObject buildCancelMenuButton;

	/// <summary>
	/// Reset to true at the end of every LateUpdate.
	/// </summary>
	public static bool isAllowedToMove = true;

	/// <summary>
	/// Tile index of the picked-up object, also compared against the controller's offset to detect
	/// tile changes during a hold.
	/// </summary>
	private int mapOffset;

	private GameObject buildingObject;

	private Transform mapObject;

	private Vector2 mapLocation;

	private MapController.ObjectTypes mapBuildingType;

	/// <summary>
	/// Width and height of the square footprint in tiles.
	/// </summary>
	private int buildingMapSize;

	private string mapBuildingName;

	private bool isBuilding = true;

	private bool isSoil;

	private bool hasFinishedMoving = true;

	private Vector2 originalMapPos;

	private Vector3 lastMouseWorld;

	/// <summary>
	/// Time.time when the current hold started or last changed tile.
	/// </summary>
	private double lastHoldTime;

	/// <summary>
	/// True from pickup until placement finishes.
	/// </summary>
	private bool hasTouchedHeld;

	private bool isMovingBuilding;

	/// <summary>
	/// Result of the last per-frame placement check while dragging.
	/// </summary>
	private bool canBuildHere;

	/// <summary>
	/// Object's position in scaled world units, advanced by pointer movement while dragging.
	/// </summary>
	private Vector3 lastBuildingPos;

	private Vector3 lastMousePos;

	private Vector3 initalBuildingPos;

	private MapController mapController;

	private BuildingPlacer buildingPlacer;

	private ObjectValues objectValues;

	private GameObject shadowBuilding;
}
