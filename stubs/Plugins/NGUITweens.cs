// Stand-in for the NGUI tweens TweenColor and SpringPosition: they really change a widget's colour and a transform's local position over time.
using UnityEngine;

/// <summary>
/// Fades the colour of the UIWidget on its object from the colour it had at Begin to the target
/// over duration seconds (linear, real time by default, so a paused game still fades). A
/// duration of 0 sets the colour at once.
/// </summary>
public class TweenColor : MonoBehaviour
{
	public Color from = Color.white;
	public Color to = Color.white;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	float factor;
	float lastRealTime;

	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w != null ? w.color : Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color = value;
			}
		}
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tc = go.GetComponent<TweenColor>();
		if (tc == null)
		{
			tc = go.AddComponent<TweenColor>();
		}
		tc.from = tc.color;
		tc.to = color;
		tc.duration = duration;
		tc.factor = 0f;
		tc.lastRealTime = Time.realtimeSinceStartup;
		if (duration <= 0f)
		{
			tc.color = color;
			tc.factor = 1f;
			tc.enabled = false;
		}
		else
		{
			tc.enabled = true;
		}
		return tc;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = ignoreTimeScale ? now - lastRealTime : Time.deltaTime;
		lastRealTime = now;
		factor = duration > 0f ? Mathf.Clamp01(factor + delta / duration) : 1f;
		color = Color.Lerp(from, to, factor);
		if (factor >= 1f)
		{
			enabled = false;
		}
	}
}

/// <summary>
/// Pulls the object's local position towards target, covering a share of the remaining distance
/// each frame that grows with strength (1 - e^(-strength * dt)), in game time, so it holds still
/// while the game is paused. Switches itself off once within a thousandth of a unit.
/// </summary>
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 pos = transform.localPosition;
		float share = 1f - Mathf.Exp(-strength * Time.deltaTime);
		pos = Vector3.Lerp(pos, target, share);
		if ((target - pos).sqrMagnitude < 0.000001f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
