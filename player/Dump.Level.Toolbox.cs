// The player's `dump` of the toolbox and money: the counters as shown, each tool's state, the
// tool-bar restock views, the open toolbox's items (#N is the item's number for `click
// UpgradeBtn#N OnClick`, RestockBtn#N, IncludeBtn#N), the tool slots, open confirm boxes and the
// coin store.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	/// <summary>
	/// Needs a Toolbox instance; the counter line reads the coin and bill labels as shown on
	/// screen, so they can be set against the stored coins and bills that Goals prints.
	/// </summary>
	static void ToolboxState(StringBuilder sb)
	{
		Toolbox box = Toolbox.Instance;
		if (box == null) return;
		CoinsView coins = Object.FindObjectOfType(typeof(CoinsView)) as CoinsView;
		BillsView bills = Object.FindObjectOfType(typeof(BillsView)) as BillsView;
		sb.AppendLine("counters: coins " + coins.coinsLabel.text + ", bills " + bills.billsLabel.text);
		// Each tool button's status prints available over capacity, plus any upgrade or restock
		// time still left, formatted by GetTimeText.
		foreach (ToolButton b in GameManager.Instance.toolButtons)
		{
			ToolStatus ts = b.toolInfo.toolStatus;
			sb.AppendLine("  " + ts.tool + " level " + ts.level + ", " + ts.available + " / " + ts.capacity
				+ (ts.isUpgrading ? ", upgrading " + ToolStatus.GetTimeText(ts.upgradeTimeLeftSec) + " left" : "")
				+ (ts.isRestocking ? ", restocking " + ToolStatus.GetTimeText(ts.restockingTimeLeftSec) + " left" : ""));
			ToolButtonRestocking r = b.restockingView.GetComponent<ToolButtonRestocking>();
			// The tool-bar view appears only while it is switched on; its restock child being on
			// means a price is offered, otherwise a restock is running with its ETA and hurry
			// price.
			if (b.restockingView.activeSelf)
				sb.AppendLine("    tool-bar view: " + (r.restock.activeSelf ? "restock for " + r.priceLabel.text : "restocking " + r.etaLabel.text + ", hurry " + r.hurryPriceLabel.text + " bills"));
		}
		// A null slot list prints as empty brackets, the same as an empty one.
		sb.AppendLine("toolbox " + (box.root.activeInHierarchy ? "open" : "closed") + ", slots [" + string.Join(", ", box.toolslots.toolsInUse ?? new System.Collections.Generic.List<ToolName>()) + "]");
		if (box.root.activeInHierarchy)
		{
			// The numbering counts every item in the grid, inactive and locked ones too (the
			// include-inactive flag is true), so a number does not shift when an item is hidden.
			int n = 0;
			foreach (ToolboxItem it in box.toolitemGrid.GetComponentsInChildren<ToolboxItem>(true))
			{
				UpgradeButton up = it.upgradeBtn.GetComponent<UpgradeButton>();
				// The pre-increment makes the first item #1, which fits Find's NAME#N counting,
				// since it skips N-1 matches.
				sb.Append("  #" + ++n + " " + it.tool.tool + " (icon " + it.toolIcon.spriteName + ")");
				// A locked item prints only the level that unlocks it; otherwise the upgrade part
				// is empty when the upgrade button is hidden, a price when its upgrade child is
				// on, and the ETA and hurry price otherwise.
				if (it.lockedRoot.activeSelf) sb.AppendLine(" locked, after level " + it.tool.availableAfterLevel);
				else sb.AppendLine(": " + it.capacityLabel.text + ", level " + it.levelLabel.text + (it.checkmark.enabled ? ", in a slot" : "")
					+ (!it.upgradeBtn.activeSelf ? "" : up.upgrade.activeSelf ? ", upgrade " + up.priceLabel.text : ", upgrading " + up.etaLabel.text + ", hurry " + up.hurryPriceLabel.text + " bills"));
			}
		}
		// Every confirm box found is listed; the ask title being on marks a box for too little
		// money, and the bill icon picks the currency word.
		foreach (PurchaseConfirmBox pb in Object.FindObjectsOfType(typeof(PurchaseConfirmBox)).Cast<PurchaseConfirmBox>())
			sb.AppendLine("confirm box" + (pb.askTitle.activeSelf ? " (not enough)" : "") + ": \"" + pb.textLabel.text + "\" for " + pb.priceLabel.text + (pb.billIcon.activeSelf ? " bills" : " coins"));
		// Each pack lists its object name, product id and the bills its label shows.
		if (box.coinStore.root.activeSelf)
			sb.AppendLine("coin store open: " + string.Join(", ", box.coinStore.packs.Select(p => p.name + " " + p.productId + " " + p.billsLabel.text + " bills")));
	}
}
