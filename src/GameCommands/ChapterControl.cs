/*
 * SetChapter command: it checks the chapter id, with an optional message id, at compile time and
 * hands both ids to GameMaster when run.
 */
using UnityEngine;

namespace GameCommands
{
        /// <summary>
        /// Sets the chapter in the game
        /// </summary>
        [CommandCompilerData("SetChapter")]
        public class ChapterControl : GameCommand
        {
                private string ChapterID; //Chapter name
                private string MessageID; //Message of the chapter

                public ChapterControl() : base() {}

                /// <summary>
                /// Compiles the command
                /// </summary>
                public override void Compile(Compiler cc, string[] words)
                {
                        //Wrong parameters
                        if (words.Length < 2 || words.Length > 3)
                        {
                                Debug.LogError("Wrong param count for SetChapter command on line " + cc.currentLineIndex);
                                return;
                        }

                        ChapterID = words[1];

                        // An unknown chapter is only logged; the id is still stored and used by
                        // Execute.
                        if (!IcarusProjectSettings.IsValidChapter(ChapterID))
                        {
                                Debug.LogError("Wrong chapter for SetChapter command " + ChapterID + " on line " + cc.currentLineIndex);
                        }

                        //A message was passed as parameter
                        if (words.Length == 3)
                        {
                                // Without a third word, MessageID stays null and null is passed to
                                // SetChapter.
                                MessageID = words[2];
                        }
                }

                /// <summary>
                /// Sets the chapter
                /// </summary>
                public override bool Execute()
                {
                        GameMaster.SetChapter(ChapterID, MessageID);
                        return true;
                }
        }
}
