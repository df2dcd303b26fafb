/*
 * Uses the metal detector three times on road waypoints, collects one sand pile, and checks the
 * wait after a restart. Each use drags the detector onto a waypoint and reopens its menu. The
 * piles are read from SaveSystem's list, which shrinks as piles are collected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MetalDetectorTests
{
	const string Detector = "Panel(Map)/MetalDetector/";

	// Drags the detector from its open menu onto a waypoint of the road, and opens the menu again.
	static void Use(PlayerLoop loop, string waypoint)
	{
		loop.Drag(Detector + "MapSprite", "Panel(Map)/Waypoints/" + waypoint);
		loop.Tap(Detector + "MapSprite");
	}

	[Fact]
	public void ThreeFindsLeavePilesAndAWaitThatARestartKeepsUntilItsTimeIsUp()
	{
		string folder = Farm.NewFolder();
		PlayerLoop loop = Farm.Start(folder);
		loop.Wait(1);
		// The farm is raised to exactly the detector's unlock level.
		Farm.AtLevel(loop, ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.MetalDetector));
		loop.Tap(Detector + "MapSprite");
		Assert.Equal("3 Remaining", Farm.Text(Detector + "Menu/TriesLeft"));
		Use(loop, "RoadWest");
		Use(loop, "RoadEast");
		Use(loop, "RightCorner");
		List<SandPile> piles = SaveSystem.Instance().sandPiles;
		Assert.Equal(3, piles.Count);
		Use(loop, "RoadEast");
		// A fourth use adds no pile and shows the waiting timer.
		Assert.Equal(3, piles.Count);
		Assert.StartsWith("Try Again in ", Farm.Text(Detector + "Menu/Timer"));

		SandPile wheat = piles.Find(pile => pile.rewardType == MapController.ObjectTypes.Wheat);
		int stored = ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Wheat);
		// The collect button is tapped at the screen point of its collider's center.
		Vector3 at = Camera.main.WorldToScreenPoint(wheat.collectButton.GetComponent<BoxCollider>().bounds.center);
		loop.Tap(at.x, at.y);
		Assert.Equal(stored + 1, ObjectAmounts.Instance().GetObject(MapController.ObjectTypes.Wheat));
		// Collecting adds one wheat and removes that pile from the list.
		Assert.Equal(2, piles.Count);
		loop.Wait(1);
		loop.Quit();
		Farm.NoExceptions();

		loop = Farm.Start(folder);
		loop.Wait(1);
		// After the restart, the two remaining piles are children of the detector.
		Assert.Equal(2, GameObject.Find("Panel(Map)/MetalDetector").GetComponentsInChildren<SandPile>().Length);
		loop.Tap(Detector + "MapSprite");
		// The wait carries over the restart, so the timer reads "Try Again in 3h".
		Assert.StartsWith("Try Again in 3h", Farm.Text(Detector + "Menu/Timer"));
		loop.Wait((float)GlobalConstants.waitTime, 100);
		// Once waitTime has passed, all three tries are back.
		Assert.Equal("3 Remaining", Farm.Text(Detector + "Menu/TriesLeft"));
		Farm.NoExceptions();
	}
}
