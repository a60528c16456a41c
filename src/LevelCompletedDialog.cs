using UnityEngine;
using System.Collections;

/// <summary>
/// The dialog that closes a level, completed or not.
/// </summary>
public class LevelCompletedDialog : MonoBehaviour {
	public string levelName;
	public bool completed;
	
	/// <summary>
	/// Brings the dialog in for the level, telling whether its goals were met.
	/// </summary>
	public IEnumerator AnimateIn(string levelName, bool completed) {
		this.levelName = levelName;
		this.completed = completed;
		gameObject.SetActive(true);
		yield return null;
	}
}
