/*
 * Locks or unlocks a single map location, a map block, or fast travel as a whole, through
 * GameMaster statics. Compile records the action and, for the location and block forms, the name
 * argument; Execute applies it and completes.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("LockLocation",1)]
[CommandCompilerData("UnlockLocation",1)]
[CommandCompilerData("LockMap",1)]
[CommandCompilerData("UnlockMap",1)]
[CommandCompilerData("LockFastTravel",0)]
[CommandCompilerData("UnlockFastTravel",0)]
class MapControl : GameCommand {
    protected enum ActionType {
		Lock,
		Unlock,
		LockMap,
		UnlockMap,
		LockAll,
		UnlockAll,
	}
    //
    protected ActionType _type;
    protected string target;
    //
    public override bool Execute() {
        switch (_type) {
		case ActionType.Lock: GameMaster.LockMapLocation(target); break;
		case ActionType.Unlock: GameMaster.UnLockMapLocation(target); break;
		case ActionType.LockMap: GameMaster.LockMapBlock(target);break;
		case ActionType.UnlockMap: GameMaster.UnLockMapBlock(target);break;
		// Fast travel is one global flag, so target is not used here.
		case ActionType.LockAll: GameMaster.FastTravelLocked = true; break;
		case ActionType.UnlockAll: GameMaster.FastTravelLocked = false; break;
		}
		return true;
    }
	//
	public override void Compile( Compiler cc, string[] words) {
		switch (words[0]) {
		case "LockLocation": _type = ActionType.Lock; break;
		case "UnlockLocation": _type = ActionType.Unlock; break;
		case "LockMap": _type = ActionType.LockMap;break;
		case "UnlockMap": _type = ActionType.UnlockMap;break;
		// The fast-travel forms take no argument, so they return before words[1] is read.
		case "LockFastTravel": _type = ActionType.LockAll; return;
		case "UnlockFastTravel": _type = ActionType.UnlockAll; return;
		// For an unknown keyword the error is logged and _type stays at its default, Lock.
		default: {
				Debug.LogError("Unhandled command type " + words[0]);
			} break;
		}
		target = words[1];
	}
}
}
