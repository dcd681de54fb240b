// Stand-in for the Unity engine's player loop: lifecycle calls, coroutines, Invoke, SendMessage, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		internal class Timer { public MonoBehaviour owner; public string method; public float due; }
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Timer> invokes = new List<Timer>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Finds an instance method by name (any access, base classes too); args: -1 = 0 or 1 parameter, else exact count.
		internal static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(All))
					if (x.Name == name && (args < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == args)) { m = x; break; }
			return methods[key] = m;
		}

		internal static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static void Call(Component c, string name)
		{
			MethodInfo m = Method(c.GetType(), name, 0);
			if (m != null) Run(() => m.Invoke(c, null));
		}
		internal static void Send(GameObject g, string name, object arg)
		{
			bool found = false;
			if (g.activeInHierarchy) foreach (Component c in g.comps.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = Method(c.GetType(), name, -1);
				if (m == null) continue;
				found = true;
				object[] a = m.GetParameters().Length == 1 ? new[] { arg } : null;
				Run(() => m.Invoke(c, a));
			}
			if (!found) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (Transform k in g.tr.kids.ToArray()) foreach (GameObject x in Tree(k.go)) yield return x;
		}
		internal static IEnumerable<GameObject> Live()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.asset && g.tr.parent == null) foreach (GameObject x in Tree(g)) yield return x;
		}
		internal static Object FindOfType(Type t)
		{
			foreach (GameObject g in Live()) if (g.activeInHierarchy) { Component c = g.GetComponent(t); if (c != null) return c; }
			return null;
		}

		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.destroyed) Call(c, "OnEnable");
		}
		// Applies a change that may (de)activate g's subtree and runs Awake/OnEnable/OnDisable for what changed.
		internal static void ChangeActive(GameObject g, Action change)
		{
			var before = new HashSet<GameObject>();
			foreach (GameObject x in Tree(g)) if (!x.asset && x.activeInHierarchy) before.Add(x);
			change();
			if (g.asset) return;
			foreach (GameObject x in Tree(g))
			{
				bool now = x.activeInHierarchy;
				if (now == before.Contains(x)) continue;
				foreach (Component c in x.comps.ToArray())
				{
					if (c.destroyed) continue;
					if (now) Activate(c);
					else if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
				}
				if (!now) coroutines.RemoveAll(r => r.owner.go == x);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			if (co.done || co.owner.destroyed) { co.done = true; return; }
			// Only a WWW that is not done holds a coroutine back; any other yielded value resumes
			// it on the next frame, including a WaitForSeconds or another Coroutine, whereas Unity
			// waits for the time to pass or for the nested routine to finish.
			if (co.wait is WWW w && !w.isDone) return;
			co.wait = null;
			bool more = false;
			try { more = co.routine.MoveNext(); }
			catch (Exception x) { Report(x); co.done = true; return; }
			if (!more) { co.done = true; return; }
			co.wait = co.routine.Current;
		}

		internal static void QueueDestroy(Object o, float t) { if (!Object.Dead(o)) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject g)
			{
				List<GameObject> all = new List<GameObject>(Tree(g));
				foreach (GameObject x in all)
				{
					bool active = !x.asset && x.activeInHierarchy;
					foreach (Component c in x.comps.ToArray()) DestroyComponent(c, active);
				}
				if (g.tr.parent != null) g.tr.parent.kids.Remove(g.tr);
				foreach (GameObject x in all) { x.destroyed = true; objects.Remove(x); }
			}
			else if (o is Component c)
			{
				// Destroying a Transform here destroys its whole object, whereas Unity refuses and
				// logs an error telling the caller to destroy the GameObject instead.
				if (c is Transform) { DestroyNow(c.go); return; }
				DestroyComponent(c, !c.go.asset && c.go.activeInHierarchy);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			if (c is MonoBehaviour mb) { coroutines.RemoveAll(r => r.owner == mb); invokes.RemoveAll(t => t.owner == mb); }
		}

		internal static void Frame(float dt)
		{
			// Start for every active, enabled behaviour that has not started (also those created by a Start).
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (GameObject g in Live())
					foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour b && !b.started && !b.destroyed && b.awoken && b.enabled && g.activeInHierarchy) { any = true; b.started = true; Call(b, "Start"); }
				if (!any) break;
			}
			foreach (GameObject g in Live())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour b && b.started && !b.destroyed && b.enabled && g.activeInHierarchy) Call(b, "Update");
			foreach (Coroutine co in coroutines.ToArray()) Advance(co);
			coroutines.RemoveAll(c => c.done);
			foreach (Timer t in invokes.ToArray())
			{
				if (t.due > Time.time + 1e-4f || !invokes.Contains(t)) continue;
				invokes.Remove(t);
				if (t.owner.destroyed) continue;
				MethodInfo m = Method(t.owner.GetType(), t.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Run(() => m.Invoke(t.owner, null));
			}
			foreach (GameObject g in Live())
				if (g.activeInHierarchy) foreach (Component c in g.comps.ToArray()) if (c is Behaviour b && b.enabled && !b.destroyed) b.Tick(dt);
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time + 1e-4f) { doomed.Remove(d); DestroyNow(d.Key); }
		}

		// Instantiate: copies the tree, remapping references inside it to the copies.
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject dst = CopyTree(src, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
			dst.name = src.name + "(Clone)";
			foreach (GameObject g in Tree(dst)) g.asset = false;
			if (dst.activeInHierarchy) foreach (GameObject g in Tree(dst)) if (g.activeInHierarchy) foreach (Component c in g.comps.ToArray()) if (!c.destroyed) Activate(c);
			return original is Component oc ? (Object)map[oc] : dst;
		}
		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject d = new GameObject(s.name) { asset = true, selfActive = s.selfActive };
			map[s] = d;
			foreach (Component c in s.comps)
			{
				if (c.destroyed) continue;
				Component n = c is Transform ? d.tr : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { n.go = d; d.comps.Add(n); }
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			if (parent != null) { d.tr.parentT = parent; parent.kids.Add(d.tr); }
			foreach (Transform k in s.tr.kids) CopyTree(k.go, d.tr, map, pairs);
			return d;
		}
		static readonly object Keep = new object();
		static void CopyFields(object s, object d, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(All))
				{
					// Every instance field is copied here, including private fields without
					// [SerializeField] and fields marked [NonSerialized]; Unity clones through
					// serialization, so in Unity such fields keep what the new instance's
					// initializers set.
					if (f.IsDefined(typeof(NoCopyAttribute)) || f.IsInitOnly && !f.FieldType.IsValueType) continue;
					object v = Map(f.GetValue(s), map, depth);
					if (v != Keep) f.SetValue(d, v);
				}
		}
		static object Map(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is UnityEngine.Events.UnityEventBase ev) return ev.CloneFor(x => map.TryGetValue(x, out object y) ? y : x);
			if (depth > 7) return Keep;
			if (v is Array a && a.Rank == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object x = Map(a.GetValue(i), map, depth + 1); if (x != Keep) n.SetValue(x, i); }
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) { object x = Map(e, map, depth + 1); n.Add(x == Keep ? null : x); }
				return n;
			}
			if (v is Array) return Keep; // the engine does not serialize multidimensional arrays
			// Plain [Serializable] classes of the game or the engine are copied by value, as the engine serializes them;
			// other references (dictionaries, delegates, ...) keep what the new instance's constructor made.
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				ConstructorInfo ci = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ci != null) ci.Invoke(n, null);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return Keep;
		}

		internal static void Reset()
		{
			for (int i = 0; i < 5 && objects.Count > 0; i++)
				foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.parent == null) Run(() => DestroyNow(g));
			objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
		}
	}
}
