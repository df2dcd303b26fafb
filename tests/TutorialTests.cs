using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStandIn;
using Xunit;
using ObjectTypes = MapController.ObjectTypes;

public class TutorialTests
{
	const string Popups = "Panel(Hud)/Popups/", Box = Popups + "MessageBox";

	// The message box's title, once it may be closed (a second after it shows); then closes it.
	static string Message(PlayerLoop loop)
	{
		loop.Wait(1.1f);
		string title = Farm.Text(Box + "/Title");
		loop.Tap(Box + "/CloseButton");
		return title;
	}

	// Taps a how-to popup's button once its hand has shown it.
	static void HowTo(PlayerLoop loop, string popup)
	{
		loop.Wait(3);
		loop.Tap(Popups + popup + "/NextButton");
	}

	static string Tap(PlayerLoop loop, GameObject building)
	{
		string path = "Panel(Map)/Buildings/" + building.name;
		loop.Tap(path + "/MapObjects/MapSprite");
		return path + "/Menu/";
	}

	[Fact]
	public void ANewFarmIsLedFromTheWelcomeToTheOrdersAndResumesAtItsStepAfterARestart()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(2);
		loop.Tap(Popups + "LevelUpPopup/CloseButton");
		Assert.Equal("Welcome!", Message(loop));
		Assert.Equal(GameObject.Find("Panel(Map)/Farm/JobBuilding/MapObjects").transform.position.x, GameObject.Find("Panel(Map)/ArrowWorld").transform.position.x);

		// Level 2: the arrow on the build button; the soil picked there goes where the tutorial moves it.
		LevelUpSystem.Instance().addXp(ObjectValues.Instance().GetXpForLevel(1));
		loop.Wait(1);
		loop.Tap(Popups + "LevelUpPopup/CloseButton");
		Assert.NotNull(GameObject.Find("Panel(Hud)/Buttons/BuildButton/ArrowHUD"));
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		loop.Tap("Panel(Hud)/Menus/BuildMenu/List0/Content/Soil");
		loop.Wait(1.5f);
		Transform cursor = GameObject.Find("Panel(Map)/CreateBuilding").transform;
		Assert.Equal(SceneMap.TileToWorld(6, 15), cursor.position);
		HowTo(loop, "PlaceBuildingTutorial");
		// The next message is up, and counts as a popup.
		Assert.True(ForegroundMenus.Instance().isPopupOpen);
		loop.Tap("Panel(Map)/CreateBuilding/OkButton");
		Assert.Equal(SceneMap.TileToWorld(7, 15), cursor.position);
		loop.Tap("Panel(Hud)/Buttons/BuildCancelButton");
		loop.Wait(5);

		// Planted; the crop menu's popup shows the first time only. A level-up while the message
		// is up doesn't show it again.
		LevelUpSystem.Instance().addXp(ObjectValues.Instance().GetXpForLevel(2));
		Assert.Equal("Plant Crops", Message(loop));
		Assert.Null(GameObject.Find(Box));
		Farm.ClosePopups(loop);
		ObjectAmounts.Instance().AddObject(ObjectTypes.Wheat, 1, true);
		loop.Tap("Soil6_15");
		HowTo(loop, "CropMenuTutorial");
		loop.Tap("Soil6_15");
		Assert.Null(GameObject.Find(Popups + "CropMenuTutorial"));
		loop.Drag("Panel(Map)/CropMenus/PlantMenu/Wheat", "Soil6_15");
		loop.Wait(3);

		// A restart shows the cow house's message again.
		Assert.NotNull(GameObject.Find(Box));
		loop.Quit();
		loop = Farm.Start(folder);
		loop.Wait(0.5f);
		// This message's cow is on its left.
		Assert.InRange(GameObject.Find(Box + "/Pixels/Animal").transform.position.x - GameObject.Find(Box).transform.position.x, -1, 0);
		Assert.Equal("Cow House", Message(loop));
		GameObject cowHouse = SaveTests.Place("CowBuilding", ObjectTypes.CowHouse, true, 23, 14);
		loop.Wait(1);
		string menu = Tap(loop, cowHouse);
		HowTo(loop, "CowFeedTutorial");
		loop.Drag(menu + "FeedButton", menu + "CowMenu", menu + "FeedButton");
		loop.Tap(480, 100);
		loop.Wait(3);
		// The HUD is hidden while the camera goes to the cow.
		Assert.Null(GameObject.Find("Panel(Hud)/TopBar"));
		Assert.Equal(cowHouse.transform.FindChild("MapObjects").position.x, GameObject.Find("Panel(Map)/ArrowWorld").transform.position.x);
		Assert.Equal("Brush Time", Message(loop));
		Assert.NotNull(GameObject.Find("Panel(Hud)/TopBar"));

		// The feed mill's queue, then the orders.
		Assert.Equal("Feed Mill", Message(loop));
		GameObject mill = SaveTests.Place("FeedingBuilding", ObjectTypes.FeedBuilding, true, 16, 16);
		loop.Wait(1);
		Tap(loop, mill);
		loop.Tap(Popups + "QueueBuildingTutorial/NextButton");
		menu = Tap(loop, mill);
		loop.Drag(menu + "CowFeed", menu + "Slot0");
		loop.Answer(true);
		loop.Tap(480, 100);
		Assert.Equal("Well Done!", Message(loop));
		Assert.Equal("Orders", Farm.Text("Panel(Hud)/Menus/FarmHouseMenu/Title"));
		loop.Quit();
		loop = Farm.Start(folder);
		loop.Wait(2);
		Assert.Null(GameObject.Find(Box));
		Farm.NoExceptions();
	}

	[Fact]
	public void AFarmLoadedFromTheServerPastTheTutorialsLevelsShowsNoneOfIt()
	{
		string store = Farm.NewFolder();
		HttpListener server = ServerTests.Server(store);
		try{
			// The server keeps a level 3 farm whose save has no tutorial in it.
			string folder = Farm.NewFolder();
			PlayerLoop loop = Farm.Start(folder);
			loop.Wait(2);
			LevelUpSystem.Instance().addXp(ObjectValues.Instance().GetXpForLevel(1) + ObjectValues.Instance().GetXpForLevel(2));
			ServerTests.SignIn(loop);
			loop.Quit();
			string save = Regex.Replace(File.ReadAllText(Path.Combine(folder, "save.xml")), "<tM>.*?</tM>", "");
			File.WriteAllText(Path.Combine(store, Facebook.FB.UserId + ".xml"), save);

			// A new farm loads it.
			folder = Farm.NewFolder();
			loop = Farm.Start(folder);
			loop.Wait(2);
			ServerTests.SignIn(loop);
			ServerTests.Until(loop, () => GameObject.Find(Popups + "ServerLoadMenu") != null);
			loop.Tap(Popups + "ServerLoadMenu/YesButton");
			loop.Tap("Panel(Map)/Farm/BarnBuilding/MapObjects/MapSprite");
			loop.Quit();
			loop = Farm.Start(folder);
			loop.Wait(2);
			Assert.Equal("3", Farm.Text("Panel(Hud)/TopBar/LevelLabel"));
			Assert.Null(GameObject.Find(Box));
			Assert.Null(GameObject.Find("Panel(Map)/ArrowWorld"));
			Farm.NoExceptions();
		}finally{
			Environment.SetEnvironmentVariable("FARM_SERVER", null);
			server.Close();
		}
	}
}
