/// <summary>
/// Kinds of prize a wheel can award, from tool counts to coins.
/// </summary>
public enum WheelPrizeType {
	ToolCount,
	Hint,
	WheelSpin,
	Bills,
	Coins
}
