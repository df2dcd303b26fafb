/*
 * Handles the barn or silo upgrade buttons, chosen by isBarn: barn upgrades spend Hammers, silo
 * upgrades Spanners. Below GlobalConstants.maxLevel, enough items are removed and the building
 * upgraded at once; when short, the missing items are priced in gems and offered in a yes/no
 * dialog, and a confirmed payment consumes the items held and upgrades.
 */
using UnityEngine;

public class UpgradeSiloBarn : MonoBehaviour {

	public ButtonHandler upgradeButton;
	public ButtonHandler secondUpgradeButton;   //this is the button that appears only on tablets.
	public BarnBuilding barn;
	public SiloBuilding silo;
	public bool isBarn;

	private ObjectAmounts objectAmounts;
	// Use this for initialization
	void Start () {
	
		objectAmounts = ObjectAmounts.Instance();
		upgradeButton.buttonClickEventCustom += UpgradeButton;
		secondUpgradeButton.buttonClickEventCustom += UpgradeButton;
	}

	private void OnEnable()
	{
		if(isBarn)
		{
			barn.UpdateLabels();
		}
		else
		{
			silo.UpdateLabels();
		}
	}

	private void UpgradeButton(int buttonID)
	{
		if(isBarn)
		{
			UpgradeBuilding(barn.currentLevel, barn.levelCost, MapController.ObjectTypes.Hammer, "Hammers");
		}
		else
		{
			UpgradeBuilding(silo.currentLevel, silo.levelCost, MapController.ObjectTypes.Spanner, "Spanners");
		}
	}


	private void UpgradeBuilding(int buildingLevel, int levelCost, MapController.ObjectTypes upgradeItem, string upgradeName)
	{
		if(buildingLevel < GlobalConstants.maxLevel)
		{
			int upgradeItemAmount = objectAmounts.GetObject(upgradeItem);
			int remainder = upgradeItemAmount-levelCost;
			if(remainder >= 0)
			{
				objectAmounts.RemoveObject(upgradeItem,levelCost);
				if(isBarn)
				{
					barn.Upgrade();
				}
				else
				{
					silo.Upgrade();
				}
			}
			else
			{
				// No second dialog opens while one is showing, so repeated clicks do nothing.
				if(!AVMsgBox.IsShowingDialog())
				{

					// Shortfall price: levelCost 5, 3 items held, 2 gems each gives 5*2 - 3*2 = 4
					// gems.
					int gemCost = levelCost*ObjectValues.Instance().GetGemCost(upgradeItem);
					int amountOfUpgradeItems = objectAmounts.GetObject(upgradeItem);
					int upgradeItemsGemValue = ObjectValues.Instance().GetGemCost(upgradeItem)*amountOfUpgradeItems;
					gemCost = gemCost - upgradeItemsGemValue;
					// Reached only when the item's gem cost is zero or less, since the count
					// already fell short; the held items are then taken and the upgrade given
					// free.
					if(gemCost <= 0)
					{
						Debug.Log("Gem cost and upgrade cost do not match "+gemCost +" Gem Cost of upgrade items "+upgradeItemsGemValue);

						objectAmounts.RemoveObject(upgradeItem,amountOfUpgradeItems);
						if(isBarn)
						{
							barn.Upgrade();
						}
						else
						{
							silo.Upgrade();
						}
					}
					else
					{

						// The callback runs later with gemCost and amountOfUpgradeItems as they
						// were when the dialog opened.
						AVMsgBox.Show("No "+upgradeName+"!", "Buy More for "+gemCost+" Gems", AVMsgBoxType.YES_NO, (response) =>
						                  {
							if(response == AVMsgBoxResponse.YES)
							{
								if(LevelUpSystem.Instance().ShowDiamondsBox(gemCost))
								{
									if(isBarn)
									{
										objectAmounts.RemoveObject(upgradeItem,amountOfUpgradeItems);
										barn.Upgrade();
									}
									else
									{
										objectAmounts.RemoveObject(upgradeItem,amountOfUpgradeItems);
										silo.Upgrade();
									}
								}
								else
								{
									if(isBarn)
									{
										AnalayticManager.lastTransactionLocationGems = "UpgradeBarn";
									}
									else
									{
										AnalayticManager.lastTransactionLocationGems = "UpgradeSilo";
									}
								}

							}
						}, new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,-0.1f)+new Vector3(0,0,-0.04f));
					}


				}
			}
		}

	}
}
