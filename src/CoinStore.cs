using UnityEngine;

/// <summary>
/// The store of bill packs, opened when the player runs short. Its packs, small to large, give the
/// bill amounts of XmlValues and are known to InAppManager by their product ids.
/// </summary>
public class CoinStore : MonoBehaviour {
	
	public GameObject root;
	public CoinPack[] packs;
	
	void Start () {
		int[] amounts = { XmlValues.Instance.billsAmount_small, XmlValues.Instance.billsAmount_medium, XmlValues.Instance.billsAmount_large };
		for(int i = 0; i < packs.Length; i++) {
			packs[i].bills = amounts[i];
			packs[i].billsLabel.text = amounts[i].ToString();
			InAppManager.Instance.coinPacks[packs[i].productId] = packs[i];
		}
		root.SetActive(false);
	}
	
	public void AnimateIn () {
		root.SetActive(true);
	}
	
	public void CloseClicked () {
		root.SetActive(false);
	}
}
