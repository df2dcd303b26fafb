/*
 * Keeps the barn's stored produce measured against a capacity that ObjectValues gives for the
 * current level, and redraws the progress bar and its label every frame. Upgrade raises the level,
 * re-reads the limit and hammer cost, saves, and refreshes the labels and stored item display.
 * LoadGame re-reads the same values after currentLevel has been restored. canAddProduce is the
 * capacity check that other code calls before adding, as Animal.Collect does for its special drop.
 */
using UnityEngine;
using System.Text;

public class BarnBuilding : MonoBehaviour {
	public 	tk2dUIProgressBar 	progressBar;
	public 	tk2dTextMesh 		progressLabel;
	public 	tk2dTextMesh 		upgradeLabel;
	public 	tk2dTextMesh 		upgradeAmountLabel;
	/// <summary>
	/// This class only reads the stored count; other code sets it.
	/// </summary>
	[HideInInspector]	public 	int 				totalProduce;
	/// <summary>
	/// These defaults are replaced from ObjectValues in Start and LoadGame.
	/// </summary>
	[HideInInspector]	public	int					totalLimit 	= 60;
	[HideInInspector]	public	int					currentLevel;
	[HideInInspector]	public	int					levelCost 	= 5;

	public				StorageUpdate			storageAmounts;

	// Use this for initialization
	private void Start () {
		// Places the barn under the sibling MapObjects transform.
		Transform placeHolderPlacer = transform.parent.FindChild("MapObjects");
		BuildingPlacer.Instance().PlaceInitalBuilding(MapController.ObjectTypes.Barn, "BarnBuilding", placeHolderPlacer);
		totalLimit = ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel);
		levelCost = ObjectValues.Instance().GetBarnUpgradeAmount(currentLevel);
	}

	public void LoadGame()
	{
		totalLimit = ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel);
		levelCost = ObjectValues.Instance().GetBarnUpgradeAmount(currentLevel);
		UpdateLabels();
		// At the last limit the upgrade stays hidden, as after the upgrade that reached it.
		if(totalLimit == ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel+1))
		{
			upgradeLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// With 58 stored and a limit of 60, adding 2 passes and adding 3 fails.
	/// </summary>
	public bool canAddProduce(int produceAmount)
	{
		if(totalProduce + produceAmount <= totalLimit)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// No hammer count is checked or spent here.
	/// </summary>
	public void Upgrade()
	{
		currentLevel++;

		//Missions
		MissionManager.Instance().UpdateMission(1, MapController.ObjectTypes.Netural, SubMission.SubMissionType.UpgradeBarn);

		AnalayticManager.LogEvent("Building Upgrade", "Barn", currentLevel.ToString());

		totalLimit = ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel);
		levelCost = ObjectValues.Instance().GetBarnUpgradeAmount(currentLevel);

		// When the next level's limit equals the current one, there is no further step, and the
		// upgrade control is hidden below.
		int nextUpgrade = ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel+1);

		SaveSystem.Instance().SaveGame();

		//Sounds
		SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.UPGRADE_BARN_SILO);

		UpdateLabels();
		if(totalLimit == nextUpgrade)
		{
			upgradeLabel.transform.parent.gameObject.SetActive(false);
		}
		storageAmounts.UpdateStoredItems();
	}
	public void UpdateLabels()
	{
		// Shows hammers held against the cost, for example "3 / 5", and the current limit against
		// the next one, for example "60 to 80".
		int nextUpgrade = ObjectValues.Instance().GetBarnUpgradeLimit(currentLevel+1);

		StringBuilder buildString = new StringBuilder(ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Hammer).ToString());
		buildString.Append(" / ");
		buildString.Append(levelCost.ToString());
		upgradeLabel.text = buildString.ToString();

		StringBuilder buildString2 = new StringBuilder(totalLimit.ToString());
		buildString2.Append(" to ");
		buildString2.Append(nextUpgrade.ToString());
		upgradeAmountLabel.text = buildString2.ToString();
	}

	// Update is called once per frame
	private void Update () {
		progressBar.Value = (float)totalProduce/(float)totalLimit;

		StringBuilder buildString = new StringBuilder(totalProduce.ToString());
		buildString.Append(" / ");
		buildString.Append(totalLimit.ToString());
		progressLabel.text = buildString.ToString();
	}
}
