using UnityEngine;
using System.Collections;

/// <summary>
/// The dialog that closes a level: the level's name, its completed goals of all, the coins, and
/// the buttons to the next level, to play it again and to the map.
/// </summary>
public class LevelCompletedDialog : MonoBehaviour {
	
	public static LevelCompletedDialog Instance;
	public GameObject uiDuke;
	public UILabel titleLabel;
	public UILabel starsLabel;
	public UILabel coinsLabel;
	public GameObject btnNext;
	public GameObject btnReplay;
	public GameObject btnMenu;
	/// <summary>
	/// Whether the goal that ended the level was completed rather than failed.
	/// </summary>
	public bool isActiveTaskCompleted;
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// Brings the dialog in for the level. The next level is offered once this one has a completed
	/// goal, as that is what opens the next one on the map.
	/// </summary>
	public IEnumerator AnimateIn(string levelName, bool completed) {
		isActiveTaskCompleted = completed;
		TaskManager tm = GameManager.Instance.GetTaskManager();
		titleLabel.text = levelName;
		starsLabel.text = tm.completedTasks.Count + "/" + tm.tasks.Count;
		coinsLabel.text = PlayInfos.Instance.GetCoins().ToString("#,##0");
		btnNext.SetActive(PlayInfos.Instance.GetOrCreatePlayInfo(levelName).completedTasks.Count > 0);
		if(!PreviewLabs.PlayerPrefs.HasKey("firstComplete") && Tutorial.instance != null) Tutorial.instance.ShowFirstComplete(completed);
		transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, Vector3.one, 0.5f);
		yield return null;
	}
}
