/*
 * Drives a tool's restock button. Update switches between a restock view with the coin price and a
 * restocking view with a countdown, a hurry price in bills and a fill bar. A press opens a confirm
 * box, and its callback spends the currency and restocks or hurries the tool. When funds are
 * short, the press posts OnInsufficientFunds or offers a bills-to-coins purchase. Initialize must
 * run first, because Update does nothing while ti is null and the tool property reads ti.
 */
using UnityEngine;

public class ToolButtonRestocking : MonoBehaviour {
	private ToolInfo ti;
	public UISlicedSprite fill;
	public UILabel etaLabel;
	public UILabel priceLabel;
	public UILabel hurryPriceLabel;
	public GameObject restock;
	public GameObject restocking;
	
	
	/// <summary>
	/// Set and cleared by the ConfirmboxOn and ConfirmboxOff notifications; while true,
	/// RestockPressed returns at once, so a second press opens no second box.
	/// </summary>
	private bool confirmboxOn;
	
	public void Initialize(ToolInfo toolInfo){
		ti = toolInfo;
		// Calls Update directly so the views and labels show the new tool's state at once, before
		// the next frame.
		Update();
	}
	
	void Start(){
		NotificationCenter.DefaultCenter.AddObserver(this,"ConfirmboxOn");
		NotificationCenter.DefaultCenter.AddObserver(this,"ConfirmboxOff");
	}
	// Update is called once per frame
	void Update () {
		if(ti == null){ return; }
		
		if(ti.toolStatus.isRestocking){
			if(!restocking.active){restocking.SetActiveRecursively(true);}
			if(restock.active){restock.SetActiveRecursively(false);}
			
			etaLabel.text = ToolStatus.GetTimeText(ti.toolStatus.restockingTimeLeftSec);
			hurryPriceLabel.text = ti.toolStatus.GetRestockHurryPriceBills().ToString();
			
			// Progress scales the fill's y size: a progress of 0.25 gives 29.5.
			float restockProgress = ti.toolStatus.GetRestockProgress()*118;
			Vector3 newScale = fill.transform.localScale;
			newScale.y = restockProgress;
			fill.transform.localScale = newScale;
		}else{
			if(restocking.active){restocking.SetActiveRecursively(false);}
			if(!restock.active){restock.SetActiveRecursively(true);}
			
			priceLabel.text = ti.toolStatus.GetRestockPrice().ToString("#,##0");
		}
	}
	
	private void ConfirmboxOn(NotificationCenter.Notification n){
		confirmboxOn = true;
	}
	
	private void ConfirmboxOff(NotificationCenter.Notification n){
		confirmboxOn = false;
	}
	
	public void RestockPressed(){
		if(confirmboxOn){ return; }
		PlayInfos pi = PlayInfos.Instance;
		if(tool.isRestocking){
			if(pi.GetBills() >= tool.GetRestockHurryPriceBills()){
				PurchaseConfirmBox box = ToolboxItem.CreateQBox();
				box.Initialize("Finish restocking now?",tool.GetRestockHurryPriceBills().ToString("# ##0"), 1);
				box.Confirm = new PurchaseConfirmBox.ConfirmDelegate(this.HurryRestockConfirmed);
			}else{
				// The posted shortage is the difference: a price of 30 with 12 bills held posts
				// missing 18.
				int missingBills = tool.GetRestockHurryPriceBills() - pi.GetBills();
				NotificationCenter.DefaultCenter.PostNotification(this, "OnInsufficientFunds", iTween.Hash("context","toolrestock","toolinfo",tool,"missing",missingBills));
			}
		}else{
			if(pi.GetCoins() >= tool.GetRestockPrice()){
				PurchaseConfirmBox box = ToolboxItem.CreateQBox();
				box.Initialize("Fill tool inventory?",tool.GetRestockPrice().ToString("# ##0"), 0);
				box.Confirm = new PurchaseConfirmBox.ConfirmDelegate(this.RestockConfirmed);
			}else{
				int missingCoins = tool.GetRestockPrice() - pi.GetCoins();
				// Without enough coins, the player is offered exactly the shortfall in coins, paid
				// for with bills.
				ConvertCoins(missingCoins);
			}
		}
	}
	
	public ToolStatus tool{
		get{ return ti.toolStatus; }
	}
	
	public void ConvertCoins(int missing){
		PurchaseConfirmBox box = ToolboxItem.CreateQBox();
		box.Initialize("Buy " + missing + " coins?", PlayInfos.Instance.GetBillsToCoinsPrice(missing).ToString("# ##0"), 1);
		box.ask = true;
		box.data = iTween.Hash("missing", missing);
		box.Confirm = new PurchaseConfirmBox.ConfirmDelegate(this.ConvertConfirmed);
	}
	
	private void HurryRestockConfirmed(PurchaseConfirmBox pb,bool b){
		if(b){
			string levelName = "unknown";
			if(GameManager.Instance != null){ levelName = GameManager.Instance.levelName; }
			int bills = tool.GetRestockHurryPriceBills();
			
			PlayInfos.Instance.AddBills(-tool.GetRestockHurryPriceBills());
			tool.HurryRestock();
		}
	}
	
	private void RestockConfirmed(PurchaseConfirmBox pb,bool b){
		if(b){
			string levelName = "unknown";
			if(GameManager.Instance != null){ levelName = GameManager.Instance.levelName; }
			int price = tool.GetRestockPrice();
						
			PlayInfos.Instance.AddCoins(-tool.GetRestockPrice());
			PlayInfos.Instance.WriteStats();
			tool.Restock();
		}
	}
	
	public void ConvertConfirmed(PurchaseConfirmBox pb, bool ok){
		if(ok){
			PlayInfos pi = PlayInfos.Instance;
			// missing was stored in box.data by ConvertCoins. The bill price is recomputed and the
			// balance checked again, because it may have changed while the box was open.
			int missing = (int)pb.data["missing"];
			int price = PlayInfos.Instance.GetBillsToCoinsPrice(missing);
			if(pi.GetBills() < price){
				int missingBills = price - pi.GetBills();
				NotificationCenter.DefaultCenter.PostNotification(this, "OnInsufficientFunds", iTween.Hash("context","toolrestock","toolinfo",tool,"missing",missingBills));
			}else{
				pi.AddBills(-price);
				pi.AddCoins(missing);
			}
			
		}
	}
}
