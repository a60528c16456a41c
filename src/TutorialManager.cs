/// <summary>
/// Which tutorials are done. Each done one is kept in the saved preferences under "tutorial_"
/// and its key, so it stays done in later runs.
/// </summary>
public class TutorialManager {

	static TutorialManager instance;

	public static TutorialManager Instance {
		get {
			if(instance == null) {
				instance = new TutorialManager();
			}
			return instance;
		}
	}

	public bool IsCompleted(string key) {
		return PreviewLabs.PlayerPrefs.HasKey("tutorial_" + key);
	}

	public void SetTutorialCompleted(string key) {
		PreviewLabs.PlayerPrefs.SetInt("tutorial_" + key, 1);
	}
}
