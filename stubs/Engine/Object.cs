// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] internal class NoCopyAttribute : Attribute { }

	public class Object
	{
		[NoCopy] internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }
		internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? destroyed : o is Object u && this == u; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		/// <summary>
		/// This gives the short type name, as in "Cube (GameObject)", whereas Unity prints the
		/// namespace-qualified name, as in "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public static Object Instantiate(Object original) { return Scene.Clone(original); }
		public static void Destroy(Object obj) { Scene.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Scene.QueueDestroy(obj, t); }
		public static Object FindObjectOfType(Type type) { return Scene.FindOfType(type); }
		public static T FindObjectOfType<T>() where T : Object { return (T)Scene.FindOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		[NoCopy] internal List<Component> comps = new List<Component>();
		[NoCopy] internal bool asset;
		internal bool selfActive = true;
		[NoCopy] internal Transform tr;

		public GameObject(string name)
		{
			this.name = name;
			// Every new object here gets a RectTransform, whereas Unity gives a new GameObject a
			// plain Transform unless a UI component replaces it with a RectTransform.
			tr = new RectTransform();
			tr.go = this;
			comps.Add(tr);
			Scene.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return !destroyed && selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (value == selfActive) return;
			Scene.ChangeActive(this, () => selfActive = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (!asset && activeInHierarchy) Scene.Activate(c);
			return c;
		}
		public Component GetComponent(Type t)
		{
			foreach (Component c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { foreach (Component c in comps) if (!c.destroyed && c is T x) return x; return default(T); }
		public T[] GetComponents<T>() { List<T> l = new List<T>(); foreach (Component c in comps) if (!c.destroyed && c is T x) l.Add(x); return l.ToArray(); }
		public void SendMessage(string methodName) { Scene.Send(this, methodName, null); }
		public void SendMessage(string methodName, object value) { Scene.Send(this, methodName, value); }
	}

	public class Component : Object
	{
		[NoCopy] internal GameObject go;
		[NoCopy] internal bool awoken, started;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled) return;
				_enabled = value;
				if (awoken && !go.asset && go.activeInHierarchy) Scene.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
		internal virtual void Tick(float dt) { }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Scene.Method(GetType(), methodName, 0);
			return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void Invoke(string methodName, float time) { Scene.invokes.Add(new Scene.Timer { owner = this, method = methodName, due = Time.time + time }); }
	}

	public class Transform : Component, IEnumerable
	{
		[NoCopy] internal Transform parentT;
		[NoCopy] internal List<Transform> kids = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentT; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(kids).GetEnumerator(); }
		public void SetParent(Transform p) { SetParent(p, true); }
		/// <summary>
		/// worldPositionStays is ignored and localPosition is kept, so the world position moves
		/// with the new parent; Unity, when it is true, changes the local values so that the world
		/// position stays the same.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentT)) return;
			Scene.ChangeActive(go, () =>
			{
				if (parentT != null) parentT.kids.Remove(this);
				parentT = p;
				if (p != null) { p.kids.Add(this); if (p.go.asset) foreach (GameObject g in Scene.Tree(go)) g.asset = true; }
			});
		}
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform f = null;
				foreach (Transform k in t.kids) if (k.go.name == part) { f = k; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public void SetAsFirstSibling() { if (parentT == null) return; parentT.kids.Remove(this); parentT.kids.Insert(0, this); }
		internal Vector3 lossyScale { get { Vector3 s = parentT == null ? Vector3.one : parentT.lossyScale; return Vector3.Scale(s, localScale); } }
		public Vector3 position
		{
			// The world position here combines only parent positions and scales; Unity also
			// applies parent rotations, which this stub does not have.
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set
			{
				if (parentT == null) { localPosition = value; return; }
				Vector3 s = parentT.lossyScale, d = value - parentT.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal bool done;
	}
}
