/*
 * Moves the game to another scene through GameMaster: either the scene named in the command or,
 * for ReturnToPrevious, the previous location. Compile only records which of the two to do.
 */
using UnityEngine;

namespace GameCommands
{
        [CommandCompilerData("Transition", 1)]
        [CommandCompilerData("ReturnToPrevious")]
        public class ChangeLocation : GameCommand
        {
                public enum TransitionType
                {
                        Skip,
                        Fade,
                        ZoomFade
                }

                public TransitionType Type;
                public string SceneName;
                public bool ReturnToPrev = false;
                public float FadeLength;

                public override bool Execute()
                {
                        if (ReturnToPrev)
                        {
                                GameMaster.ReturnToPreviousLocation();
                        }
                        else
                        {
                                // The second argument is always true for a named transition.
                                GameMaster.LoadScene(SceneName, true);
                        }
                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        if (words[0] == "ReturnToPrevious")
                        {
                                // In this form SceneName stays null, and Execute does not read it.
                                ReturnToPrev = true;
                        }
                        else
                        {
                                SceneName = words[1];
                        }
                }
        }
}
