/*
 * Keeps one saved record per tool: its level, stock, lock state, and timed restock and upgrade
 * jobs. GetToolStatus creates each record on first request on its own GameObject that survives
 * scene loads. It copies per-level tables from XmlValues, then either loads saved XML or runs
 * FirstTimeInitialize and saves. Restock and Upgrade stamp start and ready times and save. Update
 * polls the clock each frame and, once a ready time passes, calls OnRestockReady or
 * OnUpgradeReady, which change state, post a notification and save again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

public class ToolStatus : MonoBehaviour {
	static int avail = 2;
	public bool isLocked = true;
	public ToolName tool;				// Tool type
	public int available;				// current available amount
	public int level;					// Level, also determines "capacity" , until max level reached
	
	/// <summary>
	/// Per-level tables indexed by level - 1. GetToolStatus fills them from XmlValues when it knows
	/// the tool; otherwise they stay null and the formula fallbacks apply.
	/// </summary>
	public float[] capacityValues;
	public float[] upgradeTimeValues;
	public float[] upgradePriceValues;
	public float[] restockTimeValues;
	public float[] restockPriceValues;
	
	/// <summary>
	/// Level 1 reads index 0, and levels past the table's end use its last entry. Without a table
	/// the value is 10 + (level-1)*5, so level 3 gives 20.
	/// </summary>
	public int capacity {
		get {
			int l = level - 1;
			if(capacityValues == null) {
				return 10 + (level - 1) * 5;
			}
			if(l > capacityValues.Length - 1) {
				l = capacityValues.Length - 1;
			}
			return (int) capacityValues[l];
		}
	}
	public int availableAfterLevel = 1;	// What level this item becomes unlocked (example: 3 means LEVEL 3 )
	
	// The date for rechargement progress
	public bool isRestocking;		
	public bool isUpgrading;		
	public DateTime restockingStarted;
	public DateTime restockingReady;
	public DateTime upgradeStarted;
	public DateTime upgradeReady;
	
	public float restockProgress;
	public float upgradeProgress;
	
	public float upgradeTimeLeftSec;
	public float restockingTimeLeftSec;
	
	public bool tutorialShown;
	
	/// <summary>
	/// Defaults for a tool with no saved record. Tools start locked unless debug mode or a
	/// level-editor load is active. Stock starts at full capacity, the three TNT kinds get 20
	/// instead, and each listed tool gets the level at which it unlocks. Tnt alone is also forced
	/// unlocked.
	/// </summary>
	public void FirstTimeInitialize () {
		// Set default state
		level = 1;
		
		isLocked = true;
		if(GameManager.Instance != null && GameManager.Instance.debug) {
			isLocked = false;
		}
		if(GameEvents.GetData("levelEditorLoadLevel") != null) {
			isLocked = false;
		}
		
		// This must come after level = 1, because capacity is derived from level.
		available = capacity;
		if(tool == ToolName.Tnt) {
			available = 20;
			availableAfterLevel = 0;
			isLocked = false;
		}
		if(tool == ToolName.CutterTnt) {
			available = 20;
			availableAfterLevel = 3;
		}
		if(tool == ToolName.RemoteTnt) {
			available = 20;
			availableAfterLevel = 6;
		}
		
		if(tool == ToolName.CutterTool) {
			availableAfterLevel = 10;
		}
		if(tool == ToolName.CannonTnt) {
			availableAfterLevel = 15;
		}
		if(tool == ToolName.RemoteCutterTnt) {
			availableAfterLevel = 21;
		}
		if(tool == ToolName.LaserCutter) {
			availableAfterLevel = 28;
		}
		if(tool == ToolName.Anvil) {
			availableAfterLevel = 36;
		}
		if(tool == ToolName.TimedTnt) {
			availableAfterLevel = 44;
		}
		if(tool == ToolName.CannonCutter) {
			availableAfterLevel = 52;
		}
		if(tool == ToolName.TimedCutterTnt) {
			availableAfterLevel = 61;
		}
		if(tool == ToolName.CannonCutterTriggered) {
			availableAfterLevel = 71;
		}
		if(tool == ToolName.Ballbreaker) {
			availableAfterLevel = 81;
		}

		if(tool == ToolName.CannonCluster) {
			availableAfterLevel = 91;
		}
		if(tool == ToolName.CannonClusterTriggered) {
			availableAfterLevel = 101;
		}
		if(tool == ToolName.CannonTntTriggered) {
			availableAfterLevel = 112;
		}
		if(tool == ToolName.Nuke) {
			availableAfterLevel = 123;
		}
	}
	
	
	// Convert toolTM toolname and tool feature to toolname
	public static ToolName  ConvertToToolName(string tooltype, string feature) {
		ToolName to = ToolName.Ballbreaker;
		
		if(feature.ToLower() == "instant") {
			to = ToolName.Tnt;
		}
		if(feature.ToLower() == "timed") {
			to = ToolName.TimedTnt;
		}
		if(feature.ToLower() == "remote") {
			to = ToolName.RemoteTnt;
		}
		
		if(tooltype.ToLower() == "ballbreakertool") {
			to = ToolName.Ballbreaker;
		}
		if(tooltype.ToLower() == "cuttertool") {
			to = ToolName.CutterTool;
		}
		
		
		
		return to;
	}
	
	
	/// <summary>
	/// Cache of loaded records keyed by tool. It stays null until the first GetToolStatus call,
	/// which GetToolStatuses relies on having happened.
	/// </summary>
	public static Dictionary<ToolName, ToolStatus> ToolDatas;
	
	public static List<ToolStatus> GetToolStatuses() {
		
		// Returns a new list, so sorting it leaves the dictionary untouched.
		return new List<ToolStatus>(ToolDatas.Values);		
	}
	
	public static void WriteAllToolStatuses () {
		
		List<ToolStatus> ts = GetToolStatuses();
		foreach (ToolStatus t in ts) {
			t.Write();
		}
	}
	
	
	/// <summary>
	/// Returns the cached record or builds one. A GameObject named TS_ plus the tool name hosts the
	/// component, the XML tables are copied in, and saved data is read. If no saved data exists,
	/// defaults are set and written at once.
	/// </summary>
	public static ToolStatus GetToolStatus (ToolName tool) {
		if(ToolDatas == null) ToolDatas = new Dictionary<ToolName, ToolStatus>();
		
		ToolStatus ts = null;
		if(ToolDatas.ContainsKey(tool)) {
			ts = ToolDatas[tool];
		} else {
			
			GameObject go = new GameObject("TS_" + tool.ToString() );
			ts = go.AddComponent<ToolStatus>();
			ts.tool = tool;
			
			if(XmlValues.Instance != null && XmlValues.Instance.ToolValuesMap.ContainsKey(tool)) {
				ToolValues xmlT = XmlValues.Instance.ToolValuesMap[tool];
				
				ts.capacityValues = xmlT.capacityValues;
				ts.upgradeTimeValues = xmlT.upgradeTimeValues;
				ts.upgradePriceValues = xmlT.upgradePriceValues;
				ts.restockTimeValues = xmlT.restockTimeValues;
				ts.restockPriceValues = xmlT.restockPriceValues;
			}
			
			// Runs after the tables are assigned, because FirstTimeInitialize reads capacity.
			if(!ts.Read()) {
				ts.FirstTimeInitialize();
				ts.Write();
			}
			
			ToolDatas[tool] = ts;
			
			GameObject.DontDestroyOnLoad(go);
		}
		return ts;
	}
	
	
	public bool debugWrite;
	
	private string GetFilename () {
		return Application.persistentDataPath + "/ts_" + tool.ToString() + ".xml";
	}
	
	
	/// <summary>
	/// Prefers the PlayerPrefs copy. If only the disk file exists, it is loaded and written back to
	/// PlayerPrefs, so later reads take the second branch. Returns false when neither exists, which
	/// makes GetToolStatus apply defaults.
	/// </summary>
	public bool Read() {
		
		if(!XmlHelpers.FileExists(GetFilename(), DataWriteTarget.ToPlayerPrefsAsString) && XmlHelpers.FileExists(GetFilename(), DataWriteTarget.ToFile)) {
			// We have file on disk, but not on prefs
			XDocument document = XmlHelpers.ReadDocument(GetFilename(), DataWriteTarget.ToFile);
			ReadXml(document.Root);
			document = null;
			Write();
			return true;
		} else if(XmlHelpers.FileExists(GetFilename(), DataWriteTarget.ToPlayerPrefsAsString)) {
			
			XDocument document = XmlHelpers.ReadDocument(GetFilename(), DataWriteTarget.ToPlayerPrefsAsString);
			ReadXml(document.Root);
			document = null;
			
			return true;
		}
		return false;
	}
	
	
	public void Write() {
		XmlHelpers.CreateWriter(GetFilename(), WriteXml, DataWriteTarget.ToPlayerPrefsAsString);
	}
	
	/// <summary>
	/// Capacity is written out but ReadXml never reads it back; it is recomputed from level. Dates
	/// use the round-trip "o" format so DateTime.Parse can restore them.
	/// </summary>
	public void WriteXml (XmlWriter w) {
		w.WriteStartElement("toolstatus");
		
		w.WriteElementString("capacity", capacity.ToString());
		w.WriteElementString("available", available.ToString());
		
		w.WriteElementString("level", level.ToString());
		w.WriteElementString("availableAfterLevel", availableAfterLevel.ToString());
		w.WriteElementString("isLocked", isLocked.ToString());
		
		w.WriteElementString("isRestocking", isRestocking.ToString());
		w.WriteElementString("isUpgrading", isUpgrading.ToString());
		w.WriteElementString("restockingStarted", restockingStarted.ToString("o"));
		w.WriteElementString("upgradeStarted", upgradeStarted.ToString("o"));
		w.WriteElementString("restockingReady", restockingReady.ToString("o"));
		w.WriteElementString("upgradeReady", upgradeReady.ToString("o"));
		
		w.WriteElementString("tutorialShown", tutorialShown.ToString());
		
		w.WriteEndElement();
	}
	
	/// <summary>
	/// Maps each tool to a sprite name. Any tool not listed here gets the unlocked icon.
	/// </summary>
	public static string GetIconName (ToolStatus ts) {
		string n = string.Empty;
		
		if(ts.tool == ToolName.Ballbreaker) {
			n = "toolIcon_ballbreaker";
		} else if(ts.tool == ToolName.CutterTool) {
			n = "toolIcon_chainsaw";
		} else if(ts.tool == ToolName.Tnt) {
			n = "toolIcon_instantBomb";
		} else if(ts.tool == ToolName.RemoteCutterTnt) {
			n = "toolIcon_remoteCutter";
		} else if(ts.tool == ToolName.CutterTnt) {
			n = "toolIcon_instantCutter";
		} else if(ts.tool == ToolName.TimedTnt) {
			n = "toolIcon_timedBomb";
		} else if(ts.tool == ToolName.RemoteTnt) {
			n = "toolIcon_remoteTnt";
		} else if(ts.tool == ToolName.TimedCutterTnt) {
			n = "toolIcon_timedCutter";
		} else if(ts.tool == ToolName.Nuke) {
			n = "toolIcon_nuke";
		} else if(ts.tool == ToolName.LaserCutter) {
			n = "toolIcon_laserCutter";
		} else if(ts.tool == ToolName.Anvil) {
			n = "toolIcon_anvil";
		} else if(ts.tool == ToolName.CannonCutter) {
			n = "toolIcon_cutterCannon";
		} else if(ts.tool == ToolName.CannonCutterTriggered) {
			n = "toolIcon_cutterCannonTrig";
		} else if(ts.tool == ToolName.CannonTnt) {
			n = "toolIcon_triggeredCannon";
		} else if(ts.tool == ToolName.CannonTntTriggered) {
			n = "toolIcon_triggeredCannonTrig";
		} else if(ts.tool == ToolName.CannonCluster) {
			n = "toolIcon_clusterCannon";
		} else if(ts.tool == ToolName.CannonClusterTriggered) {
			n = "toolIcon_clusterCannonTrig";
		} else {
			n = "toolIcon_unlockedIcon";
		}
		return n;
	}
	
	/// <summary>
	/// Every element is optional and leaves the current value in place when absent. A present but
	/// malformed value throws from Parse. Progress and time-left fields are not stored; Update
	/// recomputes them.
	/// </summary>
	public void ReadXml (XElement taskNode) {
		XElement n;
			
		n = taskNode.Element("available");
		if(n != null) {
			available = int.Parse(n.Value);
		}
		
		n = taskNode.Element("level");
		if(n != null) {
			level = int.Parse(n.Value);
		}
		n = taskNode.Element("availableAfterLevel");
		if(n != null) {
			availableAfterLevel = int.Parse(n.Value);
		}
		n = taskNode.Element("isLocked");
		if(n != null) {
			isLocked = bool.Parse(n.Value);
		}
		
		n = taskNode.Element("isRestocking");
		if(n != null) {
			isRestocking = bool.Parse(n.Value);
		}
		n = taskNode.Element("isUpgrading");
		if(n != null) {
			isUpgrading = bool.Parse(n.Value);
		}
		
		n = taskNode.Element("tutorialShown");
		if(n != null) {
			tutorialShown = bool.Parse(n.Value);
		}
		
		n = taskNode.Element("restockingReady");
		if(n != null) {
			restockingReady = DateTime.Parse(n.Value);
		}
		
		n = taskNode.Element("upgradeReady");
		if(n != null) {
			upgradeReady = DateTime.Parse(n.Value);
		}
		
		n = taskNode.Element("restockingStarted");
		if(n != null) {
			restockingStarted = DateTime.Parse(n.Value);
		}
		
		n = taskNode.Element("upgradeStarted");
		if(n != null) {
			upgradeStarted = DateTime.Parse(n.Value);
		}
		
	}
	
	
	void Start () {
		
	}
	
	
	
	/// <summary>
	/// Only restocking blocks readiness; an upgrade in progress does not.
	/// </summary>
	public bool IsReady () {
		return !isRestocking;
	}
	
	/// <summary>
	/// Ignored while an upgrade is already running. The ready time is now plus 60 s per current
	/// level, so level 2 takes 120 s. Update completes it.
	/// </summary>
	public void Upgrade() {
		if(!isUpgrading) {
			upgradeStarted = DateTime.Now;
			upgradeReady = upgradeStarted + GetUpgradeDuration();
			
			this.isUpgrading = true;
			
			Write();
		} else {
			Debug.Log("Already upgrading!");
		}
	}
	
	/// <summary>
	/// Completes at once and passes hurry = true into the notification. Clearing isRestocking stops
	/// Update from firing completion again.
	/// </summary>
	public void HurryRestock() {
		OnRestockReady(true);
	}
	
	public void HurryUpgrade() {
		OnUpgradeReady();
	}
	
	/// <summary>
	/// Falls back to 500 * level * level, so level 3 costs 4500, when the table is null or too
	/// short. Any indexing exception keeps that fallback.
	/// </summary>
	public int GetUpgradePrice() {
		int price = 500 * level * level;
		try {
			price = (int) upgradePriceValues[level - 1];
		} catch(Exception ) { }
		
		return price;
	}
	
	/// <summary>
	/// Cost scales with minutes left: 2 bills per minute and 90 s left gives (int)(2 * 1.5) = 3.
	/// The result is at least 1.
	/// </summary>
	public int GetUpgradeHurryPriceBills() {
		
		
		float bpm = XmlValues.Instance.billsPerMinute;
		float m = upgradeTimeLeftSec / 60;
		
		int bills = (int) ( bpm * m );
		if(bills < 1) {
			bills = 1;
		}
		return bills;
	}
	
	public int GetRestockHurryPriceBills() {
		float bpm = XmlValues.Instance.billsPerMinute;
		float m = restockingTimeLeftSec / 60;
		
		int bills = (int) ( bpm * m );
		// Replaces the time-based figure with floor(level / 2), so level 5 gives 2 and levels 0
		// and 1 are raised to 1.
		bills = UnityEngine.Mathf.FloorToInt(level / 2f);
		if(bills < 1) {
			bills = 1;
		}
		return bills;
	}
	
	/// <summary>
	/// Stays at 1500 unless the restock table has an entry for this level.
	/// </summary>
	public int GetRestockPrice () {
		int price = 1500;
		try {
			price = (int) restockPriceValues[level - 1];
		} catch (Exception ) { }
		return price;
	}
	
	/// <summary>
	/// Thirty seconds per level, so level 4 restocks in 120 s.
	/// </summary>
	public TimeSpan GetRestockDuration () {
		float s =  30 * level;
		return TimeSpan.FromSeconds(s);
	}
	
	public TimeSpan GetUpgradeDuration () {
		float s =  60 * level;
		return TimeSpan.FromSeconds(s);
	}
	
	/// <summary>
	/// Shows at most two units, starting at the largest non-zero one, and drops the lower unit when
	/// it is zero. 90061 s gives "1d 1h ", 3725 s gives "1h 2m ", and 45 s gives "45s".
	/// </summary>
	public static string GetTimeText (double seconds) {
		TimeSpan ts = TimeSpan.FromSeconds(seconds);
		
		
		bool show_d = false;
		bool show_h = false;
		bool show_m = false;
		bool show_s = false;
		
		if(ts.Days > 0 ) {
			// Show days only
			show_d = true;
			if(ts.Hours > 0) {
				show_h = true;
			}
			show_m = false;
			show_s = false;
		} else if(ts.Hours > 0) {
			// show hours only
			show_h = true;
			if(ts.Minutes > 0) {
				show_m = true;
			}
			show_s = false;
		} else if(ts.Minutes > 0) {
			// show minutes only
			show_m = true;
			if(ts.Seconds > 0) {
				show_s = true;
			}
		} else {
			show_s = true;
		}
		
		string ds = String.Format("{0:D1}d ", ts.Days);
		string hs = String.Format("{0:D1}h ", ts.Hours);
		string ms = String.Format("{0:D1}m ", ts.Minutes);
		string ss = String.Format("{0:D1}s", ts.Seconds);
		
		
		var sb = new System.Text.StringBuilder();
		if(show_d) sb.Append(ds);
		if(show_h) sb.Append(hs);
		if(show_m) sb.Append(ms);
		if(show_s) sb.Append(ss);
		
		return sb.ToString();
	}
	
	
	/// <summary>
	/// Elapsed time over total restock time, or 1 when idle. It is not clamped, so it can pass 1
	/// before Update clears the flag.
	/// </summary>
	public float GetRestockProgress () {
		float p = 1;
		if(isRestocking) {
			DateTime n = DateTime.Now;
			
			TimeSpan pSinceStart = n - restockingStarted;
			TimeSpan pCurProgress = restockingReady - restockingStarted;
			
			double total = pCurProgress.TotalSeconds;
			double cur = pSinceStart.TotalSeconds;
			
			p = (float) (cur / total);
		}
		return p;
	}
	
	public float GetUpgradeProgress () {
		float p = 1;
		if(isUpgrading) {
			DateTime n = DateTime.Now;
			
			TimeSpan pSinceStart = n - upgradeStarted;
			TimeSpan pCurProgress = upgradeReady - upgradeStarted;
			
			double total = pCurProgress.TotalSeconds;
			double cur = pSinceStart.TotalSeconds;
			
			p = (float) (cur / total);
			
		}
		return p;
	}
	
	/// <summary>
	/// Only logs if a restock is already running. Otherwise it sets a ready time one restock
	/// duration ahead and saves, so Read can restore the job later.
	/// </summary>
	public void Restock() {
		// Automatic
		
		if(!isRestocking) {
			restockingStarted = DateTime.Now;
			restockingReady = restockingStarted + GetRestockDuration();
			this.isRestocking = true;
			
			Write();
		} else {
			Debug.Log("Already restocking!");
		}
		
	}
	
	/// <summary>
	/// Clears the flag, raises level by one, notifies observers and saves. HurryUpgrade reaches it
	/// directly, skipping the timer.
	/// </summary>
	public virtual void OnUpgradeReady () {
		this.isUpgrading = false;
		this.level++;
		
		NotificationCenter.DefaultCenter.PostNotification(this, "OnUpgradeReady");
		
		Write();
	}
	
	/// <summary>
	/// Refills stock to the current capacity and sets isAvailable to false on the first tool button
	/// for this tool. It then posts the hurry flag in an iTween hash and saves.
	/// GameManager.Instance must be set.
	/// </summary>
	public virtual void OnRestockReady (bool hurry = false) {
		this.isRestocking = false;
		available = capacity;
		
		Debug.Log("RestockReady " + tool);
		foreach(ToolButton tb in GameManager.Instance.toolButtons) {
			if(tb.toolInfo.toolname == tool) {
				tb.isAvailable = false;
				break;
			}
		}
		
		NotificationCenter.DefaultCenter.PostNotification(this, "OnRestockReady", iTween.Hash("hurry", hurry));
		
		Write();
	}
	
	/// <summary>
	/// Time left goes negative once the wall-clock ready time passes, which triggers completion.
	/// Completion clears the flag, so each job finishes once.
	/// </summary>
	void Update () {
		if(isUpgrading) {
			TimeSpan td = upgradeReady - DateTime.Now;
			upgradeTimeLeftSec = (float) td.TotalSeconds;
			if(upgradeTimeLeftSec < 0) {
				OnUpgradeReady();
			}
		}
		
		if(isRestocking) {
			TimeSpan td = restockingReady - DateTime.Now;
			restockingTimeLeftSec = (float) td.TotalSeconds;
			if(restockingTimeLeftSec < 0) {
				OnRestockReady();
			}
		}
		
		// Inspector toggle: it saves the record once with isLocked forced true, then resets
		// itself.
		if(debugWrite) {
			this.debugWrite = false;
			
			
			this.isLocked = true;
			Write();
		}
	}
}
