// The player's `dump` of the map's online part: the connection, the sign-in, this player's profile,
// the players known, the login panel, and the high-score rows while that panel is open.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Online(StringBuilder sb)
	{
		AzureManager azure = AzureManager.Instance;
		// Needs both AzureManager and MapManager instances, so this part appears only in the map
		// scene.
		if (azure == null || MapManager.Instance == null) return;
		DukePlayerProfile me = azure.currentPlayer;
		// The service user appears only while the service is active; the login-panel state is the
		// raw boolean of its root.
		sb.AppendLine("online: " + (azure.thereWasInternet ? "reachable" : "unreachable") + ", " + (FB.IsLoggedIn ? "logged in as " + FB.UserId : "not logged in")
			+ (azure.IsActive() ? ", service user " + azure.azure.User.UserId : "") + ", level datas " + azure.levelDatas.Count + (azure.levelsRecieved ? " received" : "")
			+ ", players " + azure.allPlayers.Count + ", login panel " + (Object.FindObjectOfType(typeof(FacebookLoginPanel)) as FacebookLoginPanel).root.activeSelf);
		// The profile line is written only when a current player is set.
		if (me != null)
			sb.AppendLine("  profile " + me.Id + " " + me.clientId + " \"" + me.playerName + "\" stars " + me.stars + " level " + me.currentLevel);
		HighScorePanel panel = Object.FindObjectOfType(typeof(HighScorePanel)) as HighScorePanel;
		// High-score rows are listed only while the panel's root is switched on itself.
		if (panel == null || !panel.root.activeSelf) return;
		sb.AppendLine("high scores " + panel.levelLabel.text + ":");
		// Rows are the active siblings of the score template, sorted by object name; the picture
		// part appears only when the material has a texture, and is marked hidden when the picture
		// object is off.
		foreach (HighScoreObject row in panel.scoreTemplate.transform.parent.GetComponentsInChildren<HighScoreObject>().Where(r => r.gameObject.activeSelf).OrderBy(r => r.name))
			sb.AppendLine("  " + row.name + " " + row.nameLabel.text + " " + row.starsLevelAll.text + " stars" + (row.pic.renderer.material.mainTexture is Texture t ? ", picture " + t.width + "x" + t.height + (row.pic.activeSelf ? "" : " hidden") : "") + " at " + V(row.transform.localPosition));
	}
}
