/*
 * Undoable node addition: Execute puts the node in the manager's node list, and Unexecute takes it
 * out, moves it under the trash object and deactivates it with its children.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdAddNode : Cmd
{
    GameManagerGrid manager;
    Node addedNode;

    public CmdAddNode(GameManagerGrid manager, Node n) : base("Add Node")
    {
        this.manager = manager;
        addedNode = n;
    }

    public override void Execute()
    {
        manager.nodes.Add(addedNode);
    }

    public override void Unexecute()
    {
        manager.nodes.Remove(addedNode);

        addedNode.transform.parent = manager.trash.transform;
        addedNode.gameObject.SetActiveRecursively(false);
    }
}
