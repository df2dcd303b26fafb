using System;
using System.IO;
using System.Xml;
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

	// Raises the level through addXp, as play would, and taps away the popups that come with it.
	public static void AtLevel(PlayerLoop loop, int level)
	{
		LevelUpSystem levels = LevelUpSystem.Instance();
		while(levels.currentLevel < level){
			levels.addXp(ObjectValues.Instance().GetXpLevelAmounts());
		}
		ClosePopups(loop);
	}

	// Moves the save's time stamp back, as if the farm had been left that many seconds.
	public static void Away(string folder, int seconds)
	{
		string savePath = Path.Combine(folder, "save.xml");
		XmlDocument save = new XmlDocument();
		save.LoadXml(File.ReadAllText(savePath));
		XmlNode stamp = save.GetElementsByTagName("tS")[0];
		stamp.InnerText = (long.Parse(stamp.InnerText) - seconds * 1000).ToString();
		File.WriteAllText(savePath, save.OuterXml);
	}

	public static void NoExceptions()
	{
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
