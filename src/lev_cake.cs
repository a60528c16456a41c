/*
 * A bomb tutorial. Start hides both arrows and the placeSeveral hint, then shows the intro bubble
 * and the tool arrow. Selecting a tool removes both. Planting shows the detonate arrow and, on the
 * first bomb only, the hint. An explosion hides the hint and the arrow and shows the optional
 * dragTools bubble.
 */
using UnityEngine;

public class lev_cake : MonoBehaviour {

	public GameManager gameManager;
	
	public SpeechBubble lookslikeBubble;
    public SpeechBubble placeSeveral;
	public SpeechBubble dragTools;
	
	GameObject[] allArrows;
	public GameObject detonateArrow;
	public GameObject selectToolArrow;
	
	int bombsExploded;
	
	bool isFinished;
	float timer;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombPlanted");
		// Used only to deactivate both arrows at start, so that ShowArrow can later bring each one
		// back.
		allArrows = new GameObject[] {detonateArrow, selectToolArrow};
		for(int i = 0; i < allArrows.Length; i++) {
			allArrows[i].SetActiveRecursively(false);
		}
		
		placeSeveral.gameObject.SetActiveRecursively(false);
		
		
		lookslikeBubble.Show();
		ShowArrow(selectToolArrow);
		// dragTools may be left unassigned; both uses check it for null first.
		if(dragTools!=null) {
			dragTools.Hide();
		}
	}
	
	void OnBombPlanted(NotificationCenter.Notification n) {
		ShowArrow(detonateArrow);
		if(bombsExploded == 0) {
            placeSeveral.Show(0, 0);
        }
		
		// A second planting hides the hint that the first one showed.
		if(bombsExploded > 0) {
            placeSeveral.Hide();
        }
		bombsExploded++;
	}
	
	public void ShowArrow(GameObject a) {
		ShowArrow(a, true);
	}
	public void ShowArrow(GameObject a, bool move) {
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
	
	void OnToolSelect(NotificationCenter.Notification n) {
		HideArrow(selectToolArrow);
		lookslikeBubble.Hide();
	}
	
	void OnBombExplode(NotificationCenter.Notification n) {
		placeSeveral.Hide();
		if(dragTools!=null) {
			dragTools.Show();
		}
		HideArrow(detonateArrow);
	}
	
	void Finished() {
		isFinished = true;
		timer = 0.7f;
	}
	
	void ShowFinishBubble() {
	}
	
	// Update is called once per frame
	void Update () {
		if(isFinished) {
			timer -= Time.deltaTime;
			if(timer < 0) {
				ShowFinishBubble();
			}
		}
	}
}
