/*
 * Drives a land-purchase panel for one LandArea: it writes cost and level text, shows the buy
 * button only once the player's level reaches unlockLevel, and on click charges coins through
 * LevelUpSystem and lifts the restriction.
 */
using UnityEngine;

public class UnlockLand : MonoBehaviour
{
	public ButtonHandler buttonHandler;
	public LandArea landArea;
	public tk2dTextMesh costMenu;
	public tk2dTextMesh unlockMenu;
	// Use this for initialization
	void Start()
	{
		buttonHandler.buttonClickEvent += RemoveLand;
	}

	private void OnEnable()
	{
		costMenu.text = "Click to Buy for Only "+landArea.coinCost+" Coins!";
		unlockMenu.text = "Unlock At Level "+landArea.unlockLevel;
	}

	public void SetLandArea(LandArea setLandArea)
	{
		this.landArea = setLandArea;
		costMenu.text = "Click to Buy for Only "+landArea.coinCost+" Coins!";
		unlockMenu.text = "Unlock At Level "+landArea.unlockLevel;

		if(setLandArea.unlockLevel <= LevelUpSystem.Instance().currentLevel)
		{
			costMenu.gameObject.SetActive(true);
			unlockMenu.gameObject.SetActive(false);
			buttonHandler.gameObject.SetActive(true);
		}
		else
		{

			costMenu.gameObject.SetActive(false);
			unlockMenu.gameObject.SetActive(true);
			buttonHandler.gameObject.SetActive(false);

		}


	}


	private void RemoveLand(object sender, System.EventArgs e)
	{
		if(LevelUpSystem.Instance().currentLevel >= landArea.unlockLevel)
		{
			if(LevelUpSystem.Instance().ShowCoinsBox(landArea.coinCost))
			{
				landArea.RemoveLandRestriction();
				// After a purchase the panel's grandparent object is hidden, so this component
				// must sit two levels below the panel root.
				transform.parent.parent.gameObject.SetActive(false);
			}
			else
			{
				// When ShowCoinsBox returns false, the purchase source is recorded for analytics.
				AnalayticManager.lastTransactionLocationCoins = "RemovingLand";
			}
		}

	}
}
