/*
 * Catches a flower's insect with the net, researches bugs in the lab, and checks timers and
 * capacity across a restart. Both tests share FarmWithFlower, which levels the farm to 29 and
 * places the flower. Time away is made by moving the save's time stamp back between Quit and the
 * next Start. The lab and flower menus are driven only through taps, drags and message box answers
 * on named scene paths.
 */
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BugTests
{
	const string lab = "Panel(Map)/Farm/BugLab/";

	// A farm at level 29 with a butterfly flower.
	static PlayerLoop FarmWithFlower(string folder, out string flower)
	{
		// The out parameter hands the placed flower's object name to callers, which build every
		// flower path from it.
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		Farm.AtLevel(loop, 29);
		flower = SaveTests.Place("FlowerButterfly", MapController.ObjectTypes.Flower2, true, 16, 24).name;
		return loop;
	}

	[Fact]
	public void AFlowersInsectCaughtInTheNetIsResearchedInTheLabThroughARestart()
	{
		string folder = Farm.NewFolder(), flower;
		PlayerLoop loop = FarmWithFlower(folder, out flower);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		LevelUpSystem levels = LevelUpSystem.Instance();
		// A caught or waiting insect appears as a Butterfly(Clone) child of this sprite.
		string sprite = flower + "/MapObjects/MapSprite";
		loop.Wait(90, 1);
		loop.Tap(sprite);
		Assert.StartsWith("New Bug In 1m 2", Farm.Text(flower + "/Menu/Progress/BugTimer"));
		// Dragging the net onto the insect adds one Butterfly to the amounts and removes the
		// clone.
		loop.Drag(flower + "/Menu/NetButton", sprite + "/Butterfly(Clone)");
		Assert.Equal(1, amounts.GetObject(MapController.ObjectTypes.Butterfly));
		Assert.Null(GameObject.Find(sprite + "/Butterfly(Clone)"));

		// A bee's research, sped up, pays its 50 coins; then the butterfly's runs.
		amounts.AddObject(MapController.ObjectTypes.Bee, 1, false);
		loop.Tap(lab + "MapObjects/MapSprite");
		loop.Tap(lab + "Menu/StartResearch/StartButton");
		loop.Tap(lab + "Menu/Timer/SpeedupButton");
		loop.Wait(1);
		// After the sped-up research, the lab's map alert shows that a reward waits to be claimed.
		Assert.NotNull(GameObject.Find(lab + "MapObjects/Alert"));
		int coins = levels.coinsAmount;
		loop.Tap(lab + "Menu/ClaimReward/CollectButton");
		Assert.Equal(coins + 50, levels.coinsAmount);
		Assert.Equal("Research Level 2", Farm.Text(lab + "Menu/StartResearch/StartButton/Label"));
		// The bee's next research, its 2 gems coded 1, pays them once and no object besides.
		ObjectValues.Instance().GetBugRewardTypes(0)[1] = 1;
		// The Netural count is recorded so the claim can be shown to add no object besides the
		// gems.
		int objects = amounts.GetObject(MapController.ObjectTypes.Netural);
		amounts.AddObject(MapController.ObjectTypes.Bee, 2, false);
		loop.Tap(lab + "Menu/StartResearch/StartButton");
		loop.Tap(lab + "Menu/Timer/SpeedupButton");
		loop.Wait(1);
		int gems = levels.diamondsAmount;
		loop.Tap(lab + "Menu/ClaimReward/CollectButton");
		Assert.Equal(gems + 2, levels.diamondsAmount);
		Assert.Equal(objects, amounts.GetObject(MapController.ObjectTypes.Netural));
		loop.Tap(lab + "Menu/BugList/Content/Butterfly");
		loop.Tap(lab + "Menu/StartResearch/StartButton");
		// These five seconds count toward the running research, together with the time away and
		// the second after the restart.
		loop.Wait(5);
		loop.Quit();

		Farm.Away(folder, 20);
		loop = Farm.Start(folder);
		// ObjectAmounts.Instance() is fetched again after the restart instead of reusing the
		// earlier reference.
		amounts = ObjectAmounts.Instance();
		loop.Wait(1);
		loop.Tap(lab + "MapObjects/MapSprite");
		loop.Tap(lab + "Menu/BugList/Content/Butterfly");
		Assert.Equal("Current Level 0", Farm.Text(lab + "Menu/CurrentLevel"));
		// 30 s: 5 s before the restart, 20 away, 1 since.
		Assert.Contains(Farm.Text(lab + "Menu/Timer/TimeLabel"), new[] { "3s", "4s" });

		// With the lab full the net catches nothing, until gems raise the capacity.
		amounts.AddObject(MapController.ObjectTypes.Butterfly, 9, false);
		loop.Key("escape");
		loop.Tap(sprite);
		// The speed-up brings an insect now, so the net has something to catch.
		loop.Tap(flower + "/Menu/Progress/SpeedupButton");
		loop.Drag(flower + "/Menu/NetButton", sprite + "/Butterfly(Clone)");
		Assert.Equal("Bug Capacity Full", AVMsgBox.Current.text);
		loop.Answer(true);
		// The yes answer adds no butterfly; the count stays at ten until the capacity is raised.
		Assert.Equal(10, amounts.GetObject(MapController.ObjectTypes.Butterfly));
		loop.Tap(lab + "MapObjects/MapSprite");
		loop.Wait(2);
		loop.Tap(lab + "Menu/BugList/Content/Butterfly");
		loop.Tap(lab + "Menu/CapacityButton");
		loop.Answer(true);
		// Buying capacity through the button raises the limit from 10 to 20, so the next catch
		// makes 11.
		Assert.Equal("Capacity: 10/20", Farm.Text(lab + "Menu/CapacityButton/Label"));
		loop.Key("escape");
		loop.Tap(sprite);
		loop.Drag(flower + "/Menu/NetButton", sprite + "/Butterfly(Clone)");
		Assert.Equal(11, amounts.GetObject(MapController.ObjectTypes.Butterfly));
		Farm.NoExceptions();
	}

	[Fact]
	public void TimeAwayPastAFlowersTimeBringsAnInsectAndCountsTheRestOnTheNext()
	{
		string folder = Farm.NewFolder(), flower;
		PlayerLoop loop = FarmWithFlower(folder, out flower);
		// Forty seconds here plus sixty away passes one insect cycle but not two.
		loop.Wait(40, 1);
		loop.Quit();
		Farm.Away(folder, 60);
		loop = Farm.Start(folder);
		loop.Wait(1);
		loop.Tap(flower + "/MapObjects/MapSprite");
		Assert.NotNull(GameObject.Find(flower + "/MapObjects/MapSprite/Butterfly(Clone)"));
		// About 45 s in and 60 away: one insect, and the next cycle some 15 s in.
		Assert.StartsWith("New Bug In 1m 1", Farm.Text(flower + "/Menu/Progress/BugTimer"));
		Farm.NoExceptions();
	}
}
