/*
 * Moves the HOItem that owns the script into the inventory. Compile registers a post-compile task,
 * PostCompile binds Target to the owning object, and Execute calls TakeToInventory and completes.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("TakeToInventory", 0)]
public class HOItemControl : GameCommand {
	
	private enum commandType{
		TakeToInventory
	}
	//
	private commandType type;
	//
	public HOItem Target;
	//
	public override bool Execute(){
		switch (type){
		case commandType.TakeToInventory:
			Target.TakeToInventory();
			break;
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words){
		switch (words[0]){
		case "TakeToInventory": type = commandType.TakeToInventory; break;
		}
		cc.AddPostCompileTask(this);
	}
	//
	public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext) {
		// Binding is to the script's owner, not to a named object; a non-HOItem owner leaves
		// Target null and is logged.
		Target = scrObject as HOItem;
		if (Target == null) {
			Debug.LogError("Postcompilation failed, HO control not on HO object " + scrObject.FullName, scrObject);
		}
	}
}
}
