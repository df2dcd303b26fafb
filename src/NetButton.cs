/*
 * Lets the player drag a net over insect sprites to catch them. A click gathers every object
 * tagged FlowerNets whose bugType matches this net. Each hold then tests the net position against
 * the insects of all those nets. A hit either collects the bug with its rewards or shows a
 * capacity warning. The catch is counted on the net that owned the insect: its flower's bug count
 * drops and its progress object is shown. Start has to run before the hooks are used, so that the
 * bug building is cached and dragging is set up.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class NetButton : DragButton 
{
	/// <summary>
	/// Flower whose bugCount and lastTime UpdateProgress changes when an insect from this net is
	/// caught.
	/// </summary>
	public FlowerBuilding flowerBuilding;
	public MapController.ObjectTypes bugType;
	public Transform netPos;
    public GameObject flowerProgress;

    /// <summary>
    /// Filled in Start; the hold hook reads it through other nets in allNets, so each net needs its
    /// own Start to have run.
    /// </summary>
    private BugBuilding bugBuilding;
    [HideInInspector]
    public List<tk2dSprite> insects = new List<tk2dSprite>();
    private List<NetButton> allNets = new List<NetButton>();

	protected override void OnButtonClick()
    {
        TileMenus.Instance().HideMenus();
        // Cleared first so that repeated clicks do not add the same nets again.
        allNets.Clear();
        GameObject[] netObjects = GameObject.FindGameObjectsWithTag("FlowerNets");

        for (int i = 0; i < netObjects.Length; i++)
        {
            NetButton currentButton = netObjects[i].GetComponent<NetButton>();
            // Only nets for the same bug type are kept; this net is among them when it carries the
            // tag itself.
            if (currentButton.bugType == bugType)
                allNets.Add(currentButton);
        }
	}

    public void UpdateProgress()
    {
        // The time is stamped only when the count is at or above the cap before the decrement:
        // with a cap of 5 and a count of 5, lastTime is set and the count becomes 4.
        if (flowerBuilding.bugCount >= GlobalConstants.maxBugs)
            flowerBuilding.lastTime = Time.time;

        flowerBuilding.bugCount--;
        flowerProgress.SetActive(true);
    }
	
	protected override void OnButtonHold()
    {
        for (int i = 0; i < allNets.Count; i++)
        {
            for (int j = 0; j < allNets[i].insects.Count; j++)
            {
                Vector3 touchPos = netPos.position;
                Vector3 insectPos = allNets[i].insects[j].transform.position;
                // The scale is divided by the map scale and halved, and the test below halves it
                // again. With scale 4 and scaleValue 1, insectSize.x is 2 and the hit box spans 1
                // unit to each side of the insect.
                Vector3 insectSize = allNets[i].insects[j].scale / (MapController.Instance().scaleValue) / 2;

                if (touchPos.x >= insectPos.x - insectSize.x / 2 && touchPos.x <= insectPos.x + insectSize.x / 2 &&
                    touchPos.y >= insectPos.y - insectSize.y / 2 && touchPos.y <= insectPos.y + insectSize.y / 2)
                {
                    // The bug is collected only when this call on the owning net's bug building
                    // returns true; otherwise a single warning dialog is shown.
                    if (allNets[i].bugBuilding.IsBugCapacityFull(bugType))
                    {
                        ObjectFlySpawner.Instance().SpawnObject(dragSprite.transform.position, bugType);
                        ObjectAmounts.Instance().AddObject(bugType, 1, false);
                        AchivementManager.Instance().AddObjectToList(bugType, AchivementManager.AchivementTypes.Bugs, 1);

                        GiveSpecialBugItem();

                        // Updates the owning net rather than this one, so the flower that spawned
                        // the insect is the one whose count drops.
                        allNets[i].UpdateProgress();
                        Destroy(allNets[i].insects[j].gameObject);
                        // Removed from the list right after the destroy, so later holds do not
                        // test a destroyed sprite.
                        allNets[i].insects.RemoveAt(j);
                    }
                    else
                    {
                        if (!AVMsgBox.IsShowingDialog())
                            AVMsgBox.Show("Warning", "Bug Capacity Full");
                    }
                }
            }
        }
	}

    private void GiveSpecialBugItem()
    {
        switch (bugType)
        {
            case MapController.ObjectTypes.Butterfly:
                // Random.Range with ints excludes 100, so the roll is 0 to 99; a chance of 10
                // succeeds on 0 to 9, which is 10 percent.
                if (Random.Range(0, 100) < GlobalConstants.butterflyDustChance)
                    SpawnItem(MapController.ObjectTypes.ButterflyDust);
                break;
            case MapController.ObjectTypes.LadyBug:
                if (Random.Range(0, 100) < GlobalConstants.ladybugSpotsChance)
                    SpawnItem(MapController.ObjectTypes.LadybugSpots);
                break;
            case MapController.ObjectTypes.Spider:
                if (Random.Range(0, 100) < GlobalConstants.spiderWebChance)
                    SpawnItem(MapController.ObjectTypes.SpiderWeb);
                break;
            case MapController.ObjectTypes.Cricket:
                if (Random.Range(0, 100) < GlobalConstants.greenShellChance)
                    SpawnItem(MapController.ObjectTypes.GreenShell);
                break;
            // Any type other than the four listed gets no extra item; it is only logged.
            default:
                Debug.Log("Not a bug type " + bugType);
                break;
        }
    }

    private void SpawnItem(MapController.ObjectTypes objectType)
    {
        ObjectFlySpawner.Instance().SpawnObject(dragSprite.transform.position, objectType, 10);
        ObjectAmounts.Instance().AddObject(objectType, 1, false);
        AchivementManager.Instance().AddObjectToList(objectType, AchivementManager.AchivementTypes.Bugs, 1);
    }
	
	protected override void OnButtonExit(){}
	
	// Use this for initialization
	void Start () 
    {
        // Looks up the object named BugBuilding and keeps its bug building for the capacity check.
        bugBuilding = GameObject.Find("BugBuilding").GetComponent<BugBuildingSpawn>().bugBuilding;
		DragStart();
    }
	
	// Update is called once per frame
	void Update () 
    {
		DragUpdate();
	}
}
