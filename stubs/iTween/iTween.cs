// Stand-in for the iTween tweening library: each call adds an iTween component to the target that
// tweens it in Update over Time.deltaTime and removes itself when done. Covers the calls the game
// makes: MoveTo, ScaleTo, ScaleFrom, RotateTo, ValueTo (float), FadeTo, ShakePosition, Stop, Count,
// Hash; keys time, speed, delay, easetype, position/x/y/z, scale, rotation, from, to, onupdate(target),
// oncomplete(target). Without easetype a tween eases out exponentially (easeOutExpo).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutQuad, easeOutExpo, easeInBack, easeOutBack, easeOutBounce }

	string type; // move, scale, rotate, value, color, shake
	Hashtable args;
	float time = 1, delay, elapsed;
	EaseType easeType = EaseType.easeOutExpo;
	bool started, done;
	Vector3 from, to;
	Renderer[] renderers;
	float[] alphas;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		// With an odd count the last argument is silently dropped, unlike iTween, which logs an
		// error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", args);
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args);
	public static void FadeTo(GameObject target, float alpha, float time) => Launch(target, "color", Hash("alpha", alpha, "time", time));
	public static void ShakePosition(GameObject target, Vector3 amount, float time) => Launch(target, "shake", Hash("amount", amount, "time", time));

	// Jumps to the given scale now and tweens back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = (Hashtable)args.Clone();
		Vector3 s = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		args["scale"] = s;
		ScaleTo(target, args);
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		var t = target.AddComponent<iTween>();
		t.type = type;
		t.args = args;
		if (args.Contains("time")) t.time = ToFloat(args["time"]);
		if (args.Contains("delay")) t.delay = ToFloat(args["delay"]);
		// easetype must be an EaseType value here; a string name, which iTween also accepts,
		// throws InvalidCastException.
		if (args.Contains("easetype")) t.easeType = (EaseType)args["easetype"];
	}

	public static int Count(GameObject target) => Array.FindAll(target.GetComponents<iTween>(), t => !t.done).Length;

	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (includechildren) foreach (Transform c in target.transform) Stop(c.gameObject, true);
	}

	static float ToFloat(object o) => Convert.ToSingle(o);

	static Vector3 Target(Vector3 v, Hashtable a, string key)
	{
		if (a.Contains(key)) return (Vector3)a[key];
		if (a.Contains("x")) v.x = ToFloat(a["x"]);
		if (a.Contains("y")) v.y = ToFloat(a["y"]);
		if (a.Contains("z")) v.z = ToFloat(a["z"]);
		return v;
	}

	void Dispose()
	{
		done = true;
		Destroy(this);
	}

	void Update()
	{
		if (done) return;
		if (delay > 0) { delay -= Time.deltaTime; return; }
		if (!started) Begin();
		elapsed += Time.deltaTime;
		float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(p);
		if (p < 1) return;
		Dispose();
		// The message is sent with null as its argument; oncompleteparams, which iTween passes
		// along, is ignored here.
		if (args.Contains("oncomplete"))
			MessageTarget("oncompletetarget").SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
	}

	GameObject MessageTarget(string key) => args.Contains(key) ? (GameObject)args[key] : gameObject;

	// Takes the start values when the tween starts (after its delay); a newer tween of the same kind
	// on the object replaces a running one.
	void Begin()
	{
		started = true;
		if (type != "value")
			foreach (var t in GetComponents<iTween>())
				if (t != this && t.started && !t.done && t.type == type) t.Dispose();
		Transform tr = transform;
		switch (type)
		{
			case "move": from = tr.position; to = Target(from, args, "position"); break;
			case "scale": from = tr.localScale; to = Target(from, args, "scale"); break;
			case "rotate":
				from = tr.eulerAngles;
				// rotation must be a Vector3 here; iTween also accepts a Transform, which this
				// cast rejects.
				to = (Vector3)args["rotation"];
				to = new Vector3(Clerp(from.x, to.x, 1), Clerp(from.y, to.y, 1), Clerp(from.z, to.z, 1));
				break;
			// from and to must convert to float; iTween's ValueTo also tweens Vector2, Vector3,
			// Color and Rect values, which throw InvalidCastException here.
			case "value": from = new Vector3(ToFloat(args["from"]), 0); to = new Vector3(ToFloat(args["to"]), 0); break;
			case "shake": from = tr.position; to = (Vector3)args["amount"]; break;
			case "color":
				renderers = GetComponentsInChildren<Renderer>();
				alphas = Array.ConvertAll(renderers, r => r.material.color.a);
				break;
		}
		if (args.Contains("speed")) time = Vector3.Distance(from, to) / ToFloat(args["speed"]);
	}

	void Apply(float p)
	{
		float e = Ease(p);
		Vector3 v = from + (to - from) * e;
		switch (type)
		{
			case "move": transform.position = v; break;
			case "scale": transform.localScale = v; break;
			case "rotate": transform.rotation = Quaternion.Euler(v); break;
			case "value":
				MessageTarget("onupdatetarget").SendMessage((string)args["onupdate"], v.x, SendMessageOptions.DontRequireReceiver);
				break;
			case "shake":
				float d = 1 - p;
				transform.position = from + new Vector3(UnityEngine.Random.Range(-to.x * d, to.x * d),
					UnityEngine.Random.Range(-to.y * d, to.y * d), UnityEngine.Random.Range(-to.z * d, to.z * d));
				break;
			case "color":
				for (int i = 0; i < renderers.Length; i++)
				{
					Color c = renderers[i].material.color;
					c.a = alphas[i] + (ToFloat(args["alpha"]) - alphas[i]) * e;
					renderers[i].material.color = c;
				}
				break;
		}
	}

	// The end angle nearest to start that equals end modulo 360.
	static float Clerp(float start, float end, float value)
	{
		float diff = end - start;
		if (diff < -180) diff += 360 * Mathf.Ceil((-180 - diff) / 360);
		else if (diff > 180) diff -= 360 * Mathf.Ceil((diff - 180) / 360);
		return start + diff * value;
	}

	float Ease(float p)
	{
		const float s = 1.70158f;
		switch (easeType)
		{
			case EaseType.easeOutQuad: return -p * (p - 2);
			case EaseType.easeOutExpo: return p >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * p);
			case EaseType.easeInBack: return p * p * ((s + 1) * p - s);
			case EaseType.easeOutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
			case EaseType.easeOutBounce:
				if (p < 1 / 2.75f) return 7.5625f * p * p;
				if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + .75f; }
				if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + .9375f; }
				p -= 2.625f / 2.75f; return 7.5625f * p * p + .984375f;
			default: return p;
		}
	}
}
