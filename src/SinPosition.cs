using UnityEngine;

/// <summary>
/// Bobs the object about where it stood along a sine, amplitude away each way, while enabled;
/// disabled, it rests where it stood.
/// </summary>
public class SinPosition : MonoBehaviour {

	public Vector3 amplitude = new Vector3(0, 0.05f, 0);
	public float speed = 6;
	Vector3 origin;
	float t;

	void OnEnable() {
		origin = transform.localPosition;
		t = 0;
	}

	void Update() {
		t += Time.deltaTime;
		transform.localPosition = origin + amplitude * Mathf.Sin(t * speed);
	}

	void OnDisable() {
		transform.localPosition = origin;
	}
}
