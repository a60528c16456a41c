using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases of the coin store's bill packs, by product id. It is ready once the store has
/// answered that it is there. A paid pack adds its bills, is saved and posts OnBillsPurchased; an
/// unpaid one changes nothing.
/// </summary>
public class InAppManager : MonoBehaviour {
	
	public static InAppManager Instance;
	public Dictionary<string, CoinPack> coinPacks = new Dictionary<string, CoinPack>();
	bool ready;
	
	void Awake () {
		Instance = this;
	}
	
	void OnDestroy () {
		if(Instance == this) Instance = null;
	}
	
	void Start () {
		ready = StoreBilling.IsAvailable();
	}
	
	public bool IsReady () {
		return ready;
	}
	
	public void Purchase (CoinPack pack) {
		StoreBilling.Purchase(pack.productId, Purchased);
	}
	
	void Purchased (string productId, bool paid) {
		if(!paid) {
			Debug.Log("Purchase not paid: " + productId);
			return;
		}
		CoinPack pack = coinPacks[productId];
		PlayInfos.Instance.AddBills(pack.bills);
		PlayInfos.Instance.WriteStats();
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnBillsPurchased, iTween.Hash("pack", pack));
	}
}
