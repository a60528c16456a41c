/*
 * Removes a stick from both end nodes and trashes it. An end node left with no sticks is
 * deactivated, dropped from the node list and trashed. Unexecute reattaches the stick to both ends
 * and restores both ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdDeleteStick : Cmd
{
    GameManagerGrid manager;
    Stick stick;

    List<Node> disabledNodes;

    public CmdDeleteStick(GameManagerGrid manager, Stick stick, string desc) : base(desc)
    {
        this.manager = manager;
        this.stick = stick;

        disabledNodes = new List<Node>();
    }

    public override void Unexecute()
    {
        stick.node1.AddConnectedStick(stick);
        RestoreNode(stick.node1);

        stick.node2.AddConnectedStick(stick);
        RestoreNode(stick.node2);

        stick.transform.parent = manager.editorObjects.transform;
        stick.gameObject.SetActiveRecursively(true);
    }

    private void RestoreNode(Node n)
    {
        n.gameObject.SetActiveRecursively(true);
        n.transform.parent = manager.editorObjects.transform;
        
        // The check stops a node that stayed listed from being added a second time.
        if (!manager.nodes.Contains(n))
        {
            manager.nodes.Add(n);
        }
    }

    private void CheckNode(Node n)
    {
        // Only a node with no sticks left is removed, so a shared end node survives while another
        // stick still uses it.
        if (n.connectedSticks.Count == 0)
        {
            n.gameObject.SetActiveRecursively(false);
            manager.nodes.Remove(n);

            n.transform.parent = manager.trash.transform;
        }
    }

    public override void Execute()
    {
        disabledNodes.Clear();
		
        stick.node1.RemoveConnectedStick(stick);
        stick.node2.RemoveConnectedStick(stick);

        CheckNode(stick.node1);
        CheckNode(stick.node2);
        
        stick.transform.parent = manager.trash.transform;
        stick.gameObject.SetActiveRecursively(false);
    }
}
