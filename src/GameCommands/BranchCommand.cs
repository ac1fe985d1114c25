namespace GameCommands
{
	/// <summary>
	/// A command that picks one of its branches (Conditional, SwitchList) and runs it; while that
	/// branch runs, it answers for it.
	/// </summary>
	public abstract class BranchCommand : GameCommand
	{
		// The branch that is running; kept until it is done so the choice is not made again.
		protected CommandList running;

		public override bool IsExecuting
		{
			get
			{
				return running != null && running.IsExecuting;
			}
		}

		public override bool IsBlocking
		{
			get
			{
				if (running != null)
				{
					return running.IsBlocking;
				}
				return base.IsBlocking;
			}
		}
	}
}
