/*
 * Opens a named zoom view or closes the current one, at once or through the delayed close. Compile
 * sets the mode from the keyword and, only for OpenZoom, finds the view by name.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("CloseZoom", 0)]
[CommandCompilerData("DelayedCloseZoom", 0)]
[CommandCompilerData("OpenZoom",1)]
public class OpenZoom : GameCommand {
	public ZoomView Zoom;
	public bool Value;
	public bool Delayed;
	//
	public override bool Execute(){
		if (Value){
			GameMaster.CloseZoom();
			// Any open zoom is closed first, so opening one zoom replaces the previous one.
			Zoom.Open();
		} else if (Delayed) {
			GameMaster.DelayedCloseZoom();
		} else {
			GameMaster.CloseZoom();
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words){
		Value = words[0] == "OpenZoom";
		Delayed = words[0] == "DelayedCloseZoom";
		if (Value) {
			// The close forms take no argument and leave Zoom null, which Execute never reads for
			// them.
			Zoom = ZoomView.FindByName(words[1]);
			if (Zoom == null) {
				Debug.LogError("Can't find zoom " + words[1]);
			}
		}
	}
}
}
