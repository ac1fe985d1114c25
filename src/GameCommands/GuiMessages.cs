/*
 * Shows text on the black bar, writes it to the log, or clears the black bar. Compile turns the
 * keyword into flags and the arguments into inline text, a single text ID, or a list of IDs to
 * pick from at random. Execute checks those flags in order: clear, a pending shown message, log,
 * black bar, then the plain message. Every path except a pending message completes in one call.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("Blackbar")]
[CommandCompilerData("DelayedBlackbar")]
[CommandCompilerData("BlackbarNoDLG")]
[CommandCompilerData("Message",1)]
[CommandCompilerData("Log",1)]
[CommandCompilerData("ClearBlackbar",0)]
public class GuiMessages : GameCommand {
	public string Message;
	public string MessageID;
	public string[] RandomMessages;
	protected HudMessage.MessageCallback MyCallback;
	protected bool messageShown;
	protected bool messageFinished;
	protected bool blackBar;
    protected bool log;
	protected bool delayed;
	protected bool clear;
	protected bool noDLG;
	//
	public override bool Execute(){
		if(clear){
			Blackbar.ClearTexts();
			return true;
		}
		// Once a message is marked shown, the command waits for the callback to set
		// messageFinished, then resets both flags so it can run again.
		if (messageShown){
			if (messageFinished){
				messageFinished = false;
				messageShown = false;
				return true;
			} else return false;
		}
		if(log){
            Debug.Log(Message);
            return true;
        }
		if (blackBar) {
			if (RandomMessages != null){
				// Random.Range with int bounds excludes the upper one, so with three IDs the index
				// is 0, 1 or 2. The chosen ID is resolved with GetText now and also passed as the
				// message ID.
				string randomMes = RandomMessages[Random.Range(0,RandomMessages.Length)];
				string text = TextBase.GetText(randomMes);
				if (delayed) GameMaster.ShowDelayedBlackBar(text,randomMes);
				else GameMaster.ShowBlackBar(text,randomMes);
			} else if (delayed) {
				// BlackbarNoDLG passes a null ID instead of MessageID, in both the delayed and
				// plain forms.
				if (noDLG) GameMaster.ShowDelayedBlackBar(Message,null);
				else GameMaster.ShowDelayedBlackBar(Message,MessageID);
			} else {
				if (noDLG) GameMaster.ShowBlackBar(Message,null);
				else GameMaster.ShowBlackBar(Message,MessageID);
			}
		} else {
			// The Message and Log keywords reach here only as Message, shown on the black bar
			// without a message ID.
			GameMaster.ShowBlackBar(Message,null);
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words){
		// ClearBlackbar ignores any arguments and sets no other flag.
		if (words[0] == "ClearBlackbar") {clear = true; return;}
		blackBar = words[0] == "Blackbar" || words[0] == "DelayedBlackbar" || words[0] == "BlackbarNoDLG";
		noDLG = words[0] == "BlackbarNoDLG";
		delayed = words[0] == "DelayedBlackbar";
		log = words[0] == "Log";
		// With no argument Message stays null and the callback is never created.
		if (words.Length < 2) {
			Debug.LogWarning("No black bar message on " + cc.currentLineIndex);
			return;
		}
		// Inline text: Message "\"Door is locked\"" becomes "TMP:Door is locked ". Only black-bar
		// keywords warn about it.
		if (words[1][0] == '\"') {
			Message = "TMP:";
			for (int i = 1; i < words.Length; i++) Message += words[i] + " ";
			Message = Message.Replace("\"", string.Empty);
			if (blackBar) {
				Debug.LogWarning("Temporary text in script on line " + cc.currentLineIndex + ":" + Message);
			}
		} else if (words.Length == 2){
			MessageID = words[1];
			Message = TextBase.GetRawText(words[1]);
			if (Message == null) {
				Message = "Unknown text " + words[1];
				Debug.LogWarning(Message);
			}
		} else {
			// Three words or more give a list of IDs; unknown IDs are warned about but kept, and
			// resolved only when executed.
			RandomMessages = new string[words.Length - 1];
			for (int i = 0; i < RandomMessages.Length; i++){
				string txt = TextBase.GetRawText(words[i+1]);
				if(txt == null){
					Debug.LogWarning("Unknown text ID " + words[i+1]);
				}
				RandomMessages[i] = words[i+1];
			}
		}
		MyCallback = (mes,rval)=>{
			messageFinished = true;
		};
	}
}
}
