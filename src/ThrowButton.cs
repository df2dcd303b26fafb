/*
 * Throws animal food like a slingshot. A click records the launch point and hides the drag sprite.
 * With no food held, the click ends the drag and offers to buy one with gems; otherwise it shows
 * the aiming arrow. While held, the arrow points away from the drag position, through the launch
 * point, and grows with the distance from the arrow. On release the arrow is hidden and, if food
 * is held, a food prefab is spawned at the release point under the map panel and pushed back
 * toward the launch point.
 */
using UnityEngine;
using System.Xml.Serialization;
using Facebook;
using Facebook.MiniJSON;
using TorriRo;

public class ThrowButton : DragButton 
{
	public string prefabName;
	public string collisionName;
	public MapController.ObjectTypes objectType;
	public Transform ballFirePos;
	public GameObject ballArrow;
	
	private double lastTime;
	/// <summary>
	/// Launch point captured on click; the release force is measured from it.
	/// </summary>
	private Vector3 lastPosition;
	private GameObject panelObject;

	protected override void OnButtonClick()
    {
		lastPosition = ballFirePos.position;
		dragSprite.color = new Color(1, 1, 1, 0);
		
		if (ObjectAmounts.Instance().GetObject(objectType) <= 0)
        {
			isHolding = false;
			
			if (!AVMsgBox.IsShowingDialog())
            {
                // A purchase does not start a throw: every answer ends the drag.
                AVMsgBox.Show("No Feed", "Would You Like to Buy More?\n" + ObjectValues.Instance().GetGemCost(objectType) + " Gem", AVMsgBoxType.YES_NO, delegate (AVMsgBoxResponse response) {
                    if (response == AVMsgBoxResponse.YES) 
                    {
                        if (LevelUpSystem.Instance().ShowDiamondsBox(ObjectValues.Instance().GetGemCost(objectType)))
                        {
                            ObjectAmounts.Instance().AddObject(objectType, 1, false);
                            isHolding = false;
                        }
                        else
                        {
                            AnalayticManager.lastTransactionLocationGems = "BuyAnimalFood" + objectType.ToString();
                            TileMenus.Instance().HideMenus();
                            isHolding = false;
                        }
                    }
                    else if (response == AVMsgBoxResponse.NO)
                    {
                        isHolding = false;
                    }
                }, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -0.4f));
            }
        }
        else
        {
            ballArrow.SetActive(true);
        }
    }
	
	protected override void OnButtonHold()
    {
		Vector3 pos = new Vector3(dragSprite.transform.position.x, dragSprite.transform.position.y, transform.position.z);
		// The target is the drag point mirrored through the launch point, so the arrow faces
		// opposite the pull.
		Vector3 v = ballFirePos.position + (ballFirePos.position - pos);
		// The arrow scale is the drag's distance from the arrow, clamped to 0.1 to 1: a distance
		// of 0.05 gives 0.1 and a distance of 3 gives 1.
		float scale = (pos - ballArrow.transform.position).magnitude;
		
		if (scale > 1)
			scale = 1;
		else if (scale <= 0.1f)
			scale = 0.1f;
		
		// The target's z is set to the arrow's own z, so LookAt turns the arrow within its plane.
		v.z = ballArrow.transform.position.z;
		
		ballArrow.transform.localScale = new Vector3(scale, scale, scale);
		ballArrow.transform.LookAt(v);
	}
	
	protected override void OnButtonExit()
    {
		Vector3 pos = new Vector3(dragSprite.transform.position.x, dragSprite.transform.position.y, transform.position.z);
		ballArrow.SetActive(false);
		
		if (ObjectAmounts.Instance().GetObject(objectType) > 0)
        {
            // Loaded from Resources under Animal/ with the configured prefab name.
            GameObject prefab = (GameObject)Instantiate(Resources.Load("Animal/" + prefabName));
            prefab.transform.parent = panelObject.transform;
            // The spawned food's local scale is divided by 400 after parenting under the panel.
            prefab.transform.localScale /= 400;
            prefab.transform.position = pos;
            // Tells the food which collision name to react to.
            prefab.GetComponent<AnimalFood>().collisionName = collisionName;
            Vector3 dir = lastPosition - pos;

            // Force is the pull vector times 500, so (0.2,0.1) gives (100,50). No force is added
            // when there is no pull.
            if (dir.x != 0 || dir.y != 0)
                prefab.rigidbody.AddForce(new Vector3(dir.x, dir.y, 0) * 500);
        }
	}
	
	// Use this for initialization
	void Start ()
    {
		// Finds the map panel that the exit hook parents spawned food under.
		panelObject = GameObject.Find("Panel(Map)");
		DragStart();
	}
	
	// Update is called once per frame
	void Update () 
    {
		DragUpdate();
	}
}
