/*
 * Drives a new farm through its player loop to check the bakery: bread queued from wheat, the Last
 * Crop box, the build timer, gem speed-ups, a bought queue slot, missing wheat bought for gems,
 * collecting, and a save and reload under a German culture with time away. A second test fills the
 * barn and leaves the player a gem short, so both the slot purchase and the collection are
 * refused. Both tests place the bakery with SaveTests.Place and reach its menu through Open.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ProductionTests
{
	const MapController.ObjectTypes Wheat = MapController.ObjectTypes.Wheat, Bread = MapController.ObjectTypes.Bread;
	const string Bakery = "Panel(Map)/Buildings/BakeryBuilding0/", Menu = Bakery + "Menu/", Finished = Bakery + "MapObjects/BreadFinished";

	// Taps the bakery; the first time its menu opens, the queue tutorial shows first.
	static void Open(PlayerLoop loop)
	{
		loop.Tap(Bakery + "MapObjects/MapSprite");
		// When the tutorial shows, the first tap only brought up the tutorial, so after Next the
		// bakery is tapped again to reach its menu; later calls skip this branch.
		if(GameObject.Find("Panel(Hud)/Popups/QueueBuildingTutorial") != null){
			loop.Tap("Panel(Hud)/Popups/QueueBuildingTutorial/NextButton");
			loop.Tap(Bakery + "MapObjects/MapSprite");
		}
	}

	[Fact]
	public void BreadQueuedInTheBakeryIsTimedSpedUpCollectedAndKeptWithTheTimeAway()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		// Adding one level's XP makes the level-up happen here, so ClosePopups below dismisses its
		// popup along with the welcome message.
		levels.addXp(ObjectValues.Instance().GetXpForLevel(1));
		Farm.ClosePopups(loop);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		// Six wheat is two breads' worth at three each, which is what leaves the second drag
		// taking the last of the crop.
		amounts.AddObject(Wheat, 6, true);
		SaveTests.Place("BakeryBuilding", MapController.ObjectTypes.BakeryShop, true, 20, 24);
		loop.Wait(1);
		Open(loop);
		loop.Drag(Menu + "Bread", Menu + "Slot0");
		// Six less the three the first bread takes.
		Assert.Equal(3, amounts.GetObject(Wheat));
		loop.Wait(2);
		// Two seconds into a bread that takes 60 s.
		Assert.Equal("58s", Farm.Text(Menu + "BuildTime"));
		// The last wheat goes only after the Last Crop box.
		loop.Drag(Menu + "Bread", Menu + "Slot1");
		Assert.Equal("Last Crop", AVMsgBox.Current.title);
		loop.Answer(true);
		// The silo now holds none of the three wheat a bread needs.
		Assert.Equal("0 / 3", Farm.Text(Menu + "Ingredient0/Amount"));
		// Runs the first bread's remaining 58 s in one-second steps, then one more second, so it
		// finishes and the second bread starts.
		loop.Wait(58, 1f);
		loop.Wait(1);
		Assert.Equal("1", Farm.Text(Finished + "/AmountLabel"));
		Assert.Equal("59s", Farm.Text(Menu + "BuildTime"));
		int gems = levels.diamondsAmount;
		// Speeding up the 59 s bread costs one gem and finishes it at once, making two breads
		// ready.
		loop.Tap(Menu + "SpeedupButton");
		Assert.Equal("2", Farm.Text(Finished + "/AmountLabel"));
		Assert.Equal(gems - 1, levels.diamondsAmount);

		// A slot for gems, and the missing wheat for gems.
		loop.Tap(Menu + "AddQueue/AddQueueButton");
		// The slot cost four gems beyond the earlier one, and the label then shows 8 for the next
		// slot.
		Assert.Equal(gems - 5, levels.diamondsAmount);
		Assert.Equal("8", Farm.Text(Menu + "AddQueue/GemCost"));
		Assert.NotNull(GameObject.Find(Menu + "Slot2"));
		// Slot0 is free again after the speed-up, but no wheat is left, so the drag offers the
		// missing wheat for gems; Yes costs three more (gems - 5 to gems - 8).
		loop.Drag(Menu + "Bread", Menu + "Slot0");
		Assert.StartsWith("Would you like to buy the missing ingredients", AVMsgBox.Current.text);
		loop.Answer(true);
		Assert.Equal(gems - 8, levels.diamondsAmount);

		int xp = levels.GetCurrentTotalXP();
		// Collecting takes both ready breads: two bread in storage, 4 XP, and two counted in
		// achievement list 2.
		loop.Tap(Finished);
		Assert.Equal(2, amounts.GetObject(Bread));
		Assert.Equal(xp + 4, levels.GetCurrentTotalXP());
		Assert.Equal(2, AchivementManager.Instance().achivementLists[2].currentAchivements.Find(a => a.objectType == Bread).objectsCollected);

		// Under a decimal comma the queued bread's five fields stay five, and load back.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, the same character that separates the qI fields, so
		// the count of five checks that no number splits into extra fields.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// The finally block puts the culture back even when an assert fails, so later code does
		// not run under de-DE.
		try{
			loop.Quit();
			XmlDocument save = new XmlDocument();
			save.LoadXml(File.ReadAllText(Path.Combine(folder, "save.xml")));
			Assert.Equal(5, save.GetElementsByTagName("qI")[0].InnerText.Split(',').Length);

			// Seventy seconds away is longer than the 60 s bread queued for gems, so it finishes
			// while the game is closed.
			Farm.Away(folder, 70);
			loop = Farm.Start(folder);
			loop.Wait(1);
			Farm.ClosePopups(loop);
			Assert.Equal("1", Farm.Text(Finished + "/AmountLabel"));
			Open(loop);
			Assert.NotNull(GameObject.Find(Menu + "Slot2"));
			// Three bread: the two collected before quitting and the one that finished during the
			// time away.
			Assert.Equal(3, ObjectAmounts.Instance().GetObject(Bread));
			Farm.NoExceptions();
		}finally{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void WithTheBarnFullTheBreadWaitsAndWithTooFewGemsNoSlotOpens()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		levels.addXp(ObjectValues.Instance().GetXpForLevel(1));
		Farm.ClosePopups(loop);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		amounts.AddObject(Wheat, 9, true);
		// Adding the barn's free space, totalLimit - totalProduce, as milk leaves no room for one
		// more item, so the bread cannot be collected.
		amounts.AddObject(MapController.ObjectTypes.Milk, amounts.barnBuilding.totalLimit - amounts.barnBuilding.totalProduce, true);
		SaveTests.Place("BakeryBuilding", MapController.ObjectTypes.BakeryShop, true, 20, 24);
		loop.Wait(1);
		Open(loop);
		// Three gems against a slot price of four, so the box reports the 1 gem missing.
		levels.diamondsAmount = 3;
		loop.Tap(Menu + "AddQueue/AddQueueButton");
		Assert.Equal("You Need: 1 Gems", AVMsgBox.Current.title);
		loop.Answer(false);
		// Declining the box spends nothing and opens no third slot.
		Assert.Equal(3, levels.diamondsAmount);
		Assert.Null(GameObject.Find(Menu + "Slot2"));

		Open(loop);
		loop.Drag(Menu + "Bread", Menu + "Slot0");
		// The speed-up finishes the bread at once so it is ready to collect.
		loop.Tap(Menu + "SpeedupButton");
		loop.Tap(Finished);
		Assert.Equal("Barn Full!", AVMsgBox.Current.title);
		loop.Answer(false);
		Assert.Equal("1", Farm.Text(Finished + "/AmountLabel"));
		// Refused bread stays on the building, one ready, and none reaches storage.
		Assert.Equal(0, amounts.GetObject(Bread));
		Farm.NoExceptions();
	}
}
