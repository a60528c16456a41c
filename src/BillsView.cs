/*
 * Shows the player's bills in a label that counts toward the value held by PlayInfos a step per
 * frame, widens a background sprite to fit the text, and shows or hides the button for getting
 * more. Start seeds the shown count so the first frame does not count up from zero.
 */
using UnityEngine;

public class BillsView : MonoBehaviour {
	
	public UILabel billsLabel;
	public UISlicedSprite backg;
	public GameObject moreButton;
	
	private int visibleBills;
	
	// Use this for initialization
	void Start () {
		if (PlayInfos.Instance != null){
			visibleBills = PlayInfos.Instance.GetBills();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The button is hidden only while an InAppManager exists and is not ready; with no
		// InAppManager it stays shown.
		if(InAppManager.Instance != null && !InAppManager.Instance.IsReady()){
			if(moreButton.activeSelf){
				moreButton.SetActive(false);
			}
		}else{
			if(!moreButton.activeSelf){
				moreButton.SetActive(true);
			}
		}
	
		if (PlayInfos.Instance == null){
			return;
		}
		
		if(visibleBills < PlayInfos.Instance.GetBills()){
			
			// Integer division happens before the float conversion, so a gap of 250 moves 25 this
			// frame, while a gap of 9 gives 0, which the next line raises to 1.
			float diff = (PlayInfos.Instance.GetBills() - visibleBills)/10;
			diff = Mathf.Max(diff, 1);
			visibleBills += (int)diff;
			// Clamping stops the step from overshooting, so the count lands exactly on the target.
			if(visibleBills > PlayInfos.Instance.GetBills()){
				visibleBills = PlayInfos.Instance.GetBills();
			}
		}
		if(visibleBills > PlayInfos.Instance.GetBills()){

			float diff = (visibleBills - PlayInfos.Instance.GetBills())/10;
			diff = Mathf.Max(diff, 1);
			visibleBills -= (int)diff;
			if(visibleBills < PlayInfos.Instance.GetBills()){
				visibleBills = PlayInfos.Instance.GetBills();
			}
		}
		if(billsLabel.text != visibleBills.ToString("#,##0")){
			billsLabel.text = visibleBills.ToString("#,##0");
		}
		
		
		
		
		Vector3 backgScale = backg.transform.localScale;
		int len = System.Math.Max(billsLabel.text.Length, 2);
		// Width is 64 plus 17 per character, counting at least 2 characters; "12,345" has 6
		// characters, giving 166.
		backgScale.x = 64+17*len;
		if(backg.transform.localScale != backgScale){
			backg.transform.localScale = backgScale;
		}
		
	}
		
	
}
