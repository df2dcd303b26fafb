/*
 * Checks the mission cards in the farm house menu: live objective counts, skipping objectives with
 * gems, and collecting rewards. It also checks the scripted and looping missions that follow, and
 * that progress survives a restart. SkipAndCollect works on the first card only, and MissionIds
 * compares the current mission set before and after the restart.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Path of the first mission card; helpers append objective and button names.
	/// </summary>
	const string Card = "Panel(Hud)/Menus/FarmHouseMenu/MissionsPage/MissionList/Content/MissionScroll(Clone)/";

	// Skips the first card's open objectives with gems, then collects it.
	static void SkipAndCollect(PlayerLoop loop)
	{
		// Up to four objectives are checked, and only those still open show a speed-up button.
		for(int i = 0; i < 4; i++){
			if(GameObject.Find(Card + "Objective" + i + "/SpeedUp/SpeedUpButton") != null){
				loop.Tap(Card + "Objective" + i + "/SpeedUp/SpeedUpButton");
				// Each skip asks for confirmation; answering yes completes the objective.
				Assert.Equal("Are You Sure?", AVMsgBox.Current.title);
				loop.Answer(true);
				Assert.NotNull(GameObject.Find(Card + "Objective" + i + "/Completed"));
			}
		}
		loop.Tap(Card + "CollectButton");
		loop.Wait(2);
	}

	static string MissionIds()
	{
		// The ids are sorted so that the comparison ignores the order of currentMissions.
		System.Collections.Generic.List<int> ids = MissionManager.Instance().currentMissions.ConvertAll(m => m.missionID);
		ids.Sort();
		return string.Join(",", ids);
	}

	[Fact]
	public void MissionsMoveOnCollectSkipLoopAndKeepTheirProgressThroughARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(3);
		LevelUpSystem level = LevelUpSystem.Instance();
		Farm.AtLevel(loop, 8);
		MissionManager missions = MissionManager.Instance();
		loop.Tap("Panel(Hud)/Buttons/MissionsButton");
		Assert.Equal("Welcome to the Farm", Farm.Text(Card + "Title"));
		Assert.Equal("Harvest Corn", Farm.Text(Card + "Objective1/Title"));
		Assert.Equal("0 / 3", Farm.Text(Card + "Objective1/Amount"));
		ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.Corn, 1, false);
		// Adding corn updates the open card's count at once.
		Assert.Equal("1 / 3", Farm.Text(Card + "Objective1/Amount"));

		// Collecting pays and the next scripted mission comes, with its own icons.
		int coins = level.coinsAmount + missions.allMissions[0].rewardValue;
		int gems = level.diamondsAmount;
		SkipAndCollect(loop);
		Assert.Equal(coins, level.coinsAmount);
		Assert.True(level.diamondsAmount < gems);
		MissionScrollUI farmHand = missions.currentMissionUI[3];
		Assert.Equal("Farm Hand", farmHand.missionTitleLabel.text);
		// Farm Hand's third objective shows an empty sprite name.
		Assert.Equal("", farmHand.objectivesUI[2].collectObject.CurrentSprite.name);
		ObjectAmounts.Instance().AddObject(MapController.ObjectTypes.CowFeed, 1, false);
		Assert.Equal("1 / 2", farmHand.objectivesUI[1].amountToCollect.text);

		// Treasure Hunter opens no scripted mission: a looping one takes its place.
		Assert.Equal("Treasure Hunter", Farm.Text(Card + "Title"));
		SkipAndCollect(loop);
		// Collecting Treasure Hunter keeps the count at MIN_MISSION_AMOUNT by adding a looping
		// mission in slot 3.
		Assert.Equal(MissionManager.MIN_MISSION_AMOUNT, missions.currentMissions.Count);
		Assert.True(missions.currentMissions[3].isLooping);
		string ids = MissionIds();

		loop.Quit();
		loop = Farm.Start(folder);
		loop.Wait(3);
		Farm.ClosePopups(loop);
		loop.Tap("Panel(Hud)/Buttons/MissionsButton");
		Assert.Equal("Farm Hand", Farm.Text(Card + "Title"));
		// The 1 / 2 progress added before the quit is restored.
		Assert.Equal("1 / 2", Farm.Text(Card + "Objective1/Amount"));
		Assert.Equal(ids, MissionIds());
		Farm.NoExceptions();
	}
}
