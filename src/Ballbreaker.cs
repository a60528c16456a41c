using UnityEngine;

/// <summary>
/// The ball breaker tool.
/// </summary>
public class Ballbreaker : MonoBehaviour {
}
