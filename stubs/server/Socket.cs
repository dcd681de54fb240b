// Stands in for the game server's socket.io service: Engine.IO 4 over websocket on port 9002 (/socket.io/), broadcasting "SlotServer" events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
	class SocketHub : IDisposable
	{
		public const int Port = 9002;   // fixed by SocketManager
		const int PingInterval = 25000, PingTimeout = 20000;
		readonly HttpListener listener = new HttpListener();
		readonly CancellationTokenSource cts = new CancellationTokenSource();
		readonly List<Client> clients = new List<Client>();

		class Client
		{
			public WebSocket Ws;
			public string Sid;
			public bool Joined;
			public readonly SemaphoreSlim Gate = new SemaphoreSlim(1);
		}

		public void Start()
		{
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/socket.io/");
			listener.Start();
			Task.Run(Loop);
		}

		public void Dispose()
		{
			cts.Cancel();
			try { listener.Close(); } catch { }
			lock (clients) { foreach (Client c in clients) c.Ws.Abort(); clients.Clear(); }
		}

		// Sends 42["SlotServer",payload] to every client connected to the namespace.
		public void Broadcast(JObject payload)
		{
			string packet = "42" + new JArray("SlotServer", payload).ToString(Newtonsoft.Json.Formatting.None);
			Client[] all;
			lock (clients) all = clients.Where(c => c.Joined).ToArray();
			Console.WriteLine("socket.io broadcast to " + all.Length + ": " + packet);
			foreach (Client c in all) _ = Send(c, packet);
		}

		async Task Loop()
		{
			while (!cts.IsCancellationRequested)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch { return; }
				_ = Task.Run(() => Serve(ctx));
			}
		}

		async Task Serve(HttpListenerContext ctx)
		{
			if (!ctx.Request.IsWebSocketRequest || ctx.Request.QueryString["transport"] != "websocket")
			{
				ctx.Response.StatusCode = 400;
				ctx.Response.Close();
				return;
			}
			var c = new Client { Ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket, Sid = Guid.NewGuid().ToString("N").Substring(0, 20) };
			lock (clients) clients.Add(c);
			Console.WriteLine("socket.io open " + c.Sid);
			await Send(c, "0" + new JObject { ["sid"] = c.Sid, ["upgrades"] = new JArray(), ["pingInterval"] = PingInterval, ["pingTimeout"] = PingTimeout, ["maxPayload"] = 1000000 }.ToString(Newtonsoft.Json.Formatting.None));
			_ = Ping(c);
			var buf = new byte[8192];
			try
			{
				while (c.Ws.State == WebSocketState.Open)
				{
					var sb = new StringBuilder();
					WebSocketReceiveResult r;
					do
					{
						r = await c.Ws.ReceiveAsync(new ArraySegment<byte>(buf), cts.Token);
						sb.Append(Encoding.UTF8.GetString(buf, 0, r.Count));
					} while (!r.EndOfMessage);
					if (r.MessageType == WebSocketMessageType.Close) break;
					string p = sb.ToString();
					if (p.StartsWith("40")) { c.Joined = true; await Send(c, "40" + new JObject { ["sid"] = c.Sid }.ToString(Newtonsoft.Json.Formatting.None)); }
					else if (p == "2") await Send(c, "3");
					else if (p.StartsWith("42")) Console.WriteLine("socket.io event " + p.Substring(2));
					else if (p == "1" || p.StartsWith("41")) break;
				}
			}
			catch { }
			lock (clients) clients.Remove(c);
			try { await c.Ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); } catch { }
			Console.WriteLine("socket.io close " + c.Sid);
		}

		async Task Ping(Client c)
		{
			try
			{
				while (c.Ws.State == WebSocketState.Open)
				{
					await Task.Delay(PingInterval, cts.Token);
					await Send(c, "2");
				}
			}
			catch { }
		}

		static async Task Send(Client c, string packet)
		{
			await c.Gate.WaitAsync();
			try { await c.Ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(packet)), WebSocketMessageType.Text, true, CancellationToken.None); }
			catch { }
			finally { c.Gate.Release(); }
		}
	}
}
