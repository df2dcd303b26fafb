/*
 * Checks the roadside shop: a locked slot needs gems and unlocks for its price, wheat put on sale
 * leaves the silo, a visitor buys it for coins, and the slots and visitors come back after a
 * restart. It ends with a removal box that must clear the slot it asked about, even if another
 * slot is tapped meanwhile.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ShopTests
{
	const string Front = "Panel(Map)/Farm/ShopBuilding/Menu/ShopFront/";
	const string Select = "Panel(Map)/Farm/ShopBuilding/Menu/SelectMenu/SelectItem/";
	const MapController.ObjectTypes Wheat = MapController.ObjectTypes.Wheat;

	static void OpenShop(PlayerLoop loop)
	{
		loop.Tap("Panel(Map)/Farm/ShopBuilding/MapObjects/MapSprite");
		loop.Wait(1);
	}

	[Fact]
	public void WheatForSaleLeavesTheSiloAVisitorBuysItAndTheSlotsStayAfterARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = StorageTests.NewFarm(folder);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		LevelUpSystem level = LevelUpSystem.Instance();
		amounts.AddObject(Wheat, 8, true);
		OpenShop(loop);

		// A locked slot: without the gems the gem box shows, with them it unlocks for its price.
		loop.Tap(Front + "Slot2");
		// Yes on the unlock offer, with too few gems, brings up the No Gems box.
		loop.Answer(true);
		Assert.Equal("No Gems", AVMsgBox.Current.title);
		loop.Answer(false);
		// Exactly the slot price is added, so the unlock leaves the gems where they were before.
		level.addDiamond(GlobalConstants.gemCostSlot);
		int gems = level.diamondsAmount;
		loop.Tap(Front + "Slot2");
		loop.Answer(true);
		Assert.Equal(gems - GlobalConstants.gemCostSlot, level.diamondsAmount);
		Assert.NotNull(GameObject.Find(Front + "Slot2/Empty"));

		loop.Tap(Front + "Slot0");
		loop.Wait(0.1f);
		loop.Tap(Select + "SiloSelect/Content/BarnSiloItemShop(Clone)");
		// Four taps on AddAmount take the amount from one to five, so eight wheat leave three.
		for(int i = 0; i < 4; i++){
			loop.Tap(Select + "AddAmount");
		}
		loop.Tap(Select + "AddToShop");
		Assert.Equal(3, amounts.GetObject(Wheat));
		OpenShop(loop);
		Assert.Equal("x5", Farm.Text(Front + "Slot0/Full/Amount"));

		// Three levels up: four visitors walk the paths.
		for(int i = 0; i < 3; i++){
			level.addXp(ObjectValues.Instance().GetXpLevelAmounts());
		}
		int coins = level.coinsAmount;
		// Runs up to 1200 one-second steps, stopping as soon as a visitor's purchase changes the
		// coins.
		for(int t = 0; t < 1200 && level.coinsAmount == coins; t++){
			loop.Wait(1, 1);
		}
		// The sale pays the wheat's minimum shop price.
		Assert.Equal(coins + ObjectValues.Instance().GetShopMinCost(Wheat), level.coinsAmount);
		Farm.NoExceptions();
		loop.Quit();

		loop = Farm.Start(folder);
		loop.Wait(2);
		OpenShop(loop);
		// One of the five was sold before the quit.
		Assert.Equal("x4", Farm.Text(Front + "Slot0/Full/Amount"));
		Assert.NotNull(GameObject.Find(Front + "Slot2/Empty"));
		Assert.NotNull(GameObject.Find(Front + "Slot3/Locked"));
		// Four visitors active after reload, as three levels up gave.
		Assert.Equal(4, SaveSystem.Instance().characters.FindAll(c => c.gameObject.activeSelf).Count);

		// Another slot tapped while the removal box is up: Yes clears the slot it asked about.
		LevelUpSystem.Instance().addDiamond(GlobalConstants.removeGemCost);
		// Gems for the removal price, so Yes can pay it.
		loop.Tap(Front + "Slot0");
		Assert.Equal("Remove Item?", AVMsgBox.Current.title);
		loop.Tap(Front + "Slot1");
		loop.Answer(true);
		// Slot0 is empty, the slot the box was opened for.
		Assert.NotNull(GameObject.Find(Front + "Slot0/Empty"));
		Farm.NoExceptions();
	}
}
