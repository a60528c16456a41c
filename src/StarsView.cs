/*
 * Shows the player's stars with a counting animation, the player's level, and a slider for
 * progress toward the next level's star limit. A background sprite is resized to the label, and
 * the whole root is shown only in the map view, map loading and wheel of fortune states. A static
 * Instance points to the live view between Awake and OnDestroy.
 */
using UnityEngine;

public class StarsView : MonoBehaviour {
	
	public UILabel billsLabel;
	public UILabel levelLabel;
	public UISlicedSprite backg;
	public UISlider slider;
	
	private int visibleStars;
	
	public GameObject root;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once the view is gone.
	/// </summary>
	public static StarsView Instance;

	void Awake(){
		Instance = this;
	}

	void OnDestroy(){
		Instance = null;
	}

	// Use this for initialization
	void Start () {
		if (PlayInfos.Instance != null){
			visibleStars = PlayInfos.Instance.GetStars();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayInfos.Instance == null){
			return;
		}

		
		
		
		if(visibleStars < PlayInfos.Instance.GetStars()){
			
			// Same stepping as the other counters: a tenth of the gap with integer division, at
			// least 1, and clamped at the target.
			float diff = (PlayInfos.Instance.GetStars() - visibleStars)/10;
			diff = Mathf.Max(diff, 1);
			visibleStars += (int)diff;
			if(visibleStars > PlayInfos.Instance.GetStars()){
				visibleStars = PlayInfos.Instance.GetStars();
			}
		}
		if(visibleStars > PlayInfos.Instance.GetStars()){

			float diff = (visibleStars - PlayInfos.Instance.GetStars())/10;
			diff = Mathf.Max(diff, 1);
			visibleStars -= (int)diff;
			if(visibleStars < PlayInfos.Instance.GetStars()){
				visibleStars = PlayInfos.Instance.GetStars();
			}
		}
		
		billsLabel.text = visibleStars.ToString("#,##0");
		
		
		// The level comes from a static field, so it is read even though the stars come from the
		// Instance.
		int visibleLevel = PlayInfos.playerLevel;
		levelLabel.text = visibleLevel.ToString();
		float lastLevel= 0;
		// Level 0 starts from 0 stars. With limits [5,10,20,40], level 3 and 25 stars, last is 20,
		// next is 40, and the slider is (25-20)/20 = 0.25. At the cap the slider is full.
		if(visibleLevel >= 1 && visibleLevel < PlayInfos.Instance.levelStarLimits.Count){
			lastLevel = PlayInfos.Instance.levelStarLimits[visibleLevel-1];
		}

		// Past the last limit, the index is pinned to the final entry. lastLevel stays 0 in this
		// case because the earlier check failed. With limits [5,10,20,40], level 4 and 50 stars,
		// the slider gets 50/40 = 1.25.
		if(visibleLevel >= PlayInfos.Instance.levelStarLimits.Count ){
			visibleLevel = PlayInfos.Instance.levelStarLimits.Count -1;
		}
		
		float nextLevel = PlayInfos.Instance.levelStarLimits[visibleLevel];
		float levelDiff = nextLevel - lastLevel;
		// Progress uses the real star total rather than visibleStars, so the slider moves at once
		// while the label is still counting.
		float currDiff = PlayInfos.Instance.GetStars() - lastLevel;
		
		slider.sliderValue = currDiff/levelDiff;

		Vector3 backgScale = backg.transform.localScale;
		int len = System.Math.Max(billsLabel.text.Length, 2);
		// This background has a base of 74, 10 more than the bills view; 3 characters give 74+51 =
		// 125.
		backgScale.x = 74+17*len;
		backg.transform.localScale = backgScale;
		
		// activeSelf is checked before SetActive so the root is toggled only when its state has to
		// change.
		if(GameStateHelper.State == GameStateHelper.MapViewActive || GameStateHelper.State == GameStateHelper.WheelOFortuneActive || GameStateHelper.State == GameStateHelper.MapViewLoading){
			if(!root.activeSelf){
				root.SetActive(true);
			}
		}else{
			if(root.activeSelf){
				root.SetActive(false);
			}
		}

	}
		
	
}
