using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameCommands
{
	/// <summary>
	/// Runs the script events that could not finish at once: GameMaster calls TimeTick every
	/// frame to resume them, and Reset before a scene load to drop them.
	/// </summary>
	public class VM
	{
		private static VM instance;

		public static VM Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new VM();
				}
				return instance;
			}
		}

		protected List<CommandEvent> pending = new List<CommandEvent>();
		protected List<CommandEvent> contexts = new List<CommandEvent>();

		/// <summary>
		/// True while a pending event waits on a blocking command; input is off meanwhile.
		/// </summary>
		public static bool PendingBlockingAction
		{
			get
			{
				foreach (CommandEvent evt in Instance.pending)
				{
					if (evt.IsExecuting && evt.IsBlocking)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Runs one command of list. A command that fails is logged and counts as done, so the
		/// rest of its event still runs. A return inside a branch sets BreakExecution on its event;
		/// the flag is handed to the branch here so the branch stops too, and so on up to the
		/// event.
		/// </summary>
		public static bool ExecuteCommand(CommandList list, GameCommand command)
		{
			bool done;
			CommandEvent evt = list.GetEvent();
			try
			{
				done = command.Execute();
			}
			catch (Exception e)
			{
				string owner = evt != null && evt.Owner != null && evt.Owner.Owner != null ? evt.Owner.Owner.name : "?";
				Debug.LogError("Script command " + command.GetType().Name + " in event " + (evt != null ? evt.Name : "?") + " of " + owner + " failed: " + e.Message);
				done = true;
			}
			if (evt != null && evt != list && evt.BreakExecution)
			{
				list.BreakExecution = true;
			}
			return done;
		}

		public void PushContext(CommandEvent evt)
		{
			contexts.Add(evt);
		}

		public void ReturnContext(CommandEvent evt)
		{
			int idx = contexts.LastIndexOf(evt);
			if (idx >= 0)
			{
				contexts.RemoveAt(idx);
			}
		}

		public void AddPending(CommandEvent evt)
		{
			if (!pending.Contains(evt))
			{
				pending.Add(evt);
			}
		}

		/// <summary>
		/// Resumes every pending event once; those that finish are dropped.
		/// </summary>
		public void TimeTick()
		{
			if (pending.Count == 0)
			{
				return;
			}

			// Events may fire others (and be added) while they run, so walk a copy.
			List<CommandEvent> events = new List<CommandEvent>(pending);
			foreach (CommandEvent evt in events)
			{
				if (!pending.Contains(evt))
				{
					continue;
				}

				// Fired again and finished meanwhile: nothing left to resume.
				if (!evt.IsExecuting)
				{
					pending.Remove(evt);
					continue;
				}

				bool done;
				PushContext(evt);
				try
				{
					done = evt.Execute();
				}
				catch (Exception e)
				{
					string owner = evt.Owner != null && evt.Owner.Owner != null ? evt.Owner.Owner.name : "?";
					Debug.LogError("Script event " + evt.Name + " of " + owner + " failed and was dropped: " + e);
					evt.Current = evt.Commands.Count;
					done = true;
				}
				ReturnContext(evt);

				if (done)
				{
					pending.Remove(evt);
				}
			}
		}

		/// <summary>
		/// Drops every pending event (a new scene is about to load).
		/// </summary>
		public void Reset()
		{
			pending.Clear();
			contexts.Clear();
		}
	}
}
