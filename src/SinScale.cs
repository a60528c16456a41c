using UnityEngine;

/// <summary>
/// Pulses the object's size along a sine, amount of it bigger and smaller, while enabled;
/// disabled, it is back at its size.
/// </summary>
public class SinScale : MonoBehaviour {

	public float amount = 0.1f;
	public float speed = 6;
	Vector3 size;
	float t;

	void OnEnable() {
		size = transform.localScale;
		t = 0;
	}

	void Update() {
		t += Time.deltaTime;
		transform.localScale = size * (1 + amount * Mathf.Sin(t * speed));
	}

	void OnDisable() {
		transform.localScale = size;
	}
}
