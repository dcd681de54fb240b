// Stands in for the game server: HTTP (client config, data files, pictures, one POST per client request) on a port, socket.io on 9002.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	public class Settings
	{
		public int Port = 9001, Seed = 1, JackpotPing = 5, Round = 120, SpinDelayMs = 0;
		public long Credit = 100000;
		public string Version = "1.0.17", Mode = "RUNNING";

		// "--name value" on the command line, else environment SLOTS_NAME (dashes as underscores), else the default.
		public static Settings Parse(string[] args)
		{
			Func<string, string> get = name =>
			{
				int i = Array.IndexOf(args, "--" + name);
				if (i >= 0 && i + 1 < args.Length) return args[i + 1];
				return Environment.GetEnvironmentVariable("SLOTS_" + name.ToUpperInvariant().Replace('-', '_'));
			};
			var s = new Settings();
			s.Port = int.Parse(get("port") ?? s.Port.ToString());
			s.Seed = int.Parse(get("seed") ?? s.Seed.ToString());
			s.Version = get("version") ?? s.Version;
			s.Mode = get("mode") ?? s.Mode;
			s.JackpotPing = int.Parse(get("jackpot-ping") ?? s.JackpotPing.ToString());
			s.Round = int.Parse(get("round") ?? s.Round.ToString());
			s.Credit = long.Parse(get("credit") ?? s.Credit.ToString());
			s.SpinDelayMs = int.Parse(get("spin-delay-ms") ?? s.SpinDelayMs.ToString());
			return s;
		}
	}

	public static class ServerHost
	{
		// Starts the HTTP listener and the socket.io listener; disposing the handle stops both.
		public static IDisposable Start(string[] args)
		{
			var server = new Server(Settings.Parse(args ?? new string[0]));
			server.Start();
			return server;
		}

		public static void Main(string[] args)
		{
			var done = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
			using (Start(args)) done.Wait();
		}
	}

	class Server : IDisposable
	{
		readonly Settings settings;
		readonly HttpListener http = new HttpListener();
		readonly SocketHub hub = new SocketHub();
		readonly Game game;
		readonly string dataDir = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data");

		public Server(Settings s)
		{
			settings = s;
			game = new Game(s, dataDir, hub.Broadcast);
		}

		public void Start()
		{
			http.Prefixes.Add("http://127.0.0.1:" + settings.Port + "/");
			http.Start();
			try { hub.Start(); }
			catch { http.Close(); throw; }
			Task.Run(Loop);
			Console.WriteLine("server listening on http://127.0.0.1:" + settings.Port + "/ (socket.io ws://127.0.0.1:" + SocketHub.Port + "/socket.io/)");
		}

		public void Dispose()
		{
			try { http.Close(); } catch { }
			hub.Dispose();
		}

		async Task Loop()
		{
			while (http.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await http.GetContextAsync(); }
				catch { return; }
				_ = Task.Run(() => Handle(ctx));
			}
		}

		async Task Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
			string who = "";
			int status = 200;
			byte[] body = null;
			string type = "application/json";
			try
			{
				if (ctx.Request.HttpMethod == "GET")
				{
					if (path == "client/client_config.json")
						body = Utf8(game.Config("http://" + ctx.Request.Url.Authority + "/").ToString());
					else if (path.StartsWith("data/") && path.IndexOf("..") < 0 && File.Exists(Path.Combine(dataDir, path.Substring(5))))
						body = File.ReadAllBytes(Path.Combine(dataDir, path.Substring(5)));
					else if (path.StartsWith("picture/"))
					{
						body = File.ReadAllBytes(Path.Combine(dataDir, "picture.png"));
						type = "image/png";
					}
				}
				else if (ctx.Request.HttpMethod == "POST")
				{
					string text;
					using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) text = await r.ReadToEndAsync();
					NameValueCollection form = HttpUtility.ParseQueryString(text);
					who = " " + form["at_uid"];
					if (path == "eGAME_SPIN" && settings.SpinDelayMs > 0) await Task.Delay(settings.SpinDelayMs);
					JObject reply = game.Request(path, form, ctx.Request.Url.Host);
					if (reply != null) body = Utf8(reply.ToString(Newtonsoft.Json.Formatting.None));
				}
				if (body == null) { status = 404; body = Utf8("{\"error\":\"not found\"}"); }
			}
			catch (Exception e)
			{
				status = 500;
				body = Utf8(new JObject { ["error"] = e.Message }.ToString());
			}
			Console.WriteLine(ctx.Request.HttpMethod + " /" + path + who + " -> " + status);
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				await ctx.Response.OutputStream.WriteAsync(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch { }
		}

		static byte[] Utf8(string s) { return Encoding.UTF8.GetBytes(s); }
	}
}
