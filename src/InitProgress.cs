using UnityEngine;

/// <summary>
/// Start-up progress: each initializer adds one to step when it has finished.
/// </summary>
public class InitProgress : MonoBehaviour {
	
	public static int step;
}
