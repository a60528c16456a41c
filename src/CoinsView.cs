/*
 * Shows the player's coins in a label that steps toward the value held by PlayInfos each frame,
 * then sizes a background sprite to the text. Start seeds the shown count so it does not animate
 * up from zero.
 */
using UnityEngine;

public class CoinsView : MonoBehaviour {
	
	public UILabel coinsLabel;
	public UISlicedSprite backg;
	
	private int visibleCoins;
	
	
	// Use this for initialization
	void Start () {
		if (PlayInfos.Instance != null){
			visibleCoins = PlayInfos.Instance.GetCoins();
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (PlayInfos.Instance == null){
			return;
		}
		
		if(visibleCoins < PlayInfos.Instance.GetCoins()){
			
			// Each frame moves a tenth of the gap, with integer division and a minimum of 1: a gap
			// of 500 moves 50, and a gap of 7 moves 1.
			float diff = (PlayInfos.Instance.GetCoins() - visibleCoins)/10;
			diff = Mathf.Max(diff, 1);
			visibleCoins += (int)diff;
			if(visibleCoins > PlayInfos.Instance.GetCoins()){
				visibleCoins = PlayInfos.Instance.GetCoins();
			}
		}
		if(visibleCoins > PlayInfos.Instance.GetCoins()){

			float diff = (visibleCoins - PlayInfos.Instance.GetCoins())/10;
			diff = Mathf.Max(diff, 1);
			visibleCoins -= (int)diff;
			if(visibleCoins < PlayInfos.Instance.GetCoins()){
				visibleCoins = PlayInfos.Instance.GetCoins();
			}
		}
		
		// "#,##0" groups thousands, so 12345 shows as "12,345" with the current culture's
		// separator.
		coinsLabel.text = visibleCoins.ToString("#,##0");
		
		Vector3 backgScale = backg.transform.localScale;
		// The width counts at least 6 characters, so the background stays 64+17*6 = 166 wide until
		// the text grows longer than that.
		int len = System.Math.Max(coinsLabel.text.Length, 6);
		backgScale.x = 64+17*len;
		backg.transform.localScale = backgScale;
	}
		
	
}
