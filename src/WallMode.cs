/// <summary>
/// Two wall modes: Build, which is the default, and Edit.
/// </summary>
public enum WallMode {
	Build,
	Edit
}
