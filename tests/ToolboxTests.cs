/*
 * Drives the toolbox through level_01 in the play scene. Open starts the level on a saved-data
 * folder, presses OpenToolbox and gives it 60 frames. The tests then press buttons by sending
 * OnClick, answer the one confirm box by the name of its button, and read coins and bills from
 * PlayInfos. Saved data lives in the static data folder, which Open replaces unless told to keep
 * it, so reopening after Engine.Quit reads back what the last run wrote. The counter test shows a
 * start of 20000 coins and 20 bills, and the other numbers are traced from there. Two tests build
 * a bare ToolStatus or PlayInfos on a reset engine to pin prices, durations and time text without
 * a scene.
 */
using static Player;

/// <summary>The toolbox: upgrades, restocks, the coins and bills they take and the coin store, as the play scene joins them.</summary>
[Collection("Engine")]
public class ToolboxTests
{
	/// <summary>
	/// Shared across tests: the collection runs them one at a time, and Open(true) or a later Level
	/// call reuses whatever folder the last assignment left here.
	/// </summary>
	static string data;

	/// <summary>level_01 on fresh saved data (or the last test's), with the toolbox opened.</summary>
	static Toolbox Open(bool keepData = false)
	{
		// Player.Reset clears the engine and two statics but not this flag, so it is set false
		// here before every scene.
		ToolboxItem.confirmboxOn = false;
		if (!keepData) data = NewFolder("toolbox-tests");
		Level("level_01", data);
		// Press sends OnClick and then runs one frame, so the click's effects are seen before the
		// 60 frames that follow.
		Press(Runner.Find("OpenToolbox"));
		Frames(60);
		return Toolbox.Instance;
	}

	/// <summary>
	/// One Engine.Frame after OnClick lets the clicked object's reaction run before the test reads
	/// state.
	/// </summary>
	static void Press(GameObject button) { button.SendMessage("OnClick"); Engine.Frame(); }
	static void Answer(string button) { Press(Runner.Find(button)); }
	static ToolboxItem Item(ToolName t) { return Toolbox.Instance.GetToolboxItem(t); }
	/// <summary>
	/// Assert.Single fails if no confirm box or more than one is in the scene, so a press that
	/// opens two boxes is caught.
	/// </summary>
	static PurchaseConfirmBox Box() { return Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PurchaseConfirmBox)).Cast<PurchaseConfirmBox>()); }
	static PlayInfos Pi { get { return PlayInfos.Instance; } }

	[Fact]
	public void ToolboxListsEveryToolInUnlockOrder()
	{
		Toolbox box = Open();
		Assert.True(box.root.activeInHierarchy);
		ToolboxItem[] items = box.toolitemGrid.GetComponentsInChildren<ToolboxItem>();
		Assert.Equal(new[] { ToolName.Tnt, ToolName.CutterTnt, ToolName.RemoteTnt, ToolName.CutterTool, ToolName.CannonTnt, ToolName.RemoteCutterTnt,
			ToolName.LaserCutter, ToolName.Anvil, ToolName.TimedTnt, ToolName.CannonCutter, ToolName.TimedCutterTnt, ToolName.CannonCutterTriggered,
			ToolName.Ballbreaker, ToolName.CannonCluster, ToolName.CannonClusterTriggered, ToolName.CannonTntTriggered, ToolName.Nuke }, items.Select(i => i.tool.tool));
		Assert.Equal("20 / 20", items[0].capacityLabel.text);
		Assert.Equal("1", items[0].levelLabel.text);
		Assert.True(items[0].availRoot.activeSelf);
		Assert.True(items[1].lockedRoot.activeSelf);
		Assert.False(items[1].availRoot.activeSelf);
		Assert.Equal("toolIcon_instantCutter", items[1].toolIcon.spriteName);
	}

	[Fact]
	public void UpgradeTakesCoinsRunsItsTimerAndHurriesForBills()
	{
		Open();
		ToolboxItem tnt = Item(ToolName.Tnt);
		UpgradeButton up = tnt.upgradeBtn.GetComponent<UpgradeButton>();
		// Pressed twice on purpose: Box() still finds exactly one confirm box.
		Press(tnt.upgradeBtn);
		Press(tnt.upgradeBtn);
		PurchaseConfirmBox box = Box();
		Assert.Equal("Upgrade tool to level 2?", box.textLabel.text);
		Assert.True(box.coinIcon.activeSelf);
		Answer("OK");
		// The level 1 upgrade costs 1000, so 20000 coins leave 19000.
		Assert.Equal(19000, Pi.GetCoins());
		Frames(2);
		// After 2 frames the timer shows 58 or 59 seconds, so the pattern allows a second's drift
		// in the clock.
		Assert.Matches("^5[89]s$", up.etaLabel.text);
		Assert.True(up.upgradeing.activeSelf);
		// Moving the ready time to now ends the timer on the next frames without waiting for it.
		tnt.tool.upgradeReady = DateTime.Now;
		Frames(2);
		Assert.Equal("2", tnt.levelLabel.text);
		Assert.Equal("20 / 25", tnt.capacityLabel.text);

		Press(tnt.upgradeBtn);
		Answer("OK");
		// The level 2 upgrade costs 2000: 19000 - 2000 = 17000.
		Assert.Equal(17000, Pi.GetCoins());
		Frames(2);
		// A press while the upgrade runs offers a hurry, which costs one bill: 20 to 19.
		Press(tnt.upgradeBtn);
		Assert.Equal("Finish upgrading now?", Box().textLabel.text);
		Answer("OK");
		Assert.Equal(19, Pi.GetBills());
		Assert.Equal(3, tnt.tool.level);
		Assert.False(tnt.tool.isUpgrading);
	}

	[Fact]
	public void EmptyToolRestocksFromItsButtonOrTheToolbox()
	{
		Open();
		ToolButton button = GameManager.Instance.toolButtons[0];
		ToolStatus tnt = button.toolInfo.toolStatus;
		button.toolInfo.count = 0;
		Frames(2);
		ToolButtonRestocking view = button.restockingView.GetComponent<ToolButtonRestocking>();
		Assert.True(view.restock.activeInHierarchy);
		// As with the upgrade button, the second press must not add a second box.
		view.RestockPressed();
		view.RestockPressed();
		Assert.Equal("Fill tool inventory?", Box().textLabel.text);
		Answer("OK");
		Assert.Equal(19000, Pi.GetCoins());
		Frames(1);
		// One frame after the restock starts the timer reads 30 or 29 seconds.
		Assert.Matches("^(29|30)s$", view.etaLabel.text);
		// Pressed during the restock, the button offers a hurry for a bill, which fills the tool
		// at once to its level 1 capacity of 20.
		view.RestockPressed();
		Answer("OK");
		Assert.Equal(19, Pi.GetBills());
		Assert.Equal(20, tnt.available);
		Frames(1);
		Assert.False(button.restockingView.activeSelf);

		// A partly used tool can still be restocked from the toolbox, for another 1000 coins:
		// 19000 to 18000.
		tnt.available = 3;
		Press(Item(ToolName.Tnt).restockButton);
		Answer("OK");
		Assert.Equal(18000, Pi.GetCoins());
		tnt.restockingReady = DateTime.Now;
		Frames(2);
		Assert.Equal(20, tnt.available);
		Assert.False(tnt.isRestocking);
	}

	[Fact]
	public void ToolsUsedAndCoinsSpentAreSavedOnQuit()
	{
		GameManager gm = Level("level_01", data = NewFolder("toolbox-tests"));
		// Three bombs planted: 20 - 3 = 17, the count read back after the restart.
		for (int i = 0; i < 3; i++) Plant(gm, ToolName.Tnt, -15, 20);
		Press(Runner.Find("OpenToolbox"));
		Frames(60);
		Press(Item(ToolName.Tnt).restockButton);
		Answer("OK");
		Assert.Equal(19000, Pi.GetCoins());
		// The restock's timer has not ended when the game quits, so the count stays 17 while the
		// 1000 coins stay spent.
		Engine.Quit();
		Level("level_01", data);
		Assert.Equal(19000, Pi.GetCoins());
		Assert.Equal(17, Player.Tool(GameManager.Instance, ToolName.Tnt).count);
	}

	[Fact]
	public void ShortOfCoinsBuysThemForBillsShortOfBillsOpensTheStore()
	{
		Toolbox toolbox = Open();
		// Sets the balance to exactly 100 coins, 900 short of the 1000 upgrade.
		Pi.AddCoins(100 - Pi.GetCoins());
		GameObject upgrade = Item(ToolName.Tnt).upgradeBtn;
		Press(upgrade);
		PurchaseConfirmBox box = Box();
		Assert.Equal("Buy 900 coins?", box.textLabel.text);
		Assert.True(box.billIcon.activeSelf);
		Assert.True(box.askTitle.activeSelf);
		Answer("OK");
		// The bills buy only the missing coins: 100 + 900 = 1000. The upgrade itself is not
		// started.
		Assert.Equal(1000, Pi.GetCoins());
		Assert.Equal(19, Pi.GetBills());

		// Back to 100 coins and 0 bills, so neither coins nor bills can pay.
		Pi.AddCoins(-900);
		Pi.AddBills(-19);
		Press(upgrade);
		Answer("OK");
		Assert.Equal(100, Pi.GetCoins());
		Assert.False(toolbox.root.activeSelf);
		Assert.True(toolbox.coinStore.root.activeSelf);
		// Pack1 with no payment leaves the bills at 0. After StoreBilling.PayNext, Pack2 adds 100.
		Answer("Pack1");
		Assert.Equal(0, Pi.GetBills());
		StoreBilling.PayNext();
		Answer("Pack2");
		Assert.Equal(100, Pi.GetBills());
	}

	[Fact]
	public void UpToThreeToolSlotsAreSavedAndReadBack()
	{
		Toolbox box = Open();
		Press(Runner.Find("TestStuff"));
		foreach (ToolName t in new[] { ToolName.Tnt, ToolName.CutterTnt, ToolName.RemoteTnt })
			Press(Item(t).checkmark.transform.parent.gameObject);
		// Three slots at most: TimedTnt is already in use, Tnt and CutterTnt fill the rest, and
		// RemoteTnt's press is refused.
		ToolName[] slots = { ToolName.TimedTnt, ToolName.Tnt, ToolName.CutterTnt };
		Assert.Equal(slots, box.toolslots.toolsInUse);
		Assert.True(Item(ToolName.Tnt).checkmark.enabled);
		Assert.False(Item(ToolName.RemoteTnt).checkmark.enabled);
		Assert.Equal(2, box.toolslots.toolbuttonsGrid.transform.childCount);
		Assert.True(File.Exists(Path.Combine(data, "toolslots.xml")));
		// Open(true) keeps the folder, so the slots come from the saved toolslots.xml.
		Assert.Equal(slots, Open(true).toolslots.toolsInUse);
	}

	[Fact]
	public void CountersEaseToTheNewBalance()
	{
		Open();
		UILabel coins = (UnityEngine.Object.FindObjectOfType(typeof(CoinsView)) as CoinsView).coinsLabel;
		UILabel bills = (UnityEngine.Object.FindObjectOfType(typeof(BillsView)) as BillsView).billsLabel;
		Pi.AddCoins(-1000);
		Pi.AddBills(5);
		Frames(1);
		// The counters ease: one frame in, the labels have moved 100 of the 1000 coins and 1 of
		// the 5 bills, and by 60 frames later they show the balance. The coins use group
		// separators.
		Assert.Equal("19,900", coins.text);
		Assert.Equal("21", bills.text);
		Frames(60);
		Assert.Equal("19,000", coins.text);
		Assert.Equal("25", bills.text);
	}

	[Fact]
	public void PricesFollowTheirTablesOrTheLevel()
	{
		Engine.Reset();
		ToolStatus ts = new GameObject("ts").AddComponent<ToolStatus>();
		ts.level = 3;
		// With no tables the level sets the price: level 3 gives 4500 to upgrade and 1500 to
		// restock.
		Assert.Equal(4500, ts.GetUpgradePrice());
		Assert.Equal(1500, ts.GetRestockPrice());
		ts.upgradePriceValues = new float[] { 1000, 2000, 4000 };
		ts.restockPriceValues = new float[] { 1000, 1500, 2000 };
		// With tables the price is the entry for the level: level 3 reads the third one, 4000 and
		// 2000.
		Assert.Equal(4000, ts.GetUpgradePrice());
		Assert.Equal(2000, ts.GetRestockPrice());
		Assert.Equal(TimeSpan.FromSeconds(180), ts.GetUpgradeDuration());
		Assert.Equal(TimeSpan.FromSeconds(90), ts.GetRestockDuration());
		PlayInfos pi = new GameObject("pi").AddComponent<PlayInfos>();
		// Pins the bills needed for a coin amount: 2500 coins take 2 bills, 2000 take 1.
		Assert.Equal(2, pi.GetBillsToCoinsPrice(2500));
		Assert.Equal(1, pi.GetBillsToCoinsPrice(2000));
	}

	[Fact]
	public void HurryPricesAndTimeText()
	{
		Engine.Reset();
		ToolStatus ts = new GameObject("ts").AddComponent<ToolStatus>();
		ts.level = 5;
		ts.upgradeTimeLeftSec = 600;
		ts.restockingTimeLeftSec = 600;
		// At level 5 with 600 s left, hurrying costs 5 bills for the upgrade and 2 for the
		// restock. At level 1 with 30 s left, each costs 1.
		Assert.Equal(5, ts.GetUpgradeHurryPriceBills());
		Assert.Equal(2, ts.GetRestockHurryPriceBills());
		ts.level = 1;
		ts.upgradeTimeLeftSec = 30;
		Assert.Equal(1, ts.GetUpgradeHurryPriceBills());
		Assert.Equal(1, ts.GetRestockHurryPriceBills());
		// Two units are shown. With hours or days the seconds are dropped and a trailing space is
		// left, and half a second reads "0s".
		Assert.Equal("1m 5s", ToolStatus.GetTimeText(65));
		Assert.Equal("1h 2m ", ToolStatus.GetTimeText(3725));
		Assert.Equal("45s", ToolStatus.GetTimeText(45));
		Assert.Equal("1d 1h ", ToolStatus.GetTimeText(90061));
		Assert.Equal("0s", ToolStatus.GetTimeText(0.5));
	}

	[Fact]
	public void TimersThatEndedWhileTheGameWasClosedFinishAtStart()
	{
		Open();
		ToolStatus ts = ToolStatus.GetToolStatus(ToolName.Tnt);
		ts.available = 0;
		// Both timers are started on the empty tool, then dated a second in the past and written,
		// so they are due at the next start.
		ts.Upgrade();
		ts.Restock();
		ts.upgradeReady = ts.restockingReady = DateTime.Now.AddSeconds(-1);
		ts.Write();
		Engine.Quit();
		Open(true);
		ts = ToolStatus.GetToolStatus(ToolName.Tnt);
		Assert.False(ts.isUpgrading || ts.isRestocking);
		Assert.Equal(2, ts.level);
		// Finished at start: the upgrade takes Tnt to level 2 and the restock fills it to that
		// level's capacity of 25.
		Assert.Equal(25, ts.available);
	}
}
