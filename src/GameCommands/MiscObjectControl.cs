/*
 * Changes a named scene object's cursor: either its hover text ID or its cursor style. Both
 * keywords take the object name and a value; the object is found at compile time, while the value
 * is checked only when executed.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("SetCursorText", 2)]
[CommandCompilerData("SetCursorStyle", 2)]
public class MiscObjectControl : GameCommand {
	private enum commandType{
		CursorText,
		CursorStyle,
	}
	//
	public ScreenObject Target;
	protected string command;
	private commandType type;
	//
	public override bool Execute() {
		// A missing target skips silently here because Compile already logged it.
		if (Target == null) {
			return true;
		}
		switch (type) {
		case commandType.CursorStyle:
			Target.CursorType = TranslateCursorType(command);
			break;
		case commandType.CursorText:
			// The text ID is checked on each run; an invalid one leaves ScriptSetNameID unchanged.
			if(TextBase.GetRawText(command) == null){
				Debug.LogError(command + " is not valid text");
			} else {
				Target.ScriptSetNameID = command;
			}
			break;
		}
		return true;
	}
	//
	protected MouseCursor.MouseCursorType TranslateCursorType(string curs){
		try{
			// Enum.Parse is case-sensitive here, so "normal" does not match Normal and falls back
			// to Normal with an error.
			return (MouseCursor.MouseCursorType)System.Enum.Parse(typeof(MouseCursor.MouseCursorType),curs);
		} catch {
			Debug.LogError(curs+" is not valid mouse cursor type!");
			return MouseCursor.MouseCursorType.Normal;
		}
	}
	//
	public override void Compile(Compiler cc, string[] words) {
		var targetID = words[1];
		command = words[2];
		switch (words[0]) {
		case "SetCursorText": type = commandType.CursorText; break;
		case "SetCursorStyle": type = commandType.CursorStyle; break;
		// An unknown keyword is logged and type stays at its default, CursorText.
		default: Debug.LogError("Wrong command type " + words[0]); break;
		}
		Target = cc.FindSceneObject<ScreenObject>(targetID);
		if (Target == null) {
			Debug.LogError("Compilation failed, can't find object " + targetID + " on line " + cc.currentLineIndex);
		}
	}
}
}
