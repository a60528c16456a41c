/*
 * Undo/redo command base: Cmd keeps a description and tag and does nothing on Execute or
 * Unexecute. CmdComposite runs its children in list order on Execute and in the opposite order on
 * Unexecute, so later steps are undone before the steps they may rely on.
 */
using System;
using System.Collections.Generic;

public class Cmd
{
	protected Cmd(string desc)
	{
		Description = desc;
	}

	private string m_desc;
	public virtual string Description
	{
		get { return m_desc; }
		set { m_desc = value; }
	}

	private object m_tag;
	public virtual object Tag
	{
		get { return m_tag; }
		set { m_tag = value; }
	}
	public virtual void Execute()
	{
	}
	public virtual void Unexecute()
	{
	}
	public override string ToString()
	{
		return Description;
	}
}

public class CmdComposite : Cmd
{
	public CmdComposite(string desc) : base(desc)
	{
		m_commands = new List<Cmd>();
	}

	public CmdComposite(string desc, List<Cmd> commands) : this(desc)
	{
		foreach (Cmd c in commands)
			Add(c);
	}

	private List<Cmd> m_commands;
	public List<Cmd> Commands
	{
		get { return m_commands; }
	}

	private List<Cmd> m_reversed;
	public List<Cmd> Reversed
	{
		get { return m_reversed; }
	}

	public virtual void Add(Cmd cmd)
	{
		Commands.Add(cmd);
	}

	public virtual void Add(List<Cmd> lstCmds)
	{
		foreach (Cmd c in lstCmds)
		{
			Add(c);
		}
	}

	public override void Execute()
	{
		foreach (Cmd c in Commands)
			c.Execute();
	}

	public override void Unexecute()
	{
		// A reversed copy is built so Commands keeps its execution order; children A, B, C are
		// undone as C, B, A.
		m_reversed = new List<Cmd>();
		m_reversed.AddRange(Commands);
		m_reversed.Reverse();
		
		foreach (Cmd c in Reversed)
			c.Unexecute();
	}
}
