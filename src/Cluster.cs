using UnityEngine;

/// <summary>
/// Marks a cluster shell; fire nodes leave these bodies out. Such a piece of a split cluster shell
/// goes off at its first hit, whatever cannon fired the shell it came from.
/// </summary>
public class Cluster : MonoBehaviour {
	
	void OnCollisionEnter (Collision c) {
		GetComponent<CannonBullet>().explodeNow = true;
	}
}
