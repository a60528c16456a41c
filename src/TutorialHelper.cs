/// <summary>
/// What the tutorials ask about the level being played.
/// </summary>
public class TutorialHelper {

	/// <summary>
	/// The number of the map level being played, counted from 0.
	/// </summary>
	public static int GetLevelNum() {
		return MapManager.Instance.GetCurrentLevel().levelNum;
	}
}
