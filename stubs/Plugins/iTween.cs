// Stand-in for the iTween plug-in: MoveTo/ScaleTo/RotateTo/RotateBy as a component that eases the
// transform from its value at the start to the target over "time" after "delay", frame by frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only six of iTween's ease types exist here, so iTween's other names, such as linear or
	/// spring, cannot be used.
	/// </summary>
	public enum EaseType { easeInOutQuad, easeInOutCubic, easeOutQuart, easeInExpo, easeOutExpo, easeInOutBack }

	private enum Kind { Move, Scale, Rotate }

	private Kind kind;
	private bool by, isLocal, running, done;
	private Hashtable args = new Hashtable();
	private float time, delay, elapsed;
	private EaseType ease;
	private Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd last argument is dropped here, while iTween logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// As in iTween: sets the object up with an empty move.
	public static void Init(GameObject target) { Launch(target, Kind.Move, false, Hash("time", 0f, "islocal", true)); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, false, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, false, args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, false, args); }
	// Amounts are whole turns (1 = 360 degrees), about the object's own axes.
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, true, args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish();
	}

	private static void Launch(GameObject target, Kind kind, bool by, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.by = by;
		foreach (DictionaryEntry e in args) t.args[e.Key.ToString().ToLower()] = e.Value;
		t.time = t.Num("time", 1f);
		t.delay = t.Num("delay", 0f);
		t.isLocal = t.args["islocal"] is bool b && b;
		// An easetype given as a string falls back to easeOutExpo here, unlike iTween, which also
		// accepts the name; keys such as oncomplete and looptype are stored but never read.
		t.ease = t.args["easetype"] is EaseType et ? et : EaseType.easeOutExpo;
	}

	private float Num(string key, float def) { return args.Contains(key) ? Convert.ToSingle(args[key]) : def; }

	private void Finish()
	{
		done = true;
		Destroy(this);
	}

	void Update()
	{
		if (done) return;
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = time > 0f ? Math.Min(1f, elapsed / time) : 1f;
		Apply(p >= 1f ? 1f : Ease(p));
		if (p >= 1f) Finish();
	}

	// Values are read when the tween starts (after its delay); a running tween of the same kind is replaced.
	private void Begin()
	{
		running = true;
		foreach (iTween t in GetComponents<iTween>())
			if (t != this && t.running && !t.done && t.kind == kind) t.Finish();
		Transform tr = transform;
		switch (kind)
		{
		case Kind.Move: from = isLocal ? tr.localPosition : tr.position; break;
		case Kind.Scale: from = tr.localScale; break;
		default: from = by || isLocal ? tr.localEulerAngles : tr.eulerAngles; break;
		}
		if (by)
		{
			to = from + new Vector3(Num("x", 0f), Num("y", 0f), Num("z", 0f)) * 360f;
			return;
		}
		// Every kind takes its target only from "position" or from x, y and z, so the "scale" and
		// "rotation" keys that iTween uses for ScaleTo and RotateTo are ignored.
		to = args["position"] is Vector3 pos ? pos : from;
		if (!args.Contains("position"))
			to = new Vector3(Num("x", from.x), Num("y", from.y), Num("z", from.z));
	}

	private void Apply(float e)
	{
		Transform tr = transform;
		switch (kind)
		{
		case Kind.Move:
			if (isLocal) tr.localPosition = from + (to - from) * e; else tr.position = from + (to - from) * e;
			break;
		case Kind.Scale:
			tr.localScale = from + (to - from) * e;
			break;
		default:
			// RotateTo takes the short way round each axis.
			Vector3 r = by ? from + (to - from) * e : new Vector3(Clerp(from.x, to.x, e), Clerp(from.y, to.y, e), Clerp(from.z, to.z, e));
			if (by || isLocal) tr.localEulerAngles = r; else tr.eulerAngles = r;
			break;
		}
	}

	private static float Clerp(float a, float b, float e)
	{
		float d = ((b - a) % 360f + 540f) % 360f - 180f;
		return a + d * e;
	}

	// Eased share (0..1) of the way at progress p (0..1), as iTween's curves.
	private float Ease(float p)
	{
		float v = p * 2f;
		switch (ease)
		{
		case EaseType.easeInOutQuad: return v < 1f ? v * v / 2f : -((v - 1f) * (v - 3f) - 1f) / 2f;
		case EaseType.easeInOutCubic: return v < 1f ? v * v * v / 2f : ((v - 2f) * (v - 2f) * (v - 2f) + 2f) / 2f;
		case EaseType.easeOutQuart: return 1f - (p - 1f) * (p - 1f) * (p - 1f) * (p - 1f);
		case EaseType.easeInExpo: return MathF.Pow(2f, 10f * (p - 1f));
		case EaseType.easeInOutBack:
			const float s = 1.70158f * 1.525f;
			if (v < 1f) return v * v * ((s + 1f) * v - s) / 2f;
			v -= 2f;
			return (v * v * ((s + 1f) * v + s) + 2f) / 2f;
		default: return 1f - MathF.Pow(2f, -10f * p);
		}
	}
}
