using UnityEngine;
using System.Collections;

/// <summary>
/// A bubble of what the helper says. It grows in after a delay and, given a duration above 0,
/// goes again that many seconds after it is in; Hide takes it away at once.
/// </summary>
public class SpeechBubble : MonoBehaviour {

	public float growTime = 0.3f;
	Vector3 scale;

	void Awake() {
		scale = transform.localScale;
	}

	public void Show() {
		Show(0, 0);
	}

	public void Show(float delay) {
		Show(delay, 0);
	}

	/// <summary>
	/// A bubble already on, or on its way, stays as it is: asking again changes nothing.
	/// </summary>
	public void Show(float delay, float duration) {
		if(gameObject.activeSelf) {
			return;
		}
		gameObject.SetActiveRecursively(true);
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", scale, "time", growTime, "delay", delay));
		if(duration > 0) {
			StartCoroutine(HideAfter(delay + duration));
		}
	}

	IEnumerator HideAfter(float seconds) {
		yield return new WaitForSeconds(seconds);
		Hide();
	}

	public void Hide() {
		StopAllCoroutines();
		iTween.Stop(gameObject);
		gameObject.SetActive(false);
	}
}
