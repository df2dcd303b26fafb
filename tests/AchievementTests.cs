/*
 * Checks the animals achievement row on a new farm through the player loop. Ten collections from a
 * placed cow fill a tier, and tapping its collect button pays 100 coins and moves the label on to
 * the next target. The same collect records the achievement in GameServicesInterface's
 * achievements table. The test then checks the XP leaderboard score and the eggs row, and restarts
 * on the same folder to see the saved progress and star.
 */
using UnityEngine;
using UnityStandIn;
using TorriRo;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Path of the first achievement row; callers append a child name such as "ProgressLabel" or
	/// "Star0".
	/// </summary>
	const string Row = "Panel(Hud)/Menus/FarmHouseMenu/AnimalsPage/AchivementList/Content/AchivementScroll(Clone)/";

	static void OpenAnimals(PlayerLoop loop)
	{
		// The Animals tab lies inside the farm house menu, so the missions button must be tapped
		// first to open that menu.
		loop.Tap("Panel(Hud)/Buttons/MissionsButton");
		loop.Tap("Panel(Hud)/Menus/FarmHouseMenu/MiddleRight/GameObject/Tabs/Animals");
	}

	[Fact]
	public void ProduceFillsATierWhoseRewardIsPaidReportedAndKept()
	{
		// The folder is kept so that the second Farm.Start reads the save the first run wrote.
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		loop.Tap("Panel(Hud)/Popups/LevelUpPopup/CloseButton");
		loop.Tap("Panel(Hud)/Buttons/OptionsButton");
		loop.Tap("Panel(Hud)/Menus/OptionsMenu/AchievementsButton");
		GameServicesInterface services = GameServicesInterface.Instance;
		// The reports checked below are read from the services tables, so the test requires the
		// signed-in state first.
		Assert.True(services.IsSignedIn());

		Animal cow = SaveTests.Place("CowBuilding", MapController.ObjectTypes.CowHouse, true, 20, 24).transform.FindChild("Animal").GetComponent<Animal>();
		loop.Wait(1);
		// Ten collections fill the first tier: the label reads "Tap to Collect!", and after
		// collecting it reads "0 / 50".
		for(int i = 0; i < 10; i++){
			cow.CollectItem();
		}
		OpenAnimals(loop);
		Assert.Equal("Tap to Collect!", Farm.Text(Row + "ProgressLabel"));
		int coins = LevelUpSystem.Instance().coinsAmount;
		loop.Tap(Row + "Completed/CollectButton");
		Assert.Equal(coins + 100, LevelUpSystem.Instance().coinsAmount);
		Assert.Equal("0 / 50", Farm.Text(Row + "ProgressLabel"));
		Assert.NotNull(GameObject.Find(Row + "Star0"));
		// The reported value is keyed by the achievement's AndroidId, and 1f is stored for the
		// completed tier.
		Assert.Equal(1f, services.achievements[FarmAchievementManager.Achievements[(int)FarmAchievementManager.AchievementID.achievementMilkyMilky].AndroidId]);
		// These two collections count toward the next tier and reappear as "2 / 50" after the
		// restart.
		cow.CollectItem();
		cow.CollectItem();

		// Leaderboards take a score at most once a minute, the first 110 s after the start; level
		// 5 unlocks the eggs row.
		loop.Wait(110, 1);
		LevelUpSystem.Instance().addXp(200);
		Assert.Equal(LevelUpSystem.Instance().GetCurrentTotalXP(), services.scores[FarmAchievementManager.Leaderboards[(int)FarmAchievementManager.LeaderBoardID.experiencePoints].AndroidId]);
		// Ten eggs, as a chicken's collecting gives them.
		AchivementManager.Instance().AddObjectToList(MapController.ObjectTypes.Eggs, AchivementManager.AchivementTypes.Animals, 10);
		OpenAnimals(loop);
		// The eggs button is tapped at the screen point the main camera maps its world position
		// to, reached through the manager's second list.
		Vector3 eggs = Camera.main.WorldToScreenPoint(AchivementManager.Instance().achivementLists[1].currentAchivementUI[1].collectButton.transform.position);
		loop.Tap(eggs.x, eggs.y);
		Assert.Equal(1f, services.achievements[FarmAchievementManager.Achievements[(int)FarmAchievementManager.AchievementID.achievementEggsellent].AndroidId]);
		loop.Quit();

		loop = Farm.Start(folder);
		loop.Wait(2);
		OpenAnimals(loop);
		// Progress and the earned star survive the quit and restart.
		Assert.Equal("2 / 50", Farm.Text(Row + "ProgressLabel"));
		Assert.NotNull(GameObject.Find(Row + "Star0"));
		Farm.NoExceptions();
	}
}
