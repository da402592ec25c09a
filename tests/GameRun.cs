using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the host starts it, on its own device folder, against a server stand-in on
/// 127.0.0.1 that the test owns.
/// </summary>
public sealed class GameRun : IDisposable {
	public GameServer Server;
	public readonly int Port;
	public string Device;
	/// <summary>What the game logged during the run.</summary>
	public readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;

	public GameRun() : this(true) { }

	public GameRun(bool start) : this(start, SampleWorld) { }

	public static string SampleWorld { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

	public static string SampleFile(string name) { return File.ReadAllText(Path.Combine(SampleWorld, name)); }

	/// <summary>A copy of the sample world in which each named file (a path under data/) holds the JSON after it.</summary>
	public static string World(params string[] fileAndJson) {
		string world = NewDevice();
		foreach (string f in Directory.GetFiles(SampleWorld, "*.json", SearchOption.AllDirectories)) {
			string to = Path.Combine(world, Path.GetRelativePath(SampleWorld, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		for (int i = 0; i < fileAndJson.Length; i += 2) File.WriteAllText(Path.Combine(world, fileAndJson[i]), fileAndJson[i + 1]);
		return world;
	}

	/// <summary>An event table, entry n+1 holding actions[n]: the action, then its options.</summary>
	public static string Events(params int[][] actions) {
		string[] entries = new string[actions.Length];
		for (int i = 0; i < actions.Length; i++) {
			int[] option = new int[10];
			Array.Copy(actions[i], 1, option, 0, actions[i].Length - 1);
			entries[i] = "{\"id\":" + (i + 1) + ",\"eventActions\":[{\"action\":" + actions[i][0] + ",\"random\":10000,\"option\":[" + string.Join(",", option) + "],\"message\":[\"\",\"\",\"\"]}]}";
		}
		return "[" + string.Join(",", entries) + "]";
	}

	/// <summary>A map of floor cells (chip 1, or the chip given) with events, each facing its rotateEv (0 when left out).</summary>
	public static string Map(int xsize, int ysize, int[] events, int[] rotateEv = null, int[] mapchip = null) {
		int n = xsize * ysize;
		if (mapchip == null) mapchip = Array.ConvertAll(new int[n], c => 1);
		return "{\"xsize\":" + xsize + ",\"ysize\":" + ysize + ",\"mapchip\":[" + string.Join(",", mapchip) + "],\"events\":[" + string.Join(",", events) +
			"],\"rotate\":[" + string.Join(",", new int[n]) + "],\"rotateEv\":[" + string.Join(",", rotateEv ?? new int[n]) + "]}";
	}

	/// <summary>Starts the server on the world in dataDir (a test's own data).</summary>
	public GameRun(bool start, string dataDir) {
		Console.SetOut(Log);
		Port = FreePort();
		Server = new GameServer(Port, dataDir);
		Server.Start();
		Device = NewDevice();
		GameServer.PurchasePaid = false;
		Billing.Store.SetPaidForTest(false);
		if (start) Start();
	}

	public static string NewDevice() {
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	static int FreePort() {
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public string SelectUrl { get { return "http://127.0.0.1:" + Port + "/select/data/"; } }

	/// <summary>Starts the game (again) on the current device folder.</summary>
	public void Start() { Scene.Start(SelectUrl, Device); }

	public void Tap(string line) { Scene.Tap(line); }

	/// <summary>Starts the game and plays from the title into the town.</summary>
	public static GameRun Town() { return Town(SampleWorld); }

	/// <summary>The same on the world in dataDir.</summary>
	public static GameRun Town(string dataDir) {
		GameRun run = new GameRun(true, dataDir);
		run.Tap("main pressStart");
		return run;
	}

	/// <summary>From the town, enters row n of the sample dungeon group.</summary>
	public void EnterFloor(int row) {
		Tap("main enterDungeon 1");
		Tap("frontCanvas/mainDialog clickOK");
		Tap("click dungeonListGrid/GridGroup/dungeonListButton(Clone) " + row);
	}

	public string Texts(string path) { return Scene.Texts(path); }

	public static string GetText(string path) { return GameObject.Find(path).GetComponent<Text>().text; }

	public static main Main { get { return GameObject.Find("main").GetComponent<main>(); } }
	public static gameController GC { get { return GameObject.Find("gameController").GetComponent<gameController>(); } }

	public void Dispose() {
		Console.SetOut(console);
		Server.Stop();
	}
}
