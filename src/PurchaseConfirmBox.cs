using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the player to confirm a purchase: its text, the price and the currency (0 coins, 1
/// bills). The answer goes to Confirm; data carries what the asker needs back. ask marks a box
/// that offers to buy what is missing. While a box is shown ConfirmboxOn holds; its OK and cancel
/// buttons answer, close it and post ConfirmboxOff.
/// </summary>
public class PurchaseConfirmBox : MonoBehaviour {
	
	public delegate void ConfirmDelegate (PurchaseConfirmBox box, bool ok);
	
	public ConfirmDelegate Confirm;
	public bool ask;
	public Hashtable data;
	
	public UILabel textLabel;
	public UILabel priceLabel;
	public GameObject coinIcon;
	public GameObject billIcon;
	public GameObject askTitle;
	
	void OnEnable () {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ConfirmboxOn);
	}
	
	/// <summary>
	/// ask may be set before or after Initialize, so the title is shown once both are done.
	/// </summary>
	void Start () {
		askTitle.SetActive(ask);
	}
	
	public void Initialize (string text, string price, int currency) {
		textLabel.text = text;
		priceLabel.text = price;
		coinIcon.SetActive(currency == 0);
		billIcon.SetActive(currency == 1);
	}
	
	public void OkClicked () {
		Close(true);
	}
	
	public void CancelClicked () {
		Close(false);
	}
	
	void Close (bool ok) {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.ConfirmboxOff);
		Destroy(gameObject);
		if(Confirm != null) {
			Confirm(this, ok);
		}
	}
}
