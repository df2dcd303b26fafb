/*
 * Drives the camera from touch and mouse input each frame: two-finger pinch and the scroll wheel
 * change the shared zoom in MapController, and a one-finger or mouse drag builds a velocity that
 * pans the camera within fixed bounds. Public static flags set elsewhere block different gestures.
 * isScrolling and isTreeShaking are cleared at the end of every frame the controller runs, so a
 * blocking value set by other code lasts only until then. Positions are normalized to 0..1 screen
 * fractions, so drag and pinch amounts do not depend on resolution. While a popup or the tutorial
 * camera is active, nothing moves and the pan velocity is dropped.
 */
using UnityEngine;

public class MoveController : MonoBehaviour
{	
	public static MoveController managerInstance;
		
	/// <summary>
	/// These start true, so scrolling and tree shaking stay blocked until the first processed frame
	/// clears them.
	/// </summary>
	public static bool	isScrolling = true;
	public static bool	isBuildMenuOpen = true;
	public static bool	isTreeShaking = true;
	public static bool 	isMovingOnMap = false;
	public static bool	isOtherMenuOpen = false;
	
	public GameObject panelMap;
	public BuildMenu buildMenu;

	/// <summary>
	/// Pan amount applied to the camera each frame; dragging adds to it and it decays by a factor
	/// of 0.75 every frame.
	/// </summary>
	private Vector3 moveVelocity = Vector3.zero;
	
	/// <summary>
	/// Seconds between refreshes of the drag reference point, so each frame's drag is measured from
	/// a sample up to this old.
	/// </summary>
	public double touchMoveTime;
	public double touchPinchTime;
	private double lastTouchMoveTime = 0f;
	private double lastPinchMoveTime = 0f;

	/// <summary>
	/// Zoom limits shared with the scroll wheel. The scroll wheel steps up only while zoom is below
	/// the maximum and down only while it is at or above the minimum, clamping to the limit with
	/// Mathf.Min and Mathf.Max.
	/// </summary>
	public static float maxZoomLevel = 1.2f;		
	public static float minZoomLevel = 0.5f;

	private Vector3 lastTouchPos;
	private float lastPinchDistance;
	private Vector3 onTouchPos;
	private bool buttonDown = false;
	private bool pinchDown = false;

	public static MoveController Instance() {
		if(managerInstance == null){
			Debug.LogError("Haven't Assigned MoveController");			
		}
		return managerInstance;
	}
	
	void Awake() {
		        managerInstance = this;
    }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!ForegroundMenus.Instance().isPopupOpen && !TutorialManager.isTutorialCamera){
			
         	MapController map = MapController.Instance ();

			Vector3 screenPos = Input.mousePosition;
			// Dividing by the screen size turns pixels into fractions, so a drag across half the
			// screen is 0.5 on any device.
			screenPos.x /= Screen.width;
			screenPos.y /= Screen.height;
			screenPos.z = 0;	
			
			
			if(Input.touchCount > 1 && !isScrolling && !isTreeShaking  && !isOtherMenuOpen && !MoveBuilding.isInMoving && !AVMsgBox.IsShowingDialog()) {
				Touch touch1 = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);

				Vector2 touchPos1 = touch1.position;
				Vector2 touchPos2 = touch2.position;

				touchPos1.x /= Screen.width;
				touchPos1.y /= Screen.height;

				touchPos2.x /= Screen.width;
				touchPos2.y /= Screen.height;

				// The first frame of a pinch records the finger spacing as the baseline and resets
				// the drag reference, so the pinch starts from zero change.
				if(!pinchDown) {
					lastPinchDistance = Vector3.Distance(touchPos1, touchPos2);
					pinchDown = true;
					lastTouchPos = screenPos;
					lastTouchMoveTime = Time.time;
				}
				
				// Measured against a baseline refreshed only every touchPinchTime seconds, so the
				// same difference is added on each frame until then. With a baseline of 0.30 and
				// fingers at 0.35, each of those frames adds 0.05 to the zoom.
				float pinchDiference = Vector3.Distance( touchPos1, touchPos2) - lastPinchDistance;

				if(Time.time - lastPinchMoveTime >= touchPinchTime){
					lastPinchDistance = Vector3.Distance(touchPos1, touchPos2);
					lastPinchMoveTime = Time.time;
				}														
				if(pinchDiference < 0 ){
					// A step that would cross a limit is replaced by the limit itself, so zoom
					// ends exactly at minZoomLevel or maxZoomLevel.
					if(MapController.GetScaleZoomRaw() + pinchDiference >= minZoomLevel ){	
						MapController.AddScaleZoomRaw(pinchDiference);
					}else{
						MapController.SetScaleZoom(minZoomLevel);
					}
				}else{
					if(MapController.GetScaleZoomRaw()  + pinchDiference < maxZoomLevel){
					 	MapController.AddScaleZoomRaw(pinchDiference);
					}else{
						MapController.SetScaleZoom(maxZoomLevel);
					}
				}
				// Applies the zoom to the map panel uniformly on all three axes; tile menus are
				// hidden because their positions no longer match.
				panelMap.transform.localScale = new Vector3(MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw());
				TileMenus.Instance().HideMenus();
			}else{
				// When the pinch ends, the drag reference jumps to the current pointer, so a
				// lifted finger does not register as a large drag.
				if(pinchDown) {
					lastTouchPos = screenPos;
					lastTouchMoveTime = Time.time;
				}
				
				pinchDown = false;
			}
						
			//PC Scene Testing. Not valid API for Flash.
			if(!MoveBuilding.isInMoving) {
				// Each wheel notch changes zoom by 0.05, up to the limit.
				if( Input.GetAxis("Mouse ScrollWheel") > 0 && !isTreeShaking && !isOtherMenuOpen){
					TileMenus.Instance().HideMenus();
					
					if(MapController.GetScaleZoomRaw() < maxZoomLevel){
						MapController.SetScaleZoom(Mathf.Min(MapController.GetScaleZoomRaw() + 0.05f, maxZoomLevel));
					}
					panelMap.transform.localScale = new Vector3(MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw());					
				}else if(Input.GetAxis("Mouse ScrollWheel") < 0 && !isTreeShaking && !isOtherMenuOpen){
					TileMenus.Instance().HideMenus();
					
					if(MapController.GetScaleZoomRaw() >= minZoomLevel){
						MapController.SetScaleZoom(Mathf.Max(MapController.GetScaleZoomRaw() - 0.05f, minZoomLevel));
					}
					panelMap.transform.localScale = new Vector3(MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw(), MapController.GetScaleZoomRaw());					
				}
			}
			
			if(Input.GetMouseButton(0)) {
				// On the first frame of a press, the reference point is set to the pointer, so the
				// first drag delta is zero.
				if(!buttonDown) {
					lastTouchPos = screenPos;

					buttonDown = true;
				}
			}else{
				buttonDown = false;
			}

			if(Input.GetMouseButtonDown(0)) {
				onTouchPos = screenPos;
			}
		
			
			//If touching the screen and no buildMenu or other menus open move camera
			bool canMoveCamera =(Input.GetMouseButton(0));
			
			if(canMoveCamera && !isScrolling && !isBuildMenuOpen && !isTreeShaking  && !isOtherMenuOpen && !AVMsgBox.IsShowingDialog() ) {
				
				// A positive move means the pointer moved right or up; subtracting it below moves
				// the camera the opposite way, so the map follows the finger.
				Vector3 move = screenPos - lastTouchPos;
				
				//We don't want to do this every frame or scrolling is too fast.
				if(Time.time - lastTouchMoveTime >= touchMoveTime) {
					lastTouchPos = screenPos;
					lastTouchMoveTime = Time.time;
				}
							
				// We only move the map if we move a certian distance. Stops small bounce when releasing.
				float moveTolerance = 0.02f;
				if(Vector3.Distance(screenPos, onTouchPos) > moveTolerance) {
					// Velocity keeps accumulating while the drag continues, and the decay below
					// keeps it bounded.
					moveVelocity -= new Vector3(move.x, move.y, 0);											
				}

				// This if to stop slight move of map when touching anywhere
				if(Vector3.Distance(Camera.main.transform.position, Camera.main.transform.position + moveVelocity) > 0.01f ){
					isMovingOnMap = true;
				}else{
					isMovingOnMap = false;
				}
				
			}
		
			//Decrease moveVelocity when touch released. Gradual Slow down. We could customise for slide return
			moveVelocity = moveVelocity * 0.75f;
			
			//Camera CAN move
			Vector3 pivotScreenPos =(Camera.main.transform.position + moveVelocity)* map.scaleValue;
			Vector2 pivotCenterPos = map.GetPivotWorldPos(new Vector2(pivotScreenPos.x, pivotScreenPos.y),1);
			Vector2	pivotTile = map.GetWorldToTile(pivotCenterPos);

				// Each axis is checked on its own against bounds scaled by the zoom: x between 0
				// and 17 times zoom, y between -5 and 4 times zoom. A step that would leave the
				// range is skipped whole on that axis, not clamped, while the other axis can still
				// move.
				if(Camera.main.transform.position.x + moveVelocity.x >0f* MapController.GetScaleZoomRaw()){
					if(Camera.main.transform.position.x + moveVelocity.x < 17f* MapController.GetScaleZoomRaw()){
						Camera.main.transform.position += new Vector3(moveVelocity.x,0f,0f);
					}
				}
				if(Camera.main.transform.position.y + moveVelocity.y >-5f* MapController.GetScaleZoomRaw()){
					if(Camera.main.transform.position.y + moveVelocity.y < 4f* MapController.GetScaleZoomRaw()){
						Camera.main.transform.position += new Vector3(0f,moveVelocity.y,0f);	
					}
				}

			//move the tile menus, force it to hide if moving more than 0.02
			if(moveVelocity.magnitude > 0.02f) {
				TileMenus.Instance().HideMenus();
			}			
			isScrolling = false;		
			isTreeShaking = false;
			
		}else{
			//Reset Variables
			buttonDown = false;			
			moveVelocity = Vector3.zero;
		}
	}

}
