/*
 * Builds scene objects in code: Go makes a GameObject, optionally parented and inactive, and the
 * other helpers put one component on top of it, so Text, Image and Button each return a new child
 * of the given parent with its component already set up.
 */
using UnityEngine;
using UnityEngine.UI;

// Small helpers the start uses to build the scene's objects (the engine's scene file did this).
public static class Ui
{
	public static GameObject Go(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.SetParent(parent.transform, false);
		if(!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static Text Text(string name, GameObject parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, GameObject parent, string sprite = null)
	{
		Image i = Add<Image>(name, parent);
		// With no sprite name given, the image's own name labels its 1x1 blank sprite.
		i.sprite = Blank(sprite ?? name);
		return i;
	}

	public static Button Button(string name, GameObject parent, UnityEngine.Events.UnityAction onClick = null)
	{
		GameObject go = Add<Image>(name, parent).gameObject;
		go.AddComponent<Animator>();
		Button b = go.AddComponent<Button>();
		if(onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Animation Anim(GameObject go, params string[] clips)
	{
		Animation a = go.GetComponent<Animation>();
		if(a == null) a = go.AddComponent<Animation>();
		// An Animation already on the object is reused, and a clip name given twice goes through
		// AddClip again under the same name.
		foreach(string c in clips) { AnimationClip clip = new AnimationClip(); clip.name = c; a.AddClip(clip, c); }
		return a;
	}

	public static Sprite Blank(string name)
	{
		Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		s.name = name;
		return s;
	}
}
