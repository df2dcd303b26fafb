/*
 * Tracks the silo's crop count, capacity and upgrade level, and shows them on its labels and
 * progress bar. Capacity and upgrade cost come from ObjectValues for the current level; LoadGame
 * and Upgrade recompute them. When the next level's limit equals the current one, this is the last
 * level and the upgrade control is hidden.
 */
using UnityEngine;
using System.Text;

public class SiloBuilding : MonoBehaviour 
{
    //Stock Stuff
    [HideInInspector]
    public int totalCrops = 0;

    [HideInInspector]
    public int currentLevel = 0;

    [HideInInspector]
    public int totalLimit = 60;

	public tk2dUIProgressBar progressBar;
	public tk2dTextMesh progressLabel;

    [HideInInspector]
    public int levelCost = 5;

    public tk2dTextMesh upgradeLabel;

    public tk2dTextMesh upgradeAmountLabel;
	// Use this for initialization
	void Start () 
    {
        // The initial silo building is placed under the sibling MapObjects transform.
        Transform mapObjects = transform.parent.FindChild("MapObjects");
		BuildingPlacer.Instance().PlaceInitalBuilding(MapController.ObjectTypes.Silo,"SiloBuilding",mapObjects);
    }
	
	public void LoadGame()
	{
        // currentLevel must be loaded before this call, because the limit and cost are derived
        // from it.
        totalLimit = ObjectValues.Instance().GetSiloUpgradeLimit(currentLevel);

        levelCost = ObjectValues.Instance().GetSiloUpgradeAmount(currentLevel);

        UpdateLabels();

        // At the last limit the upgrade stays hidden, as after the upgrade that reached it.
        if (totalLimit == ObjectValues.Instance().GetSiloUpgradeLimit(currentLevel + 1))
        {
            upgradeLabel.transform.parent.gameObject.SetActive(false);
        }
	}

    public bool canAddCrop(int cropAmount)
    {
        // The limit is inclusive: with 58 stored and a limit of 60, adding 2 is allowed but adding
        // 3 is not.
        return totalCrops + cropAmount <= totalLimit;
    }

    public void UpdateLabels()
    {
        int nextUpgradeLimit = ObjectValues.Instance().GetSiloUpgradeLimit(currentLevel + 1);

        // Builds text such as "60 to 80" for the current and next capacity, and spanners held over
        // cost as "3 / 5".
        StringBuilder limitBuilder = new StringBuilder(totalLimit.ToString());
        limitBuilder.Append(" to ");                      
        limitBuilder.Append(nextUpgradeLimit.ToString()); 

        upgradeAmountLabel.text = limitBuilder.ToString();
        

        StringBuilder upgradeBuilder = new StringBuilder(ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Spanner).ToString());
        upgradeBuilder.Append(" / ");
        upgradeBuilder.Append(levelCost.ToString()); 

        upgradeLabel.text = upgradeBuilder.ToString();
        
    }


    public void Upgrade()
    {
        currentLevel++;
        MissionManager.Instance().UpdateMission(1,MapController.ObjectTypes.Netural,SubMission.SubMissionType.UpgradeSilo);
        AnalayticManager.LogEvent("Building Upgrade","Silo",currentLevel.ToString());
        

		totalLimit = ObjectValues.Instance().GetSiloUpgradeLimit(currentLevel);

        levelCost = ObjectValues.Instance().GetSiloUpgradeAmount(currentLevel);

        int nextUpgradeLimit = ObjectValues.Instance().GetSiloUpgradeLimit(currentLevel + 1);
        // The game is saved after the new limit and cost are set and before the labels are
        // refreshed.
        SaveSystem.Instance().SaveGame();

        SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.UPGRADE_BARN_SILO);

        UpdateLabels();

        // If over the limit of the upgrade
		if (totalLimit == nextUpgradeLimit)
		{
			upgradeLabel.transform.parent.gameObject.SetActive(false);
		}
    }

	// Update is called once per frame
	void Update ()
	{
		// The counter is rebuilt every frame, so changes to totalCrops made elsewhere show up
		// without any call.
		progressBar.Value = (float)totalCrops / totalLimit;

        StringBuilder progressCounter = new StringBuilder(totalCrops.ToString());
        progressCounter.Append(" / ");
        progressCounter.Append(totalLimit.ToString());

		progressLabel.text = progressCounter.ToString();
	}
}
