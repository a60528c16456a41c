/*
 * A cutter tutorial. Start registers for OnToolSelect and OnCutterCutStick. Choosing a tool swaps
 * the intro bubble for the placeSeveral hint, and each stick cut hides the hint again.
 */
using UnityEngine;

public class lev_cutter : MonoBehaviour {

	public GameManager gameManager;
	
	public SpeechBubble lookslikeBubble;
    public SpeechBubble placeSeveral;
	
	GameObject[] allArrows;
	public GameObject detonateArrow;
	public GameObject selectToolArrow;
	
	int bombsExploded;
	
	bool isFinished;
	float timer;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCutterCutStick");
	}
	
	/// <summary>
	/// Shows the detonate arrow and shows placeSeveral only while the counter is 0, then counts up.
	/// </summary>
	void OnBombPlanted(NotificationCenter.Notification n) {
		ShowArrow(detonateArrow);
		if(bombsExploded == 0) {
            placeSeveral.Show(0, 0);
        }
		
		if(bombsExploded > 0) {
            placeSeveral.Hide();
        }
		bombsExploded++;
	}
	
	public void ShowArrow(GameObject a) {
		ShowArrow(a, true);
	}
	/// <summary>
	/// Activates the arrow and grows it to full scale over 0.75 s; SinPosition is enabled only when
	/// move is true.
	/// </summary>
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
		lookslikeBubble.Hide();
		placeSeveral.Show();
	}
	
	/// <summary>
	/// Hides the hint on every cut, including after it is already hidden.
	/// </summary>
	void OnCutterCutStick(NotificationCenter.Notification n) {
        placeSeveral.Hide();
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
