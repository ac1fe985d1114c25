/*
 * Sets a screen object's Z rotation. SetRotation does it at once; WaitRotation animates it over a
 * given time. In the animated case, the first Execute call records the start angle and speed and
 * returns false. Later calls advance the angle by Time.deltaTime and return true once the time has
 * passed.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace GameCommands
{
    [CommandCompilerData("WaitRotation", 3)]
    [CommandCompilerData("SetRotation", 2)]
    public class RotationControl : GameCommand
    {
        public ScreenObject Target;
        /// <summary>
        /// Target angle in degrees. It can be raised to 360 by Execute and keeps that value for
        /// later runs.
        /// </summary>
        public float RotationTarget;

        public bool Animate;
        public float InTime;

        #region Animation variables

        public bool IsAnimating;
        /// <summary>
        /// Per-run state set on the first animated call: the starting angle, degrees per second,
        /// and the time elapsed so far.
        /// </summary>
        private float startAngle, angleSpeed, time;

        #endregion

        public override bool Execute()
        {
            if (Animate)
            {
                if (IsAnimating)
                {
                    var finished = false;
                    time += Time.deltaTime;
                    var newAngle = startAngle + time * angleSpeed;
                    // Once the elapsed time passes InTime, the angle snaps exactly to
                    // RotationTarget instead of overshooting.
                    if (time > InTime)
                    {
                        newAngle = RotationTarget;
                        finished = true;
                    }
                    Target.transform.localEulerAngles = new Vector3(0f, 0f, newAngle);
                    if (finished)
                    {
                        IsAnimating = false;
                        return true;
                    }
                    return false;
                }

                startAngle = Target.transform.localEulerAngles.z;
                // For example, a start of 270 with a target of 0 becomes a target of 360, so the
                // turn is +90 rather than -270.
                if (RotationTarget == 0f && startAngle > 0f)
                    RotationTarget = 360f;
                var angle = RotationTarget - startAngle;

                // For example, a 90-degree turn over an InTime of 2 gives 45 degrees per second.
                angleSpeed = angle / InTime;
                time = 0f;
                IsAnimating = true;

                return false;
            }
            Target.transform.localEulerAngles = new Vector3(0f, 0f, RotationTarget);
            return true;
        }

        public override void Compile(Compiler cc, string[] words)
        {
            Animate = words[0] == "WaitRotation";
            Target = cc.FindSceneObject<ScreenObject>(words[1]);

            if (Target == null)
                Debug.LogError("Couldn't find target for object control " + words[1]);

            if (!Single.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out RotationTarget))
                Debug.LogError("Can't parse " + words[2] + " as float - line " + cc.currentLineIndex);

            // Only WaitRotation reads a fourth word, as the duration.
            if (Animate && !Single.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out InTime))
                Debug.LogError("Can't parse " + words[3] + " as float - line " + cc.currentLineIndex);
        }
    }
}
