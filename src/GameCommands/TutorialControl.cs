/*
 * Shows tutorial text through TutorialWindow and is marked as non-blocking. StartTutorial opens
 * the start window and then waits until TutorialStartWindow turns false. The other keywords show a
 * hint at once, or with a delay. They do so only when tutorials are enabled, unless the keyword is
 * a Forced variant. Text keys are turned into text when Execute runs, not at compile time.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("StartTutorial", 1)]
    [CommandCompilerData("Tutorial")]
    [CommandCompilerData("DelayedTutorial")]
    [CommandCompilerData("TutorialForced")]
    [CommandCompilerData("DelayedTutorialForced")]
    public class TutorialControl : GameCommand
    {
        private enum tutType
        {
            StartTutorial,
            Tutorial,
            DelayedTutorial
        }

        private tutType type;
        private string data, target;
        private bool forced;

        /// <summary>
        /// Set after StartTutorial opens the window. Later calls copy TutorialStartWindow into it
        /// and finish once it reads false, which also resets Waiting for the next run.
        /// </summary>
        public bool Waiting;

        public override bool IsBlocking { get { return false; } }
        public override bool Execute()
        {
            switch (type)
            {
                case tutType.StartTutorial:
                    if (Waiting)
                    {
                        Waiting = TutorialWindow.TutorialStartWindow;
                        return !Waiting;
                    }

                    TutorialWindow.StartTutorial(TextBase.GetText(data));
                    Waiting = true;
                    return false;
                case tutType.Tutorial:
                    if (TutorialWindow.TutorialEnabled || forced)
                        TutorialWindow.Show(TextBase.GetText(data), target, false, forced);
                    break;
                case tutType.DelayedTutorial:
                    if (TutorialWindow.TutorialEnabled || forced)
                        TutorialWindow.Show(TextBase.GetText(data), target, true, forced);
                    break;
            }
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            switch (words[0])
            {
                case "StartTutorial":
                    type = tutType.StartTutorial;
                    data = words[1];
                    break;
                case "Tutorial":
                case "DelayedTutorial":
                case "TutorialForced":
                case "DelayedTutorialForced":
                    // The two Delayed keywords map to DelayedTutorial; the other two map to
                    // Tutorial.
                    type = words[0] == "DelayedTutorial" || words[0] == "DelayedTutorialForced" ? tutType.DelayedTutorial : tutType.Tutorial;
                    if (words.Length < 2)
                    {
                        Debug.LogError("Tutorial command without parameters!");
                        return;
                    }
                    data = words[1];
                    // The target is read only when there are exactly three words; otherwise it
                    // stays null.
                    if (words.Length == 3) target = words[2];
                    // The Forced variants show the hint even when tutorials are disabled.
                    forced = words[0] == "TutorialForced" || words[0] == "DelayedTutorialForced";
                    break;
            }
        }
    }
}
