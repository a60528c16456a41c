/*
 * Runs a two-bomb tutorial. Start hides every bubble, arrow and the demolition percent, shows the
 * tool arrow and queues the welcome and selectTool bubbles. Selecting a two-bomb tool shows the
 * first bomb hint. The first explosion switches to the second hint, and the second explosion calls
 * Finished. After 0.7 s, Update shows the result bubble and arrows chosen from the score.
 */
using UnityEngine;

public class lev_wickerman : MonoBehaviour {

	public GameManager gameManager;
	
	public SpeechBubble welcome;
	public SpeechBubble selectTool;
	public SpeechBubble place1BombHere;
	public SpeechBubble place2BombHere;
	public SpeechBubble finishFail;
	public SpeechBubble finishPerfect;
	public SpeechBubble finishOk;
	
	SpeechBubble[] all;
	
	public GameObject nextArrow;
	public GameObject replayArrow;
	public GameObject levelmenuArrow;
	public GameObject selectToolArrow;
	public GameObject bombhereArrow1;
	public GameObject bombhereArrow2;
	
	public GameObject demolPercent;
	
	int bombsExploded;
	
	bool isFinished;
	float timer;
	
	float trailTime = 2f;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombPlanted");
		
		// Lists every bubble, so that HideAllBubbles and ActivateAllBubbles reach all seven.
		all = new SpeechBubble[] {welcome, selectTool, place1BombHere, place2BombHere, finishFail, finishPerfect, finishOk};
		
		for(int i = 0; i < all.Length; i++) {
			all[i].gameObject.SetActiveRecursively(false);
		}
		
		if(demolPercent != null) {
			demolPercent.SetActiveRecursively(false);
		}
		
		nextArrow.SetActiveRecursively(false);
		replayArrow.SetActiveRecursively(false);
		levelmenuArrow.SetActiveRecursively(false);
		bombhereArrow1.SetActiveRecursively(false);
		
		ShowArrow(selectToolArrow);
		
		welcome.Show(4f, 2.0f);
		selectTool.Show(0f, 4f);
		bombsExploded = 0;
	}
	
	void OnBombPlanted(NotificationCenter.Notification n) {
		HideArrow(bombhereArrow1);
	}
	
	public void ShowArrow(GameObject a) {
		ShowArrow(a, true);
	}
	public void ShowArrow(GameObject a, bool move) {
		// Returns on null so that an unassigned arrow, such as an optional demolPercent, does not
		// throw.
		if(a == null) {
			return;
		}
		a.SetActiveRecursively(true);
		SinPosition sp = a.GetComponent<SinPosition>();
		if(sp!=null) {
			sp.enabled = move;
		}
		iTween.ScaleTo(a, new Vector3(1, 1, 1), 0.75f);
	}
	public void HideArrow(GameObject a) {
		iTween.ScaleTo(a, new Vector3(0, 0, 0), 0.75f);
	}
	
	public void HideAllBubbles() {
		for(int i = 0;i < all.Length; i++) {
			all[i].Hide();
		}
	}
	
	public void ActivateAllBubbles() {
		for(int i = 0;i < all.Length; i++) {
			all[i].gameObject.SetActiveRecursively(true);
		}
	}
	
	void OnToolSelect(NotificationCenter.Notification n) {
		HideArrow(selectToolArrow);
		welcome.Hide();
		selectTool.Hide();
		ToolInfo toolInfo = n.data["ToolInfo"] as ToolInfo;
		// The bomb hint and arrow appear only when the selected tool's count is exactly 2.
		if(toolInfo.count == 2) {
			place1BombHere.Show(0);
			ShowArrow(bombhereArrow1);
		}
	}
	
	void OnBombExplode(NotificationCenter.Notification n) {
		bombsExploded++;
		// Only the first two explosions change anything; later ones just increase the count.
		if(bombsExploded == 1) {
			place1BombHere.Hide();
			place2BombHere.Show(0f, 2f);
		}
		if(bombsExploded == 2) {
			place2BombHere.Hide();
			Finished();
		}
	}
	
	void Finished() {
		HideAllBubbles();
		isFinished = true;
		timer = 0.7f;
	}
	
	void ShowFinishBubble() {
		if(demolPercent!=null) {
			
			ShowArrow(demolPercent, false);
		}
		
		bool couldRestart = false;
		bool hasBraces = false;
		bool couldContinue = true;
		// A score of 100 or more is perfect; otherwise a score at or above limit is ok. With limit
		// 70 and a score of 85, finishOk shows, the next arrow moves and the replay arrow stays
		// still. Below limit, the next arrow is not shown.
		if(gameManager.score >= 100) {
			hasBraces = true;
			finishPerfect.Show(0);
		}
		else if(gameManager.score >= gameManager.limit) {
			hasBraces = true;
			finishOk.Show(0);
		}
		else {
			couldRestart = true;
			couldContinue = false;
			finishFail.Show(0);
		}
		
		ShowArrow(levelmenuArrow, false);
		if(couldContinue) {
			ShowArrow(nextArrow, hasBraces);
		}
		// The replay arrow is always shown, and it moves only after a failed result.
		ShowArrow(replayArrow, couldRestart);
	}
	
	// Update is called once per frame
	void Update () {
		// After 0.7 s ShowFinishBubble runs once; isFinished is cleared first.
		if(isFinished) {
			timer -= Time.deltaTime;
			if(timer < 0) {
				isFinished = false;
				ShowFinishBubble();
			}
		}
	}
}
