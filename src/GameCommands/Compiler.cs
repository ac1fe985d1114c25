using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameCommands
{
	/// <summary>
	/// Compiles the scripts of one scene. One command a line, words split on white space;
	/// words[0] picks the command class by its CommandCompilerData names, and an unknown word is
	/// a call of an event of the script (or of a Master's script). Blocks:
	/// `event Name [param...]` ... `end`; `if` ... [`else` ...] `end`;
	/// `switch param` `case value [value...]` ... [`default` ...] `end`. Lines starting with
	/// `//` are comments. Errors are logged with the line and compiling goes on.
	/// </summary>
	public class Compiler
	{
		private static Dictionary<string, CommandCompilerData> commands;

		/// <summary>
		/// The line (from 1) being compiled, or whose post-compile task runs.
		/// </summary>
		public int currentLineIndex;

		protected ScreenMaster scene;
		protected ScreenObject owner;
		protected CodeClass code;

		// Open blocks (event, if, switch), innermost last, with the list each is filling and the
		// line it was opened on.
		protected List<GameCommand> blocks = new List<GameCommand>();
		protected List<CommandList> lists = new List<CommandList>();
		protected List<int> blockLines = new List<int>();

		// Post-compile tasks with the owner, script and line they were added on.
		protected List<GameCommand> taskCommands = new List<GameCommand>();
		protected List<ScreenObject> taskOwners = new List<ScreenObject>();
		protected List<CodeClass> taskCodes = new List<CodeClass>();
		protected List<int> taskLines = new List<int>();

		public Compiler(ScreenMaster scene)
		{
			this.scene = scene;
			if (commands == null)
			{
				commands = FindCommands();
			}
		}

		/// <summary>
		/// Every verb of the GameCommand classes, from their CommandCompilerData attributes.
		/// </summary>
		private static Dictionary<string, CommandCompilerData> FindCommands()
		{
			Dictionary<string, CommandCompilerData> found = new Dictionary<string, CommandCompilerData>();
			foreach (Type type in typeof(GameCommand).Assembly.GetTypes())
			{
				if (type.IsAbstract || !type.IsSubclassOf(typeof(GameCommand)))
				{
					continue;
				}
				foreach (object attr in type.GetCustomAttributes(typeof(CommandCompilerData), false))
				{
					CommandCompilerData data = (CommandCompilerData)attr;
					data.ClassType = type;
					if (found.ContainsKey(data.Name))
					{
						Debug.LogError("Script command " + data.Name + " is defined by " + found[data.Name].ClassType.Name + " and " + type.Name);
						continue;
					}
					found[data.Name] = data;
				}
			}
			return found;
		}

		public void LogError(string message)
		{
			Debug.LogError("Script of " + (owner != null ? owner.name : "?") + ", line " + currentLineIndex + ": " + message);
		}

		public CodeClass Compile(ScreenObject owner, string source)
		{
			this.owner = owner;
			code = new CodeClass();
			code.Owner = owner;
			blocks.Clear();
			lists.Clear();
			blockLines.Clear();

			string[] lines = source.Split('\n');
			for (int i = 0; i < lines.Length; ++i)
			{
				currentLineIndex = i + 1;
				string line = lines[i].Trim();
				if (line.Length == 0 || line.StartsWith("//"))
				{
					continue;
				}

				string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				try
				{
					CompileLine(words);
				}
				catch (Exception e)
				{
					LogError(words[0] + ": " + e.Message);
				}
			}

			for (int i = blocks.Count - 1; i >= 0; --i)
			{
				currentLineIndex = blockLines[i];
				LogError("block has no end");
			}
			blocks.Clear();
			lists.Clear();
			blockLines.Clear();
			return code;
		}

		protected void CompileLine(string[] words)
		{
			int top = blocks.Count - 1;
			switch (words[0])
			{
				case "event":
					CompileEvent(words);
					return;

				case "end":
					if (top < 0)
					{
						LogError("end without a block");
						return;
					}
					blocks.RemoveAt(top);
					lists.RemoveAt(top);
					blockLines.RemoveAt(top);
					return;

				case "else":
					Conditional cnd = top >= 0 ? blocks[top] as Conditional : null;
					if (cnd == null || lists[top] == cnd.Else)
					{
						LogError("else without an if");
						return;
					}
					lists[top] = cnd.Else;
					return;

				case "case":
				case "default":
					SwitchList sw = top >= 0 ? blocks[top] as SwitchList : null;
					if (sw == null)
					{
						LogError(words[0] + " without a switch");
						return;
					}
					if (words[0] == "default")
					{
						if (sw.Default != null)
						{
							LogError("second default in a switch");
							return;
						}
						lists[top] = sw.AddDefault();
						return;
					}
					if (words.Length < 2)
					{
						LogError("case without a value");
					}
					lists[top] = sw.AddCase(this, words);
					return;
			}

			if (top < 0)
			{
				LogError(words[0] + " outside an event");
				return;
			}
			CommandList list = lists[top];
			if (list == null)
			{
				LogError(words[0] + " before the first case of a switch");
				return;
			}

			GameCommand cmd;
			CommandCompilerData data;
			if (commands.TryGetValue(words[0], out data))
			{
				cmd = (GameCommand)Activator.CreateInstance(data.ClassType);
				if (data.RequiredParamCount >= 0 && words.Length - 1 < data.RequiredParamCount)
				{
					LogError(words[0] + " needs at least " + data.RequiredParamCount + " words after it");
					// A bad if or switch still opens its block, left out of the script, so its
					// end does not close the block around it.
					cmd.Parent = list;
					OpenBlockOf(cmd);
					return;
				}
			}
			else
			{
				// A call of an event of this script (or a Master's), found in post-compile.
				cmd = new CallEvent();
			}

			// Parent first, so a command can reach its event while it compiles.
			cmd.Parent = list;
			cmd.Compile(this, words);
			list.AddCommand(cmd);
			OpenBlockOf(cmd);
		}

		protected void OpenBlockOf(GameCommand cmd)
		{
			Conditional ifBlock = cmd as Conditional;
			if (ifBlock != null)
			{
				OpenBlock(ifBlock, ifBlock.Then);
			}
			if (cmd is SwitchList)
			{
				OpenBlock(cmd, null);
			}
		}

		protected void CompileEvent(string[] words)
		{
			if (blocks.Count > 0)
			{
				LogError("event inside a block; a block before it has no end");
			}
			if (words.Length < 2)
			{
				LogError("event without a name");
				return;
			}

			CommandEvent evt = new CommandEvent();
			evt.Name = words[1];
			evt.Owner = code;
			for (int i = 2; i < words.Length; ++i)
			{
				evt.ParamNames[words[i]] = i - 2;
			}

			// A second event of the same name is compiled but not kept.
			if (code.Events.ContainsKey(evt.Name))
			{
				LogError("event " + evt.Name + " is defined twice; the first one is kept");
			}
			else
			{
				code.Events[evt.Name] = evt;
			}

			blocks.Clear();
			lists.Clear();
			blockLines.Clear();
			OpenBlock(evt, evt);
		}

		protected void OpenBlock(GameCommand block, CommandList list)
		{
			blocks.Add(block);
			lists.Add(list);
			blockLines.Add(currentLineIndex);
		}

		/// <summary>
		/// Runs cmd.PostCompile once every script of the scene is compiled.
		/// </summary>
		public void AddPostCompileTask(GameCommand cmd)
		{
			taskCommands.Add(cmd);
			taskOwners.Add(owner);
			taskCodes.Add(code);
			taskLines.Add(currentLineIndex);
		}

		public void RunPostCompileTasks()
		{
			for (int i = 0; i < taskCommands.Count; ++i)
			{
				owner = taskOwners[i];
				currentLineIndex = taskLines[i];
				try
				{
					taskCommands[i].PostCompile(this, owner, taskCodes[i]);
				}
				catch (Exception e)
				{
					LogError(e.Message);
				}
			}
			taskCommands.Clear();
			taskOwners.Clear();
			taskCodes.Clear();
			taskLines.Clear();
		}

		/// <summary>
		/// `self` is the script's owner; any other name is a GameObject of the loaded scene
		/// (inactive ones too), then of the other loaded scenes and the GameMaster. Null when
		/// absent.
		/// </summary>
		public T FindSceneObject<T>(string name) where T : Component
		{
			if (name == "self")
			{
				if (owner == null)
				{
					return null;
				}
				T self = owner as T;
				if (self != null)
				{
					return self;
				}
				return owner.GetComponent<T>();
			}

			T found = null;
			if (scene != null)
			{
				found = FindIn<T>(scene.gameObject, name);
			}
			if (found == null)
			{
				foreach (ScreenMaster other in GameObject.FindObjectsOfType<ScreenMaster>())
				{
					if (other != scene)
					{
						found = FindIn<T>(other.gameObject, name);
						if (found != null)
						{
							break;
						}
					}
				}
			}
			if (found == null)
			{
				GameMaster master = GameObject.FindObjectOfType(typeof(GameMaster)) as GameMaster;
				if (master != null)
				{
					found = FindIn<T>(master.gameObject, name);
				}
			}
			return found;
		}

		protected T FindIn<T>(GameObject root, string name) where T : Component
		{
			foreach (T c in root.GetComponentsInChildren<T>(true))
			{
				if (c.gameObject.name == name)
				{
					return c;
				}
			}
			return null;
		}
	}
}
