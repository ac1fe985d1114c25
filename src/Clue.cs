using UnityEngine;


[System.Serializable]
public class Clue
{
	/// <summary>
	/// Placeholder shown when the hint text ID has no entry in the text lookup.
	/// </summary>
	protected const string HintMissingText = "!!!Clue hint not set!!!";

	public string Chapter;							// ID of chapter this clue belongs to.
	public string ID;								// a string identification
	public string NameID;							// text ID of this clue's name
	public string DescriptionID;					// text ID of this clue's description text
	public string HintID;							// text ID of this clue's hint (hidden from player).
	public bool HiddenClue;							// Clues that are hidden clue are not shown on anyone's inventory. If kid picks one up, Kaitlyn will recognize that that 
	// clue has been acquired. This is used via script. 

	public PackedTexture InventoryIcon;				// small texture, to be shown in the UI and on the clue board, when this clue is inspected (picked up) and sent to board.

	public string Name
	{
		get { return TextBase.GetText(NameID); }
	}

	public string Description
	{
		get { return TextBase.GetText(DescriptionID); }
	}

	public string Hint
	{
		get
		{
			string text = TextBase.GetRawText(HintID);
			// Null from the raw lookup means the hint text is missing, so a visible placeholder is
			// returned instead of null.
			return text == null ? HintMissingText : text;
		}
	}

	public Clue()
	{
	}

	public Clue(Clue source)
	{
		CopyFrom(source);
	}

	/// <summary>
	/// Copies only the IDs and the hidden flag; InventoryIcon is never copied and keeps whatever
	/// this object already holds.
	/// </summary>
	public void CopyFrom(Clue source)
	{
		Chapter = source.Chapter;
		ID = source.ID;
		NameID = source.NameID;
		DescriptionID = source.DescriptionID;
		HintID = source.HintID;
		HiddenClue = source.HiddenClue;
	}
}
