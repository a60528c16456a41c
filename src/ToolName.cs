/// <summary>
/// Names every tool kind; None comes last, so an unset value defaults to Ballbreaker, not None.
/// </summary>
public enum ToolName {
		Ballbreaker,
		Tnt,
		TimedTnt,
		RemoteTnt,
		CutterTnt,
		TimedCutterTnt,
		RemoteCutterTnt,
		CutterTool,
		ElectricCutterTool,
		CannonTnt,
		CannonTntTriggered,
		CannonCluster,
		CannonClusterTriggered,
		CannonCutter,
		CannonCutterTriggered,
		Nuke,
		Earthquake,
		LaserCutter,
		Anvil,
		None
}
