using System;
using UnityEngine;

// Settings of a run: `--name value` (or `--name=value`) on the command line, else the environment
// variable SLOTS_NAME (upper case, '-' as '_'), else the default for this machine.
public class Settings
{
	public string Server = "http://127.0.0.1:9001";   // --server: game server stand-in
	public string Prefs = "playerprefs.json";         // --prefs: PlayerPrefs file
	public int Width = 1280, Height = 720;            // --screen WxH
	public string Device = "device-0001";             // --device: SystemInfo.deviceUniqueIdentifier
	public string FbUser = "100000000000001";         // --fb-user: Facebook stand-in's user id
	public string FbName = "Test Player";             // --fb-name
	public string FbFriends = "100000000000002:Friend Two,100000000000003:Friend Three"; // --fb-friends id:name,...

	public static Settings Parse(string[] args)
	{
		Settings s = new Settings();
		Func<string, string, string> get = (name, def) =>
		{
			for(int i = 0; i < args.Length; i++)
			{
				if(args[i] == "--" + name && i + 1 < args.Length) return args[i + 1];
				if(args[i].StartsWith("--" + name + "=")) return args[i].Substring(name.Length + 3);
			}
			return Environment.GetEnvironmentVariable("SLOTS_" + name.ToUpper().Replace('-', '_')) ?? def;
		};
		s.Server = get("server", s.Server).TrimEnd('/');
		s.Prefs = get("prefs", s.Prefs);
		string[] wh = get("screen", s.Width + "x" + s.Height).Split('x');
		s.Width = int.Parse(wh[0]); s.Height = int.Parse(wh[1]);
		s.Device = get("device", s.Device);
		s.FbUser = get("fb-user", s.FbUser);
		s.FbName = get("fb-name", s.FbName);
		s.FbFriends = get("fb-friends", s.FbFriends);
		return s;
	}

	// Host and Facebook stand-in settings (PlayerPrefs reads Prefs when first used or at Host.Reset).
	public void Apply()
	{
		Host.PrefsFile = Prefs;
		Host.ScreenWidth = Width; Host.ScreenHeight = Height;
		Host.DeviceId = Device;
		FacebookStandIn.UserId = FbUser;
		FacebookStandIn.UserName = FbName;
		FacebookStandIn.Friends = FbFriends.Length == 0 ? new string[0] : FbFriends.Split(',');
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		Settings s = Settings.Parse(args);
		s.Apply();
		Prefabs.Register();
		Scene.Build(s);
		Host.Run(Console.In);
	}
}
