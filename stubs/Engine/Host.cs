// Stand-in for the Unity engine's host: frame loop, typed input in place of taps, prefabs, reset between tests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<Action> later = new List<Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<GameObject, Action> longPress = new Dictionary<GameObject, Action>();
		public static Action<string> OnPush;
		public static bool Quit;
		public static string PrefsFile = "playerprefs.json";
		public static int ScreenWidth = 1280, ScreenHeight = 720;
		public static string DeviceId = "device-0001";

		/// <summary>
		/// Time advances only when Step is called, by the delta given, whereas Unity advances Time
		/// itself each rendered frame.
		/// </summary>
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			Action[] now;
			lock (later) { now = later.ToArray(); later.Clear(); }
			foreach (Action a in now) Scene.Run(a);
			Scene.Frame(deltaTime);
		}

		public static void Later(Action action) { lock (later) later.Add(action); }

		public static void Run(TextReader input, int fps = 60)
		{
			var queue = new ConcurrentQueue<string>();
			bool eof = false;
			new Thread(() => { string l; while ((l = input.ReadLine()) != null) queue.Enqueue(l); Volatile.Write(ref eof, true); }) { IsBackground = true }.Start();
			Stopwatch clock = Stopwatch.StartNew();
			double frame = 1.0 / fps, next = 0;
			while (!Quit)
			{
				bool end = Volatile.Read(ref eof);
				while (!Quit && queue.TryDequeue(out string line))
				{
					string r = Command(line);
					if (!string.IsNullOrEmpty(r)) Console.WriteLine(r);
				}
				if (Quit || end && queue.IsEmpty) break;
				Step((float)frame);
				next += frame;
				double wait = next - clock.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				else if (wait < -1) next = clock.Elapsed.TotalSeconds;
			}
		}

		public static string Command(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0) return "";
			string[] w = line.Split(new[] { ' ' }, 2);
			string verb = w[0], arg = w.Length > 1 ? w[1].Trim() : "";
			switch (verb)
			{
				case "quit": Quit = true; return "";
				case "push":
					if (OnPush == null) return "no push service registered";
					OnPush(arg);
					return "";
				case "key":
					if (!Enum.TryParse(arg, true, out KeyCode k)) return "unknown key " + arg;
					// GetKey sees the key only during the single Step this command runs; in Unity
					// a key stays down every frame until it is released.
					Input.keys.Add(k);
					try { Step(); } finally { Input.keys.Clear(); }
					return "";
				case "show":
					if (arg.Length == 0) { var sb = new StringBuilder(); foreach (GameObject g in Scene.objects.ToArray()) if (!g.destroyed && !g.asset && g.tr.parent == null && g.activeSelf) Show(g, 0, sb); return sb.ToString().TrimEnd(); }
					{
						GameObject g = Lookup(arg, out string err);
						if (g == null) return err;
						var sb = new StringBuilder(); Show(g, 0, sb); return sb.ToString().TrimEnd();
					}
				case "click": case "hold": case "drag":
					{
						string name = arg;
						float dy = 0;
						if (verb == "drag")
						{
							int sp = arg.LastIndexOf(' ');
							if (sp < 0 || !float.TryParse(arg.Substring(sp + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dy)) return "usage: drag NAME DY";
							name = arg.Substring(0, sp).Trim();
						}
						GameObject g = Lookup(name, out string err);
						if (g == null) return err;
						return verb == "click" ? Click(g, name) : verb == "hold" ? Hold(g, name) : Drag(g, dy);
					}
			}
			return "unknown command: " + verb;
		}

		static void Handle<T>(GameObject g, Action<T, PointerEventData> act, PointerEventData e)
		{
			foreach (T h in g.GetComponents<T>()) if (h is Behaviour b && b.isActiveAndEnabled) Scene.Run(() => act(h, e));
		}
		/// <summary>
		/// Click calls the pointer-down and pointer-up handlers and then onClick directly on the
		/// named object, with no raycast or EventSystem; in Unity a button fires onClick from
		/// OnPointerClick only when the press and release land on it as the topmost raycast target.
		/// </summary>
		static string Click(GameObject g, string name)
		{
			Button b = g.GetComponent<Button>();
			bool handlers = g.GetComponent<IPointerDownHandler>() != null || g.GetComponent<IPointerUpHandler>() != null;
			if (b == null && !handlers) return "no active button " + name;
			if (b != null && (!b.interactable || !b.enabled)) return "button " + name + " is not interactable";
			var e = new PointerEventData();
			Handle<IPointerDownHandler>(g, (h, p) => h.OnPointerDown(p), e);
			Handle<IPointerUpHandler>(g, (h, p) => h.OnPointerUp(p), e);
			if (b != null) Scene.Run(() => b.onClick.Invoke());
			return "";
		}
		public static void SetLongPress(GameObject go, Action action) { longPress[go] = action; }
		static string Hold(GameObject g, string name)
		{
			if (!longPress.TryGetValue(g, out Action a)) return "no long press on " + name;
			var e = new PointerEventData();
			Handle<IPointerDownHandler>(g, (h, p) => h.OnPointerDown(p), e);
			for (int i = 0; i < 60; i++) Step();
			Scene.Run(a);
			Handle<IPointerUpHandler>(g, (h, p) => h.OnPointerUp(p), e);
			return "";
		}
		/// <summary>
		/// The drag starts at screen centre and moves at most 20 units per frame, with no drag
		/// threshold like the one Unity's EventSystem applies before OnBeginDrag.
		/// </summary>
		static string Drag(GameObject g, float dy)
		{
			Vector3 start = new Vector3(ScreenWidth / 2f, ScreenHeight / 2f, 0);
			Input.mousePosition = start;
			var e = new PointerEventData();
			Handle<IPointerDownHandler>(g, (h, p) => h.OnPointerDown(p), e);
			Step();
			Handle<IBeginDragHandler>(g, (h, p) => h.OnBeginDrag(p), e);
			int n = Math.Max(1, (int)Math.Ceiling(Math.Abs(dy) / 20f));
			for (int i = 1; i <= n; i++)
			{
				Input.mousePosition = start - new Vector3(0, dy * i / n, 0);
				Handle<IDragHandler>(g, (h, p) => h.OnDrag(p), e);
				Step();
			}
			Handle<IEndDragHandler>(g, (h, p) => h.OnEndDrag(p), e);
			Handle<IPointerUpHandler>(g, (h, p) => h.OnPointerUp(p), e);
			Step();
			return "";
		}

		static void Show(GameObject g, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (Component c in g.comps)
			{
				if (c.destroyed) continue;
				if (c is Text t) sb.Append(" \"").Append((t.text ?? "").Replace("\n", "\\n")).Append('"');
				else if (c is Button b) sb.Append(b.interactable ? " [button]" : " [button, not interactable]");
				else if (c is Image i && i.sprite != null) sb.Append(" [sprite ").Append(i.sprite.name).Append(']');
				else if (c is Slider s) sb.Append(" [slider ").Append(s.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)).Append(']');
			}
			sb.Append('\n');
			foreach (Transform k in g.tr.kids) if (k.go.activeSelf && !k.go.destroyed) Show(k.go, depth + 1, sb);
		}

		// NAME, a/b/NAME path (matched against the end of an object's path), optional #N (1-based) among active objects.
		internal static GameObject Lookup(string name, out string error)
		{
			int nth = 1, hash = name.LastIndexOf('#');
			string n = name;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k)) { nth = k; n = name.Substring(0, hash); }
			string[] parts = n.Split('/');
			int count = 0;
			foreach (GameObject g in Scene.Live())
			{
				if (!g.activeInHierarchy) continue;
				Transform t = g.tr;
				bool ok = true;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
					if (t == null || t.go.name != parts[i]) { ok = false; break; }
				if (ok && ++count == nth) { error = null; return g; }
			}
			error = "no active object " + name;
			return null;
		}

		public static GameObject Prefab(string path)
		{
			string n = path == null ? "Prefab" : path.Substring(path.LastIndexOf('/') + 1);
			GameObject g = new GameObject(n) { asset = true };
			if (path != null) prefabs[path] = g;
			return g;
		}
		internal static GameObject FindPrefab(string path) { prefabs.TryGetValue(path, out GameObject g); return g; }

		public static void Reset()
		{
			Scene.Reset();
			prefabs.Clear();
			longPress.Clear();
			lock (later) later.Clear();
			Input.keys.Clear();
			Input.mousePosition = Vector3.zero;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Quit = false;
			AndroidActivityStandIn.Reset();
			PlayerPrefs.Load();
		}
	}
}
