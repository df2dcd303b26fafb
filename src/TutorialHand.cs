/*
 * Plays a looping hand-pointer animation for a tutorial. Update walks the parallel arrays
 * handStates and handPositions one step every 0.4 seconds. Moving steps slide the hand between
 * positions, click and hold steps swap the hand sprite, and drag steps make dragSprite follow the
 * hand. After the last step the close button is shown, an optional food object is thrown and the
 * sequence restarts.
 */
using UnityEngine;

public class TutorialHand : MonoBehaviour {

    public enum HandState { HandMoving, HandClick, HandHold, HandHoldLetGo, HandDragSpriteOn, HandDragSpriteOff };

    /// <summary>
    /// Must be at least as long as handPositions, since each step index reads both arrays.
    /// </summary>
    public HandState[] handStates;
    public Transform[] handPositions;
    public GameObject closeButton;
    public GameObject dragSprite;
    public ForegroundMenus foregroundMenus;
    public bool spawnThrow;
    public bool resetDragSprite;

    private double lastTime = 0;
    private int currentHandID = 0;
    /// <summary>
    /// Start point of the current move. It is a Transform, so it follows that object if it moves,
    /// and it starts as the hand's own transform, which itself moves during the first slide.
    /// </summary>
    private Transform lastPosition;
    private tk2dSprite handSprite;

    private bool shouldDragItem = false;
    private Vector3 originalDragPos;

	// Use this for initialization
	void Start () {
        lastTime = Time.time;
        currentHandID = 0;
        lastPosition = this.transform;
        handSprite = this.GetComponent<tk2dSprite>();
        if (dragSprite != null)
        {
            originalDragPos = dragSprite.transform.localPosition;
        }
	}

    void OnEnable() {
        
    }

	// Update is called once per frame
	void Update () {
	    
        if (currentHandID < handPositions.Length)
        {
            // Each step lasts 0.4 s. Within that time the step's effect is applied every frame,
            // and the first frame past it runs the step's end action and advances.
            if ((Time.time - lastTime) < 0.4f)
            {
                if(handStates[currentHandID] == HandState.HandMoving)
                {
                    // The fraction of the 0.4 s that has elapsed: 0.1 s in gives a quarter of the
                    // way.
                    this.transform.position = Vector3.Lerp(lastPosition.position, handPositions[currentHandID].position, (float)(Time.time - lastTime) / 0.4f);
                    if(shouldDragItem){
                        // The dragged sprite sits 0.05 further along z than the hand.
                        dragSprite.transform.position = this.transform.position + new Vector3(0f, 0f, 0.05f);
                    }
                }
                else if (handStates[currentHandID] == HandState.HandClick)
                {
                    handSprite.SetSprite("handIcon2");
                }
                else if (handStates[currentHandID] == HandState.HandHold)
                {
                    handSprite.SetSprite("handIcon2");
                }
                else if (handStates[currentHandID] == HandState.HandHoldLetGo)
                {
                    handSprite.SetSprite("handIcon");
                }

             
            }else{
                lastTime = Time.time;

                if (handStates[currentHandID] == HandState.HandMoving)
                {
                    // The finished target becomes the start of the next move.
                    lastPosition = handPositions[currentHandID];
                }else if (handStates[currentHandID] == HandState.HandClick)
                {
                    handSprite.SetSprite("handIcon");
                }else if(handStates[currentHandID] == HandState.HandDragSpriteOn){
                    shouldDragItem = true;
                }else if(handStates[currentHandID] == HandState.HandDragSpriteOff){

                    shouldDragItem = false;
                    if(resetDragSprite)
                    {
                        dragSprite.transform.localPosition = originalDragPos;
                    }
                }
                currentHandID++;
                
            }
        }
        else
        {
            // After the last step: show the close button, throw food if set, put the drag sprite
            // (if any) back and restart from step 0. This runs again at the end of every loop.
            closeButton.SetActive(true);
            if (spawnThrow)
            {
                GameObject food = (GameObject)Instantiate(Resources.Load("Animal/CowFoodThrow"));
                food.transform.parent = GameObject.Find("Panel(Map)").transform;
                food.transform.localScale /= 400.0f;
                food.transform.position = this.transform.position;
                // The resulting force is (-150, 150, 0), up and to the left.
                Vector3 forceDirection = new Vector3(-1, (1), 0);
                food.rigidbody.AddForce((new Vector3(forceDirection.x, forceDirection.y, 0)) * 150.0f);
            }
            if (dragSprite != null)
            {
                dragSprite.transform.localPosition = originalDragPos;
            }
            currentHandID = 0;
        }
	}
}
