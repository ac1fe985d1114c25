/*
 * Changes parts of the adventure HUD through GameMaster.Instance: clearing the held item, showing
 * or hiding the HUD and the zoom frame, playing the journal button, and revealing the detective
 * case. Compile maps each keyword to one ActionType, and Execute applies that single change and
 * completes in one call.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("EmptyHand", 0)]
[CommandCompilerData("HideHud", 0)]
[CommandCompilerData("ShowHud", 0)]
[CommandCompilerData("HideZoomFrame", 0)]
[CommandCompilerData("ShowZoomFrame", 0)]
[CommandCompilerData("PlayJournal", 0)]
[CommandCompilerData("ShowDetectiveCase", 0)]
class HudScriptControl : GameCommand {
	/// <summary>
	/// Enum names differ from the keywords: ShowZoomFrame maps to ShowFrame and HideZoomFrame to
	/// HideFrame.
	/// </summary>
	protected enum ActionType {
		EmptyHand,
		HideHud,
		ShowHud,
		ShowFrame,
		HideFrame,
		PlayJournal,
		ShowDetectiveCase,
	}
	//
	protected ActionType _type;
	//
	public override bool Execute() {
		switch (_type) {
		case ActionType.PlayJournal:
			// The journal keyword plays the BookButton once.
			GameMaster.Instance.BookButton.PlayOnce();
			break;
		case ActionType.EmptyHand:
			GameMaster.Instance.ClearHeldItem( false );
			break;
		case ActionType.HideHud:
			GameMaster.Instance.AdventureHUD.HudVisible = false;
			break;
		case ActionType.ShowHud:
			GameMaster.Instance.AdventureHUD.HudVisible = true;
			break;
		case ActionType.ShowFrame:
			GameMaster.Instance.ZoomFrameHUD.IsEnabled = true;
			break;
		case ActionType.HideFrame:
			GameMaster.Instance.ZoomFrameHUD.IsEnabled = false;
			break;
		// Only the reveal is scripted; no keyword here sets DetectiveCaseHidden back to true.
		case ActionType.ShowDetectiveCase: 
			GameMaster.Instance.AdventureHUD.DetectiveCaseHidden = false;
			break;
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words) {
		switch (words[0]) {
		case "EmptyHand": _type = ActionType.EmptyHand; break;
		case "HideHud": _type = ActionType.HideHud; break;
		case "ShowHud": _type = ActionType.ShowHud; break;
		case "ShowZoomFrame": _type = ActionType.ShowFrame; break;
		case "HideZoomFrame": _type = ActionType.HideFrame; break;
		case "PlayJournal": _type = ActionType.PlayJournal; break;
		case "ShowDetectiveCase": _type = ActionType.ShowDetectiveCase; break;
		// An unknown keyword is logged and _type keeps its default, EmptyHand, so Execute would
		// clear the held item.
		default: {
				Debug.LogError("Unhandled command type " + words[0]);
			} break;
		}
	}
}
}
