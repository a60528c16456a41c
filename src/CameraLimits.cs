using UnityEngine;

/// <summary>
/// The box the main camera may be panned in; only x and y of min and max are used for clamping.
/// </summary>
public class CameraLimits : MonoBehaviour {
	public Vector3 min;
	public Vector3 max;
}
