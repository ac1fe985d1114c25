/*
 * Reports a hint action ID to the HintManager singleton when executed, or reports nothing for
 * NoHint. The keyword decides whether the report is flagged as a reset or as optional. Besides
 * Compile, the second constructor lets code build a command directly from an action ID and an
 * optional item.
 */
using UnityEngine;
using Hints;

namespace GameCommands {
	[CommandCompilerData("Hint", 1)]
	[CommandCompilerData("NoHint", 0)]
	[CommandCompilerData("ResetHint", 1)]
	[CommandCompilerData("OptionalHint",1)]
	public class HintCommand : GameCommand {

		public string HintActionID;
		public string RequiredItem;
		public bool HintBlock;
		public bool HintReset;
		public bool Optional;

		public HintCommand(){
			
		}

		public HintCommand( string action, string item = null ){
			HintActionID = action;
			RequiredItem = item;
		}

		public override bool Execute () {
			// NoHint sets no action ID, so this flag alone keeps it from reporting.
			if (!HintBlock) {
				HintManager.Instance.ReportAction(HintActionID,HintReset,Optional);
			}
			return true;
		}

		public override void Compile(Compiler cc, string[] words) {
			switch(words[0]){
				case "OptionalHint":
					HintActionID = words[1];
					Optional = true;
					break;
				case "Hint":
					HintActionID = words[1];
					break;
				case "ResetHint":
					HintActionID = words[1];
					HintReset = true;
					break;
				case "NoHint":
					HintBlock = true;
					break;
				// An unknown keyword only warns; with defaults kept, Execute reports a null action
				// ID.
				default: Debug.LogWarning("Compiling wrong version of hint?!"); break;
			}
		}
	}
}
