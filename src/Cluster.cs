using UnityEngine;

/// <summary>
/// Marks a cluster shell; fire nodes leave these bodies out.
/// </summary>
public class Cluster : MonoBehaviour {
}
