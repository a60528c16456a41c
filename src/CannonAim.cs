using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cannon's aim, in the middle of the cannon: a press on it aims the cannon. It holds the shot's
/// direction and power, the force they give, and the dots that show where a shell so fired flies.
/// </summary>
public class CannonAim : MonoBehaviour {
	
	public Cannon cannon;
	public Vector3 direction = Vector3.right;
	/// <summary>
	/// The shell's speed at power 100.
	/// </summary>
	public float maxSpeed = 20;
	public int power;
	public Vector3 force;
	public List<GameObject> dots = new List<GameObject>();
	/// <summary>
	/// Seconds of flight between two dots.
	/// </summary>
	public float dotTime = 0.1f;
	
	/// <summary>
	/// Power is in per cent of maxSpeed along direction. Dot i is where the shell is after
	/// (i + 1) * dotTime seconds under gravity; power 0 hides them.
	/// </summary>
	public void SetPower (int power) {
		this.power = power;
		force = direction * maxSpeed * power / 100f;
		for(int i = 0; i < dots.Count; i++) {
			float t = (i + 1) * dotTime;
			dots[i].transform.position = transform.position + force * t + Physics.gravity * t * t / 2f;
			dots[i].SetActive(power > 0);
		}
	}
}
