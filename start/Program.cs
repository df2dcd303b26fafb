using System;
using UnityStandIn;

/// <summary>
/// The start: loads the main scene with the data folder as Application.persistentDataPath, then
/// runs the player loop on the commands read from standard input.
/// </summary>
public class Program
{
	public static int Main(string[] args)
	{
		if(args.Length != 1){
			Console.Error.WriteLine("usage: Start <data folder>");
			return 2;
		}
		PlayerLoop loop = PlayerLoop.Load(args[0], MainScene.Build);
		loop.Run(Console.In, Console.Out);
		return 0;
	}
}
