using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Every test drives the one engine stand-in and the fixed socket port 9002: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game as the start joins it (the start's prefabs and scene on the engine stand-in), against a
// server stand-in of its own (started in-process with the given settings; null: no server).
public sealed class Play : IDisposable
{
	public const string Url = "http://127.0.0.1:9101";
	public readonly Settings Settings;
	IDisposable server;

	public Play(string server = "", bool login = true, string prefs = null, Action<Settings> set = null)
	{
		if(server != null) Server(server);
		Settings = new Settings { Server = Url, Prefs = prefs ?? NewPrefs(), Device = "test-" + Guid.NewGuid().ToString("N") };
		if(set != null) set(Settings);
		Settings.Apply();
		Host.Reset();
		if(FB.IsLoggedIn) FB.Logout();
		Prefabs.Register();
		Scene.Build(Settings);
		if(login) Assert.True(Until(() => UnityEngine.Object.FindObjectOfType(typeof(LoadingScript)) == null), "login");
	}

	public static string NewPrefs() { return Path.Combine(Path.GetTempPath(), "slots-" + Guid.NewGuid().ToString("N") + ".json"); }

	// (Re)starts the server stand-in with these settings ("--seed 6 --credit 100").
	public void Server(string args)
	{
		StopServer();
		server = ServerStandIn.ServerHost.Start(("--port 9101 " + args).Split(' ', StringSplitOptions.RemoveEmptyEntries));
	}

	public void StopServer() { if(server != null) server.Dispose(); server = null; }

	// Steps frames of dt seconds (about a millisecond of real time each, so downloads land) until the condition holds.
	public static bool Until(Func<bool> done, double seconds = 20, float dt = 1f / 60f)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while(sw.Elapsed.TotalSeconds < seconds)
		{
			if(done()) return true;
			Host.Step(dt);
			Thread.Sleep(1);
		}
		return done();
	}

	// Steps the given frame time (1/60 s a frame).
	public static void Wait(float seconds) { for(int i = 0; i < seconds * 60; i++) { Host.Step(); Thread.Sleep(1); } }

	public static string Do(string command) { return Host.Command(command); }

	// Whether an active object of that name (or path) is on screen.
	public static bool Shown(string name) { return !Host.Command("show " + name).StartsWith("no active"); }

	public static string Show(string name = null) { return Host.Command(name == null ? "show" : "show " + name); }

	public void Dispose()
	{
		Host.Reset();
		StopServer();
	}
}
