/*
 * Adds a response to the NPC that owns the script. Compile resolves the message text and registers
 * a post-compile task. PostCompile then takes the owning screen object as the NPC, and Execute
 * passes the stored ID and message to it.
 */
using System;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("AddResponse", 2)]
    public class ResponseControl : GameCommand
    {
        public NPC Character;
        protected string ID;
        protected string Message;

        public override void Compile(Compiler cc, string[] words)
        {
            ID = words[1];
            if (words[2][0] == '"') // temporary function, do not use
            {
                Debug.LogWarning("Temporary text in script on line " + cc.currentLineIndex);
                Message = words[2];
                Message = "TMP: " + Message;
                // Removes every double quote, including those inside the text, after adding the
                // "TMP: " prefix.
                Message = Message.Replace("\"", string.Empty);
            }
            else
            Message = TextBase.GetRawText(words[2]);
            // Reached when TextBase returns null for the key; a readable placeholder replaces the
            // missing text.
            if (Message == null)
            {
                Message = "Unknown text " + words[2];
                Debug.LogWarning(Message);
            }

            // The character isn't known yet while compiling, so it is bound later in PostCompile.
            cc.AddPostCompileTask(this);
        }

        public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext)
        {
            // Uses the screen object the script is attached to, not a name from the script.
            Character = scrObject as NPC;
            if (Character == null) Debug.LogError("Postcompilation failed, character control not on character object " + scrObject.FullName, scrObject);
        }

        public override bool Execute()
        {
            Character.AddResponse(ID, Message);
            return true;
        }
    }
}
