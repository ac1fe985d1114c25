/*
 * Shows the "wrong item" message on the black bar and plays the item release sound. The text is
 * read once in Compile, and any extra script words are ignored.
 */
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("WrongItem")]
    public class WrongItemUse : GameCommand
    {
        private string message;

        public override bool Execute()
        {
            GameMaster.ShowBlackBar(message, null);
            SoundManager.PlaySound(GameMaster.Instance.ItemReleaseSound);
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            message = TextBase.GetText("WRONGITEM");
        }
    }
}
