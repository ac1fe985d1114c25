/*
 * Makes the script wait the number of seconds given in the script. Elapsed time builds up from
 * Time.deltaTime over repeated Execute calls.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("WaitSeconds", 1)]
    public class WaitSeconds : GameCommand
    {
        /// <summary>
        /// -1 marks the idle state. The first call resets it to 0, and reaching TargetTime sets it
        /// back to -1 so the command can run again.
        /// </summary>
        public float CurrentTime = -1f;
        public float TargetTime;

        public override bool IsExecuting { get { return CurrentTime >= 0f && CurrentTime < TargetTime; } }
        public override bool Execute()
        {
            if (CurrentTime < 0f) CurrentTime = 0f;
            CurrentTime += Time.deltaTime;
            // For example, a TargetTime of 1.5 at 0.5 per frame finishes on the third call.
            if (CurrentTime >= TargetTime)
            {
                CurrentTime = -1f;
                return true;
            }
            return false;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            // AllowDecimalPoint takes digits and a point only, so "1.5" parses. A sign or exponent
            // fails, which leaves TargetTime at 0, and the wait then ends on the first call.
            if (!Single.TryParse(words[1], NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out TargetTime))
                Debug.LogError("Can't parse float number for waitseconds " + words[1]);
        }
    }
}
