using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shared helpers: alpha fades of widgets and materials, run as coroutines, calling done (if any)
/// at the end.
/// </summary>
public class MiscUtil {
	
	/// <summary>
	/// Widget fades run on unscaled time, so they also play while the game is paused.
	/// </summary>
	public static IEnumerator DoFadeIn (UIWidget w, float time, float from, float to, Action done = null) {
		return Fade(a => { Color c = w.color; c.a = a; w.color = c; }, time, from, to, true, done);
	}
	
	public static IEnumerator DoFadeOut (UIWidget w, float time, Action done) {
		return DoFadeIn(w, time, w.color.a, 0, done);
	}
	
	public static IEnumerator FadeMaterialOut (Material mat, float time, Action done) {
		return Fade(a => { Color c = mat.color; c.a = a; mat.color = c; }, time, mat.color.a, 0, false, done);
	}
	
	static IEnumerator Fade (Action<float> setAlpha, float time, float from, float to, bool unscaled, Action done) {
		for(float t = 0; t < time; t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime) {
			setAlpha(Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		setAlpha(to);
		if(done != null) done();
	}
	
	/// <summary>
	/// The index of the first digit of s at or after start, or -1 when there is none.
	/// </summary>
	public static int IndexOfNum (string s, int start) {
		for(int i = start; i < s.Length; i++) {
			if(char.IsDigit(s[i])) return i;
		}
		return -1;
	}
}
