using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>
/// Starts the game's main scene through the player loop on a data folder, as the start does, and
/// reads what the screen shows.
/// </summary>
public static class Farm
{
	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "farm-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public static PlayerLoop Start(string folder)
	{
		return PlayerLoop.Load(folder, MainScene.Build);
	}

	public static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object " + path);
		return go.GetComponent<tk2dTextMesh>().text;
	}

	// Taps away the level-up and message popups, each as it comes.
	public static void ClosePopups(PlayerLoop loop)
	{
		string[] closes = { "Panel(Hud)/Popups/LevelUpPopup/CloseButton", "Panel(Hud)/Popups/MessageBox/CloseButton" };
		for(int i = 0; i < closes.Length; i++){
			if(GameObject.Find(closes[i]) != null){
				loop.Tap(closes[i]);
				loop.Wait(0.5f);
				i = -1;
			}
		}
	}

	public static void NoExceptions()
	{
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
