/*
 * Shows or hides a list of sprites, with a fade of 0.2 seconds unless the fade is switched off.
 * Compile collects every named sprite it can find, and Execute sets each one's Hidden flag.
 * Sprites already in the wanted state, area sprites, and the NF or global no-fade cases switch at
 * once. Otherwise a fader runs from the current state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("ShowSprite")]
    [CommandCompilerData("HideSprite")]
    [CommandCompilerData("ShowSpriteNF")]
    [CommandCompilerData("HideSpriteNF")]
    public class SpriteControll : GameCommand
    {
        /// <summary>
        /// A static switch shared by all instances; when true, every sprite changes without a fade.
        /// </summary>
        public static bool DisableFade = false;
        public bool NoFade;
        public List<Sprite> Targets = new List<Sprite>();

        public bool Value;

        /// <summary>
        /// True if any target is clickable, which means the command would change what can be
        /// clicked.
        /// </summary>
        public bool WillChangeInteraction()
        {
            foreach (var t in Targets)
            {
                if (t.IsClickable)
                    return true;
            }
            return false;
        }

        public override bool Execute()
        {
            // An empty list only logs an error; the loop does nothing and the command still
            // finishes.
            if (Targets == null || Targets.Count == 0)
            {
                Debug.LogError("Couldn't find target for sprite control!");
            }

            foreach (var target in Targets)
            {
                // Already in the wanted state: Hidden is set again and no fade starts.
                if (target.Hidden == !Value)
                {
                    target.Hidden = !Value;
                    continue;
                }

                // Instant path: the fader is stopped and left at full alpha.
                if (target.IsArea || DisableFade || NoFade)
                {
                    target.Hidden = !Value;
                    var instantFader = target.GetFader();
                    instantFader.Stop();
                    instantFader.CurrentAlpha = 1f;
                    continue;
                }

                target.Hidden = !Value;
                var fader = target.GetFader();
                // Hiding fades from 1 to 0 with HideOnZero set. Showing fades from 0 to 1, unless
                // alpha is already 1, in which case it just unhides.
                fader.HideOnZero = true;

                if (Value)
                {
                    if (fader.CurrentAlpha != 1f)
                        fader.SetFade(0f, 1f, 0.2f);
                    else
                        target.Hidden = false;
                }
                else if (fader.CurrentAlpha != 0f)
                    fader.SetFade(1f, 0f, 0.2f);
                else
                    target.Hidden = true;
            }

            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            switch (words[0])
            {
                case "HideSprite":
                    Value = false;
                    break;
                case "ShowSprite":
                    Value = true;
                    break;
                case "HideSpriteNF":
                    Value = false;
                    NoFade = true;
                    break;
                case "ShowSpriteNF":
                    Value = true;
                    NoFade = true;
                    break;
            }

            if (words.Length < 2)
            {
                // Unlike the other commands, a missing sprite name stops compilation by throwing.
                throw new Exception("Not enough parameters on line " + cc.currentLineIndex);
            }

            for (var i = 1; i < words.Length; i++)
            {
                var nextSprite = cc.FindSceneObject<Sprite>(words[i]);

                // Unknown names are logged and skipped, so the other targets still work.
                if (nextSprite == null)
                {
                    Debug.LogError(cc.currentLineIndex + " : Couldn't find target for sprite control " + words[i]);
                }
                else Targets.Add(nextSprite);
            }
        }
    }
}
