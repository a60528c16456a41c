/// <summary>
/// The nuke: a bomb.
/// </summary>
public class Nuke : Bomb {
}
