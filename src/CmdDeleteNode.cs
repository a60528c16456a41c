/*
 * Deletes a node by deleting its sticks, each through its own CmdDeleteStick, and undo replays
 * those same commands.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmdDeleteNode : Cmd
{

    private GameManagerGrid manager;
    private Node node;
    List<Cmd> stickDeleteCmds;

    public CmdDeleteNode(GameManagerGrid manager, Node node, string desc) : base(desc)
    {
        this.manager = manager;
        this.node = node;

        stickDeleteCmds = new List<Cmd>();
    }

    public override void Execute()
    {
        stickDeleteCmds = new List<Cmd>();

        foreach (Stick stick in node.connectedSticks)
        {
            CmdDeleteStick deleteStick = new CmdDeleteStick(manager, stick, string.Empty);
            stickDeleteCmds.Add(deleteStick);
        }

        // The commands are built first and run in this second loop because each one removes its
        // stick from node.connectedSticks, the collection the first loop enumerates.
        foreach (Cmd deleteStickCmd in stickDeleteCmds)
        {
            deleteStickCmd.Execute();
        }
    }

    public override void Unexecute()
    {
        foreach (Cmd deleteStickCmd in stickDeleteCmds)
        {
            deleteStickCmd.Unexecute();
        }
    }
}
