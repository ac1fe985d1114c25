/*
 * Writes a text from the text base into the header, main text or second text of a clue board item.
 * Compile reads the field from the keyword, an optional target name and a text ID, resolves the
 * text at once, and defers the target lookup to PostCompile; Execute copies the stored text into
 * the chosen field.
 */
namespace GameCommands {
using UnityEngine;

[CommandCompilerData("SetClueHeader")]
[CommandCompilerData("SetClueText")]
[CommandCompilerData("SetClueText2")]
public class ClueControl : GameCommand {
	private enum comType {
		header,
		text,
		text2,
	}
	//
	private comType type;
	public ClueBoardItem Target;
	public string text;
	//
	private string targetID;
	//
	public override bool Execute() {
		switch (type) {
		case comType.text:
			Target.ClueText = text;
			break;
		case comType.header:
			Target.ClueHeader = text;
			break;
		case comType.text2:
			Target.ClueText2 = text;
			break;
		}
		return true;
	}
	//
	public override void Compile(Compiler cc, string[] words) {
		switch (words[0]) {
		case "SetClueHeader":
			type = comType.header;
			break;
		case "SetClueText":
			type = comType.text;
			break;
		case "SetClueText2":
			type = comType.text2;
			break;
		}
		// Two words, "SetClueText id", target "self"; three words, "SetClueText board id", name
		// the item. Any other count leaves txtID null.
		targetID = "self";
		string txtID=null;
		switch (words.Length){
		case 2: txtID = words[1]; break;
		case 3:
			txtID = words[2];
			targetID = words[1];
			break;
		}
		// The text is fetched once at compile time; an empty or missing entry is logged but still
		// stored and written.
		text = TextBase.GetRawText(txtID);
		if(string.IsNullOrEmpty(text)){
			Debug.LogError("wrong text id "+ txtID + " in clueboard control!");
		}
		cc.AddPostCompileTask(this);
	}
	//
	public override void PostCompile(Compiler cc, ScreenObject scrObject, object codeContext) {
		// The lookup goes by name through the compiler, including the literal "self".
		Target = cc.FindSceneObject<ClueBoardItem>(targetID);
		if (Target == null) {
			Debug.LogError("Compilation failed, can't find object " + targetID + " on line " + cc.currentLineIndex);
		}
	}
}
}
