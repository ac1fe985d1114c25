/*
 * Runs a credits roller as a command that spans several Execute calls. The first call enables the
 * roller, starts it, hooks its end event and returns false; later calls return false until that
 * event has fired, then clear isPlaying so the command can run again.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("PlayCredits", 1)]
public class CreditControl : GameCommand {
	private CreditsRoller Credits;
	private bool creditsFinished;
	private bool isPlaying;
	//
	public override bool Execute(){
		if(!isPlaying){
			Credits.IsEnabled = true;
			Credits.StartRolling();
			creditsFinished = false;
			// A handler is added each time playback starts; earlier ones only set the same flags.
			Credits.OnCreditsEnd += ()=>{
				creditsFinished = true;
				Credits.IsEnabled = false;
			};
			isPlaying = true;
			return false;
		}
		if(!creditsFinished) return false;
		isPlaying = false;
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words){
		// The roller is found by name at compile time; a miss is only logged, not fatal.
		Credits = cc.FindSceneObject<CreditsRoller>( words[1]);
		if (Credits == null) { 
			Debug.LogError("Can't find credit object " + words[1]); 
		}
	}
}
}
