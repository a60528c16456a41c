/// <summary>
/// The nuke: a bomb that goes off as soon as it is planted, with a blast as the TNT's but of a
/// far greater reach and force.
/// </summary>
public class Nuke : BombTimed {
}
