using UnityEngine;

/// <summary>
/// There is no Execute override; the block is parented under editorObjects when the command is
/// constructed, so adding happens at creation time.
/// </summary>
public class CmdAddWall : Cmd
{
    private WallBlock block;
    GameManagerGrid manager;

    public CmdAddWall(GameManagerGrid m, WallBlock b) : base("Add Wall")
    {
        manager = m;
        block = b;

        b.transform.parent = manager.editorObjects.transform;
    }

    public override void Unexecute()
    {
        block.gameObject.transform.parent = manager.trash.transform;
        block.gameObject.SetActiveRecursively(false);
    }
}
