/*
 * Undoable command for adding a level object: executing parents it under the manager's editor
 * objects and activates it, and undoing moves it to trash and deactivates it.
 */
using UnityEngine;

public class CmdAddLevelObject : Cmd
{
	private GameManagerGrid manager;
	private DraggedObject obj;
	
	public CmdAddLevelObject (GameManagerGrid manager, DraggedObject obj, string desc) : base(desc)
	{
		this.manager = manager;
		this.obj = obj;
	}
	
	public override void Execute ()
	{
		obj.transform.parent = manager.editorObjects.transform;
		obj.gameObject.SetActiveRecursively(true);
	}
	
	public override void Unexecute ()
	{
		obj.transform.parent = manager.trash.transform;
		obj.gameObject.SetActiveRecursively(false);
	}
}
