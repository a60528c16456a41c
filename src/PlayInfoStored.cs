using System.Collections.Generic;

/// <summary>
/// What is kept of a level's play: the codes of the goals completed there.
/// </summary>
[System.Serializable]
public class PlayInfoStored {
	
	public List<string> completedTasks = new List<string>();
}
