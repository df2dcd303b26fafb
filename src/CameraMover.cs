/*
 * Pans this camera in x and y toward cameraLocation after StartMove, pausing while a tile or
 * foreground menu is open, then tells TutorialManager the camera event is finished. The static
 * isCameraMoving flag is readable by other code; StartMove sets it and arrival clears it.
 */
using UnityEngine;

public class CameraMover : MonoBehaviour {

	public static bool isCameraMoving =false;
	private const float MIN_CAMERA_TIME = 1f;
	public Transform cameraLocation;
	private float cameraTime;
	float moveSpeed = 0.1f;
	Vector3 lastPosition;

	void Awake () {
		// Static fields keep their values across scene loads: a new scene starts with no move.
		isCameraMoving = false;
	}

	// Use this for initialization
	void Start () {
	
	}

	public void StartMove()
	{
		cameraTime = 0;
		if(cameraLocation!=null)
		{
			isCameraMoving = true;
			lastPosition = cameraLocation.position;
		}
		else
		{
			print("Location Not Set");
		}
	}

	public void setCameraTransform(Transform setTransform)
	{
		transform.position = new Vector3(setTransform.position.x,setTransform.position.y,transform.position.z);
	}

	// Update is called once per frame
	void Update () {

		if(isCameraMoving && !TileMenus.Instance().isInMenu && !ForegroundMenus.Instance().isMenusOpen){

			cameraTime+=Time.deltaTime;
			// The x-y gap is multiplied by the map zoom before the 0.1 check, so the stopping
			// tolerance changes with zoom.
			if(Vector3.Distance(new Vector3(transform.position.x,transform.position.y,0),new Vector3(cameraLocation.position.x,cameraLocation.position.y,0))*MapController.GetScaleZoom() >0.1f)
			{
				// Closes 10% of the remaining gap each frame, an ease-out whose speed depends on
				// frame rate.
				Vector3 newPosition = Vector3.Lerp(transform.position,cameraLocation.position,moveSpeed);
				transform.position = new Vector3(newPosition.x,newPosition.y,transform.position.z);

			}
			else
			{
				// Ends only when the target hasn't moved in x or z since the last close frame and
				// at least 1 s has passed, so a moving target keeps being followed.
				if(Mathf.Abs(lastPosition.x-cameraLocation.position.x)<=0.01f)
				{
					if(Mathf.Abs(lastPosition.z-cameraLocation.position.z)<=0.01f)
					{
						if(cameraTime >=MIN_CAMERA_TIME)
						{
							isCameraMoving = false;
							TutorialManager.Instance().FinishCameraEvent();
						}
					}
				}
					
				lastPosition = cameraLocation.position;
			}
		}
	}
}
