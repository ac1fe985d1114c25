/*
 * Makes the script wait until the picked-item animation stops. Execute and IsExecuting both read
 * PickedItemAnimation.IsPlaying.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("WaitPicking", 0)]
    public class WaitPicking : GameCommand
    {

        public override bool IsExecuting { get { return PickedItemAnimation.IsPlaying; } }
        public override bool Execute()
        {
            if (PickedItemAnimation.IsPlaying) return false;
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {

        }
    }
}
