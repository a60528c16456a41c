/*
 * Runs the pop-up panel for one tool. Show places the panel over a toolbar button, keeps it inside
 * the horizontal bounds of UICamera2, and slides it in with an elastic tween. Update then keeps
 * the locked and available views, the labels, the level bar and the upgrade button in step with
 * the ToolStatus on every frame. Restock and upgrade presses open a cloned PurchaseConfirmBox
 * whose Confirm callback spends coins or bills and then calls into the ToolStatus. If coins fall
 * short, the player is first offered a bills-to-coins exchange; if bills fall short, an
 * OnInsufficientFunds notification is posted.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolboxItem : MonoBehaviour {
	public GameObject availRoot;
	public GameObject lockedRoot;
	public ToolStatus tool;
	public ToolButton tb;
	public Toolbox toolbox;
	
	public UISprite toolIcon;
	public UILabel levelLabel;
	public UILabel priceLabel;
	public GameObject upgradeBtn;
	public GameObject restockButton;
	public UISprite checkmark;
	public UISlicedSprite itemBg;
	public UISlicedSprite levelFill;
	
	public GameObject confirmBox;
	public GameObject root;
	
	public float animateTime = 0.5f;
	
	public UILabel capacityLabel;
	
	/// <summary>
	/// Static, so every ToolboxItem shares this one flag. The ConfirmboxOn and ConfirmboxOff
	/// notifications registered in Start set it, and RestockPressed and UpgradePressed return at
	/// once while it is true.
	/// </summary>
	public static bool confirmboxOn = false;
	
	void FinishHide() {
	}
	
	public void Show(ToolButton tb) {
		// Returns early so that a second Show while the panel is open does not restart the
		// position and the tween.
		if(root.activeSelf) {
			return;
		}
		
		GameManager.Instance.panDisabled = true;
		GameManager.Instance.activeTool = null;
		
		this.tool = tb.toolInfo.toolStatus;
		this.tb = tb;
		
		toolIcon.spriteName = tb.sprite.spriteName;
		
		Vector3 worldPos = tb.transform.position;
		// The round trip through viewport space gives the button's point as seen by UICamera2. The
		// rays through the bottom-left and bottom-right viewport corners have origins
		// (GetPoint(0)) that give the x of the camera's left and right edges.
		Vector3 nPos = GameManager.Instance.UICamera2.WorldToViewportPoint(worldPos);
		var worldPos2 = GameManager.Instance.UICamera2.ViewportToWorldPoint(nPos);
		Ray l = GameManager.Instance.UICamera2.ViewportPointToRay(new Vector3(0, 0, 1));
		Ray r = GameManager.Instance.UICamera2.ViewportPointToRay(new Vector3(1, 0, 1));
			
		if(worldPos2.x-0.1f < l.GetPoint(0).x) {
			worldPos.x = l.GetPoint(0).x+0.1f;
		}
		// Keeps the panel inside the right edge. With the right edge at x 1.0 and the button at
		// 0.8, 0.8 + 0.4 = 1.2 exceeds 1.0, so x becomes 1.0 − 0.43 = 0.57.
		if(worldPos2.x+0.4f > r.GetPoint(0).x) {
			worldPos.x = r.GetPoint(0).x-0.43f;
		}
		transform.position = worldPos;
		
		// Drops the panel to local y −300 so that the tween below can raise it back to the
		// button's world y over animateTime, with an elastic overshoot.
		transform.localPosition = new Vector3(transform.localPosition.x, -300, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash(
			"y", tb.transform.position.y, 
			"easetype", iTween.EaseType.easeOutElastic,
			"time", animateTime
		));
		
		// A direct call fills the labels and views from the newly assigned tool before root
		// becomes visible.
		Update();
		
		root.SetActive(true);
	}
	
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "ConfirmboxOn");
		NotificationCenter.DefaultCenter.AddObserver(this, "ConfirmboxOff");
		if(confirmBox.activeSelf) {
			confirmBox.SetActive(false);
		}
		
	}
	
	void ConfirmboxOn(NotificationCenter.Notification n) {
		confirmboxOn = true;
	}
	void ConfirmboxOff(NotificationCenter.Notification n) {
		confirmboxOn = false;
	}
	
	
	
	public void IncludePressed() {
		toolbox.IncludePressed(this);
	}
	
	public void SetIncluded(bool isIncluded) {
		checkmark.enabled = isIncluded;
	}
	
	/// <summary>
	/// Takes the icon from ToolStatus.GetIconName, not the button sprite that Show copies, and
	/// shows exactly one of the available and locked views. Does nothing while no tool is set.
	/// </summary>
	public void SetStuff() {
		if(tool==null) {
			return;
		}
		
		string spriteName = ToolStatus.GetIconName(tool);
		
		toolIcon.spriteName = spriteName;
		
		availRoot.SetActive(!tool.isLocked);
		lockedRoot.SetActive(tool.isLocked);
	}
	
	/// <summary>
	/// Each call clones the template confirm box held by GameManager, activates it and puts it
	/// under the template's parent. Local scale is reset to one because assigning transform.parent
	/// keeps world scale.
	/// </summary>
	public static PurchaseConfirmBox CreateQBox() {
		GameObject goConfirmBox = GameManager.Instance.confirmBox;
		GameObject qBoxGo = Instantiate(goConfirmBox) as GameObject;
		qBoxGo.SetActive(true);
		qBoxGo.transform.parent = goConfirmBox.transform.parent;
		qBoxGo.transform.localScale = Vector3.one;
		return qBoxGo.GetComponent<PurchaseConfirmBox>();
	}
	
	public void RestockPressed() {
		if(confirmboxOn) return;
		PlayInfos pi = PlayInfos.Instance;
		// While a restock is running, the press offers to finish it now for bills; otherwise it
		// offers a full restock for coins. In this class the third Initialize argument is 1 for
		// bills prices and 0 for coins prices.
		if(tool.isRestocking) { //hurry
			if(pi.GetBills() >=tool.GetRestockHurryPriceBills()) {
				var qBoxGo = CreateQBox();
				qBoxGo.Initialize("Finish restocking now?", tool.GetRestockHurryPriceBills().ToString("# ##0"), 1);
				qBoxGo.Confirm = HurryRestockConfirmed;
			}
			else {
				// Sends the bill shortfall. A hurry price of 30 bills against a balance of 12
				// gives missing = 18.
				int missingReal = tool.GetRestockHurryPriceBills()-pi.GetBills();
				NotificationCenter.DefaultCenter.PostNotification(this, "OnInsufficientFunds", iTween.Hash(
					"context", "toolrestock",
					"toolinfo", tool,
					"missing", missingReal
				));
			}
		}
		else {
			if(pi.GetCoins() >= tool.GetRestockPrice()) {
				var qBoxGo = CreateQBox();
				qBoxGo.Initialize("Fill tool inventory?", tool.GetRestockPrice().ToString("# ##0"), 0);
				qBoxGo.Confirm = RestockConfirmed;
			}
			else {
				// A coin shortfall opens no restock box. ConvertCoins only offers the missing
				// coins, so the player has to press restock again afterwards.
				int missing = tool.GetRestockPrice()-pi.GetCoins();
				ConvertCoins(missing);
			}
		}
		// Runs right after the press, before any confirmation. Changes made later by the callbacks
		// reach the panel through Update.
		SetStuff();
	}
	
	public void UpgradePressed(GameObject go) {
		if(confirmboxOn) return;
		PlayInfos pi = PlayInfos.Instance;
		if(tool.isUpgrading) { //hurry
			if(pi.GetBills() >= tool.GetUpgradeHurryPriceBills()) {
				var qBoxGo = CreateQBox();
				qBoxGo.Initialize("Finish upgrading now?", tool.GetUpgradeHurryPriceBills().ToString("# ##0"), 1);
				qBoxGo.Confirm = HurryConfirmed;
			}
			else {
				int missingReal = tool.GetUpgradeHurryPriceBills()-pi.GetBills();
				NotificationCenter.DefaultCenter.PostNotification(this, "OnInsufficientFunds", iTween.Hash(
					"context", "toolupgrade",
					"toolinfo", tool,
					"missing", missingReal
				));
			}
		}
		else {
			if(pi.GetCoins() >= tool.GetUpgradePrice()) {
				var qBoxGo = CreateQBox();
				// The prompt names the level the tool will reach, tool.level + 1.
				qBoxGo.Initialize("Upgrade tool to level " + (tool.level+1) + "?", tool.GetUpgradePrice().ToString("# ##0"), 0);
				qBoxGo.Confirm = UpgradeConfirmed;
			}
			else {
				int missing = tool.GetUpgradePrice()-pi.GetCoins();
				ConvertCoins(missing);
			}
		}
		SetStuff();
	}
	
	/// <summary>
	/// Does nothing on cancel. The coin amount comes from pb.data, set by ConvertCoins, and is
	/// priced again in bills at confirmation. The balance is checked again here because it can
	/// change while the box is open. For example, 250 coins priced at 5 bills with 3 bills on hand
	/// posts missing = 2; with enough bills, 5 bills are removed and 250 coins added.
	/// </summary>
	public void ConvertConfirmed(PurchaseConfirmBox pb, bool ok) {
		if(ok) {
			PlayInfos pi = PlayInfos.Instance;
			int missing = (int)pb.data["missing"];
			int missingReal = PlayInfos.Instance.GetBillsToCoinsPrice(missing);
			if(pi.GetBills() < missingReal) {
				int missingRealReal = missingReal-pi.GetBills();
				
				NotificationCenter.DefaultCenter.PostNotification(this, "OnInsufficientFunds", iTween.Hash(
					"context", "toolupgrade",
					"toolinfo", tool,
					"missing", missingRealReal
				));
			}
			else {
				Dictionary<string, string> data = new Dictionary<string, string>();
				data.Add("bills", ""+missingReal);
				data.Add("coins", ""+missing);
				pi.AddBills(-missingReal);
				pi.AddCoins(missing);
			}
		}
	}
	
	public void ConvertCoins(int missing) {
		var qBoxGo = CreateQBox();
		// Of the boxes created in this class, only the exchange box sets ask.
		qBoxGo.ask = true;
		
		qBoxGo.Initialize("Buy " + missing + " coins?",
			PlayInfos.Instance.GetBillsToCoinsPrice(missing).ToString("# ##0"), 1
		);
		
		// Stores the requested coin amount with the box so that ConvertConfirmed can read it.
		qBoxGo.data = iTween.Hash(
			"missing", missing
		);
		qBoxGo.Confirm = ConvertConfirmed;
		
	}
	
	void HurryRestockConfirmed(PurchaseConfirmBox pb, bool b) {
		if(b) {
			
			string filename = "unknown";
			if(GameManager.Instance!=null) {
				filename = GameManager.Instance.levelName;
			}
			// The price is read again when the player confirms, not taken from the text shown in
			// the box.
			int price = tool.GetRestockHurryPriceBills();
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("tool", tool.tool.ToString());
			data.Add("bills", price.ToString());
			data.Add("levelName", filename);
			data.Add("function", "restock");
			PlayInfos.Instance.AddBills(-price);
			tool.HurryRestock();
		}
	}
	void RestockConfirmed(PurchaseConfirmBox pb, bool b) {
		if(b) {
			// Charges the current restock price in coins, then fills the tool through Restock.
			PlayInfos.Instance.AddCoins(-tool.GetRestockPrice());
			tool.Restock();
		}
	}
	
	void HurryConfirmed(PurchaseConfirmBox pb, bool b) {
		if(b) {
			string filename = "unknown";
			if(GameManager.Instance!=null) {
				filename = GameManager.Instance.levelName;
			}
			int price = tool.GetUpgradeHurryPriceBills();
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("tool", tool.tool.ToString());
			data.Add("bills", price.ToString());
			data.Add("levelName", filename);
			data.Add("function", "upgrade");
			PlayInfos.Instance.AddBills(-price);
			
			tool.HurryUpgrade();
		}
	}
	
	void UpgradeConfirmed(PurchaseConfirmBox pb, bool b) {
		if(b) {
			string filename = "unknown";
			if(GameManager.Instance!=null) {
				filename = GameManager.Instance.levelName;
			}
			int price = tool.GetUpgradePrice();
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("tool", tool.tool.ToString());
			data.Add("price", price.ToString());
			data.Add("levelName", filename);
			
			// Of the confirmations, only the upgrade path calls WriteStats after spending.
			PlayInfos.Instance.AddCoins(-tool.GetUpgradePrice());
			PlayInfos.Instance.WriteStats();
			tool.Upgrade();
		}
	}
	
	/// <summary>
	/// Polls every frame. The activeSelf checks call SetActive only when the state actually
	/// changes.
	/// </summary>
	void Update () {
		if(tool==null) {
			return;
		}
		
		if(!tool.isLocked) {
			if(lockedRoot.activeSelf) {
				lockedRoot.SetActive(false);
			}
			if(!availRoot.activeSelf) {
				availRoot.SetActive(true);
			}
		}else {
			if(!lockedRoot.activeSelf) {
				lockedRoot.SetActive(true);
			}
			if(availRoot.activeSelf) {
				availRoot.SetActive(false);
			}
		}
		capacityLabel.text = tool.available+" / "+tool.capacity;
		levelLabel.text = ""+tool.level;
		
		// The bar grows 11.8 units per level, so level 10 reaches 118, the same full height
		// UpgradeButton uses for its progress bar.
		float val = 11.8f*tool.level;
		Vector3 scale = levelFill.transform.localScale;
		scale.y = val;
		levelFill.transform.localScale = scale;
		
		// Treats level 10 as the cap: the upgrade button is hidden at level 10 or above and shown
		// again below it.
		if(tool.level >= 10 && upgradeBtn.active) {
			NGUITools.SetActive(upgradeBtn, false);
		}
		if(tool.level < 10 && !upgradeBtn.active) {
			NGUITools.SetActive(upgradeBtn, true);
		}
		if(this.tb == null && Input.GetMouseButtonDown(0) && !GameManager.Instance.UICheck()) {
		}
	}
}
