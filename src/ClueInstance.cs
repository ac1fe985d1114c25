/*
 * Wraps a Clue so it can sit in an inventory slot, passing the clue's ID, name text ID, icon and
 * resolved name straight through to the slot.
 */
using UnityEngine;

public class ClueInstance : InventorySlot.ISlotItem
{
	public Clue Data;

	public bool PlacedInBoard;

	public string ItemID { get { return Data.ID; } }
	public string ScreenNameID { get { return Data.NameID; } }
	public PackedTexture ItemTexture { get { return Data.InventoryIcon; } }
	public string ItemText { get { return Data.Name; } }
	public MouseCursor.MouseCursorType CursorType { get { return MouseCursor.MouseCursorType.Hand; } }
	/// <summary>
	/// Every clue reports mini icon index zero.
	/// </summary>
	public int MiniIconIndex { get { return 0; } }


	public ClueInstance(Clue data)
	{
		Data = data;
	}
}
