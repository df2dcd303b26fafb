/*
 * Tests the banana tree from a new farm at level 13. One pick must give three bananas and one
 * tool, and start a five-minute regrow. The fruit stays gone through a restart until gems pay for
 * the regrow, and grows back by itself once enough time passes. A full silo blocks the next pick
 * with a message. Restart edits the save between quitting and the next start, and moves its time
 * stamp back.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityStandIn;
using Xunit;
using T = MapController.ObjectTypes;

public class TreeTests
{
	/// <summary>
	/// Path prefix shared by every tap, drag and lookup of the one tree the test places.
	/// </summary>
	const string tree = "Panel(Map)/Buildings/BananaTree0/";

	static void Pick(PlayerLoop loop)
	{
		loop.Tap(tree + "MapObjects/MapSprite");
		// One drag from the hand across all three fruit picks them together, which is why the test
		// expects three more bananas.
		loop.Drag(tree + "Menu/Hand", tree + "Menu/Fruit0", tree + "Menu/Fruit1", tree + "Menu/Fruit2");
	}

	// Quits, then sets a save element's text (the time stamp moved back by secondsAway).
	static PlayerLoop Restart(PlayerLoop loop, string folder, string tag, string text, int secondsAway)
	{
		// The save is only edited after quitting and before the next start, so the restarted farm
		// loads the changed element.
		loop.Quit();
		if(tag != null){
			string path = Path.Combine(folder, "save.xml");
			XmlDocument save = new XmlDocument();
			save.Load(path);
			save.GetElementsByTagName(tag)[0].InnerText = text;
			save.Save(path);
		}
		Farm.Away(folder, secondsAway);
		loop = Farm.Start(folder);
		loop.Wait(1);
		return loop;
	}

	static int Tools()
	{
		ObjectAmounts amounts = ObjectAmounts.Instance();
		// Sums all four tool types, so the check holds whichever tool a pick hands out.
		return amounts.GetObject(T.Pickaxe) + amounts.GetObject(T.Jackhammer) + amounts.GetObject(T.Axe) + amounts.GetObject(T.Chainsaw);
	}

	[Fact]
	public void PickedFruitGivesAToolAndRegrowsThroughARestartForGemsOrInTimeAndAFullSiloAsksForTheUpgrade()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		Farm.AtLevel(loop, 13);
		SaveTests.Place("BananaTree", T.BananaTree, true, 20, 24);
		// An hour of play since the last free tool.
		loop = Restart(loop, folder, "gI", "3601,0", 0);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		int bananas = amounts.GetObject(T.Banana), tools = Tools();
		Pick(loop);
		Assert.Equal(bananas + 3, amounts.GetObject(T.Banana));
		Assert.Equal(tools + 1, Tools());
		Assert.Null(GameObject.Find(tree + "MapObjects/Fruit1"));
		Assert.Equal("5m 0s", Farm.Text(tree + "Menu/TimeRemaining"));

		loop = Restart(loop, folder, null, null, 100);
		Assert.Null(GameObject.Find(tree + "MapObjects/Fruit1"));
		loop.Tap(tree + "MapObjects/MapSprite");
		loop.Wait(0.5f);
		Assert.StartsWith("3m 1", Farm.Text(tree + "Menu/TimeRemaining"));
		levels = LevelUpSystem.Instance();
		int gems = levels.diamondsAmount;
		loop.Tap(tree + "Menu/SpeedupButton");
		Assert.True(levels.diamondsAmount < gems);
		Assert.NotNull(GameObject.Find(tree + "MapObjects/Fruit1"));

		Pick(loop);
		loop.Wait(300, 1);
		Assert.NotNull(GameObject.Find(tree + "MapObjects/Fruit1"));

		amounts = ObjectAmounts.Instance();
		SiloBuilding silo = amounts.siloBuilding;
		// Fills the silo to exactly its limit, so the picked bananas cannot fit and the fruit
		// stays on the tree.
		amounts.AddObject(T.Wheat, silo.totalLimit - silo.totalCrops, false);
		Pick(loop);
		Assert.Equal("Silo Full!", AVMsgBox.Current.title);
		Assert.NotNull(GameObject.Find(tree + "Menu/Fruit0"));
		Farm.NoExceptions();
	}
}
