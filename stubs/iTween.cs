// Stand-in for the iTween tween plug-in, which cannot be had here: a small replacement written from
// the game's calls. Each tween is a component on its target that moves, scales or fades it a little
// every frame (after its delay, in scaled time unless "ignoretimescale"), ping-pongs if asked, and
// when it ends sends onComplete, with oncompleteparams, to onCompleteTarget. Keys are read in any case.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, linear, easeOutQuad, easeInOutQuad, easeInOutBack }
	public enum LoopType { none, pingPong }

	enum Kind { MoveBy, MoveTo, ScaleTo, FadeTo }

	Kind kind;
	Hashtable args;
	float delay, time, elapsed;
	bool running, stopped;
	Vector3 from, to;
	float fromAlpha, toAlpha;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeTo); }

	/// <summary>Ends every tween on the target, without its onComplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	public static int Count(GameObject target)
	{
		return Array.FindAll(target.GetComponents<iTween>(), t => !t.stopped).Length;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.delay = Convert.ToSingle(Get(args, "delay") ?? 0f);
	}

	static object Get(Hashtable args, string key)
	{
		foreach (DictionaryEntry entry in args)
			if (string.Equals((string)entry.Key, key, StringComparison.OrdinalIgnoreCase)) return entry.Value;
		return null;
	}

	float Amount(string key) { return Convert.ToSingle(Get(args, key) ?? 0f); }

	// The start values are taken when the tween begins, after its delay.
	void Begin()
	{
		switch (kind)
		{
			case Kind.MoveBy:
				from = transform.localPosition;
				to = from + new Vector3(Amount("x"), Amount("y"), Amount("z"));
				break;
			case Kind.MoveTo:
				from = transform.position;
				to = (Vector3)Get(args, "position");
				break;
			case Kind.ScaleTo:
				from = transform.localScale;
				to = (Vector3)Get(args, "scale");
				break;
			case Kind.FadeTo:
				fromAlpha = renderer != null ? renderer.material.color.a : 1;
				toAlpha = Amount("alpha");
				break;
		}
		object speed = Get(args, "speed");
		time = speed != null ? Vector3.Distance(from, to) / Convert.ToSingle(speed) : Convert.ToSingle(Get(args, "time") ?? 1f);
		running = true;
	}

	void Update()
	{
		if (stopped) return;
		float dt = Get(args, "ignoretimescale") is bool && (bool)Get(args, "ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0)
		{
			delay -= dt;
			return;
		}
		if (!running) Begin();
		elapsed += dt;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(Ease(t));
		if (t < 1) return;

		// Only the LoopType enum value turns on ping-pong here, unlike iTween, which also accepts
		// the loop type as a string.
		if (Equals(Get(args, "looptype"), LoopType.pingPong))
		{
			Vector3 swap = from;
			from = to;
			to = swap;
			elapsed = 0;
			return;
		}
		stopped = true;
		Destroy(this);
		object method = Get(args, "oncomplete");
		if (method != null)
		{
			GameObject target = (Get(args, "oncompletetarget") as GameObject) ?? gameObject;
			target.SendMessage((string)method, Get(args, "oncompleteparams"));
		}
	}

	void Apply(float e)
	{
		switch (kind)
		{
			case Kind.MoveBy: transform.localPosition = Vector3.Lerp(from, to, e); break;
			case Kind.MoveTo: transform.position = Vector3.Lerp(from, to, e); break;
			case Kind.ScaleTo: transform.localScale = Vector3.Lerp(from, to, e); break;
			case Kind.FadeTo:
				foreach (Renderer r in GetComponentsInChildren<Renderer>())
				{
					Color c = r.material.color;
					r.material.color = new Color(c.r, c.g, c.b, fromAlpha + (toAlpha - fromAlpha) * e);
				}
				break;
		}
	}

	float Ease(float t)
	{
		object type = Get(args, "easetype");
		// An ease type given as a string falls back to easeOutExpo here, unlike iTween, which also
		// accepts ease types by name.
		switch (type is EaseType ? (EaseType)type : EaseType.easeOutExpo)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutQuad: return t * (2 - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case EaseType.easeInOutBack:
				const float s = 1.70158f * 1.525f;
				return t < 0.5f
					? (2 * t) * (2 * t) * ((s + 1) * 2 * t - s) / 2
					: ((2 * t - 2) * (2 * t - 2) * ((s + 1) * (2 * t - 2) + s) + 2) / 2;
			default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
		}
	}
}
