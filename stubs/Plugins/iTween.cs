// Stand-in for the iTween tweening plug-in: MoveTo, ScaleTo and Stop run real tweens over time on a component added to the target and call oncomplete through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween. The static calls add one of these to the target; each frame it moves the
/// value from where the object was when the tween began (after any delay) to the goal, shaped by
/// the ease curve. Arguments (keys are case-insensitive):
/// "time" (seconds, default 1), "delay" (seconds), "easetype" (EaseType or its name, default
/// easeOutExpo), "looptype" (none, loop = restart from the start, pingPong = back and forth),
/// "islocal" (MoveTo: local position instead of world position), "ignoretimescale" (count real
/// time instead of game time), "position"/"scale" (Vector3 or Transform) and "x"/"y"/"z" (one
/// axis of the goal), "name", "oncomplete" with "oncompletetarget" (default: the tweened
/// object) and "oncompleteparams", and "onstart" likewise. A new tween of the same kind on an
/// object replaces the one running there. A looping tween calls oncomplete at the end of every
/// pass.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		easeInBack,
		easeOutBack,
		easeOutElastic,
		easeOutBounce,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>
	/// "move" or "scale".
	/// </summary>
	public string type;
	public string tweenName;
	public float time = 1f;
	public float delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public LoopType loopType = LoopType.none;
	public bool isLocal;
	public bool ignoreTimeScale;

	Hashtable args;
	bool running;
	bool stopped;
	bool reverse;
	float elapsed;
	float lastRealTime;
	Vector3 startValue;
	Vector3 endValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash: the arguments must come in key, value pairs");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	/// <summary>
	/// Stops every tween running on target, leaving it where it is.
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	static void Launch(GameObject target, string type, Hashtable rawArgs)
	{
		if (target == null)
		{
			Debug.LogError("iTween: no target to tween");
			return;
		}
		Hashtable args = new Hashtable();
		if (rawArgs != null)
		{
			foreach (DictionaryEntry entry in rawArgs)
			{
				args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
			}
		}
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (!old.stopped && old.type == type)
			{
				old.Dispose();
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(type, args);
	}

	void Setup(string tweenType, Hashtable tweenArgs)
	{
		type = tweenType;
		args = tweenArgs;
		tweenName = args.ContainsKey("name") ? Convert.ToString(args["name"]) : null;
		time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
		delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
		if (args.ContainsKey("easetype"))
		{
			easeType = ParseEnum(args["easetype"], EaseType.linear);
		}
		if (args.ContainsKey("looptype"))
		{
			loopType = ParseEnum(args["looptype"], LoopType.none);
		}
		isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		ignoreTimeScale = args.ContainsKey("ignoretimescale") && Convert.ToBoolean(args["ignoretimescale"]);
		lastRealTime = Time.realtimeSinceStartup;
		elapsed = 0f;
		running = false;
		if (delay <= 0f)
		{
			Begin();
		}
	}

	void Update()
	{
		if (stopped || args == null)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		if (!running)
		{
			delay -= delta;
			if (delay > 0f)
			{
				return;
			}
			// What is left of this frame after the delay ran out counts towards the tween.
			delta = -delay;
			delay = 0f;
			Begin();
			if (stopped)
			{
				return;
			}
		}
		elapsed += delta;
		Step();
	}

	void Begin()
	{
		running = true;
		startValue = Current();
		endValue = Goal(startValue);
		Callback("onstart");
		if (time <= 0f)
		{
			Apply(endValue);
			Finish();
		}
	}

	void Step()
	{
		while (!stopped)
		{
			float percent = time > 0f ? elapsed / time : 1f;
			if (percent < 1f)
			{
				Vector3 from = reverse ? endValue : startValue;
				Vector3 to = reverse ? startValue : endValue;
				Apply(from + (to - from) * Ease(easeType, percent));
				return;
			}
			Apply(reverse ? startValue : endValue);
			if (loopType == LoopType.none)
			{
				Finish();
				return;
			}
			elapsed -= time;
			if (loopType == LoopType.pingPong)
			{
				reverse = !reverse;
			}
			Callback("oncomplete");
		}
	}

	void Finish()
	{
		stopped = true;
		Callback("oncomplete");
		Destroy(this);
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	Vector3 Current()
	{
		if (type == "scale")
		{
			return transform.localScale;
		}
		return isLocal ? transform.localPosition : transform.position;
	}

	void Apply(Vector3 value)
	{
		if (type == "scale")
		{
			transform.localScale = value;
		}
		else if (isLocal)
		{
			transform.localPosition = value;
		}
		else
		{
			transform.position = value;
		}
	}

	/// <summary>
	/// The goal: the whole vector from "position"/"scale" if given, then any single axis from
	/// "x", "y", "z"; axes not named keep the start value.
	/// </summary>
	Vector3 Goal(Vector3 start)
	{
		Vector3 goal = start;
		string key = type == "scale" ? "scale" : "position";
		if (args.ContainsKey(key))
		{
			object v = args[key];
			if (v is Transform)
			{
				Transform t = (Transform)v;
				goal = type == "scale" ? t.localScale : (isLocal ? t.localPosition : t.position);
			}
			else if (v is Vector3)
			{
				goal = (Vector3)v;
			}
			else if (v is Vector2)
			{
				Vector2 v2 = (Vector2)v;
				goal = new Vector3(v2.x, v2.y, start.z);
			}
		}
		if (args.ContainsKey("x"))
		{
			goal.x = ToFloat(args["x"]);
		}
		if (args.ContainsKey("y"))
		{
			goal.y = ToFloat(args["y"]);
		}
		if (args.ContainsKey("z"))
		{
			goal.z = ToFloat(args["z"]);
		}
		return goal;
	}

	/// <summary>
	/// Sends args[prefix] as a message to args[prefix + "target"] (default: this object) with
	/// args[prefix + "params"] as the argument.
	/// </summary>
	void Callback(string prefix)
	{
		if (!args.ContainsKey(prefix) || args[prefix] == null)
		{
			return;
		}
		string method = args[prefix].ToString();
		object targetArg = args.ContainsKey(prefix + "target") ? args[prefix + "target"] : null;
		GameObject target = gameObject;
		if (targetArg is GameObject)
		{
			target = (GameObject)targetArg;
		}
		else if (targetArg is Component)
		{
			target = ((Component)targetArg).gameObject;
		}
		if (target == null)
		{
			return;
		}
		object param = args.ContainsKey(prefix + "params") ? args[prefix + "params"] : null;
		target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	static float ToFloat(object value)
	{
		return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static T ParseEnum<T>(object value, T fallback) where T : struct
	{
		if (value is T)
		{
			return (T)value;
		}
		T parsed;
		if (value != null && Enum.TryParse<T>(value.ToString(), true, out parsed))
		{
			return parsed;
		}
		return fallback;
	}

	/// <summary>
	/// Ease curves: t runs 0..1, the result is 0 at the start and 1 at the end (back, elastic and
	/// bounce overshoot on the way).
	/// </summary>
	public static float Ease(EaseType ease, float t)
	{
		const float halfPi = Mathf.PI / 2f;
		switch (ease)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic:
				return t * t * t;
			case EaseType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInSine:
				return 1f - Mathf.Cos(t * halfPi);
			case EaseType.easeOutSine:
				return Mathf.Sin(t * halfPi);
			case EaseType.easeInOutSine:
				return 0.5f * (1f - Mathf.Cos(Mathf.PI * t));
			case EaseType.easeInExpo:
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, 10f - 20f * t);
			case EaseType.easeInCirc:
				return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutCirc:
				return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeInOutCirc:
				return t < 0.5f
					? 0.5f * (1f - Mathf.Sqrt(1f - 4f * t * t))
					: 0.5f * (1f + Mathf.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)));
			case EaseType.easeInBack:
			{
				const float s = 1.70158f;
				return t * t * ((s + 1f) * t - s);
			}
			case EaseType.easeOutBack:
			{
				const float s = 1.70158f;
				float u = t - 1f;
				return 1f + u * u * ((s + 1f) * u + s);
			}
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
		}
	}
}
