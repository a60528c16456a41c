using UnityEngine;

/// <summary>
/// A finger showing the player where to press.
/// </summary>
public class ShowFinger : MonoBehaviour {
}
