using UnityEngine;

/// <summary>
/// The popup asking the player to rate the game; while its root shows, other popups keep away.
/// </summary>
public class RateUsPanel : MonoBehaviour {
	
	public GameObject root;
}
