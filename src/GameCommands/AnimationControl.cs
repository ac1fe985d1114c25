/*
 * Script command that plays or stops an animation on a named scene object, or jumps it to its
 * start or end. Compile turns the command word into a control type and a wait flag. It then looks
 * the name up as an Animation, then an Animator, then an AnimatedSprite, then a StreamedSprite,
 * and keeps the first match. Only the Animation case reads a clip id. Execute applies the action
 * to whichever target was found. When waiting was requested, Execute returns false and checks
 * playback on each later call until the animation ends.
 */
using UnityEngine;

namespace GameCommands
{
        [CommandCompilerData("WaitAnimation")]
        [CommandCompilerData("SetAnimationEnd")]
        [CommandCompilerData("SetAnimationStart")]
        [CommandCompilerData("StopAnimation")]
        [CommandCompilerData("Animation")]
        public class AnimationControl : GameCommand
        {
                /// <summary>
                /// Actions a command can request; Compile picks one from the command word. Animator
                /// targets support only Play and Stop.
                /// </summary>
                public enum AnimationControlType
                {
                        Play,
                        SetStart,
                        SetEnd,
                        Stop
                }

                /// <summary>
                /// Compile fills at most one of these four target fields, because each lookup runs
                /// only after the previous one failed. Execute picks its branch from whichever
                /// field is non-null.
                /// </summary>
                public Animation Target;
                public Animator AnimatorTarget;
                public AnimatedSprite SpriteTarget;
                public StreamedSprite StreamedTarget;
                /// <summary>
                /// Only WaitAnimation sets this. It makes Execute return false after starting
                /// playback.
                /// </summary>
                public bool WaitForEnd = false;

                /// <summary>
                /// Clip name, read only for Animation targets with an action other than Stop.
                /// </summary>
                public string animationID;


                /// <summary>
                /// True from the moment a waited animation starts until it is seen to finish. While
                /// it is true, Execute only polls and never restarts playback.
                /// </summary>
                public bool isWaiting;

                public AnimationControlType controlType;

                public AnimationControl()
                {
                }

                public override bool Execute()
                {
                        // The waiting phase: checks the same target that was started, with the
                        // sprite types first and the Animation clip last (an Animator has nothing
                        // to wait for), and clears the flag once playback stops.
                        if (isWaiting)
                        {
                                if (SpriteTarget != null)
                                {
                                        if (SpriteTarget.Playing)
                                        {
                                                return false;
                                        }
                                }
                                else if (StreamedTarget != null)
                                {
                                        if (StreamedTarget.Playing)
                                        {
                                                return false;
                                        }
                                } else if (AnimatorTarget == null && Target.IsPlaying(animationID))
                                {
                                        return false;
                                }

                                // Resetting the flag makes a later run of the same command start
                                // playback again instead of only polling.
                                isWaiting = false;
                                return true;
                        }

                        // The two sprite types have their own playback calls, and SetStart maps to
                        // Rewind on both.
                        if (StreamedTarget != null)
                        {
                                switch (controlType)
                                {
                                        case AnimationControlType.Play:
                                                StreamedTarget.Play();
                                                break;

                                        case AnimationControlType.SetEnd:
                                                StreamedTarget.SetEnd();
                                                break;

                                        case AnimationControlType.SetStart:
                                                StreamedTarget.Rewind();
                                                break;

                                        case AnimationControlType.Stop:
                                                StreamedTarget.Stop();
                                                break;
                                }
                        }
                        else if (SpriteTarget != null)
                        {
                                switch (controlType)
                                {
                                        case AnimationControlType.Play:
                                                SpriteTarget.Play();
                                                break;

                                        case AnimationControlType.SetEnd:
                                                SpriteTarget.SetEnd();
                                                break;

                                        case AnimationControlType.SetStart:
                                                SpriteTarget.Rewind();
                                                break;

                                        case AnimationControlType.Stop:
                                                SpriteTarget.Stop();
                                                break;
                                }
                        }
                        else if (AnimatorTarget != null)
                        {
                                switch (controlType)
                                {
                                        case AnimationControlType.Stop:
                                                // An Animator is paused by disabling the component
                                                // and resumed by enabling it. SetStart and SetEnd
                                                // only log an error.
                                                AnimatorTarget.enabled = false;
                                                break;
                                        case AnimationControlType.Play:
                                                AnimatorTarget.enabled = true;
                                                break;
                                        default:
                                                Debug.LogError("Unsupported animation event for animator!");
                                                break;
                                }
                        }
                        else
                        {
                                // The remaining case is the Animation component that Compile found
                                // by name.
                                switch (controlType)
                                {
                                        case AnimationControlType.Play:
                                                Target.Play(animationID);
                                                break;

                                        case AnimationControlType.SetStart:
                                        case AnimationControlType.SetEnd:
                                                {
                                                        // The state is looked up by the clip id. If the
                                                        // component has no such clip the result is null,
                                                        // which is logged and skipped.
                                                        AnimationState st = Target[animationID];
                                                        if (st == null)
                                                        {
                                                                Debug.LogError("can't find animation " + animationID + " in " + Target.name, Target);
                                                                break;
                                                        }
                                                        // To pose the object on its first or last frame
                                                        // without playing, the state is enabled at full
                                                        // weight and normalizedTime is set to 0 for SetStart
                                                        // or 1 for SetEnd. Sample then applies that pose
                                                        // once, and the state is disabled again so it does
                                                        // not go on playing.
                                                        st.enabled = true;
                                                        st.weight = 1.0f;
                                                        st.normalizedTime = controlType == AnimationControlType.SetStart ? 0 : 1;
                                                        Target.Sample();
                                                        st.enabled = false;
                                                        break;
                                                }

                                        case AnimationControlType.Stop:
                                                // Animation.Stop with no argument stops every clip
                                                // on the component, not only animationID.
                                                Target.Stop();
                                                break;
                                }
                        }

                        // Commands that don't wait finish in one call. WaitAnimation returns false
                        // and leaves isWaiting set, so the next call enters the polling branch at
                        // the top.
                        if (!WaitForEnd)
                        {
                                return true;
                        }

                        isWaiting = true;
                        return false;
                }

                public override void Compile(Compiler cc, string[] words)
                {
                        // Cleared first; only WaitAnimation sets it again below.
                        WaitForEnd = false;
                        // Parse command
                        switch (words[0])
                        {
                                case "WaitAnimation":
                                        WaitForEnd = true;
                                        controlType = AnimationControlType.Play;
                                        break;
                                case "Animation":
                                        WaitForEnd = false;
                                        controlType = AnimationControlType.Play;
                                        break;
                                case "SetAnimationEnd":
                                        WaitForEnd = false;
                                        controlType = AnimationControlType.SetEnd;
                                        break;
                                case "SetAnimationStart":
                                        WaitForEnd = false;
                                        controlType = AnimationControlType.SetStart;
                                        break;
                                case "StopAnimation":
                                        WaitForEnd = false;
                                        controlType = AnimationControlType.Stop;
                                        break;
                        }

                        // The first type found wins and the later lookups are skipped, so this
                        // order decides which branch Execute takes.
                        Target = cc.FindSceneObject<Animation>(words[1]);
                        if (Target == null)
                        {
                                AnimatorTarget = cc.FindSceneObject<Animator>(words[1]);
                                if (AnimatorTarget == null)
                                {
                                        SpriteTarget = cc.FindSceneObject<AnimatedSprite>(words[1]);
                                        if (SpriteTarget == null)
                                        {
                                                StreamedTarget = cc.FindSceneObject<StreamedSprite>(words[1]);
                                                if (StreamedTarget == null)
                                                {
                                                        // With no match at all, all four target fields stay
                                                        // null.
                                                        Debug.LogError("Couldn't find target for animation control " + words[1]);
                                                        return;
                                                }
                                        }
                                }
                        }

                        // Sprite and Animator targets and Stop need no clip name. Every other form
                        // needs exactly three words, with the clip id last.
                        if (SpriteTarget != null || StreamedTarget != null || AnimatorTarget != null)
                        {
                                return;
                        }

                        // Stop needs no clip, because Execute stops the whole component.
                        if (controlType == AnimationControlType.Stop)
                        {
                                return;
                        }

                        // Try to find the target animation
                        if (words.Length != 3)
                        {
                                Debug.LogError("Animation control " + words[1] + " doesn't have correct number of parameters");
                                return;
                        }

                        // For example, "Animation door Open" gives animationID Open.
                        animationID = words[2];

                        // GetClip returns null when the component has no clip by that name. The id
                        // is still kept, and the error below is logged.
                        if (Target.GetClip(animationID) != null)
                        {
                                return;
                        }

                        Debug.LogError("Couldn't find animation " + words[2] + " in animation control " + words[1]);
                }
        }
}
