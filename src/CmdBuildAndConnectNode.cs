/*
 * Adds a new node and links it to an existing node with a stick as one undoable step, handing the
 * stick work to an inner CmdConnectNodes.
 */
using UnityEngine;

public class CmdBuildAndConnectNode : Cmd
{
    private Node newNode;
    private GameManagerGrid manager;

    private CmdConnectNodes connectCmd;

    public CmdBuildAndConnectNode(GameManagerGrid manager, Node fromNode, Node toNode, GameObject createdStick) : base("Add stick")
    {
        this.manager = manager;
        this.newNode = toNode;

        connectCmd = new CmdConnectNodes(manager, fromNode, toNode, createdStick);
    }

    public override void Execute()
    {
        manager.nodes.Add(newNode);
        newNode.gameObject.transform.parent = manager.editorObjects.transform;
        newNode.gameObject.SetActiveRecursively(true);
        connectCmd.Execute();
    }

    public override void Unexecute()
    {
        // The stick is undone first, while the node is still listed, which reverses the order
        // Execute used.
        connectCmd.Unexecute();
        manager.nodes.Remove(newNode);

        newNode.gameObject.transform.parent = manager.trash.transform;
        newNode.gameObject.SetActiveRecursively(false);
    }
}
