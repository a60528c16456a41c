using System.Collections.Generic;

/// <summary>
/// What is kept of a level's play: the codes of the goals completed there, and whether its badge
/// has been earned.
/// </summary>
[System.Serializable]
public class PlayInfoStored {
	
	public List<string> completedTasks = new List<string>();
	public bool hasBadge;
}
