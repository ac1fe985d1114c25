/*
 * A container command that runs its child commands in order and can pause and resume partway
 * through. Current holds the index of the next child. Execute advances it as each child completes,
 * returns false and keeps the index when a child needs more time, and stops early when
 * BreakExecution is set. The search helpers walk nested lists, switches and conditionals to
 * collect or find commands by type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameCommands
{
        // a container of other commands
        public class CommandList : GameCommand
        {
                public List<GameCommand> Commands = new List<GameCommand>();
                /// <summary>
                /// Equals Commands.Count once the list has finished, and that is the state
                /// IsExecuting reports as not running.
                /// </summary>
                public int Current;
                /// <summary>
                /// A child such as return sets this to end the list once the current command has
                /// completed.
                /// </summary>
                public bool BreakExecution;

                protected int prevCurrent;

                public CommandList()
                {
                }

                public override bool IsExecuting
                {
                        get
                        {
                                return Current < Commands.Count;
                        }
                }

                public override bool IsBlocking
                {
                        get
                        {
                                if (IsExecuting)
                                {
                                        // While the list runs, blocking depends on the child in
                                        // progress rather than on the list.
                                        return Commands[Current].IsBlocking;
                                }

                                return base.IsBlocking;
                        }
                }

                public void AddCommand(GameCommand command)
                {
                        Commands.Add(command);
                        command.Parent = this;
                }

                public override bool Execute()
                {
                        // A finished list starts over from its first command when executed again,
                        // while a paused one resumes where it stopped.
                        if (Current >= Commands.Count)
                        {
                                Current = 0;
                        }

                        #region regular loop
                        while (Current < Commands.Count)
                        {
                                GameCommand cmd = Commands[Current];
                                // The child runs through the VM with this list as context. A false
                                // result leaves Current on the same child, so the next Execute
                                // call retries it.
                                if (!VM.ExecuteCommand(this, cmd))
                                {
                                        return false;
                                }
                                // Current moves past the child before the break check, so the
                                // break takes effect only after the command that requested it has
                                // completed.
                                Current++;
                                if (BreakExecution)
                                {
                                        BreakExecution = false;
                                        // Jumping Current to the end marks the list as finished,
                                        // and returning true reports it as complete to the caller.
                                        Current = Commands.Count;
                                        return true;
                                }
                        }
                        #endregion

                        return true;
                }

                public int GetAllCommands<T>(List<T> list) where T : GameCommand
                {
                        int count = 0;
                        // A child that is a T is added and not searched further; only children
                        // that don't match are descended into. For example,
                        // GetAllCommands<CommandList> adds a nested list but not the lists inside
                        // it. The returned count covers every level.
                        foreach (GameCommand cmd in Commands)
                        {
                                T t = cmd as T;
                                if (t != null)
                                {
                                        list.Add(t);
                                        ++count;
                                        continue;
                                }

                                CommandList cl = cmd as CommandList;
                                if (cl != null)
                                {
                                        count += cl.GetAllCommands<T>(list);
                                        continue;
                                }

                                SwitchList sw = cmd as SwitchList;
                                if (sw != null)
                                {
                                        count += sw.GetAllCommands<T>(list);
                                        continue;
                                }

                                Conditional cnd = cmd as Conditional;
                                if (cnd != null)
                                {
                                        count += cnd.GetAllCommands<T>(list);
                                        continue;
                                }
                        }
                        return count;
                }

                public GameCommand GetCommand(Type type)
                {
                        foreach (GameCommand cmd in Commands)
                        {
                                // The match compares exact types, so subclasses don't count,
                                // unlike the as-cast in GetAllCommands. The first match in
                                // depth-first order is returned.
                                if (cmd.GetType() == type)
                                {
                                        return cmd;
                                }

                                CommandList cl = cmd as CommandList;
                                if (cl != null)
                                {
                                        if (cl.GetCommand(type) != null)
                                        {
                                                return cl.GetCommand(type);
                                        }
                                        continue;
                                }

                                SwitchList sw = cmd as SwitchList;
                                if (sw != null)
                                {
                                        if (sw.GetCommand(type) != null)
                                        {
                                                return sw.GetCommand(type);
                                        }
                                        continue;
                                }

                                Conditional cnd = cmd as Conditional;
                                if (cnd != null)
                                {
                                        if (cnd.GetCommand(type) != null)
                                        {
                                                return cnd.GetCommand(type);
                                        }
                                        continue;
                                }
                        }
                        return null;
                }

                public bool ContainsCommand(Type type)
                {
                        return GetCommand(type) != null;
                }
        }
}
