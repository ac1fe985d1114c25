/*
 * Sets the cursor type on a named scene object. The cursor name is parsed once in Compile by
 * MouseCursor.ParseCursor, while the object lookup is put off to PostCompile.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("SetMouseCursor", 2)]
public class MouseControl : GameCommand {
	public ScreenObject Target;
	protected string targetID;
	private MouseCursor.MouseCursorType CursorType;
	//
	public override bool Execute(){
		// Target has no null check here, unlike in MiscObjectControl.
		Target.CursorType = CursorType;
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words) {
		targetID = words[1];
		CursorType = MouseCursor.ParseCursor(words[2]);
		cc.AddPostCompileTask(this);
	}
	public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext) {
		Target = cc.FindSceneObject<ScreenObject>(targetID);
		if(Target == null){
			Debug.LogError("Compilation failed, can't find object " + targetID + " on line " + cc.currentLineIndex);
		}
	}
}
}
