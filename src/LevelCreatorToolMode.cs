/// <summary>
/// Modes of the level creator tool, numbered explicitly from zero through three.
/// </summary>
public enum LevelCreatorToolMode {
	Select = 0,
	BuildNode = 1,
	BuildWall = 2,
	Camera = 3
}
