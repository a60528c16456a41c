using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The player's balances of coins and bills and what is kept of each level's play. Balances start
/// from XmlValues' initial values; everything is saved to playinfos.xml in
/// Application.persistentDataPath and read back from there on first use.
/// </summary>
public class PlayInfos : MonoBehaviour {
	
	public static PlayInfos Instance;
	
	/// <summary>
	/// Stars needed for each player level: the player level is the number of these the stars have
	/// reached, so with 0, 5, 10 a player with 7 stars is at level 2.
	/// </summary>
	public List<int> levelStarLimits = new List<int>();
	
	bool loaded;
	int coins;
	int bills;
	Dictionary<string, PlayInfoStored> levels = new Dictionary<string, PlayInfoStored>();
	
	void Awake () {
		Instance = this;
	}
	
	static string FileName {
		get { return Application.persistentDataPath + "/playinfos.xml"; }
	}
	
	void Load () {
		if(loaded) return;
		loaded = true;
		coins = XmlValues.Instance.initialCoins;
		bills = XmlValues.Instance.initialBills;
		if(File.Exists(FileName)) {
			XElement root = XDocument.Load(FileName).Root;
			coins = (int)root.Element("coins");
			bills = (int)root.Element("bills");
			foreach(XElement l in root.Elements("level")) {
				PlayInfoStored ps = GetOrCreatePlayInfo((string)l.Attribute("name"));
				ps.hasBadge = (bool)l.Attribute("badge");
				foreach(XElement t in l.Elements("task")) {
					ps.completedTasks.Add(t.Value);
				}
			}
		}
	}
	
	public int GetCoins () {
		Load();
		return coins;
	}
	
	public int GetBills () {
		Load();
		return bills;
	}
	
	/// <summary>
	/// One star per completed goal, over every level.
	/// </summary>
	public int GetStars () {
		Load();
		int stars = 0;
		foreach(PlayInfoStored ps in levels.Values) {
			stars += ps.completedTasks.Count;
		}
		return stars;
	}
	
	public static int playerLevel {
		get {
			int stars = Instance.GetStars();
			int level = 0;
			foreach(int limit in Instance.levelStarLimits) {
				if(stars >= limit) level++;
			}
			return level;
		}
	}
	
	/// <summary>
	/// Negative amounts spend. Nothing is saved until WritePlayinfos or WriteStats, or the game quits.
	/// </summary>
	public void AddCoins (int amount) {
		Load();
		coins += amount;
	}
	
	public void AddBills (int amount) {
		Load();
		bills += amount;
	}
	
	/// <summary>
	/// Bills that buy the coins at XmlValues.coinsPerBill, rounded up: 2500 coins at 2000 cost 2.
	/// </summary>
	public int GetBillsToCoinsPrice (int coinAmount) {
		return Mathf.CeilToInt(coinAmount / XmlValues.Instance.coinsPerBill);
	}
	
	/// <summary>
	/// A level's stored play by level name; null when the level has none yet.
	/// </summary>
	public PlayInfoStored GetPlayInfo (string levelName) {
		Load();
		PlayInfoStored ps;
		levels.TryGetValue(levelName, out ps);
		return ps;
	}
	
	/// <summary>
	/// A level's stored play by level name, made empty on first ask.
	/// </summary>
	public PlayInfoStored GetOrCreatePlayInfo (string levelName) {
		Load();
		PlayInfoStored ps;
		if(!levels.TryGetValue(levelName, out ps)) {
			ps = new PlayInfoStored();
			levels[levelName] = ps;
		}
		return ps;
	}
	
	public int GetLevel (ToolInfo toolInfo) {
		return toolInfo.toolStatus.level;
	}
	
	public void WritePlayinfos () {
		Load();
		XElement root = new XElement("playinfos", new XElement("coins", coins), new XElement("bills", bills));
		foreach(KeyValuePair<string, PlayInfoStored> l in levels) {
			XElement level = new XElement("level", new XAttribute("name", l.Key), new XAttribute("badge", l.Value.hasBadge));
			foreach(string code in l.Value.completedTasks) {
				level.Add(new XElement("task", code));
			}
			root.Add(level);
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		root.Save(FileName);
		// The tools used or restocked are saved with the progress.
		if(ToolStatus.ToolDatas != null) ToolStatus.WriteAllToolStatuses();
	}
	
	/// <summary>
	/// Leaving the game saves what was bought and used since the last save.
	/// </summary>
	void OnApplicationQuit () {
		WritePlayinfos();
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public void WriteStats () {
		WritePlayinfos();
	}
}
