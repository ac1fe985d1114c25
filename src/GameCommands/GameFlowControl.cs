/*
 * Ends the game or the demo through GameMaster when executed; the keyword read at compile time
 * picks which one.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("FinishGame", 0)]
[CommandCompilerData("FinishDemo", 0)]
public class GameFlowControl : GameCommand {
	private enum ctype {
		FinishGame,
		FinishDemo,
	}
	//
	private ctype type;
	//
	public override void Compile(Compiler cc, string[] words){
		// An unknown keyword leaves type at its default, FinishGame.
		switch (words[0]){
		case "FinishGame": type = ctype.FinishGame; break;
		case "FinishDemo": type = ctype.FinishDemo; break;
		}
	}
	//
	public override bool Execute(){
		switch (type){
		case ctype.FinishDemo: 
			GameMaster.FinishDemo();
			break;
		case ctype.FinishGame:
			GameMaster.FinishGame();
			break;
		}
		return true;
	}
}
}
