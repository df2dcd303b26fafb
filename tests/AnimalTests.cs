/*
 * Plays one farm session through the player loop to check animal care end to end: a cow pen is
 * placed, then fed, brushed and milked by dragging its menu buttons, and at level 5 a chicken pen
 * gets feed bought through a message box, a name and a gem speed-up. The cow is fed again before
 * quitting, the save's stamp is moved back, and a second Load checks the time credited and the
 * chicken's name. Open returns the path that each pen menu's buttons hang under.
 */
using UnityEngine;
using UnityStandIn;
using Xunit;
using ObjectTypes = MapController.ObjectTypes;

public class AnimalTests
{
	// Taps away a cow tutorial (it closes the menus) and opens the pen's menu.
	static string Open(PlayerLoop loop, GameObject pen)
	{
		foreach(string tutorial in new[] { "CowBrushTutorial", "CowCollectTutorial" }){
			if(GameObject.Find("Panel(Hud)/Popups/" + tutorial) != null){
				loop.Tap("Panel(Hud)/Popups/" + tutorial + "/NextButton");
			}
		}
		string path = "Panel(Map)/Buildings/" + pen.name;
		// The pen's sprite is tapped only when its menu isn't already shown, and the half-second
		// wait lets the menu settle before its buttons are used.
		if(GameObject.Find(path + "/Menu") == null){
			loop.Tap(path + "/MapObjects/MapSprite");
		}
		loop.Wait(0.5f);
		return path + "/Menu/";
	}

	[Fact]
	public void ACowIsFedBrushedAndMilkedAndAChickenBoughtFeedSpedUpNamedAndCreditedTimeAway()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(1);
		Farm.ClosePopups(loop);
		ObjectAmounts amounts = ObjectAmounts.Instance();
		LevelUpSystem levels = LevelUpSystem.Instance();
		amounts.AddObject(ObjectTypes.CowFeed, 1, true);
		GameObject cowPen = SaveTests.Place("CowBuilding", ObjectTypes.CowHouse, true, 20, 24);
		Animal cow = cowPen.transform.FindChild("Animal").GetComponent<Animal>();
		loop.Wait(1);

		// Level 1: three seconds eating, ten to the milk; a thrown feed lands and is gone.
		string menu = Open(loop, cowPen);
		loop.Drag(menu + "FeedButton", menu + "CowMenu", menu + "FeedButton");
		loop.Wait(0.5f);
		Assert.Equal(Animal.AnimalStates.Eating, cow.animalState);
		Assert.Equal(1, amounts.GetObject(ObjectTypes.CowFeed));
		Assert.Null(GameObject.Find("Panel(Map)/CowFoodThrow(Clone)"));
		loop.Wait(3);
		Assert.Equal(Animal.AnimalStates.Brush, cow.animalState);
		menu = Open(loop, cowPen);
		// Rubbed over the cow at 50 frames a second.
		string[] rubs = new string[31];
		// The 31 points make 30 strokes of five frames each, so at 0.02 s a frame that is 150
		// frames, or 3 s of rubbing, plus the press and release frames.
		for(int i = 0; i < rubs.Length; i++){
			rubs[i] = menu + (i % 2 == 0 ? "BrushButton" : "CowMenu");
		}
		loop.step = 0.02f;
		loop.Drag(rubs);
		// Back to the 0.1 s default so that later waits keep their length.
		loop.step = 0.1f;
		Assert.Equal(Animal.AnimalStates.FoodWaiting, cow.animalState);
		loop.Wait(10);
		Assert.Equal(Animal.AnimalStates.Collection, cow.animalState);
		int xp = levels.GetCurrentTotalXP();
		menu = Open(loop, cowPen);
		loop.Drag(menu + "CollectButton", menu + "CowMenu");
		Assert.Equal(2, amounts.GetObject(ObjectTypes.Milk));
		Assert.Equal(xp + 2 * ObjectValues.Instance().GetXpAmount(ObjectTypes.Milk), levels.GetCurrentTotalXP());

		// Level 5: no chicken feed offers it for gems; a straight throw lands; gems skip the wait.
		Farm.AtLevel(loop, 5);
		GameObject chickenPen = SaveTests.Place("ChickenBuilding", ObjectTypes.ChickenHouse, true, 24, 16);
		loop.Wait(1);
		menu = Open(loop, chickenPen);
		loop.Drag(menu + "FeedButton", menu + "NameInput");
		Assert.Equal("No Feed", AVMsgBox.Current.title);
		loop.Answer(true);
		Assert.Equal(1, amounts.GetObject(ObjectTypes.ChickenFeed));
		loop.Drag(menu + "FeedButton", menu + "NameInput");
		loop.Wait(0.5f);
		loop.Type(menu + "NameInput", "Henny");
		int gems = levels.diamondsAmount;
		loop.Tap(menu + "Speedup/SpeedupButton");
		Assert.True(levels.diamondsAmount < gems);
		loop.Drag(menu + "CollectButton", menu + "CowMenu");
		Assert.Equal(2, amounts.GetObject(ObjectTypes.Eggs));

		// The cow fed again, 10 s on and 25 s away: its 30 s of eating are over and 5 s of brushing.
		menu = Open(loop, cowPen);
		loop.Drag(menu + "FeedButton", menu + "CowMenu", menu + "FeedButton");
		loop.Wait(10);
		loop.Quit();
		// Takes 25 × 1000 = 25000 ms off the save's tS stamp.
		Farm.Away(folder, 25);
		// Load clears the scene and the static state, so the animals are found again here rather
		// than reused.
		loop = Farm.Start(folder);
		loop.Wait(1);
		Animal[] animals = Object.FindObjectsOfType<Animal>();
		cow = System.Array.Find(animals, animal => animal.buildingType == ObjectTypes.CowHouse);
		Assert.Equal(Animal.AnimalStates.Brush, cow.animalState);
		// The 10 s before quitting, the 25 s away and the 1 s wait give 36 s since feeding; less
		// 30 s of eating, that leaves about 6 s, with slack on either side.
		Assert.InRange(Time.time - cow.lastTime, 4, 8);
		Animal chicken = System.Array.Find(animals, animal => animal.buildingType == ObjectTypes.ChickenHouse);
		Assert.Equal("Henny", chicken.animalNameInput.GetComponent<tk2dUITextInput>().inputLabel.text);
		Farm.NoExceptions();
	}
}
