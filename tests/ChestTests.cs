/*
 * Checks the HUD's interval and daily chests: their countdown labels, opening, rewards, and times
 * kept across a restart. OpenAndTake opens a chest, reads the coin reward from the panel, takes
 * it, and checks the coins. After a 100-second absence written into the save, each chest's time
 * value must have grown by that much.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ChestTests
{
	const string Panel = "Panel(Hud)/Popups/ChestPanel";

	// Opens the chest, which lists its rewards ready to collect; Take adds its coins and closes it.
	static void OpenAndTake(PlayerLoop loop, string button)
	{
		loop.Tap(button);
		Assert.Equal(ChestManager.COLLECT_TITLE, Farm.Text(Panel + "/Title"));
		int coins = 0;
		// Rewards are read as Reward0, Reward1 and so on until one is missing. The first character
		// of the amount label is dropped before int.Parse.
		for(int i = 0; GameObject.Find(Panel + "/Reward" + i) != null; i++){
			if(Farm.Text(Panel + "/Reward" + i + "/Description") == "Coins"){
				coins = int.Parse(Farm.Text(Panel + "/Reward" + i + "/Amount").Substring(1));
			}
		}
		Assert.True(coins > 0);
		coins += LevelUpSystem.Instance().coinsAmount;
		loop.Tap(Panel + "/TakeButton");
		// The coins are compared after 1.5 s, by which time the panel must be gone.
		loop.Wait(1.5f);
		Assert.Equal(coins, LevelUpSystem.Instance().coinsAmount);
		Assert.Null(GameObject.Find(Panel));
	}

	[Fact]
	public void ChestsCountDownOpenGiveTheirRewardsAndKeepTheirTimesAcrossARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(1);
		// One second after start, the interval chest shows 58 or 59.
		Assert.Contains(Farm.Text("Panel(Hud)/ChestButton/Label"), new[] { "58", "59" });
		Assert.StartsWith("04:5", Farm.Text("Panel(Hud)/DailyChestButton/Label"));
		// Past the welcome, the tutorial waits for the build menu: the chests open all the same.
		Farm.ClosePopups(loop);
		loop.Wait(59.5f, 0.5f);
		Assert.Equal("Open", Farm.Text("Panel(Hud)/ChestButton/Label"));
		OpenAndTake(loop, "Panel(Hud)/ChestButton");
		// Taking the interval chest restarts its countdown at about five minutes.
		Assert.StartsWith("04:5", Farm.Text("Panel(Hud)/ChestButton/Label"));

		// With the earlier waits, about 300 s have now passed since start, so the daily chest is
		// open.
		loop.Wait(238, 0.5f);
		Assert.Equal("Open", Farm.Text("Panel(Hud)/DailyChestButton/Label"));
		OpenAndTake(loop, "Panel(Hud)/DailyChestButton");
		Assert.NotEqual("Open", Farm.Text("Panel(Hud)/DailyChestButton/Label"));
		float interval = ChestManager.Instance.intervalTime, daily = ChestManager.Instance.dailyTime;
		loop.Quit();

		// A hundred seconds away.
		Farm.Away(folder, 100);
		loop = Farm.Start(folder);
		loop.Wait(1);
		// The range allows for the second waited after the restart on top of the 100 s away.
		Assert.InRange(ChestManager.Instance.intervalTime, interval + 100, interval + 102);
		Assert.InRange(ChestManager.Instance.dailyTime, daily + 100, daily + 102);
		Farm.NoExceptions();
	}
}
