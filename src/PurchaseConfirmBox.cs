using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the player to confirm a purchase: its text, the price and the currency (0 coins, 1
/// bills). The answer goes to Confirm; data carries what the asker needs back.
/// </summary>
public class PurchaseConfirmBox : MonoBehaviour {
	
	public delegate void ConfirmDelegate (PurchaseConfirmBox box, bool ok);
	
	public ConfirmDelegate Confirm;
	public bool ask;
	public Hashtable data;
	public string text;
	public string price;
	public int currency;
	
	public void Initialize (string text, string price, int currency) {
		this.text = text;
		this.price = price;
		this.currency = currency;
	}
}
