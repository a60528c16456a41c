using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The editor's undo history: commands are stored once executed, and Undo unexecutes the latest.
/// </summary>
public class CommandHistory : MonoBehaviour {
	
	Stack<Cmd> done = new Stack<Cmd>();
	
	public void StoreCommand (Cmd cmd) {
		done.Push(cmd);
	}
	
	/// <summary>
	/// What Undo would undo, or "N/A" when there is nothing.
	/// </summary>
	public string UndoDescription {
		get { return done.Count == 0 ? "N/A" : done.Peek().Description; }
	}
	
	public void Undo () {
		if(done.Count > 0) {
			done.Pop().Unexecute();
		}
	}
}
