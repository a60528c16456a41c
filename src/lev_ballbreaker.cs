/*
 * A tutorial script. It shows the intro bubble at start and hides it on tool selection, and hides
 * the placeSeveral hint when OnBallBreakerUsed arrives. Those two are the only notifications it
 * registers for.
 */
using UnityEngine;

public class lev_ballbreaker : MonoBehaviour {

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
		lookslikeBubble.Show();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBallBreakerUsed");
	}
	
	/// <summary>
	/// Always shows the detonate arrow. While the counter is still 0 it shows placeSeveral, on
	/// later calls it hides it, and then it counts.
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
	/// Scales the arrow up to full size over 0.75 s. Its SinPosition motion is enabled only when
	/// move is true. HideArrow only scales the arrow to zero and leaves it active.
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
	}
	
	void OnBallBreakerUsed(NotificationCenter.Notification n) {
        placeSeveral.Hide();
    }
	
	/// <summary>
	/// Starts a 0.7 s countdown that Update decreases.
	/// </summary>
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
