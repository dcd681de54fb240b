// Stand-in for the iTween plug-in: Hash, MoveBy and ShakePosition, run as a component on the frame loop (linear easing).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool shake, isLocal, running;
	Vector3 amount, start, moved;
	float time = 1f, delay, elapsed;
	string onComplete;
	GameObject onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, false); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, true); }

	static float F(Hashtable h, string key, float dflt) { return h.Contains(key) ? System.Convert.ToSingle(h[key]) : dflt; }
	static void Launch(GameObject target, Hashtable h, bool shake)
	{
		// A new shake replaces one still running on the object, which first puts it back.
		if (shake) foreach (iTween old in target.GetComponents<iTween>())
				if (old.shake && old.enabled) { if (old.running) old.Pos = old.start; old.enabled = false; Destroy(old); }
		iTween t = target.AddComponent<iTween>();
		t.shake = shake;
		t.amount = new Vector3(F(h, "x", 0), F(h, "y", 0), F(h, "z", 0));
		t.time = F(h, "time", 1f);
		t.delay = F(h, "delay", 0);
		t.isLocal = h.Contains("isLocal") ? (bool)h["isLocal"] : false;
		t.onComplete = h["onComplete"] as string;
		t.onCompleteTarget = h["onCompleteTarget"] as GameObject ?? target;
	}

	Vector3 Pos { get { return isLocal ? transform.localPosition : transform.position; } set { if (isLocal) transform.localPosition = value; else transform.position = value; } }

	void Update()
	{
		if (!running)
		{
			if ((delay -= Time.deltaTime) > 0) return;
			running = true;
			start = Pos;
		}
		elapsed += Time.deltaTime;
		float k = time <= 0 ? 1 : Mathf.Clamp01(elapsed / time);
		if (shake)
		{
			// Shakes by up to the amount, dying down, and ends where it started.
			float d = 1 - k;
			Pos = k >= 1 ? start : start + new Vector3(amount.x * Random.Range(-1f, 1f), amount.y * Random.Range(-1f, 1f), amount.z * Random.Range(-1f, 1f)) * d;
		}
		else
		{
			// Moves by the part of the amount that is due, so other changes to the position in the meantime are kept.
			Vector3 due = amount * k;
			Pos = Pos + (due - moved);
			moved = due;
		}
		if (k < 1) return;
		Destroy(this);
		if (onComplete != null && onCompleteTarget != null) onCompleteTarget.SendMessage(onComplete);
	}
}
