/*
 * Taps the sea three times and checks that the sound manager swaps between its two looping clips,
 * then that gaining a level plays the achievement clip as a one-shot.
 */
using UnityStandIn;
using Xunit;

public class SoundTests
{
	[Fact]
	public void TappingTheSeaSwapsItsTwoLoopsAndALevelUpPlaysItsClip()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(1);
		Farm.ClosePopups(loop);
		string[] loops = { "TAP_ON_SEA_1", "TAP_ON_SEA_2", "TAP_ON_SEA_1" };
		foreach(string clip in loops){
			loop.Tap("Panel(Map)/Sea");
			Assert.Contains("plays=" + clip + " loop", loop.Show("Managers/SoundManager"));
		}
		LevelUpSystem.Instance().addXp(ObjectValues.Instance().GetXpForLevel(1));
		Assert.Contains("oneshot=MISSION_ACHIEVEMENT_COMPLETE", loop.Show("Managers/SoundManager"));
		Farm.NoExceptions();
	}
}
