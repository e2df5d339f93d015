// Stand-in for the iTween asset: a tween is an iTween component on the object it moves or scales,
// and its Update does the work. Keys are read without regard to case.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeInOutCubic, easeOutBack, easeInOutBack }

	public enum LoopType { none, loop, pingPong }

	bool move, begun;
	Vector3 from, to;
	float time = 1, delay, elapsed;
	EaseType easeType;
	LoopType loopType;
	string oncomplete;
	GameObject oncompletetarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, true, args); }

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, false, args); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, false, args);
		tween.to = target.transform.localScale;
		target.transform.localScale = tween.from;
		tween.begun = true;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.components.OfType<iTween>().ToList()) {
			Destroy(tween);
		}
	}

	static iTween Launch(GameObject target, bool move, Hashtable args)
	{
		foreach (iTween old in target.components.OfType<iTween>().Where(t => t.move == move).ToList()) {
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.move = move;
		tween.from = tween.to = (Vector3)Get(args, move ? "position" : "scale");
		tween.time = Convert.ToSingle(Get(args, "time") ?? 1f);
		tween.delay = Convert.ToSingle(Get(args, "delay") ?? 0f);
		// With no easetype given, the tween runs linear here, whereas iTween's default is
		// easeOutExpo.
		tween.easeType = (EaseType)(Get(args, "easetype") ?? EaseType.linear);
		tween.loopType = (LoopType)(Get(args, "looptype") ?? LoopType.none);
		tween.oncomplete = (string)Get(args, "oncomplete");
		tween.oncompletetarget = (GameObject)Get(args, "oncompletetarget") ?? target;
		return tween;
	}

	static object Get(Hashtable args, string key)
	{
		return args.Keys.Cast<string>().Where(k => k.ToLower() == key).Select(k => args[k]).FirstOrDefault();
	}

	void Update()
	{
		if (delay > 0) {
			delay -= Time.deltaTime;
			return;
		}
		if (!begun) {
			begun = true;
			from = move ? transform.position : transform.localScale;
		}
		elapsed += Time.deltaTime;
		float t = time > 0 ? Math.Min(elapsed / time, 1) : 1;
		Vector3 value = from + (to - from) * Ease(t);
		if (move) {
			transform.position = value;
		} else {
			transform.localScale = value;
		}
		if (t < 1) {
			return;
		}
		// LoopType.loop is not handled and ends like none, whereas iTween restarts a looping tween
		// from its start.
		if (loopType == LoopType.pingPong) {
			Vector3 start = from;
			from = to;
			to = start;
			elapsed = 0;
			return;
		}
		Destroy(this);
		if (oncomplete != null) {
			oncompletetarget.SendMessage(oncomplete);
		}
	}

	float Ease(float t)
	{
		const float s = 1.70158f;
		switch (easeType) {
		case EaseType.easeInQuad:
			return t * t;
		case EaseType.easeInOutCubic:
			return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
		case EaseType.easeOutBack:
			return 1 + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
		case EaseType.easeInOutBack:
			const float s2 = s * 1.525f;
			return t < 0.5f ? 2 * t * t * ((s2 + 1) * 2 * t - s2) : (float)(Math.Pow(2 * t - 2, 2) * ((s2 + 1) * (2 * t - 2) + s2) + 2) / 2;
		default:
			return t;
		}
	}
}
