/*
 * Runs a script `switch`: during compile, AddCase and AddDefault each start a branch, and Compile
 * resolves the parameter's index in the enclosing event. On its first Execute call, the command
 * reads that parameter from the event, looks up its string form in Cases, and falls back to
 * Default. It keeps the chosen branch in running across frames until the branch finishes, then
 * clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameCommands
{
	/// <summary>
	/// `switch param` on a named parameter of the enclosing event, then `case value [value...]`
	/// lines each starting a branch, an optional `default` branch, and one `end`. The Compiler
	/// fills the branches.
	/// </summary>
	[CommandCompilerData("switch", 1)]
	public class SwitchList : BranchCommand
	{
		public string ParamName;
		/// <summary>
		/// -1 means the name is not a parameter of the event; Execute then finds no value and takes
		/// Default.
		/// </summary>
		public int ParamIndex = -1;
		/// <summary>
		/// Several case values can map to one branch.
		/// </summary>
		public Dictionary<string, CommandList> Cases = new Dictionary<string, CommandList>();
		public List<CommandList> Branches = new List<CommandList>();
		public CommandList Default;

		/// <summary>
		/// Starts a branch for the values words[1..].
		/// </summary>
		public CommandList AddCase(Compiler cc, string[] words)
		{
			CommandList branch = new CommandList();
			branch.Parent = this;
			Branches.Add(branch);
			for (int i = 1; i < words.Length; ++i)
			{
				if (Cases.ContainsKey(words[i]))
				{
					cc.LogError("case " + words[i] + " is already in this switch");
					// The first branch keeps the duplicate value, but this branch still goes into
					// Branches and is still searched.
					continue;
				}
				Cases[words[i]] = branch;
			}
			return branch;
		}

		public CommandList AddDefault()
		{
			Default = new CommandList();
			Default.Parent = this;
			Branches.Add(Default);
			return Default;
		}

		public override bool Execute()
		{
			if (running == null)
			{
				object value = null;
				CommandEvent evt = GetEvent();
				if (evt != null && evt.Params != null && ParamIndex >= 0 && ParamIndex < evt.Params.Length)
				{
					value = evt.Params[ParamIndex];
				}
				// Matching is by ToString: a parameter holding 3 matches `case 3`.
				if (value == null || !Cases.TryGetValue(value.ToString(), out running))
				{
					running = Default;
				}
				if (running == null)
				{
					return true;
				}
			}
			// An unfinished branch stays in running, so the next call resumes it without choosing
			// again.
			if (!running.Execute())
			{
				return false;
			}
			running = null;
			return true;
		}

		public override void Compile(Compiler cc, string[] words)
		{
			ParamName = words[1];
			CommandEvent evt = GetEvent();
			if (evt == null || !evt.ParamNames.TryGetValue(ParamName, out ParamIndex))
			{
				cc.LogError("switch on " + ParamName + ", which is not a parameter of the event");
				ParamIndex = -1;
			}
		}

		public int GetAllCommands<T>(List<T> list) where T : GameCommand
		{
			int count = 0;
			foreach (CommandList branch in Branches)
			{
				count += branch.GetAllCommands<T>(list);
			}
			return count;
		}

		public GameCommand GetCommand(Type type)
		{
			foreach (CommandList branch in Branches)
			{
				GameCommand cmd = branch.GetCommand(type);
				if (cmd != null)
				{
					return cmd;
				}
			}
			return null;
		}
	}
}
