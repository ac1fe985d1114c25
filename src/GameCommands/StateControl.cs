/*
 * Sets or resets the state of a screen object, either the script's own object ("self") or a named
 * one. Compile only stores the target name and the state. PostCompile resolves the target and
 * warns about unknown states. Execute then assigns CurrentState or calls ResetState.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("SetState")]
    [CommandCompilerData("ResetState")]
    public class StateControl : GameCommand
    {
        public bool DoReset; // if true, reset state

        public ScreenObject Target;
        public string State;
        protected string targetID;

        /// <summary>
        /// Passes true to ResetState or SetState, where Execute passes false to ResetState or
        /// assigns CurrentState directly.
        /// </summary>
        public void TestExecute()
        {
            if (DoReset)
                Target.ResetState(true);
            else Target.SetState(State, true);
        }

        public override bool Execute()
        {
            if (DoReset)
                Target.ResetState(false);
            else Target.CurrentState = State;
            return true;
        }

        /// <summary>
        /// Accepted forms are "ResetState", "ResetState Name", "SetState State" and "SetState Name
        /// State"; any other word count logs an error.
        /// </summary>
        public override void Compile(Compiler cc, string[] words)
        {
            DoReset = words[0] == "ResetState";
            targetID = "self";
            if (DoReset)
            {
                // ResetState [Name]
                if (words.Length == 2) targetID = words[1];
                else if (words.Length == 1) targetID = "self";
                else Debug.LogError("Wrong number of parameters for ResetState!");
            }
            else
            {
                // SetState [Name] StateName
                if (words.Length == 2)
                {
                    targetID = "self";
                    State = words[1];
                }
                else if (words.Length == 3)
                {
                    targetID = words[1];
                    State = words[2];
                }
                else Debug.LogError("Wrong number of parameters for SetState!");
            }

            // The target is looked up later in PostCompile, when "self" and the other names can be
            // resolved.
            cc.AddPostCompileTask(this);
        }

        public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext)
        {
            // The state check runs only for SetState and only when the target was found.
            Target = cc.FindSceneObject<ScreenObject>(targetID);
            if (Target == null)
                Debug.LogError("Compilation failed, can't find object " + targetID + " on line " + cc.currentLineIndex);
            else if (!DoReset && !Target.HasState(State))
                Debug.LogWarning("WARNING, object " + targetID + " doesn't contain state " + State + " - line " +
                                 cc.currentLineIndex);

            base.PostCompile(cc, scrObject, codeContext);
        }
    }
}
