/*
 * Two camera commands, each of which picks its action from the command word at compile time. The
 * first attaches the scene camera to a named camera animation, or detaches it. The second turns
 * the sepia grain effect on or off. Both act through the single SceneCamera instance when
 * executed.
 */
using UnityEngine;

namespace GameCommands
{
        [CommandCompilerData("SceneCamera", 1)]
        [CommandCompilerData("ResetSceneCamera", 0)]
        public class CameraControl : GameCommand
        {
                public CameraAni Target;
                public bool Reset;

                public CameraControl()
                {
                }

                public override bool Execute()
                {
                        if (Reset)
                        {
                                // Reset takes priority. For ResetSceneCamera, Target is never
                                // looked up and stays null.
                                SceneCamera.Instance.DetachFromAni();
                                return true;
                        }

                        // If the lookup in Compile failed, Target is null and is still passed
                        // here.
                        SceneCamera.Instance.AttachToAnimation(Target);
                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        if (words[0] == "ResetSceneCamera")
                        {
                                Reset = true;
                                return;
                        }

                        Target = cc.FindSceneObject<CameraAni>(words[1]);
                        if (Target == null)
                        {
                                Debug.LogError("Couldn't find target for animation control " + words[1]);
                        }
                }
        }

        [CommandCompilerData("EnableSepiaEffect", 0)]
        [CommandCompilerData("DisableSepiaEffect", 0)]
        public class CameraEffectControl : GameCommand
        {
                public bool EnableEffect;

                public CameraEffectControl()
                {
                }

                public override bool Execute()
                {
                        SceneCamera.Instance.SepiaGrainsEnabled = EnableEffect;
                        return true;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        if (words[0] == "EnableSepiaEffect")
                        {
                                EnableEffect = true;
                        }
                        else
                        {
                                // Any word other than EnableSepiaEffect disables the effect, which
                                // covers DisableSepiaEffect.
                                EnableEffect = false;
                        }
                }
        }
}
