/*
 * Script command that sets or fades a sprite's alpha through an AlphaFader component. Compile maps
 * the command word to the Fade and Waiting flags, finds the named sprite, reuses or adds its
 * fader, and parses the target alpha and, for the fade forms, the duration. Execute either sets
 * the alpha at once or starts a fade from the current alpha. Only the waiting form keeps returning
 * false on later calls, until the fader reports that the fade is over.
 */
using System.Globalization;
using UnityEngine;

namespace GameCommands
{
        [CommandCompilerData("SetAlpha", 2)]
        [CommandCompilerData("FadeAlpha", 3)]
        [CommandCompilerData("WaitFadeAlpha", 3)]
        public class AlphaControl : GameCommand
        {
                public Sprite Target;
                public AlphaFader FaderTarget;
                /// <summary>
                /// Compile sets this false for SetAlpha and true for FadeAlpha and WaitFadeAlpha.
                /// </summary>
                public bool Fade = false;
                public float Value;
                public float Time;
                public bool Waiting = false;

                /// <summary>
                /// Records that a waiting fade has already started, so repeated Execute calls poll
                /// the fader instead of restarting the fade.
                /// </summary>
                protected bool isFading = false;

                public AlphaControl()
                {
                }

                public override bool Execute()
                {
                        if (!Fade)
                        {
                                // A zero duration makes the change immediate. The start alpha is
                                // passed as 0 here, while the fade branch below passes the current
                                // alpha.
                                FaderTarget.SetFade(0.0f, Value, 0.0f);
                                return true;
                        }

                        if (!isFading)
                        {
                                // The fade starts from wherever the alpha is now; for example, a
                                // current alpha of 0.3 fades to a Value of 1 over Time seconds.
                                FaderTarget.SetFade(FaderTarget.CurrentAlpha, Value, Time);
                                if (Waiting)
                                {
                                        isFading = true;
                                        return false;
                                }

                                return true;
                        }

                        if (FaderTarget.IsFading)
                        {
                                return false;
                        }
                        // Clearing the flag lets the command start a new fade if it runs again.
                        isFading = false;
                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        switch (words[0])
                        {
                                case "SetAlpha":
                                        Fade = false;
                                        Waiting = false;
                                        break;
                                case "FadeAlpha":
                                        Fade = true;
                                        Waiting = false;
                                        break;
                                case "WaitFadeAlpha":
                                        Fade = true;
                                        Waiting = true;
                                        break;
                        }

                        Target = cc.FindSceneObject<Sprite>(words[1]);
                        if (Target == null)
                        {
                                Debug.LogError("Couldn't find target for sprite control " + words[1]);
                                return;
                        }

                        FaderTarget = Target.transform.GetComponent<AlphaFader>();
                        if (FaderTarget == null)
                        {
                                // The fader is added the first time any alpha command uses this
                                // sprite, so later commands on the same sprite share that one
                                // component.
                                FaderTarget = Target.gameObject.AddComponent<AlphaFader>();
                        }

                        if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
                        {
                                Debug.LogError("Can't parse " + words[2] + " as float - line " + cc.currentLineIndex);
                        }

                        // Alpha must lie in 0..1. An out-of-range value is logged but still kept.
                        if (Value < 0.0f || Value > 1.0f)
                        {
                                Debug.LogError("Wrong alpha value " + Value + " on line " + cc.currentLineIndex);
                        }

                        // Only the fade forms read a fourth word; SetAlpha never touches words[3].
                        if (Fade && !float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out Time))
                        {
                                Debug.LogError("Can't parse " + words[3] + " as float - line " + cc.currentLineIndex);
                        }
                }
        }
}
