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

	public static void NoExceptions()
	{
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
