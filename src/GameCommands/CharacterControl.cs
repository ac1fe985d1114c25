/*
 * Compiles script lines that drive a dialogue character (speech, starting or stopping dialogue,
 * refreshing responses, updating the model, emotions) into one command object, then runs them.
 * Compile picks the action from the keyword and resolves any text or emotion arguments. Every
 * action except UpdateModel registers a post-compile task, and PostCompile binds Character to the
 * object that owns the script. Speech actions take two Execute calls or more: the first starts the
 * line and returns false, and later calls finish only once the black bar stops showing that line.
 */
namespace GameCommands {
using System.Globalization;
using UnityEngine;

[CommandCompilerData("Say", 1)]
[CommandCompilerData("SayOther", 1)]
[CommandCompilerData("PCSay", 1)]
[CommandCompilerData("StartDialogue", 0)]
[CommandCompilerData("ForcedStartDialogue", 0)]
[CommandCompilerData("StopDialogue", 0)]
[CommandCompilerData("RefreshResponses")]
[CommandCompilerData("UpdateModel", 1)]
[CommandCompilerData("StopOnNoResponse", 0)]
[CommandCompilerData("SetEmotion", 1)]
[CommandCompilerData("SetDelayedEmotion", 2)]
public class CharacterControl : GameCommand {
	/// <summary>
	/// Action chosen in Compile; SetDelayedEmotion differs from SetEmotion only in also passing
	/// Timer.
	/// </summary>
	protected enum controlType {
		Say,
		SayOther,
		PCSay,
		Start,
		ForcedStart,
		Stop,
		Responses,
		UpdateModel,
		StopOnNoResponse,
		SetEmotion,
		SetDelayedEmotion,
	}
	public NPC Character;
	protected controlType type;
	/// <summary>
	/// Delay for SetDelayedEmotion, parsed with the invariant culture so "1.5" reads the same under
	/// any system locale.
	/// </summary>
	protected float Timer;
	protected string Message;
	/// <summary>
	/// Holds the text ID for speech actions or the emotion name for emotion actions; stays null for
	/// inline speech text.
	/// </summary>
	protected string MessageID;
	/// <summary>
	/// True from the moment a speech line is started until Execute sees the black bar showing other
	/// text.
	/// </summary>
	protected bool Speaking;
	public override bool IsBlocking { get { return false; } }
	//
	public override void Compile(Compiler cc, string[] words) {
		switch (words[0]) {
		case "Say": type = controlType.Say; break;
		case "SayOther": type = controlType.SayOther; break;
		case "PCSay": type = controlType.PCSay; break;
		case "StartDialogue": type = controlType.Start; break;
		case "ForcedStartDialogue": type = controlType.ForcedStart; break;
		case "StopDialogue": type = controlType.Stop; break;
		case "RefreshResponses": type = controlType.Responses; break;
		case "UpdateModel": type = controlType.UpdateModel; break;
		case "StopOnNoResponse": type = controlType.StopOnNoResponse; break;
		case "SetEmotion":
		case "SetDelayedEmotion":
			// Both emotion keywords start as SetEmotion, and the delayed form is switched over
			// below once its time word is read. An invalid emotion is only logged, so compilation
			// carries on with it.
			type = controlType.SetEmotion;  //default;
			MessageID = words[1];
			if(!AnimatedCharacter.IsValidEmotion(MessageID)){
				Debug.LogError("Invalid emotion " + MessageID);
			}
			if (words[0] == "SetDelayedEmotion") {
				type = controlType.SetDelayedEmotion;
				// On a failed parse TryParse leaves Timer at 0, so the emotion is still set, with
				// no delay.
				if (!float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out Timer)) {
					Debug.LogError("Can't parse time string " + words[2]);
				}
			}
			break;
		default: throw new System.Exception("Unknown command " + words[0]);
		}
		//
		if (type == controlType.Say || type == controlType.PCSay || type == controlType.SayOther) {
			// A leading quote marks inline text: words ["Say", "\"Hello", "there\""] become
			// "TMP:Hello there ", with quotes removed and a trailing space left.
			if (words[1][0] == '\"') {
				Debug.LogWarning("Temporary text in script on line " + cc.currentLineIndex);
				Message = "TMP:";
				for (int i = 1; i < words.Length; i++) Message += words[i] + " ";
				Message = Message.Replace("\"", string.Empty);
			} else {
				MessageID = words[1];
				// Otherwise the word is a text ID; a missing entry becomes a readable placeholder,
				// so Message is never null for speech.
				Message = TextBase.GetRawText(words[1]);
				if (Message == null) {
					Message = "Unknown text " + words[1];
					Debug.LogWarning(Message);
				}
			}
		}
		//
		if (type == controlType.UpdateModel) {
			// UpdateModel names its NPC explicitly, so it is resolved now and skips the
			// post-compile binding to the owner.
			Character = cc.FindSceneObject<NPC>(words[1]);
			if (Character == null) {
				Debug.LogError("Can't find scene NPC " + words[1]);
			}
		} else {
			// All other actions act on the script's owning object, which is only known in
			// PostCompile.
			cc.AddPostCompileTask(this);
		}
	}
	//
	public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext) {
		// If the owner is not an NPC, Character stays null; speech and emotion actions check for
		// this and do nothing.
		Character = scrObject as NPC;
		if (Character == null) {
			Debug.LogError("Postcompilation failed, character control not on character object " + scrObject.FullName, scrObject);
		}
	}
	//
	public override bool Execute() {
		// Second phase of a speech action: the command stays unfinished for as long as the black
		// bar shows exactly the raw Message it started.
		if (Speaking) {
			if (Blackbar.VisibleText == Message)return false;
			Speaking = false;
			return true;
		}
		switch (type) {
		case controlType.SetDelayedEmotion:
			if(Character != null && Character.CharactedAnimation != null){
				Character.CharactedAnimation.SetDelayedEmotion(MessageID,Timer);
			}
			break;
		case controlType.SetEmotion:
			if(Character != null && Character.CharactedAnimation != null){
				Character.CharactedAnimation.SetEmotion(MessageID);
			}
			break;
		// Returning false after starting speech sends the next Execute into the Speaking branch
		// above.
		case controlType.SayOther:
			if (Character != null) {
				Speaking = true;
				Character.SayOther(Message, MessageID);
				return false;
			}
			break;
		case controlType.Say:
			if (Character != null) {
				Speaking = true;
				Character.Say(Message, MessageID);
				return false;
			}
			break;
		case controlType.PCSay:
			if (Character != null) {
				Speaking = true;
				Character.PCSay(Message, MessageID);
				return false;
			}
			break;
		// These actions call Character without a null check, unlike the speech and emotion cases.
		case controlType.Stop: Character.StopDialogue(true); break;
		case controlType.Start: Character.Dialogue(false); break;
		case controlType.ForcedStart: Character.Dialogue(true); break;
		case controlType.Responses: Character.RefreshResponses(null); break;
		case controlType.StopOnNoResponse: Character.StopIfNoResponse(); break;
		case controlType.UpdateModel: Character.UpdateSceneModel(); break;
		}
		return true;
	}
}
}
