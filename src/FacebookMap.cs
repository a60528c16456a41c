using UnityEngine;

/// <summary>
/// A map level's place for the friends who have reached it. The map level only holds it.
/// </summary>
public class FacebookMap : MonoBehaviour {
}
