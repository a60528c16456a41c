/*
 * Records tool uses as timed hints while a level is built. Start subscribes the handlers to
 * NotificationCenter, and each handler builds a Hint from the notification's tool and position and
 * passes it to StoreHint. StoreHint timestamps it through AddHint, then hands the whole list to
 * the first active task. Bullet notifications annotate the latest cannon hint instead of adding
 * one. Update shows the hint buttons once an active task has hints.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Xml;

public class HintRecord : MonoBehaviour {

	public static HintRecord Instance;

	/// <summary>
	/// Time.time of the list's first hint; every hint time is an offset from it.
	/// </summary>
	private float firstHintTime;

	public List<Hint> recordedHint;		// serialize and send 

	public GameObject playhint;
	public GameObject showhint;

	private float shotTime;

	// Use this for initialization
	void Start () {
		Instance = this;
		// AddHint creates the list on the first stored hint, and lastRecordedHint returns null
		// until then.
		recordedHint = null;

		// this is a temp object to record hints in LevelCreatorscene
		// and create Scene objects and hints etc
		Debug.Log ("== Recording hint ==");
	
		NotificationCenter.DefaultCenter.AddObserver (this,"OnBombPlanted");
		NotificationCenter.DefaultCenter.AddObserver (this,"OnCutterCutStick");
		NotificationCenter.DefaultCenter.AddObserver (this,"OnCannonShot");
		NotificationCenter.DefaultCenter.AddObserver(this,"OnBallBreakerUsed");
		NotificationCenter.DefaultCenter.AddObserver(this,"OnAnvilDropped");
		NotificationCenter.DefaultCenter.AddObserver(this,"OnCutterStartEnd");
		NotificationCenter.DefaultCenter.AddObserver (this,"OnBulletTriggered"); // custom made because cannonbullets are removed before they hit (they get deleted)
		
	}

	private Hint lastRecordedHint ()
	{
		if (recordedHint != null && recordedHint.Count > 0) {
			return recordedHint[recordedHint.Count - 1];
		}
		return null;
	}

	private void OnBallBreakerUsed(NotificationCenter.Notification n){
		Ballbreaker b = n.data["ballbreaker"] as Ballbreaker;
		Hint h = new Hint();
		h.toolname = ToolName.Ballbreaker;
		h.pos = b.transform.parent.position;
		StoreHint(h);
	}

	private void OnAnvilDropped(NotificationCenter.Notification n){
		
		Anvil b = n.data["anvil"] as Anvil;
		Hint h = new Hint ();
		h.toolname = ToolName.Anvil;
		h.pos = b.transform.position;
		StoreHint (h);
	}
	
	/// <summary>
	/// Cutter start and end notifications are recorded exactly like a cut.
	/// </summary>
	private void OnCutterStartEnd(NotificationCenter.Notification n){
		OnCutterCutStick(n);
	}
	
	private void OnCutterCutStick(NotificationCenter.Notification n){
		if (GameManager.Instance.activeTool == null) {
			return;
		}

		Vector3 pos = (Vector3)n.data["pos"];
		Hint h = new Hint();
		h.toolname = ToolName.CutterTool;
		// Any active tool other than LaserCutter is recorded as CutterTool.
		if (GameManager.Instance.activeTool.toolname == ToolName.LaserCutter) {
			h.toolname = ToolName.LaserCutter;
		}
		h.pos = pos;
		StoreHint (h);
	}

	private void AddHint(Hint h){
		if (this.recordedHint == null) {
			firstHintTime = Time.time;
			this.recordedHint = new List<Hint>();
		}
		// An emptied list also restarts the clock, so its first hint gets time 0, and a hint
		// stored 3.5 s later gets 3.5.
		if (recordedHint.Count == 0) {
			firstHintTime = Time.time;
		}
		h.time = Time.time - firstHintTime;
		this.recordedHint.Add (h);
	}

	private void OnBulletTriggered (NotificationCenter.Notification n){
		CannonBullet bullet = n.sender as CannonBullet;
		// Only a last hint whose tool name contains "cannon" in any letter case gets the bullet's
		// position and time; otherwise the notification is ignored, and no hint is added.
		if (lastRecordedHint () != null && lastRecordedHint().toolname.ToString().ToLower().Contains("cannon")){
			lastRecordedHint ().triggeredAt = bullet.transform.position;
			lastRecordedHint ().triggerTime = Time.time - firstHintTime;

		}
	}

	private void StoreHint(Hint h){
		// Nothing is recorded while GameManager.HintMode is set.
		if (GameManager.Instance.HintMode) return;

		AddHint (h);	// adds hint with default times
		TaskManager tm = GameManager.Instance.GetTaskManager();
		foreach (TaskBase t in tm.tasks){
			if (t.isActive){
				// The task gets the same list object, so hints added later show up in its hints
				// too.
				t.hints = recordedHint;
				GameEvents.SetData("recordedhint",t);

				Debug.Log ("=== CURRENT TASK: '" + t.CodeString + ", HINTS: =======");

				foreach (Hint h2 in t.hints){
					StringBuilder builder = new StringBuilder();
					using ( XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
					{
						h2.WriteXml(writer);
					}
					Debug.Log ("Hintdata: " + builder.ToString());
				}
				// Only the first active task receives the hints.
				break;
			}
		}


		
	}

	private void OnCannonShot(NotificationCenter.Notification n){
		Cannon c = n.data["cannon"] as Cannon;
		// Power is converted through its string form; int.Parse throws if that is not an integer.
		int p = int.Parse( n.data["power"].ToString() );
		Hint h = new Hint();
		h.toolname = c.toolname;
		h.pos = c.transform.position;
		h.power = p;
		h.force = (Vector3)n.data["force"];
		StoreHint (h);
	}
	
	private void OnBombPlanted(NotificationCenter.Notification n){
		Bomb b = n.data["bomb"] as Bomb;
		Vector3 pos = b.transform.position;
		Hint h = new Hint();
		h.toolname = b.toolname;
		h.pos = pos;
		StoreHint (h);
		
	}


	// Update is called once per frame
	void Update () {

		// The buttons are managed only in the LevelCreator scene.
		if (Application.loadedLevelName != "LevelCreator") return;	// just to be sure

		// there is only 1 task. Check if it has hints.
		if (GameManager.Instance != null && GameManager.Instance.GetTaskManager() != null){
			bool hintsFound = false;
			foreach (TaskBase t in GameManager.Instance.GetTaskManager().tasks){
				if (t.isActive && t.hints.Count > 0){
					hintsFound = true;
					break;
				}
			}
			// Both buttons are shown when any active task has a hint, hidden otherwise.
			playhint.SetActive(hintsFound);
			showhint.SetActive(hintsFound);
			
		}
	}
}
