using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The player's balances of coins and bills. They start from XmlValues' initial values, are saved
/// to playinfos.xml in Application.persistentDataPath and read back from there on first use.
/// </summary>
public class PlayInfos : MonoBehaviour {
	
	public static PlayInfos Instance;
	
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
	/// Negative amounts spend. Nothing is saved until WritePlayinfos or WriteStats.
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
	/// A level's stored play by level name, made empty on first ask. Kept in memory only.
	/// </summary>
	public PlayInfoStored GetOrCreatePlayInfo (string levelName) {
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
		Directory.CreateDirectory(Application.persistentDataPath);
		new XElement("playinfos", new XElement("coins", coins), new XElement("bills", bills)).Save(FileName);
	}
	
	public void WriteStats () {
		WritePlayinfos();
	}
}
