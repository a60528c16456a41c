/*
 * Undoable deletion of any level object: Execute moves it under the trash object and deactivates
 * it, and Unexecute moves it back under editorObjects and reactivates it.
 */
using UnityEngine;

public class CmdDeleteLevelObject : Cmd
{

    private GameManagerGrid manager;
    private GameObject obj;

    public CmdDeleteLevelObject(GameManagerGrid manager, GameObject obj, string desc) : base(desc)
    {
        this.manager = manager;
        this.obj = obj;
    }

    public override void Unexecute()
    {
        obj.transform.parent = manager.editorObjects.transform;
        obj.SetActiveRecursively(true);
    }

    public override void Execute()
    {
        obj.transform.parent = manager.trash.transform;
        obj.SetActiveRecursively(false);
    }

}
