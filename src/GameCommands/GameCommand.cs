using UnityEngine;

namespace GameCommands
{
	/// <summary>
	/// One compiled script command. Execute returns true when the command is done and false when
	/// it must be called again on a later frame.
	/// </summary>
	public abstract class GameCommand : ICompilable
	{
		/// <summary>
		/// The list (or branch) holding this command; set by CommandList.AddCommand.
		/// </summary>
		public GameCommand Parent;

		/// <summary>
		/// While this command is pending, input waits for it (VM.PendingBlockingAction).
		/// </summary>
		public virtual bool IsBlocking
		{
			get
			{
				return true;
			}
		}

		public virtual bool IsExecuting
		{
			get
			{
				return false;
			}
		}

		public abstract bool Execute();

		public virtual void Compile(Compiler cc, string[] words)
		{
		}

		public virtual void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext)
		{
		}

		/// <summary>
		/// The script this command belongs to, found through its enclosing event.
		/// </summary>
		public virtual CodeClass GetClass()
		{
			if (Parent == null)
			{
				return null;
			}
			return Parent.GetClass();
		}

		public virtual CommandEvent GetEvent()
		{
			if (Parent == null)
			{
				return null;
			}
			return Parent.GetEvent();
		}
	}
}
