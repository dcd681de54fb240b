// Stands in for the SocketIO for Unity plug-in (SocketIOComponent, SocketIOEvent): a socket.io client speaking Engine.IO 4 over WebSocketSharp.
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WebSocketSharp;

namespace SocketIO
{
	/// <summary>
	/// Only keeps the JSON text it is given, while the plug-in's JSONObject parses that text into
	/// fields and lists.
	/// </summary>
	public class JSONObject
	{
		readonly string json;
		public JSONObject(string json) { this.json = json; }
		public override string ToString() { return json; }
	}

	public class SocketIOEvent
	{
		public string name;
		public JSONObject data;
		public SocketIOEvent(string name, JSONObject data = null) { this.name = name; this.data = data; }
	}

	public class SocketIOComponent : MonoBehaviour
	{
		public string url;
		public float reconnectDelay = 5f;

		Dictionary<string, List<System.Action<SocketIOEvent>>> handlers;
		ConcurrentQueue<SocketIOEvent> received;
		List<string> pending;   // emits made before the namespace is connected
		WebSocket ws;
		bool wanted, connected;
		float reconnectTime;
		readonly object gate = new object();
		const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

		/// <summary>
		/// The plug-in's component sets up its state in Awake, but here that happens only in Init,
		/// so On or Emit called before Init fail on null collections.
		/// </summary>
		public void Init()
		{
			handlers = new Dictionary<string, List<System.Action<SocketIOEvent>>>();
			received = new ConcurrentQueue<SocketIOEvent>();
			pending = new List<string>();
		}

		public void On(string ev, System.Action<SocketIOEvent> callback)
		{
			if (!handlers.ContainsKey(ev)) handlers[ev] = new List<System.Action<SocketIOEvent>>();
			handlers[ev].Add(callback);
		}

		/// <summary>
		/// Sends the event name alone, while the plug-in also has overloads that take data and an
		/// ack callback.
		/// </summary>
		public void Emit(string ev)
		{
			string packet = "42" + new JArray(ev).ToString(Newtonsoft.Json.Formatting.None);
			lock (gate)
			{
				if (connected) ws.Send(packet);
				else pending.Add(packet);
			}
		}

		public void Connect()
		{
			wanted = true;
			ws = new WebSocket(url);
			ws.Log.Output = (d, f) => { };
			WebSocket self = ws;
			ws.OnMessage += (s, e) => { if (self == ws) Receive(self, e.Data); };
			ws.OnError += (s, e) => received.Enqueue(new SocketIOEvent("error", new JSONObject(new JValue(e.Message).ToString(Newtonsoft.Json.Formatting.None))));
			ws.OnClose += (s, e) => { lock (gate) connected = false; received.Enqueue(new SocketIOEvent("close")); };
			reconnectTime = reconnectDelay;
			System.Threading.Tasks.Task.Run(() => {   // not ConnectAsync: it uses Delegate.BeginInvoke, which .NET lacks
				try { self.Connect(); }
				catch (System.PlatformNotSupportedException)
				{   // open() hands a message that came during the handshake (the open packet) to BeginInvoke too: it is lost
					self.Send("40");
					typeof(WebSocket).GetField("_inMessage", Private).SetValue(self, false);
					typeof(WebSocket).GetMethod("message", Private).Invoke(self, null);
				}
			});
		}

		// Socket thread: answers the protocol, queues events for Update.
		void Receive(WebSocket ws, string packet)
		{
			if (packet.StartsWith("0")) ws.Send("40");                 // Engine.IO open -> socket.io namespace connect
			else if (packet == "2") ws.Send("3");                      // ping -> pong
			else if (packet.StartsWith("40"))
			{
				lock (gate)
				{
					connected = true;
					foreach (string p in pending) ws.Send(p);
					pending.Clear();
				}
				received.Enqueue(new SocketIOEvent("open"));
			}
			else if (packet.StartsWith("42"))
			{
				int i = 2;
				while (i < packet.Length && char.IsDigit(packet[i])) i++;   // an ack id
				JArray args = JArray.Load(new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(packet.Substring(i))) {
					DateParseHandling = Newtonsoft.Json.DateParseHandling.None, FloatParseHandling = Newtonsoft.Json.FloatParseHandling.Decimal });   // the payload as sent
				received.Enqueue(new SocketIOEvent((string)args[0], args.Count > 1 ? new JSONObject(args[1].ToString(Newtonsoft.Json.Formatting.None)) : null));
			}
			else if (packet == "1" || packet.StartsWith("41")) Close(ws);
		}

		void Update()
		{
			if (received == null) return;
			SocketIOEvent e;
			while (received.TryDequeue(out e))
			{
				List<System.Action<SocketIOEvent>> list;
				if (handlers.TryGetValue(e.name, out list))
					foreach (System.Action<SocketIOEvent> h in list.ToArray()) h(e);
			}
			if (wanted && ws != null && ws.ReadyState == WebSocketState.Closed && (reconnectTime -= Time.deltaTime) <= 0)
				Connect();
		}

		static void Close(WebSocket w) { System.Threading.Tasks.Task.Run(() => w.Close()); }   // not CloseAsync: BeginInvoke

		void OnDestroy()
		{
			wanted = false;
			if (ws != null) Close(ws);
		}
	}
}
