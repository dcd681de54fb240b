// Stand-in for the Unity engine's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer events (UnityEngine.EventSystems); no renderer.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<UnityAction> listeners = new List<UnityAction>();
		// A copy keeps listeners bound to an object (remapped into the copied tree); closures stay behind, as runtime listeners do.
		internal UnityEventBase CloneFor(Func<object, object> map)
		{
			UnityEventBase n = (UnityEventBase)MemberwiseClone();
			n.listeners = new List<UnityAction>();
			foreach (UnityAction a in listeners)
				if (a.Target is Object o && !a.Method.IsStatic && a.Method.DeclaringType.IsInstanceOfType(map(o)))
					n.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map(o), a.Method));
			return n;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
	public class PointerEventData { }
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public int fontSize = 14;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		// Sizes from the text: glyphs half as wide as the font size, lines 1.15 font sizes high, wrapped at the rect's width.
		public float preferredWidth
		{
			get { float w = 0; foreach (string l in m_Text.Split('\n')) w = Math.Max(w, l.Length * fontSize * 0.5f); return w; }
		}
		public float preferredHeight
		{
			get
			{
				float width = rectTransform.sizeDelta.x;
				int lines = 0;
				foreach (string l in m_Text.Split('\n'))
					lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * fontSize * 0.5f / width)) : 1;
				return lines * fontSize * 1.15f;
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Animator animator { get { return GetComponent<Animator>(); } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// Nothing in this stub raises onClick; Unity's Button invokes it on a pointer click or a
		/// submit while the button is active and interactable.
		/// </summary>
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		float m_Value;
		/// <summary>
		/// This always clamps to 0..1 and raises no event, whereas Unity's Slider clamps to its
		/// minValue and maxValue (0 and 1 by default) and invokes onValueChanged when the value
		/// changes.
		/// </summary>
		public float value { get { return m_Value; } set { m_Value = Math.Clamp(value, 0f, 1f); } }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public Vector2 cellSize = new Vector2(100, 100);
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public abstract class BaseVertexEffect : UIBehaviour
	{
		public abstract void ModifyVertices(List<UIVertex> verts);
	}
}
