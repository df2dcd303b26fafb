/*
 * Raises the level with addXp and checks the top bar, rewards, level-up popup, build menu alerts,
 * and the cap at the last level. The expected coins, gems and items are summed from ObjectValues'
 * per-level tables before the XP is added. A restart on the same folder then checks the visitor
 * count.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class LevelTests
{
	const string Popup = "Panel(Hud)/Popups/LevelUpPopup";

	[Fact]
	public void XpRaisesLevelsWithTheirRewardsPopupAndBuildAlertsUpToTheLastLevel()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		LevelUpSystem levels = LevelUpSystem.Instance();
		ObjectValues values = ObjectValues.Instance();
		ObjectAmounts amounts = ObjectAmounts.Instance();
		loop.Tap("Panel(Map)/MetalDetector/MapSprite");
		// A locked detector shows its unlock level from ObjectValues.
		Assert.Equal("Unlock At " + values.GetUnlockLevel(MapController.ObjectTypes.MetalDetector), Farm.Text("UnlockWarningObj"));
		loop.Key("escape");
		Assert.Null(GameObject.Find(Popup));
		// Escape closes the warning without opening a popup or a dialog.
		Assert.False(AVMsgBox.IsShowingDialog());
		loop.Wait(1);
		loop.Tap("Panel(Hud)/Popups/MessageBox/CloseButton");

		// Two levels at once, 5 XP past the second: both levels' rewards.
		int coins = levels.coinsAmount + values.GetPerLevelCost(1) + values.GetPerLevelCost(2);
		int gems = levels.diamondsAmount + values.GetPerLevelGems(1) + values.GetPerLevelGems(2);
		MapController.ObjectTypes item = values.GetPerLevelType(3)[0];
		int items = amounts.GetObject(item) + values.GetPerLevelAmount(3)[0];
		levels.addXp(values.GetXpForLevel(1) + values.GetXpForLevel(2) + 5);
		loop.Wait(1);
		Assert.Equal("3", Farm.Text("Panel(Hud)/TopBar/LevelLabel"));
		// The 5 XP left over appear against level 3's requirement.
		Assert.Equal("5 / " + values.GetXpForLevel(3), Farm.Text("Panel(Hud)/TopBar/XPLabel"));
		Assert.Equal(coins.ToString(), Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
		Assert.Equal(gems.ToString(), Farm.Text("Panel(Hud)/TopBar/GemsLabel"));
		Assert.Equal(items, amounts.GetObject(item));
		loop.Tap(Popup + "/CloseButton");

		// Exactly level 3's XP makes level 4, whose popup names the first object that level
		// unlocks.
		levels.addXp(values.GetXpForLevel(3));
		loop.Wait(1);
		Assert.Equal("Level 4", Farm.Text(Popup + "/LevelLabel"));
		Assert.Contains(values.GetObjectName(values.GetLevelPopupList(3)[0]), Farm.Text(Popup + "/UnlockedLabel"));
		loop.Tap(Popup + "/CloseButton");
		Assert.Null(GameObject.Find(Popup));
		BuildMenu menu = SceneHud.buildMenu;
		Assert.True(menu.hudAlert.activeSelf);
		int unlocked = System.Array.IndexOf(menu.buildingTypes, values.GetLevelPopupList(3)[0]);
		// That object's button in the build menu carries an active alert.
		Assert.True(menu.scrollListButtons[unlocked].GetComponent<BuildUpdate>().isAlertActive());

		// A huge gain stops at maxLevel, and a further 100 XP goes past neither the level nor the
		// total.
		levels.addXp(1000000);
		levels.addXp(100);
		loop.Wait(1);
		string total = values.GetXpForLevel(GlobalConstants.maxLevel).ToString();
		Assert.Equal(GlobalConstants.maxLevel.ToString(), Farm.Text("Panel(Hud)/TopBar/LevelLabel"));
		// At the last level the XP label shows that level's total on both sides.
		Assert.Equal(total + " / " + total, Farm.Text("Panel(Hud)/TopBar/XPLabel"));
		loop.Quit();

		// A visitor a level, after a restart too.
		loop = Farm.Start(folder);
		loop.Wait(2);
		Assert.Equal(GlobalConstants.charactersAmount, GameObject.Find("AI Characters").GetComponentsInChildren<Character>().Length);
		Farm.NoExceptions();
	}
}
