/*
 * Starts a puzzle or sets its help text. Compile resolves the target puzzle from the second word
 * for both keywords; PuzzleHelp also stores the third word as the help ID.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("StartPuzzle", 1)]
    [CommandCompilerData("PuzzleHelp", 2)]
    public class PuzzleControl : GameCommand
    {
        private enum puzzleType
        {
            start,
            help
        }

        private puzzleType type;
        public PuzzleBase Target;
        public string helpID;

        public override bool Execute()
        {
            switch (type)
            {
                case puzzleType.start:
                    Target.StartPuzzle();
                    break;
                case puzzleType.help:
                    Target.SetHelpText(helpID);
                    break;
            }
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            switch (words[0])
            {
                case "StartPuzzle":
                    type = puzzleType.start;
                    break;
                case "PuzzleHelp":
                    type = puzzleType.help;
                    // The help ID is the third word; the second word names the puzzle.
                    helpID = words[2];
                    break;
            }
            // When the lookup fails, Target stays null and the error is only logged.
            Target = cc.FindSceneObject<PuzzleBase>(words[1]);
            if (Target == null)
            {
                Debug.LogError("Couldn't find target for puzzle control " + words[1]);
                return;
            }
        }
    }
}
