/*
 * Gives free tools at random, with a separate cooldown for each of two item groups. In GiveItem
 * the tool branch picks Hammer or Spanner and is gated by lastCropTime, and the other branch picks
 * Pickaxe, Jackhammer, Axe or Chainsaw and is gated by lastTime. Both cooldowns come from
 * getFreeTimeTime, which depends on the player's level. The two timestamps are saved as elapsed
 * seconds and turned back into Time.time-based values on load, so cooldowns carry over between
 * sessions.
 */
using UnityEngine;
using System.Xml;

public class GiveRandomItem : MonoBehaviour
{
    /// <summary>
    /// Cooldowns in seconds, compared against Time.time differences: 900 seconds below level 9 and
    /// 3600 seconds from level 9 on.
    /// </summary>
    private const float belowLevel9Time = 900;
    private const float aboveLevel9Time = 60 * 60;
    public static GiveRandomItem managerInstance;
    public BarnBuilding barn;

    /// <summary>
    /// Time.time of the last drop in each branch. A new drop needs more than getFreeTimeTime()
    /// seconds since this value.
    /// </summary>
    double lastTime;
    double lastCropTime;

    //Instance of the class
    public static GiveRandomItem Instance()
    {
        if (managerInstance == null)
        {
            Debug.LogError("Havn't Assigned Give Random Item");
        }
        return managerInstance;
    }
    void Awake()
    {
        managerInstance = this;
    }

    public void LoadObject(XmlDocument xmlDoc)
    {
        XmlNodeList giveItemNodes = xmlDoc.GetElementsByTagName("gI");

        foreach (XmlNode node in giveItemNodes)
        {
            if (node.Name == "gI")
            {
                // Each saved value is the number of seconds since that drop, and subtracting it
                // from the current Time.time rebuilds the timestamp. For example, "300,1200" read
                // at Time.time 5 gives lastTime -295 and lastCropTime -1195. With a single value,
                // lastCropTime is set to 0, so the tool cooldown counts from the start of the
                // session.
                string[] savedSplit = node.InnerText.Split(","[0]);

                if (savedSplit.Length == 1)
                {
                    lastTime = Time.time - (float.Parse(savedSplit[0]));
                    lastCropTime = 0;
                }
                else
                {
                    lastTime = Time.time - (float.Parse(savedSplit[0]));
                    lastCropTime = Time.time - (float.Parse(savedSplit[1]));
                }
            }
        }
    }

    public void SaveObject(XmlDocument xmlDoc)
    {
        XmlElement root = xmlDoc.DocumentElement;
        XmlElement giveItemSave = xmlDoc.CreateElement("gI");
        // Stores the elapsed seconds, truncated to int, in the order LoadObject reads them: tree
        // branch first, tool branch second.
        giveItemSave.InnerText = ((int)(Time.time - lastTime)).ToString() + "," + ((int)(Time.time - lastCropTime)).ToString();
        root.AppendChild(giveItemSave);
    }

    public float GetCropDropChanceForLevel(int level)
    {
        // Levels 1 to 4, 5 to 6, and 7 or more each map to their own constant. The tree getter
        // below uses the same ranges.
        if (level <= 4)
        {
            return GlobalConstants.chanceCropBelowLevel4;
        }
        else if (level <= 6)
        {
            return GlobalConstants.chanceCropBelowLevel6;
        }

        return GlobalConstants.chanceCropHigherThanLevel6;
    }

    public float GetTreeDropChanceForLevel(int level)
    {
        if (level <= 4)
        {
            return GlobalConstants.chanceTreeBelowLevel4;
        }
        else if (level <= 6)
        {
            return GlobalConstants.chanceTreeBelowLevel6;
        }
       
        return GlobalConstants.chanceTreeHigherThanLevel6;
    }

	/// <summary>
	/// toolChance is a percentage compared against a random roll. Nothing is given when the barn
	/// cannot take one more item.
	/// </summary>
	public void GiveItem(float toolChance, bool isTool, Vector3 flyPosition)
	{
        // amountSpawned affects only the fly effect. The inventory gets exactly 1 of the chosen
        // item.
        float amountSpawned = 10;
        // Shifts the fly effect's z by -1 before it spawns.
        flyPosition.z-=1;
		
		if(barn.canAddProduce(1))
		{
	        // The cheat sets both timestamps to minus the cooldown, so Time.time minus either one
	        // exceeds the cooldown once any time has passed. It also forces the chance to 100.
	        if (LevelCheat.Instance().removeTimeRandomItem)
	        {
	            toolChance = 100;
	            lastCropTime = -getFreeTimeTime();
	            lastTime = -getFreeTimeTime();
	        }
	
	        // Rolled once, 0 to 99, and used only to choose the item within the branch. In the
	        // tool branch, below 50 gives Hammer and the rest give Spanner. In the tree branch the
	        // range splits into quarters.
	        int randomItem = Random.Range(0, 100);
	
	        if (isTool)//Is it a Tool
	        {
	            // The integer roll here is 0 to 99, so a toolChance of 100 always passes it.
	            if ((Time.time - lastCropTime) > getFreeTimeTime() && Random.Range(0, 100) < toolChance)//(Choose tool Chance)
	            {
	                if (randomItem < 50)
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Hammer, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Hammer, amountSpawned);
	                }
	                else
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Spanner, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Spanner, amountSpawned);
	                }
	                
	                // Only a successful drop restarts this branch's cooldown. A failed roll leaves
	                // it ready for the next call.
	                lastCropTime = Time.time;
	            }
	        }
	        else//Default Tree
	        {
	            if ((Time.time - lastTime) > getFreeTimeTime() && Random.Range(0.0f, 100.0f) < toolChance)//(Choose tool Chance)
	            {
	                if (randomItem < 25)
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Pickaxe, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Pickaxe, amountSpawned);
	                }
	                else if (randomItem < 50)
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Jackhammer, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Jackhammer, amountSpawned);
	                }
	                else if (randomItem < 75)
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Axe, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Axe, amountSpawned);
	                }
	                else
	                {
	                    ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Chainsaw, 1, false);
	                    ObjectFlySpawner.Instance().SpawnObject(flyPosition, MapController.ObjectTypes.Chainsaw, amountSpawned);
	                }
	
	                // Restarts the tree branch's cooldown, which is independent of the tool
	                // branch.
	                lastTime = Time.time;
	            }
	        }
        }
    }

    public float getFreeTimeTime()
    {
        if (LevelUpSystem.Instance().currentLevel < 9)
        {
            return belowLevel9Time;
        }
        else
        {
            return aboveLevel9Time;//Normally 1 hour
        }
    }
}
