/*
 * Moves the plane between a base point and an away point in a four-state cycle run by Update.
 * FlyAway starts the cycle. Update then lerps the plane out, waits GlobalConstants.planeTime
 * seconds, lerps it back from planeFlyBack to planeBase, and returns to ReadyForFly with the
 * propeller idle. Every state shares interpolationTime and lastTime, and both are reset at each
 * transition. Releasing the plane button, wired in Start, opens the jobs board on its Orders tab
 * once the player's level allows it.
 */
using UnityEngine;

public class AirPlane : MonoBehaviour 
{
    public enum PlaneState
    {
        ReadyForFly,
        FlyingAway,
        WaitingForTimer,
        FlyingBack
    }

    public PlaneState currentState;

    public tk2dSpriteAnimator planePropAnimation;

    public Transform planeBase;

    public Transform planeFlyAway;

    public Transform planeFlyBack;

    int currentLocation = 0;

    private Vector3 originalPos;
    private float interpolationTime = 0;
    double lastTime;

    public ButtonHandler planeButton;
    
    
    /// <summary>
    /// Resetting the lerp factor makes the outbound leg start exactly at planeBase. Calling this in
    /// any state restarts that leg.
    /// </summary>
    public void FlyAway()
    {
        interpolationTime = 0;
        currentState = PlaneState.FlyingAway;
        lastTime = Time.time;
        SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.PLANE_LAND);
    }
    void Start()
    {
        lastTime = Time.time;

        planeButton.buttonReleaseEvent += OpenOrdersMenu;
        
    }

	void Update () 
    {
        if (currentState == PlaneState.FlyingAway)
        {
            transform.position = Vector3.Lerp(planeBase.position, planeFlyAway.position, interpolationTime);
            
            planePropAnimation.Play("Turn");

            if (interpolationTime < 1.0f)
            {
                // At 0.1 per second, each leg takes about ten seconds whatever the frame rate.
                interpolationTime += 0.1f * Time.deltaTime;
            }
            else
            {
                // The wait is timed from arrival at the away point, not from the FlyAway call.
                currentState = PlaneState.WaitingForTimer;
                lastTime = Time.time;
                interpolationTime = 0;
            }
        }
        else if (currentState == PlaneState.FlyingBack)
        {
            // The return leg starts at planeFlyBack rather than planeFlyAway, so the plane can
            // come back along a different line.
            transform.position = Vector3.Lerp(planeFlyBack.position, planeBase.position, interpolationTime);
            planePropAnimation.Play("Turn");

            if (interpolationTime < 1.0f)
            {
                interpolationTime += 0.1f * Time.deltaTime;

            }
            else
            {
                currentState = PlaneState.ReadyForFly;
                planePropAnimation.Play("Idle");
                interpolationTime = 0;
            }
        }
        else if (currentState == PlaneState.WaitingForTimer)
        {
            // For example, with planeTime 30 the plane turns back 30 seconds after reaching the
            // away point.
            if (Time.time - lastTime >= GlobalConstants.planeTime)
            {

                currentState = PlaneState.FlyingBack;
                SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.PLANE_LAND); 
                lastTime = Time.time;
                interpolationTime = 0;
            }
        }
        
	}

    /// <summary>
    /// Nothing opens below the jobs board unlock level. The Orders tab is found by walking
    /// MiddleRight, GameObject, Tabs and Orders under the opened menu. If any step is missing, the
    /// board stays open on its current tab and no error is raised.
    /// </summary>
    public void OpenOrdersMenu(object sender, System.EventArgs e)
    {
        #region Menu Opener
        // Open The Jobs Menu
        if (LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.JobsBoard))
        {
            // Open Jobs Board
            GameObject openedMenu = TileMenus.Instance().OpenObjectTypeMenu(MapController.ObjectTypes.JobsBoard);
            if (openedMenu != null)
            {
                OpenMenuEnable menuOpenScript = openedMenu.GetComponent<OpenMenuEnable>();
                if (menuOpenScript != null)
                {
                    Transform middleRightTransform = menuOpenScript.menuToOpen.transform.FindChild("MiddleRight");
                    
                    if(middleRightTransform != null)
                    {
                    	middleRightTransform = middleRightTransform.FindChild("GameObject");
						
						if(middleRightTransform != null)
                    	{
							middleRightTransform = middleRightTransform.FindChild("Tabs");
							
							if(middleRightTransform != null)
                    		{
								Transform ordersMenu = middleRightTransform.transform.FindChild("Orders");
								
								if(ordersMenu != null)
	                    		{
									ButtonTabMenu tabMenu = ordersMenu.gameObject.GetComponent<ButtonTabMenu>();
									
									if(tabMenu != null)
		                    		{
										tabMenu.OpenTab();
									}
								}
							}
						}
					}
                }

            }
        }
        #endregion
    }


}
