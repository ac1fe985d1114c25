/*
 * Shows or hides a named scene object, fading it unless the keyword's NoFade form or the global
 * DisableFade switch asks for an instant change of IsEnabled.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("Enable", 1)]
[CommandCompilerData("Disable", 1)]
[CommandCompilerData("EnableNoFade", 1)]
[CommandCompilerData("DisableNoFade", 1)]
public class EnableObject : GameCommand {
	/// <summary>
	/// Static, so setting it turns fading off for every EnableObject command at once.
	/// </summary>
	public static bool DisableFade = false;
	//
	protected string TargetName;
	public bool noFade;
	//
	public ScreenObject Target;
	public bool Value;
	//
	public override bool Execute() {
		// A missing target is logged and the command still completes, so the script keeps running.
		if (Target == null) {
			Debug.LogError("Null target in EnableObject! TargetName is " + TargetName);
			return true;
		}
		if (!DisableFade && !noFade) {
			if (Value) {
				Target.FadeIn(0, 0);
			} else Target.FadeOut(true);
		} else {
			Target.IsEnabled = Value;
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words) {
		// The keyword sets both flags: "DisableNoFade" gives Value false and noFade true; "Enable"
		// gives true and false.
		Value = words[0] == "Enable" || words[0] == "EnableNoFade";
		noFade = words[0] == "DisableNoFade" || words[0] == "EnableNoFade";
		Target = cc.FindSceneObject<ScreenObject>(words[1]);
		if (Target == null) {
			Debug.LogError("Couldn't find target for object control " + words[1]);
		} else TargetName = Target.FullName;
	}
}
}
