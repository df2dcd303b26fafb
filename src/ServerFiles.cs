using System;

/// <summary>
/// The game server's address. A setting: the FARM_SERVER environment variable, else the server on
/// this machine.
/// </summary>
public class ServerFiles
{
	public static string filePath { get { return Environment.GetEnvironmentVariable("FARM_SERVER") ?? "http://127.0.0.1:8080/"; } }
}
