/*
 * Holds the shared state of one level task (reward, tool count and type, time limit, hints, order)
 * and moves it to and from a task XML element, with ReadXmlData and WriteXmlData as the hooks that
 * subclasses fill in. Subclasses detect success or failure and call NotifyTaskCompletionChange or
 * NotifyTaskFailed. Each of these closes the task once, pays or marks it, and posts a notification
 * that TaskButton listens for. The time, description and icon helpers turn the same fields into UI
 * text and sprite names, and BuildTaskButton fills a TaskButton from them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

public class TaskBase : MonoBehaviour {
	public float progress = 1.0f;
	public float completion = 0.0f;
	/// <summary>
	/// Set by NotifyTaskFailed, cleared again by ReadXml, and turns the arrow red in UpdateColor.
	/// </summary>
	public bool failed = false;
	public ToolName toolname = ToolName.None;
	/// <summary>
	/// Starts true; both notify methods set it to false first, so a task reports at most one
	/// outcome.
	/// </summary>
	private bool _isActive = true;
	public bool isActive {
		get {
			return _isActive;
		}
		set {
			_isActive = value;
		}
	}

	public int orderNumber = 0;

	public virtual void SetTaskActive(bool v) {
		isActive = v; 
	}
	
	public bool isPreCompleted = false;

	public string instructions = string.Empty;

	public float percentLimit {
		get {
			return 100;
		}
		set {
			
		}
	}
	
	public float timeLimit = 0f;
	
	/// <summary>
	/// Keeps the count read from XML, while toolcount is changed during play by subclasses.
	/// </summary>
	public int originalToolCount = 0;
	public int reward=500;
	public int toolcount = 0;

	private GameManager m_gameManager;

	/// <summary>
	/// A negative value means the clock is still running; once it is zero or more, GetTimeLeft
	/// returns it unchanged.
	/// </summary>
	public float completionTime = -1f;
	
	public virtual void SetCompleted(bool completed) {
	}
	
	public UISprite arrow;
	public UILabel rewardLabel;
	public GameObject rewardView;

	/// <summary>
	/// Writes the base fields, then the hints, then the subclass data, all inside the same task
	/// element. timeLimit is formatted with XmlHelpers.culture so that ReadXml can parse it back
	/// with the same culture.
	/// </summary>
	public void WriteXml(XmlWriter w) {
		w.WriteStartElement("task");
		w.WriteElementString("code", CodeString);
		w.WriteElementString("percentLimit", percentLimit.ToString());
		w.WriteElementString("reward", reward.ToString());
		w.WriteElementString("toolcount", toolcount.ToString());
		w.WriteElementString("toolname", toolname.ToString());
		w.WriteElementString("timeLimit", timeLimit.ToString(XmlHelpers.culture));
		w.WriteElementString("instructions", instructions.ToString());
		w.WriteElementString("instructionsShown", instructionsShown.ToString());
		w.WriteElementString("orderNumber", orderNumber.ToString());
		if (hints != null) {
			w.WriteStartElement("hints");
			foreach (Hint h in hints) {
				w.WriteStartElement("hint");
				h.WriteXml(w);
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
		WriteXmlData(w);
		w.WriteEndElement();
	}
	#region IXmlSerializable implementation
	/// <summary>
	/// percentLimit is read without a null check, so that element must be present. reward,
	/// orderNumber, instructions and instructionsShown keep their current values when their element
	/// is missing, while toolcount, toolname and timeLimit reset to 0 or None. The code element is
	/// not read here.
	/// </summary>
	public void ReadXml(XElement taskNode) {
		percentLimit = float.Parse(taskNode.Element("percentLimit").Value, XmlHelpers.culture);
		XElement temp = taskNode.Element("reward");
		if(temp != null) reward = int.Parse(temp.Value);
		temp = taskNode.Element("orderNumber");
		if (temp != null)
		orderNumber = int.Parse(temp.Value);
		temp = taskNode.Element("instructions");
		if (temp != null) {
			instructions = temp.Value;			
		}
		temp = taskNode.Element("instructionsShown");
		if (temp != null) {
			instructionsShown = bool.Parse(temp.Value);
		}
		temp = taskNode.Element("toolcount");
		if (temp != null) {
			toolcount = int.Parse(temp.Value);
			// originalToolCount is only refreshed when the element exists, so a missing element
			// keeps the earlier value.
			originalToolCount = toolcount;
		} else {
			toolcount = 0;	
		}

		temp = taskNode.Element("toolname");
		if (temp != null) {
			toolname = (ToolName)Enum.Parse(typeof(ToolName), temp.Value);
		} else {
			toolname = ToolName.None;	
		}
		temp = taskNode.Element("timeLimit");
		if (temp != null) {
			timeLimit = float.Parse(temp.Value, XmlHelpers.culture);
		} else {
			timeLimit = 0;	
		}

		// Always replaced with a new list, so after a read hints is non-null and WriteXml will
		// emit a hints element even when it is empty.
		hints = new List<Hint>();
		XElement hintsNode = taskNode.Element("hints");
		if (hintsNode != null) {
			foreach (XElement x in hintsNode.Elements("hint")) {
				Hint hint = new Hint();
				hint.ReadXml(x);
				hints.Add(hint);
			}
		}
		failed = false;
		ReadXmlData(taskNode);
	}
	#endregion
	
	public virtual void ReadXmlData(XElement n) {
		
	}
	public virtual void WriteXmlData(XmlWriter w) {
		
	}
	
	public virtual string CodeString {
		get {
			return "TaskBase";
		}
	}
	#region internal logic
	
	/// <summary>
	/// Counts down from timeLimit while completionTime is negative, so a limit of 60 at time 45
	/// gives 15, and the result turns negative after the limit.
	/// </summary>
	public float GetTimeLeft() {
		if(completionTime < 0) {
			return timeLimit - GameManager.time;	
		}
		return completionTime;
	}
	
	//Hint Timers
	public bool instructionsShown = false;
	public float hintStartTime = 0;
	/// <summary>
	/// A negative start returns the full limit; otherwise real time since hintStartTime is
	/// subtracted, so limit 30, start 10 and Time.time 25 give 15.
	/// </summary>
	public float GetTimeLeftInHintMode() {
		if(hintStartTime < 0) {
			return timeLimit; 
		}
		return timeLimit - (Time.time - hintStartTime);
	}
		
	public void SlideToPosition() {
		transform.localPosition = new Vector3(0, 0, 0);
	}
	

	
	/// <summary>
	/// The left field is the whole part and the right field is the first two decimals, not
	/// sixtieths: 12.345 becomes "12:34". Zero or less shows "00:00".
	/// </summary>
	public string GetTimeText() {
		float f = GetTimeLeft(); 
		float newTimeLimitMin = f;
		float newTimeLimitSec = (f - (int)(f)) * 100;
		newTimeLimitSec = Math.Abs(newTimeLimitSec);
		if(f <= 0) {
			newTimeLimitMin = 0;
			newTimeLimitSec = 0;
		}

		return string.Format("{0:00}:{1:00}", ((int)newTimeLimitMin), (int)newTimeLimitSec);
	}
	
	/// <summary>
	/// Same formatting as GetTimeText, applied to the hint-mode clock.
	/// </summary>
	public string GetTimeTextInHintMode() {
		float f = GetTimeLeftInHintMode(); 
		float newTimeLimitMin = f;
		float newTimeLimitSec = (f - (int)(f)) * 100;
		newTimeLimitSec = Math.Abs(newTimeLimitSec);
		if(f <= 0) {
			newTimeLimitMin = 0;
			newTimeLimitSec = 0;
		}

		return string.Format("{0:00}:{1:00}", ((int)newTimeLimitMin), (int)newTimeLimitSec);
	}

	/// <summary>
	/// The checks run in priority order, so a task with toolcount 3 and timeLimit 30 gets
	/// "taskexpl_tool", and only a task with none of these features gets "taskexpl_demol".
	/// </summary>
	public string GetDescription(){

		string descriptionKey = "taskexpl_";
		
		if (IsRagdoll()) {
			descriptionKey += "ragdoll";	
		}else if(IsBasketball()){
			
			descriptionKey += "basketball";
		}else if (toolcount > 0) {
			descriptionKey += "tool";
		}else if(timeLimit > 0){
			descriptionKey += "time";
		}
		else{
			descriptionKey += "demol";
		}
		return   descriptionKey;
	}
	#endregion
	
	#region Unity Methods
	/// <summary>
	/// When the level completes, the component is disabled, so Unity stops calling its Update.
	/// </summary>
	void Start() {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
	}
	void OnLevelCompleted() {
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	#endregion
	
	/// <summary>
	/// Does nothing unless the task is still active and the game view is the current state. It pays
	/// the reward and posts the completion with the task itself as "task". It then disables the
	/// component so no further frame logic runs.
	/// </summary>
	public void NotifyTaskCompletionChange() {
		if(!isActive) return;
		if(GameStateHelper.State != GameStateHelper.GameViewActive) return;
		isActive = false;
		completion = 1.0f;
		
		// Only object-goal tasks hide their ball or doll; the removal runs as a coroutine so the
		// notification is not delayed.
		if(this is TaskObjectGoal) {
			StartCoroutine(DeactivateTaskObject(false));	
		}
		PlayInfos.Instance.AddCoins(reward);
		Debug.Log("Task completion change (completion: " + completion + ") for task: " + CodeString);
		NotificationCenter.DefaultCenter.PostNotification(this, "OnTaskCompletionChange",
			iTween.Hash("completion", completion, "task", this)
		);
		
		enabled = false;
	}
	
	/// <summary>
	/// Works the same way as NotifyTaskCompletionChange, but it pays nothing and forwards the
	/// optional parameters with OnTaskFailed.
	/// </summary>
	public void NotifyTaskFailed(Hashtable parameters = null) {
		if(!isActive) return;
		if(GameStateHelper.State != GameStateHelper.GameViewActive) return;
		isActive = false;
		if(this is TaskObjectGoal) {
			StartCoroutine(DeactivateTaskObject(true));	
		}
		failed = true;
		Debug.Log("Task failed (completion: " + completion + ") for task: " + CodeString);
		if(parameters == null) {
			NotificationCenter.DefaultCenter.PostNotification(this, "OnTaskFailed");	
		} else {
			NotificationCenter.DefaultCenter.PostNotification(this, "OnTaskFailed", 
				parameters);			
		}
		enabled = false;
	}
	/// <summary>
	/// Chooses the ball or the doll from CodeString; the doll wins if both words appear. It waits
	/// 1.75 s after success or 0.5 s after failure. The doll material is faded, or else the ball is
	/// scaled to zero. After another 0.5 s the object is deactivated.
	/// </summary>
	private IEnumerator DeactivateTaskObject(bool fail) {
		TaskObjectGoal tog = this as TaskObjectGoal;
		if (tog.followArrow != null)
		{
			tog.followArrow.followObject = null;	
		}
		GameObject taskObjectToDeactivate = null;
		Material mat = null;
		if (tog.CodeString.ToLower().Contains("basketball")) {
			taskObjectToDeactivate = GameManager.Instance.basketball.ball.gameObject;
		}
		if (tog.CodeString.ToLower().Contains("ragdoll")) {
			taskObjectToDeactivate = GameManager.Instance.ragdoll.doll.gameObject;
			mat = GameManager.Instance.ragdoll.bodyMaterial;
		}
		 
		float t = 1.75f;
		if (fail) t = 0.5f;
		
		// With no matching object, the coroutine ends at once without waiting.
		if (taskObjectToDeactivate == null) {
			yield break;
		}
		yield return new WaitForSeconds(t);
		if (mat != null) {
			
			StartCoroutine(MiscUtil.FadeMaterialOut(mat, 0.75f, null));
		} else {
			iTween.ScaleTo(taskObjectToDeactivate, Vector3.zero, 0.5f);
		}
		yield return new WaitForSeconds(0.5f);
		taskObjectToDeactivate.SetActive(false);
		yield return null;
	}
	
	public bool IsRagdoll() {
		string code = CodeString.ToLower();
		if (code.Contains("ragdoll")) {
			return true;
		}
		return false;
	}
	
	public bool IsBasketball() {
		string code = CodeString.ToLower();
		if (code.Contains("basketball")) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A task without a tool uses the ragdoll or basketball icon for those prefab names, or the
	/// star for a percent task; a tool task asks ToolStatus for its icon.
	/// </summary>
	public string GeticonSprite(){
		
		string sprite = "taskIcon_star";
		if(toolname == ToolName.None){
			if(this is TaskObjectGoal){
				TaskObjectGoal tog = this as TaskObjectGoal;
				if(tog.objectTaskPrefabName == "RagDoll"){
					sprite = "toolIcon_ragdoll";
				}
				if(tog.objectTaskPrefabName == "Basketball"){
					sprite = "toolIcon_basketball";
				}
				
			}else if(percentLimit > 0){
				sprite = "toolIcon_star";
			}
		}else{
			sprite = ToolStatus.GetIconName(ToolStatus.GetToolStatus(toolname));
		}
		// A time limit overrides every earlier choice.
		if(timeLimit > 0){
			sprite = "toolIcon_watch";
		}
		
		return sprite;
	}

	/// <summary>
	/// The label starts as a percentage for plain percent tasks and stays empty for object goals,
	/// before the tool and time rules below replace it.
	/// </summary>
	public void BuildTaskButton(TaskButton button){
		button.icon.spriteName = GeticonSprite();
		button.icon.transform.localPosition = new Vector3(-1.64f, 6.8f, 0);
		if(button.task.toolname == ToolName.None){
			if(button.task is TaskObjectGoal){
				button.label.text = string.Empty;
			}else if(button.task.percentLimit > 0){
				button.label.text = button.task.percentLimit+ "%";
			}
		}
		
		// A tool count replaces the label chosen above, and a tool task without one is cleared, so
		// the percent text stays unless the task has a tool or a time. A time limit takes priority.
		if(button.task.toolcount > 0){
			button.label.text = "x" + button.task.toolcount;
		}
		else if(button.task.toolname != ToolName.None) {
			button.label.text = string.Empty;
		}
		
		if(button.task.timeLimit > 0){
		  button.label.text = button.task.GetFullTimeText();
		}

		// An empty label moves the icon slightly down.
		if(button.label.text == string.Empty) {
			button.icon.transform.Translate(0, -0.01f, 0);
		}
		// A completed task shows its star. It gets a green background, which is fully transparent
		// unless the button is marked levelCompleted or blueprint.
		if(completion == 1.0f) {
			
			if(button.bg!=null){
				button.bg.color = new Color(0f, 0.69f, 0.059f, 1f);
				if(!button.levelCompleted && !button.blueprint){
					button.bg.color = new Color(0f, 0.69f, 0.059f, 0.0f);
				}
			}
			button.star.SetActive(true);
			
		} else {
			
			button.star.SetActive(false);
			
		}
	}

	/// <summary>
	/// Same formatting as GetTimeText, applied to the whole timeLimit, so 30 shows "30:00".
	/// </summary>
	public string GetFullTimeText(){
		float f = timeLimit; 
		float newTimeLimitMin = f;
		float newTimeLimitSec = (f - (int)(f)) * 100;
		newTimeLimitSec = Math.Abs(newTimeLimitSec);
		if(f <= 0) {
			newTimeLimitMin = 0;
			newTimeLimitSec = 0;
		}
	
		return string.Format("{0:00}:{1:00}", ((int)newTimeLimitMin), (int)newTimeLimitSec);
	}
	/// <summary>
	/// Searches the scene on first use and caches the first GameManager found. It returns null when
	/// there is none and searches again on the next access.
	/// </summary>
	protected GameManager GameManager {
		get { 
			if(m_gameManager == null) {
				UnityEngine.Object[] managers = UnityEngine.Object.FindSceneObjectsOfType(typeof(GameManager));
				if(managers.Length > 0) {
					if(managers[0] is GameManager) {
						m_gameManager = managers[0] as GameManager;
					}
				}
			}
			return m_gameManager; 
		}
	}

	/// <summary>
	/// Colours are given as 0–255 values and scaled to 0–1 below. Failure overrides the green
	/// completed colour, and the arrow is only written when its colour differs.
	/// </summary>
	public virtual void UpdateColor() {
		Color c = new Color(71, 107, 249);
		if(completion == 1.0f && !isActive) {
			c = new Color(11, 195, 3);
		}
		if(failed) {
			c = new Color(230, 38, 82);
		}
		
		c = new Color(c.r/255f, c.g/255f, c.b/255f, 1);
		if(arrow != null) {
			if(arrow.color != c) {
				arrow.color = c;
			}
		}
		
		
	}
	
	public List<Hint> hints;
}
