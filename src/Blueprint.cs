using UnityEngine;
using System.Collections;

/// <summary>
/// The sheet a level's plan is shown on (sprite), the duke beside it and the camera that shows
/// them. The sheet folds in flat and unfolds to its full height.
/// </summary>
public class Blueprint : MonoBehaviour {

	public GameObject sprite;
	public GameObject duke;
	public Camera cam;
	public float foldTime = 0.5f;

	/// <summary>
	/// Folds the sheet flat at once: full width, no height.
	/// </summary>
	public void FoldIn () {
		sprite.transform.localScale = new Vector3(1, 0, 1);
	}

	/// <summary>
	/// Unfolds the sheet to its full size over foldTime, and ends when it is open.
	/// </summary>
	public IEnumerator FoldOutAnimate () {
		iTween.ScaleTo(sprite, iTween.Hash("scale", Vector3.one, "time", foldTime, "isLocal", true));
		yield return new WaitForSeconds(foldTime);
	}
}
