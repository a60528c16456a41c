/// <summary>
/// Through a command that only logs, checks that a composite executes its commands in the order
/// they were given and then added, unexecutes them in reverse, and still lists them in their first
/// order afterwards.
/// </summary>
public class CmdTests
{
	class Logged : Cmd
	{
		readonly List<string> log;

		public Logged(string desc, List<string> log) : base(desc) { this.log = log; }

		public override void Execute() { log.Add("do " + Description); }

		public override void Unexecute() { log.Add("undo " + Description); }
	}

	[Fact]
	public void CompositeRunsInOrderAndUndoesInReverseKeepingItsOrder()
	{
		var log = new List<string>();
		var all = new CmdComposite("all", new List<Cmd> { new Logged("a", log), new Logged("b", log) });
		all.Add(new Logged("c", log));
		all.Execute();
		all.Unexecute();
		Assert.Equal(new[] { "do a", "do b", "do c", "undo c", "undo b", "undo a" }, log);
		Assert.Equal("a", all.Commands[0].Description);
	}
}
