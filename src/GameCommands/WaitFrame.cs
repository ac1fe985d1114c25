/*
 * Makes the script wait one call. The first Execute call sets Waiting and returns false; the next
 * clears it and returns true.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("WaitFrame", 0)]
    public class WaitFrame : GameCommand
    {
        public bool Waiting;
        public override bool IsExecuting { get { return Waiting; } }
        public override bool Execute()
        {
            Waiting = !Waiting;
            return !Waiting;
        }

        public override void Compile(Compiler cc, string[] words)
        {

        }
    }
}
