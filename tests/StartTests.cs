/*
 * A new farm's HUD must show level 1, the level-0 coins and gems and no XP, and a restart must
 * show the same amounts. A second test checks the Escape key's order: popups first, then an open
 * menu, then a Quit box whose answer decides if the loop ends.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewFarmShowsLevelOneHudAndStartsTheSameAgain()
	{
		string folder = Farm.NewFolder();
		var loop = Farm.Start(folder);
		loop.Wait(3);
		ObjectValues values = ObjectValues.Instance();
		string coins = values.GetPerLevelCost(0).ToString();
		string gems = values.GetPerLevelGems(0).ToString();
		Assert.Equal("1", Farm.Text("Panel(Hud)/TopBar/LevelLabel"));
		Assert.Equal(coins, Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
		Assert.Equal(gems, Farm.Text("Panel(Hud)/TopBar/GemsLabel"));
		Assert.Equal("0 / " + values.GetXpLevelAmounts(), Farm.Text("Panel(Hud)/TopBar/XPLabel"));
		Farm.NoExceptions();
		loop.Quit();

		loop = Farm.Start(folder);
		loop.Wait(3);
		Assert.Equal(coins, Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
		Assert.Equal(gems, Farm.Text("Panel(Hud)/TopBar/GemsLabel"));
		Farm.NoExceptions();
	}

	[Fact]
	public void EscapeClosesTheOpenMenuThenAsksToQuit()
	{
		var loop = Farm.Start(Farm.NewFolder());
		loop.Wait(1);
		// The level-up popup, then the welcome message.
		loop.Key("escape");
		// The wait lets the welcome message follow the closed level-up popup before the second
		// Escape closes it.
		loop.Wait(1.5f);
		loop.Key("escape");
		loop.Tap("Panel(Hud)/Buttons/MissionsButton");
		Assert.True(ForegroundMenus.Instance().isMenusOpen);

		loop.Key("escape");
		Assert.False(ForegroundMenus.Instance().isMenusOpen);
		Assert.False(AVMsgBox.IsShowingDialog());

		// With no menu or box open, Escape asks to quit; No keeps the loop running and a second
		// Escape with Yes ends it.
		loop.Key("escape");
		Assert.Equal("Quit?", AVMsgBox.Current.title);
		loop.Answer(false);
		Assert.False(loop.Ended);
		loop.Key("escape");
		loop.Answer(true);
		Assert.True(loop.Ended);
	}
}
