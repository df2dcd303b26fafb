// Stand-in for the game's server: a small HTTP server on this machine (HttpListener) that keeps each
// user's save as <user id>.xml in its store folder. It answers the posted form field jsonData,
// [{"_function":...,"fId":...,"d":...}], for user/save (unknown_user until created), user/create and
// user/load, with {"_functions":{<function>:{"o":...,"m":...,"d":...}}}. It listens at the address
// in the FARM_SERVER setting, as the game sends to: dotnet run --project stubs/FarmServer -- <store folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class FarmServer
{
	public static void Main(string[] args)
	{
		string address = Environment.GetEnvironmentVariable("FARM_SERVER") ?? "http://127.0.0.1:8080/";
		Start(address, args.Length > 0 ? args[0] : "farm-server");
		Console.WriteLine("Game server at " + address);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Start(string address, string store)
	{
		Directory.CreateDirectory(store);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(address);
		listener.Start();
		new Thread(() => {
			while (listener.IsListening)
			{
				try { Answer(listener.GetContext(), store); }
				catch (Exception e) { Console.Error.WriteLine("Game server: " + e.Message); }
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(HttpListenerContext context, string store)
	{
		string body = new StreamReader(context.Request.InputStream).ReadToEnd();
		JsonElement call = JsonDocument.Parse(HttpUtility.ParseQueryString(body)["jsonData"]).RootElement[0];
		string function = call.GetProperty("_function").GetString();
		string file = Path.Combine(store, call.GetProperty("fId").GetString() + ".xml");
		Dictionary<string, object> reply = new Dictionary<string, object> { { "o", true } };
		if (function == "user/create" || (function == "user/save" && File.Exists(file)))
			File.WriteAllText(file, call.GetProperty("d").GetString());
		else if (function == "user/load" && File.Exists(file))
			reply["d"] = File.ReadAllText(file);
		else
			reply = new Dictionary<string, object> { { "o", false }, { "m", "unknown_user" } };
		var answer = new { _functions = new Dictionary<string, object> { { function, reply } } };
		byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
