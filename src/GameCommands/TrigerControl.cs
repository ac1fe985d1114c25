/*
 * Sets or clears a named game trigger. Compile checks the name against the project's trigger list
 * and logs an error for unknown names.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("SetTrigger")]
    [CommandCompilerData("ResetTrigger")]
    public class TrigerControl : GameCommand
    {
        public string Trigger;
        public bool Value;

        public override bool Execute()
        {
            GameMaster.SetTrigger(Trigger, Value);
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            // SetTrigger stores true; ResetTrigger stores false.
            Value = words[0] == "SetTrigger";
            Trigger = words[1];
            if (!IcarusProjectSettings.IsTrigger(Trigger))
                Debug.LogError("Script contains invalid trigger " + Trigger);
        }
    }
}
