using UnityEngine;

/// <summary>
/// The store of bill packs, opened when the player runs short.
/// </summary>
public class CoinStore : MonoBehaviour {
	
	public void AnimateIn () {
		gameObject.SetActive(true);
	}
}
