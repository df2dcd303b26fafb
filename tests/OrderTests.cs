using UnityEngine;
using UnityStandIn;
using Xunit;

public class OrderTests
{
	const string Card = "Panel(Hud)/Menus/FarmHouseMenu/OrdersPage/OrderList/Content/OrdersScroll(Clone)/";

	static string Goods(Job job)
	{
		return job.objectType0 + " " + job.objectType0Max + " " + job.objectType1 + " " + job.objectType1Max;
	}

	[Fact]
	public void AnOrderFilledFromStorageFliesAwayAndAClosedOneWaitsThroughARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(3);
		LevelUpSystem level = LevelUpSystem.Instance();
		// At level 3 an order's XP makes no level, whose rewards would come with it.
		Farm.AtLevel(loop, 3);
		JobManager jobs = JobManager.Instance();
		ObjectAmounts amounts = ObjectAmounts.Instance();

		// Deliver the first order with its goods in storage.
		Job job = jobs.currentJobsUI[0].currentJob;
		MapController.ObjectTypes good0 = job.objectType0, good1 = job.objectType1;
		amounts.RemoveObject(good0, 99);
		amounts.RemoveObject(good1, 99);
		// One more of each than the order takes: the last of a crop would ask first.
		amounts.AddObject(good0, job.objectType0Max + 1, true);
		amounts.AddObject(good1, job.objectType1Max + 1, true);
		int coins = level.coinsAmount + job.coinRewardAmount;
		string xp = job.xpRewardAmount + " / ";
		loop.Tap("Panel(Map)/Plane/AirPlane");
		Assert.Equal("Orders", Farm.Text("Panel(Hud)/Menus/FarmHouseMenu/Title"));
		Assert.Equal(ObjectValues.Instance().GetJobMaxOrders(), jobs.currentJobsUI.Count);
		Assert.Equal(job.objectType0Max + 1 + " / " + job.objectType0Max, Farm.Text(Card + "Normal/Amount0"));
		loop.Tap(Card + "Normal/CompleteButton");
		Assert.Equal(2, amounts.GetObject(good0) + amounts.GetObject(good1));
		Assert.Equal(AirPlane.PlaneState.FlyingAway, jobs.airPlane.currentState);
		// The card shows the new order.
		Assert.Equal(amounts.GetObject(job.objectType0) + " / " + job.objectType0Max, Farm.Text(Card + "Normal/Amount0"));
		loop.Wait(1);
		Assert.Equal(coins.ToString(), Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
		Assert.StartsWith(xp, Farm.Text("Panel(Hud)/TopBar/XPLabel"));

		// While the plane is away, no order is taken.
		loop.Tap(Card + "Normal/CompleteButton");
		Assert.Equal("Plane Away", AVMsgBox.Current.title);
		loop.Answer(true);
		loop.Wait(10 + GlobalConstants.planeTime + 11);
		Assert.Equal(AirPlane.PlaneState.ReadyForFly, jobs.airPlane.currentState);

		// Without the goods the gem box offers them.
		amounts.RemoveObject(job.objectType0, 99);
		amounts.RemoveObject(job.objectType1, 99);
		loop.Tap(Card + "Normal/CompleteButton");
		Assert.Equal("Buy Remaining", AVMsgBox.Current.title);
		loop.Answer(false);

		// A closed order waits, through a restart.
		loop.Tap(Card + "Normal/CloseButton");
		Assert.Equal("15m 0s", Farm.Text(Card + "Waiting/TimeLeft"));
		string saved = Goods(job);
		loop.Quit();
		loop = Farm.Start(folder);
		loop.Wait(3);
		Farm.ClosePopups(loop);
		jobs = JobManager.Instance();
		job = jobs.currentJobs[0];
		Assert.Equal(saved, Goods(job));
		loop.Tap("Panel(Map)/Farm/JobBuilding/MapObjects/MapSprite");
		loop.Tap("Panel(Hud)/Menus/FarmHouseMenu/MiddleRight/GameObject/Tabs/Orders");
		Assert.StartsWith("14m", Farm.Text(Card + "Waiting/TimeLeft"));

		// The gem speed-up ends the wait.
		level = LevelUpSystem.Instance();
		int gems = level.diamondsAmount;
		loop.Tap(Card + "Waiting/SpeedupButton");
		Assert.Equal(Job.JobState.Normal, job.jobState);
		Assert.True(level.diamondsAmount < gems);
		Assert.NotNull(GameObject.Find(Card + "Normal/CompleteButton"));
		Farm.NoExceptions();
	}
}
