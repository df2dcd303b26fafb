using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class ServerTests
{
	const string prompt = "Panel(Hud)/Popups/ServerLoadMenu";

	// Runs frames until done, giving the server real time to answer.
	internal static void Until(PlayerLoop loop, Func<bool> done)
	{
		for(int i = 0; i < 300 && !done(); i++){
			Thread.Sleep(10);
			loop.Frame();
		}
		Assert.True(done());
	}

	internal static void SignIn(PlayerLoop loop)
	{
		loop.Tap("Panel(Hud)/Buttons/OptionsButton");
		loop.Tap("Panel(Hud)/Menus/OptionsMenu/SignIn");
	}

	// Starts the server stand-in on a free port of this machine, keeping saves in store, and points
	// the game's FARM_SERVER setting at it.
	internal static HttpListener Server(string store)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = FarmServer.Start(address, store);
		Environment.SetEnvironmentVariable("FARM_SERVER", address);
		return server;
	}

	[Fact]
	public void ASignedInFarmIsKeptOnTheServerAndOfferedToTheSameUserOnANewFarm()
	{
		string store = Farm.NewFolder();
		HttpListener server = Server(store);
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(TextWriter.Synchronized(log));
		try{
			PlayerLoop loop = Farm.Start(Farm.NewFolder());
			loop.Wait(2);
			SignIn(loop);
			// The first save after the 30 s window creates the unknown user with it.
			loop.Wait(31);
			LevelUpSystem.Instance().addCoin(250);
			string saved = Path.Combine(store, Facebook.FB.UserId + ".xml");
			Until(loop, () => File.Exists(saved) && File.ReadAllText(saved).Contains("<lVl>750,"));
			int feed = ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.CowFeed);
			int orders = JobManager.Instance().currentJobs.Count;

			// The local farm has a cow house being built; Yes replaces the whole farm.
			string folder = Farm.NewFolder();
			loop = Farm.Start(folder);
			loop.Wait(2);
			Farm.AtLevel(loop, 3);
			loop.Tap("Panel(Hud)/Buttons/BuildButton");
			loop.Tap("Panel(Hud)/Menus/BuildMenu/Tab1");
			loop.Tap("Panel(Hud)/Menus/BuildMenu/List1/Content/CowHouse");
			loop.Tap("Panel(Map)/CreateBuilding/OkButton");
			const string site = "Panel(Map)/Buildings/BuildingConstruction(Clone)";
			Assert.NotNull(GameObject.Find(site));
			string coins = LevelUpSystem.Instance().coinsAmount.ToString();
			SignIn(loop);
			Until(loop, () => GameObject.Find(prompt) != null);
			Assert.Equal("Coins: 750", Farm.Text(prompt + "/ServerCoin"));
			Assert.Equal("Coins: " + coins, Farm.Text(prompt + "/CurrentCoin"));
			loop.Tap(prompt + "/NoButton");
			Assert.Null(GameObject.Find(prompt));
			Assert.Equal(coins, Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
			Assert.NotNull(GameObject.Find(site));
			SignIn(loop);
			Until(loop, () => GameObject.Find(prompt) != null);
			loop.Tap(prompt + "/YesButton");
			loop.Wait(1);
			Assert.Equal("750", Farm.Text("Panel(Hud)/TopBar/CoinsLabel"));
			Assert.Equal(1, LevelUpSystem.Instance().currentLevel);
			Assert.Equal(feed, ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.CowFeed));
			Assert.Equal(orders, JobManager.Instance().currentJobs.Count);
			Assert.Null(GameObject.Find(site));
			Assert.Contains("<lVl>750,", File.ReadAllText(Path.Combine(folder, "save.xml")));

			// The new farm's first save is answered before the server goes down.
			int sent = log.ToString().LastIndexOf("Saving User On Server");
			Until(loop, () => log.ToString().IndexOf("\"user/save\"", sent) > 0);
			server.Stop();
			SignIn(loop);
			Until(loop, () => log.ToString().Contains("Could not load from server"));
			loop.Wait(1);
			Farm.NoExceptions();
		}finally{
			Console.SetError(stderr);
			Environment.SetEnvironmentVariable("FARM_SERVER", null);
			server.Close();
		}
	}
}
