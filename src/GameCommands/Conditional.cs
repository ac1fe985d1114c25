/*
 * Picks Then or Else by one test and runs that list until it finishes. Compile reads an optional
 * "not", the kind and its ID. For State conditions, finding the object is left to a post-compile
 * task, so it can lie in a script compiled later. Test checks the GameMaster or the target's
 * CurrentState and flips the answer when Negated. Execute keeps the picked branch in running, so a
 * branch that is still waiting is resumed rather than tested again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameCommands
{
	/// <summary>
	/// `if [not] Trigger|Item|Clue|Diary ID` or `if [not] State [Object] StateName`, then the
	/// commands up to `else` or `end`, and after `else` those up to `end`. The Compiler fills Then
	/// and Else.
	/// </summary>
	[CommandCompilerData("if", 2)]
	public class Conditional : BranchCommand
	{
		public enum ConditionType
		{
			None,
			Trigger,
			Item,
			Clue,
			Diary,
			State
		}

		public ConditionType Type;
		public bool Negated;
		public string Value;
		public int Count = 1;
		public ScreenObject Target;
		public CommandList Then = new CommandList();
		public CommandList Else = new CommandList();

		protected string targetID;

		public Conditional()
		{
			Then.Parent = this;
			Else.Parent = this;
		}

		public bool Test()
		{
			bool result = false;
			switch (Type)
			{
				case ConditionType.Trigger:
					result = GameMaster.EvalTrigger(Value);
					break;
				case ConditionType.Item:
					result = GameMaster.HasItem(Value, Count);
					break;
				case ConditionType.Clue:
					result = GameMaster.HasClue(Value);
					break;
				case ConditionType.Diary:
					result = GameMaster.HasDiaryEntry(Value);
					break;
				case ConditionType.State:
					// A missing target counts as false before negation, so "if not State" is then
					// true.
					result = Target != null && Target.CurrentState == Value;
					break;
			}
			// This is an exclusive-or: a true result with Negated set gives false.
			return result != Negated;
		}

		public override bool Execute()
		{
			if (running == null)
			{
				// The test runs only when no branch is running, so a condition that changes while
				// Then waits cannot switch branches midway.
				running = Test() ? Then : Else;
			}
			if (!running.Execute())
			{
				// The branch is not done, so the VM resumes here next time.
				return false;
			}
			// Cleared so the next run tests again.
			running = null;
			return true;
		}

		public override void Compile(Compiler cc, string[] words)
		{
			int i = 1;
			if (words[i] == "not")
			{
				Negated = true;
				i++;
			}
			// After the optional "not", a kind and an ID are required. "if not Item key" has 4
			// words with i at 2, so it passes.
			if (words.Length < i + 2)
			{
				cc.LogError("if needs a condition and a name");
				return;
			}

			Value = words[i + 1];
			switch (words[i])
			{
				case "Trigger":
					Type = ConditionType.Trigger;
					if (!IcarusProjectSettings.IsTrigger(Value))
					{
						cc.LogError("invalid trigger " + Value);
					}
					break;
				case "Item":
					Type = ConditionType.Item;
					if (!IcarusProjectSettings.IsValidInventoryItem(Value))
					{
						cc.LogError("invalid inventory item " + Value);
					}
					// An optional count follows the ID: "if Item coin 3" sets Count to 3. A
					// non-number logs an error and falls back to 1.
					if (words.Length > i + 2 && !int.TryParse(words[i + 2], out Count))
					{
						cc.LogError("invalid item count " + words[i + 2]);
						Count = 1;
					}
					break;
				case "Clue":
					Type = ConditionType.Clue;
					if (!IcarusProjectSettings.IsValidClue(Value))
					{
						cc.LogError("invalid clue " + Value);
					}
					break;
				case "Diary":
					Type = ConditionType.Diary;
					if (!IcarusProjectSettings.IsValidDiaryEntry(Value))
					{
						cc.LogError("invalid diary entry " + Value);
					}
					break;
				case "State":
					Type = ConditionType.State;
					// `State S` tests the script's own object, `State Object S` another one.
					targetID = "self";
					if (words.Length > i + 2)
					{
						targetID = words[i + 1];
						Value = words[i + 2];
					}
					cc.AddPostCompileTask(this);
					break;
				default:
					cc.LogError("unknown condition " + words[i] + " (Trigger, Item, Clue, Diary or State)");
					break;
			}
		}

		public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext)
		{
			// RunPostCompileTasks restores this line's owner first, so "self" finds the right
			// object.
			Target = cc.FindSceneObject<ScreenObject>(targetID);
			if (Target == null)
			{
				cc.LogError("can't find object " + targetID);
			}
			else if (!Target.HasState(Value))
			{
				// An unknown state only warns; Test then just never matches it.
				Debug.LogWarning("WARNING, object " + targetID + " doesn't contain state " + Value + " - line " + cc.currentLineIndex);
			}
		}

		public int GetAllCommands<T>(List<T> list) where T : GameCommand
		{
			// Both branches add to the same list, and the counts they return are summed.
			return Then.GetAllCommands<T>(list) + Else.GetAllCommands<T>(list);
		}

		public GameCommand GetCommand(Type type)
		{
			// Then is searched first, so its match wins over one in Else.
			GameCommand cmd = Then.GetCommand(type);
			if (cmd == null)
			{
				cmd = Else.GetCommand(type);
			}
			return cmd;
		}
	}
}
