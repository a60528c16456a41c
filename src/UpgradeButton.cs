/*
 * Switches a tool's upgrade control between two child trees on every frame. While the tool is
 * upgrading, it shows the remaining time, the hurry price in bills and a progress bar; otherwise
 * it shows the upgrade price in coins. It reads toolboxItem.tool, which must already be set.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour {

	public GameObject upgrade;
	public GameObject upgradeing;
	
	public ToolboxItem toolboxItem;
	
	public UISlicedSprite fill;
	public UILabel etaLabel;
	public UILabel priceLabel;
	public UILabel hurryPriceLabel;
	// Use this for initialization
	void Start () {
	
	}
	
	void Update () {
		if(toolboxItem.tool.isUpgrading) {
			if(!upgradeing.active) {
				upgradeing.SetActiveRecursively(true);
			}
			if(upgrade.active) {
				upgrade.SetActiveRecursively(false);
			}
			
			etaLabel.text = ToolStatus.GetTimeText(toolboxItem.tool.upgradeTimeLeftSec);
			
			hurryPriceLabel.text = (toolboxItem.tool.GetUpgradeHurryPriceBills()).ToString();
			
			// Bar height is progress times 118, so a progress of 0.5 gives a height of 59.
			float val = toolboxItem.tool.GetUpgradeProgress()*118.0f;
			Vector3 scale = fill.transform.localScale;
			scale.y = val;
			fill.transform.localScale = scale;
		}
		else {
			if(upgradeing.active) {
				upgradeing.SetActiveRecursively(false);
			}
			if(!upgrade.active) {
				upgrade.SetActiveRecursively(true);
			}
			priceLabel.text = (toolboxItem.tool.GetUpgradePrice()).ToString("#,##0");
		}

	}
}
