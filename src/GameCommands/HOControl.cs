/*
 * Leaves the HO screen that owns the script. Compile only records the action and registers a
 * post-compile task, PostCompile binds Target to the owning object, and Execute calls
 * QuitHOScene(true) and completes.
 */
namespace GameCommands {
using UnityEngine;
[CommandCompilerData("LeaveHO")]
public class HOControl : GameCommand {
	
	private enum commandType{
		leave
	}
	//
	private commandType type;
	//
	public HOScreen Target;
	//
	public override bool Execute(){
		switch (type){
		case commandType.leave:
			Target.QuitHOScene(true);
			break;
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words){
		switch (words[0]){
		case "LeaveHO": type = commandType.leave; break;
		}
		cc.AddPostCompileTask(this);
	}
	//
	public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext) {
		// The owner must be an HOScreen; otherwise Target stays null and the error names the
		// owner.
		Target = scrObject as HOScreen;
		if (Target == null) {
			Debug.LogError("Postcompilation failed, HO control not on HO object " + scrObject.FullName, scrObject);
		}
	}
}
}
