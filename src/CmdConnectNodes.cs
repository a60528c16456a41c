/*
 * Places a stick between two nodes, records it on both nodes and in the manager's stick list, and
 * undoes that by detaching it and trashing it. Unexecute uses the Stick saved by the last Execute,
 * so it must follow one.
 */
using UnityEngine;

public class CmdConnectNodes : Cmd
{
    private Node fromNode;
    private Node toNode;
    private GameManagerGrid manager;
    private Stick addedStick;
    private GameObject stick;

    public CmdConnectNodes(GameManagerGrid manager, Node fromNode, Node toNode, GameObject createdStick) : base("Add stick")
    {
        this.manager = manager;
        this.fromNode = fromNode;
        this.toNode = toNode;
        this.stick = createdStick;
    }

    public override void Execute()
    {
        ConnectNodes(fromNode, toNode);

        stick.transform.parent = manager.editorObjects.transform;
        stick.SetActiveRecursively(true);
    }

    public override void Unexecute()
    {
        addedStick.node1.RemoveConnectedStick(addedStick);
        addedStick.node2.RemoveConnectedStick(addedStick);
        manager.sticks.Remove(addedStick);

        addedStick.gameObject.transform.parent = manager.trash.transform;
        addedStick.gameObject.SetActiveRecursively(false);
    }

    public void ConnectNodes(Node n1, Node n2)
    {
        float distance = Vector2.Distance(n1.pos, n2.pos);
        Vector2 toOther = n2.pos - n1.pos;

        // Atan2 gives the direction in degrees, and 90 is added because the stick's length runs
        // along local Y. Nodes at (0,0) and (6,0) give angle 0 and rotation 90.
        float newRotZ = 90 + (float)System.Math.Atan2(toOther.y, toOther.x) * 180 / (float)System.Math.PI;

        Vector3 adjust = n1.pos + (n2.pos - n1.pos) / 2;
        stick.transform.position = new Vector3(adjust.x, adjust.y, 0);

        // The length scale is distance over 6, so a 6-unit gap gives 1 and a 12-unit gap gives 2.
        stick.transform.localScale = new Vector3(1, distance / 6.0f, 1);

        stick.transform.localEulerAngles = new Vector3(0, 0, newRotZ);

        Stick newStick = stick.GetComponent(typeof(Stick)) as Stick;
        newStick.node1 = n1;
        newStick.node2 = n2;
        
        n1.AddConnectedStick(newStick);
        n2.AddConnectedStick(newStick);
        
        manager.sticks.Add(newStick);

        addedStick = newStick;
    }
}
