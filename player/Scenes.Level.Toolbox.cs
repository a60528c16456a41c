// The play scene's toolbox and money: the coin and bill counters, the button that opens the
// toolbox (`click OpenToolbox OnClick`), the toolbox with its item template (upgrade, restock and
// include buttons), the tool slots, the confirm-box template (`click OK|Cancel OnClick`), the coin
// store with its three bill packs (`click Pack1 OnClick`), the in-app manager and the entry object
// that saves on quit.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A UI button: a click sends fn to target (the button itself when null).</summary>
	static GameObject UIButton(string name, Transform parent, GameObject target, string fn)
	{
		// The BoxCollider is what lets NGUI's UICamera hit the button with a press; without it
		// UIButtonMessage never fires.
		GameObject go = Make(name, parent);
		go.AddComponent<BoxCollider>();
		ButtonMessage(go, target, fn);
		return go;
	}

	/// <summary>Has a press on go send fn to target.</summary>
	static void ButtonMessage(GameObject go, GameObject target, string fn)
	{
		UIButtonMessage m = Add<UIButtonMessage>(go);
		m.target = target;
		m.functionName = fn;
	}

	/// <summary>
	/// Builds the store first because the bills counter's More button and the toolbox both point at
	/// it, then the toolbox, then the open button and confirm box that point at the toolbox or at
	/// themselves. The counters and the open button sit on uiCam; the store, the toolbox and the
	/// confirm box sit on uiCam2.
	/// </summary>
	static void ToolboxUI(GameManager gm, Camera uiCam, Camera uiCam2)
	{
		Add<InAppManager>(Make("InAppManager"));
		// The game's entry object: on quit it saves the buffered tool states, timers included.
		Add<EntryPoint>(Make("EntryPoint"));

		CoinStore store = Add<CoinStore>(Make("CoinStore", uiCam2.transform));
		store.root = Make("Root", store.transform);
		UIButton("Close", store.root.transform, store.gameObject, "CloseClicked");
		// Three packs, each a button whose null target sends BuyPressed to the pack's own object,
		// where CoinPack is added; for i = 0 that is Pack1 with productId bills1.
		store.packs = new CoinPack[3];
		for (int i = 0; i < 3; i++)
		{
			store.packs[i] = Add<CoinPack>(UIButton("Pack" + (i + 1), store.root.transform, null, "BuyPressed"));
			store.packs[i].productId = "bills" + (i + 1);
			store.packs[i].billsLabel = Add<UILabel>(Make("Bills", store.packs[i].transform));
		}

		CoinsView coins = Add<CoinsView>(Make("CoinsView", uiCam.transform));
		coins.transform.localPosition = new Vector3(-250, 280, 10);
		coins.coinsLabel = Add<UILabel>(Make("Label", coins.transform));
		coins.backg = Add<UISlicedSprite>(Make("Background", coins.transform));
		BillsView bills = Add<BillsView>(Make("BillsView", uiCam.transform));
		bills.transform.localPosition = new Vector3(0, 280, 10);
		bills.billsLabel = Add<UILabel>(Make("Label", bills.transform));
		bills.backg = Add<UISlicedSprite>(Make("Background", bills.transform));
		bills.moreButton = UIButton("More", bills.transform, store.gameObject, "AnimateIn");

		// The toolbox is parented under the top anchor, 700 up, so it starts off screen; centerPos
		// and topPos give it the two places it moves between.
		Transform center = Make("ToolboxCenter", uiCam2.transform).transform, top = Make("ToolboxTop", uiCam2.transform).transform;
		center.localPosition = new Vector3(0, 0, 10);
		top.localPosition = new Vector3(0, 700, 10);
		Toolbox box = Add<Toolbox>(Make("Toolbox", top));
		box.centerPos = center;
		box.topPos = top;
		box.cam = uiCam2;
		box.coinStore = store;
		box.root = Make("Root", box.transform);
		box.bg = Add<UISprite>(Make("Background", box.transform)).gameObject;
		box.loadingText = Make("Loading", box.transform);
		UIButton("Close", box.root.transform, box.gameObject, "CloseClicked");
		// The null target sends enableToolsBtn to this button itself, where the teststuff
		// component is added right after.
		UIButton("TestStuff", box.root.transform, null, "enableToolsBtn").AddComponent<teststuff>();
		GameObject panel = Make("Panel", box.root.transform);
		// The clip range is 600 x 300 around the panel's middle, so the corners at (-300, 150) and
		// (300, -150) mark its edges for the draggable panel.
		Add<UIPanel>(panel).clipRange = new Vector4(0, 0, 600, 300);
		ToolsDraggablePanel drag = Add<ToolsDraggablePanel>(panel);
		drag.cam = uiCam2;
		drag.topLeft = Make("TopLeft", panel.transform).transform;
		drag.topLeft.localPosition = new Vector3(-300, 150, 0);
		drag.bottomRight = Make("BottomRight", panel.transform).transform;
		drag.bottomRight.localPosition = new Vector3(300, -150, 0);
		// The item grid lays items 110 apart across and 150 apart down, starting a new line after
		// 6.
		box.toolitemGrid = Add<UIGrid>(Make("Grid", panel.transform));
		box.toolitemGrid.cellWidth = 110;
		box.toolitemGrid.cellHeight = 150;
		box.toolitemGrid.maxPerLine = 6;
		box.toolslots = Add<ToolSlots>(Make("ToolSlots", box.transform));
		box.toolslots.gameManager = gm;
		box.toolslots.toolbuttonsGrid = Add<UIGrid>(Make("Grid", box.toolslots.transform));
		box.toolslots.toolbuttonsGrid.cellWidth = 80;
		// Made last, once box is complete, because the template holds a reference to the toolbox
		// it belongs to.
		box.toolitemTemplate = ToolboxItemTemplate(box);

		GameObject open = Make("ToolboxButton", uiCam.transform);
		open.transform.localPosition = new Vector3(280, 250, 10);
		// The ToolboxButton's root is the inner OpenToolbox button, whose press sends Show to the
		// toolbox.
		Add<ToolboxButton>(open).root = UIButton("OpenToolbox", open.transform, box.gameObject, "Show");

		GameObject confirm = Make("PurchaseConfirmBox", uiCam2.transform);
		PurchaseConfirmBox pcb = Add<PurchaseConfirmBox>(confirm);
		pcb.textLabel = Add<UILabel>(Make("Text", confirm.transform));
		pcb.priceLabel = Add<UILabel>(Make("Price", confirm.transform));
		pcb.coinIcon = Make("CoinIcon", confirm.transform);
		pcb.billIcon = Make("BillIcon", confirm.transform);
		pcb.askTitle = Make("NotEnoughTitle", confirm.transform);
		// OK and Cancel send their messages to the confirm box itself, so the template is made a
		// prefab only after both buttons are on it.
		UIButton("OK", confirm.transform, confirm, "OkClicked");
		UIButton("Cancel", confirm.transform, confirm, "CancelClicked");
		Engine.MakePrefab(confirm);
		// GameManager keeps the template, not a live dialog.
		gm.confirmBox = confirm;
	}

	/// <summary>The toolbox's item template: icon, stock, level and its upgrade, restock and include buttons; locked, only the lock shows.</summary>
	static GameObject ToolboxItemTemplate(Toolbox box)
	{
		// All three item buttons target go, so UpgradePressed, RestockPressed and IncludePressed
		// reach the ToolboxItem on the template's root object.
		GameObject go = Make("ToolboxItem");
		ToolboxItem item = Add<ToolboxItem>(go);
		item.toolbox = box;
		item.root = Make("Root", go.transform);
		Transform root = item.root.transform;
		item.itemBg = Add<UISlicedSprite>(Make("Background", root));
		item.toolIcon = Add<UISprite>(Make("Icon", root));
		// Locked and Available are sibling roots; the price, stock, level and all buttons hang
		// under Available.
		item.lockedRoot = Make("Locked", root);
		item.availRoot = Make("Available", root);
		Transform avail = item.availRoot.transform;
		item.capacityLabel = Add<UILabel>(Make("Capacity", avail));
		item.levelLabel = Add<UILabel>(Make("Level", avail));
		item.levelFill = Add<UISlicedSprite>(Make("LevelFill", avail));
		item.priceLabel = Add<UILabel>(Make("Price", avail));
		item.upgradeBtn = UIButton("UpgradeBtn", avail, go, "UpgradePressed");
		// The upgrade button holds two children, Upgrade with its price and Upgrading with its
		// fill, time left and hurry price.
		UpgradeButton up = Add<UpgradeButton>(item.upgradeBtn);
		up.toolboxItem = item;
		up.upgrade = Make("Upgrade", item.upgradeBtn.transform);
		up.priceLabel = Add<UILabel>(Make("Price", up.upgrade.transform));
		up.upgradeing = Make("Upgrading", item.upgradeBtn.transform);
		up.fill = Add<UISlicedSprite>(Make("Fill", up.upgradeing.transform));
		up.etaLabel = Add<UILabel>(Make("Eta", up.upgradeing.transform));
		up.hurryPriceLabel = Add<UILabel>(Make("HurryPrice", up.upgradeing.transform));
		item.restockButton = UIButton("RestockBtn", avail, go, "RestockPressed");
		item.checkmark = Add<UISprite>(Make("Checkmark", UIButton("IncludeBtn", avail, go, "IncludePressed").transform));
		// The checkmark starts hidden.
		item.checkmark.enabled = false;
		item.confirmBox = Make("ConfirmBox", go.transform);
		// Made a prefab only after every child is attached, so each copy carries the full item.
		Engine.MakePrefab(go);
		return go;
	}
}
