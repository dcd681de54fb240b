// Stand-in for the Unity engine's animation, audio, sprites and textures (clocks only: no renderer, no audio device).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = Animation.BlankLength;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length = Animation.BlankLength;
		public float time;
		public bool enabled;
	}

	public class Animation : Behaviour
	{
		// A blank clip (no curves, nothing to render) plays for this long.
		public const float BlankLength = 0.5f;
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { name = newName });
			s.length = clip != null ? clip.length : BlankLength;
		}
		public bool Play(string animation)
		{
			// An unknown name gets a blank 0.5-second clip and Play returns true; Unity returns
			// false when no clip has that name.
			if (this[animation] == null) AddClip(null, animation);
			foreach (AnimationState s in states) if (s.name != animation) { s.enabled = false; s.time = 0; }
			this[animation].enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		void OnDisable() { Stop(); }
		internal override void Tick(float dt)
		{
			foreach (AnimationState s in states)
				if (s.enabled && (s.time += dt) >= s.length) { s.enabled = false; s.time = 0; }
		}
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Animator calls do nothing here; Unity's Animator drives its controller's states and
		/// parameters.
		/// </summary>
		public void Play(string stateName) { }
		public void SetBool(string name, bool value) { }
	}

	public class AudioClip : Object
	{
		public float length = Animation.BlankLength;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		bool playing;
		public bool isPlaying { get { return playing; } }
		public void Play() { time = 0; playing = clip != null; }
		public void Stop() { time = 0; playing = false; }
		public void Pause() { playing = false; }
		void OnDisable() { playing = false; }
		internal override void Tick(float dt)
		{
			if (!playing || clip == null) { playing = false; return; }
			if ((time += dt) < clip.length) return;
			if (loop) time -= clip.length; else Stop();
		}
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}

	public class Sprite : Object
	{
		/// <summary>
		/// The texture, rect and pivot are ignored here.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = "" }; }
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
