using UnityEngine;

/// <summary>
/// An arrow pointing the player at a button.
/// </summary>
public class PointingArrow3 : MonoBehaviour {
}
