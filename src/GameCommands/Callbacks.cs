/*
 * Implements the return command. It ends the enclosing event's command list and hands an optional
 * value back to the event's owner script, under the event's name.
 */
using UnityEngine;

namespace GameCommands
{
        [CommandCompilerData("return")]
        public class Callbacks : GameCommand
        {
                private string returnValue;

                public Callbacks()
                {
                }

                public override bool Execute()
                {
                        CommandEvent evt = GetEvent();
                        if (evt == null)
                        {
                                Debug.LogError("No event on return!");
                                return true;
                        }

                        // This is set before the owner check, so the list stops after this command
                        // even when there is no owner. CommandList.Execute clears the flag and
                        // skips the remaining commands.
                        evt.BreakExecution = true;

                        if (evt.Owner == null)
                        {
                                Debug.LogError("no owner of event!");
                                return true;
                        }

                        evt.Owner.ReturnValue(evt.Name, returnValue);

                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        // A bare "return" passes null as the value.
                        returnValue = words.Length > 1 ? words[1] : null;
                }
        }
}
