using UnityEngine;

/// <summary>
/// The prize wheel; while its root shows, other popups keep away.
/// </summary>
public class WheelOfFortune : MonoBehaviour {
	
	public static WheelOfFortune Instance;
	public GameObject root;
	
	void Awake () {
		Instance = this;
	}
}
