using UnityEngine;

/// <summary>
/// One bill pack of the coin store: the store product it sells and the bills it gives. Its buy
/// button asks the store for it.
/// </summary>
public class CoinPack : MonoBehaviour {
	
	public string productId;
	public int bills;
	public UILabel billsLabel;
	
	public void BuyPressed () {
		InAppManager.Instance.Purchase(this);
	}
}
