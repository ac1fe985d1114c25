using UnityEngine;

/// <summary>
/// Drop target: accepts the held item when it matches one of its assigned clues, otherwise shows
/// the incorrect-piece text.
/// </summary>
public class ClueBoardPlacer : ScreenObject
{
	public ClueBoardItem[] AssignedItems;
	public string IncorrectString;
	
	protected override void Awake()
	{
		base.Awake();
		// disable the sparkles
		DontShowSparkle = true;
	}

	// ready to assign piece?
	public bool ContainsClueItem(ClueBoardItem it)
	{
		foreach(ClueBoardItem item in AssignedItems)
		{
			if (item == it)
				return true;
		}
		return false;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		if (string.IsNullOrEmpty(GameMaster.HeldItemID))
			return;

		foreach(ClueBoardItem item in AssignedItems)
		{
			// Compares by ClueID, so any assigned item with that id is placed; the first match
			// wins.
			if (item.ClueID == GameMaster.HeldItemID)
			{
				item.PlaceClue(); // here there is a lot of management done directly on the clue item
				return; // so we know we actually found the right one and we place the clue now
			}
		}

		// print out the text for incorrect piece (same for screen object and screen character)
		Blackbar.SetText(TextBase.GetText(IncorrectString), Color.white, 0, null);
	}

}
