using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inventory bar: fills its slots from GameMaster's inventory items (the chapter's unplaced
/// clues on the clue board), scrolled with the arrow buttons. In puzzle mode it shows the
/// puzzle's help text instead.
/// </summary>
public class InventoryHUD : ScreenObject
{
	public enum HudType
	{
		Adventure,
		Clue,
		Puzzle
	}

	public InventorySlot[] Slots;
	public ScreenText HelpText;

	protected ScreenButton LeftArrow;
	protected ScreenButton RightArrow;

	protected int offset;
	protected bool updatePending;
	protected HashSet<string> hiddenItems = new HashSet<string>();

	protected HudType _type = HudType.Adventure;
	public HudType Type
	{
		get { return _type; }
		set
		{
			_type = value;
			offset = 0;
			UpdateHelpText();
			UpdateInventory();
		}
	}

	protected string _helpTextID;
	public string HelpTextID
	{
		get { return _helpTextID; }
		set
		{
			_helpTextID = value;
			UpdateHelpText();
		}
	}

	protected void UpdateHelpText()
	{
		if (_type == HudType.Puzzle && !string.IsNullOrEmpty(_helpTextID))
		{
			HelpText.Text = TextBase.GetText(_helpTextID);
		}
		else
		{
			HelpText.Text = string.Empty;
		}
	}

	/// <summary>
	/// The slots are refilled on the next Update.
	/// </summary>
	public void UpdateInventory()
	{
		updatePending = true;
	}

	public void PerformUpdateInventory()
	{
		updatePending = false;
		int count = _type == HudType.Puzzle ? 0 : GameMaster.Instance.InventoryCount;
		offset = Mathf.Clamp(offset, 0, Mathf.Max(count - Slots.Length, 0));

		for (int i = 0; i < Slots.Length; i++)
		{
			int idx = offset + i;
			InventorySlot.ISlotItem item = null;
			if (idx < count)
			{
				item = GameMaster.Instance.GetInventoryItem(idx);
			}
			// An item still flying to its slot shows there only when it lands.
			if (item != null && hiddenItems.Contains(item.ItemID))
			{
				item = null;
			}
			Slots[i].CurrentItem = item;
			// An empty slot is off, also one that never held an item.
			if (item == null)
			{
				Slots[i].IsEnabled = false;
			}
		}
		ReleaseSelection();
		LeftArrow.IsEnabled = offset > 0;
		RightArrow.IsEnabled = offset + Slots.Length < count;
	}

	/// <summary>
	/// A slot stays marked (and off) while its item is held. One whose item is no longer held (an
	/// other item was taken up, or the slot shows another item now) is unmarked.
	/// </summary>
	protected void ReleaseSelection()
	{
		InventorySlot.ISlotItem held = GameMaster.HeldItem;
		foreach (InventorySlot slot in Slots)
		{
			if (slot.IsSelected && (held == null || slot.CurrentItem != held))
			{
				slot.IsSelected = false;
				if (slot.CurrentItem == null)
				{
					slot.IsEnabled = false;
				}
			}
		}
	}

	/// <summary>
	/// The slot showing the item at inventory (or clue) index idx; with scroll set the bar scrolls
	/// to it, else null when it is out of view.
	/// </summary>
	public InventorySlot GetSlotForItem(int idx, bool scroll)
	{
		if (idx < 0)
		{
			return null;
		}
		if (idx < offset || idx >= offset + Slots.Length)
		{
			if (!scroll)
			{
				return null;
			}
			offset = idx < offset ? idx : idx - Slots.Length + 1;
			PerformUpdateInventory();
		}
		int slotIdx = idx - offset;
		// An index past the items shown (the bar clamps its scroll) has no slot.
		if (slotIdx < 0 || slotIdx >= Slots.Length)
		{
			return null;
		}
		return Slots[slotIdx];
	}

	public void HideItem(string itemID)
	{
		hiddenItems.Add(itemID);
		PerformUpdateInventory();
	}

	public void UnHideItem(string itemID)
	{
		if (hiddenItems.Remove(itemID))
		{
			PerformUpdateInventory();
		}
	}

	public void ClearHidden()
	{
		hiddenItems.Clear();
		UpdateInventory();
	}

	protected void Scroll(int step)
	{
		offset += step;
		PerformUpdateInventory();
	}

	protected override void Awake()
	{
		base.Awake();

		LeftArrow = GetSubobject("arrowleft", false) as ScreenButton;
		LeftArrow.UserClick = (x) => Scroll(-1);

		RightArrow = GetSubobject("arrowright", false) as ScreenButton;
		RightArrow.UserClick = (x) => Scroll(1);
	}

	protected override void Update()
	{
		base.Update();
		if (updatePending)
		{
			PerformUpdateInventory();
		}
		else
		{
			ReleaseSelection();
		}
	}
}
