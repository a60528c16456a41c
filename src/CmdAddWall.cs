using UnityEngine;

/// <summary>
/// The block is parented under editorObjects when the command is constructed, so adding happens
/// at creation time; Execute brings an undone block back for a redo.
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

    public override void Execute()
    {
        block.transform.parent = manager.editorObjects.transform;
        block.gameObject.SetActiveRecursively(true);
    }

    public override void Unexecute()
    {
        block.gameObject.transform.parent = manager.trash.transform;
        block.gameObject.SetActiveRecursively(false);
    }
}
