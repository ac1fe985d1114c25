using UnityEngine;

/// <summary>
/// The hidden-object screen's HUD (root of the HOHUD prefab): the slots listing the items to find,
/// the tools, the hint button and the misclick darkening. Items sharing an icon share a slot with
/// a count.
/// </summary>
public class HOHud : MonoBehaviour
{
	public Transform LeftFrame;
	public AudioClip MisClickSound;
	public GameObject PickEffect;
	public PackedTexture ZoomIcon;
	public HintButton Hint;
	public Sprite BlackEffect;

	protected HOItemSlot[] Slots;
	protected HOTool[] Tools;
	protected HOItemSlot selectedSlot;
	protected HOTool selectedTool;

	public bool BlackEffectEnabled
	{
		get { return !BlackEffect.Hidden; }
		set { BlackEffect.Hidden = !value; }
	}

	public bool HasEmptySlot
	{
		get
		{
			foreach (HOItemSlot slot in Slots)
			{
				if (slot.Icon == null)
				{
					return true;
				}
			}
			return false;
		}
	}

	public bool IsEmpty
	{
		get
		{
			foreach (HOItemSlot slot in Slots)
			{
				if (slot.Icon != null)
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Lists the icon: one more in its slot if it is listed already, else in the first empty slot.
	/// False when every slot is taken.
	/// </summary>
	public bool AddItem(HOIcon icon)
	{
		HOItemSlot slot = GetByIcon(icon);
		if (slot != null)
		{
			slot.Count = slot.Count + 1;
			return true;
		}
		foreach (HOItemSlot empty in Slots)
		{
			if (empty.Icon == null)
			{
				empty.Icon = icon;
				empty.Count = 1;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One less of the named icon; the slot empties at zero. False when it is not listed.
	/// </summary>
	public bool RemoveItem(string iconName)
	{
		foreach (HOItemSlot slot in Slots)
		{
			if (slot.Icon != null && slot.Icon.name == iconName)
			{
				if (slot == selectedSlot)
				{
					slot.ReturnItem();
					selectedSlot = null;
				}
				slot.Count = slot.Count - 1;
				return true;
			}
		}
		return false;
	}

	public bool ItemInInventory(HOIcon icon)
	{
		return GetByIcon(icon) != null;
	}

	public HOItemSlot GetByIcon(HOIcon icon)
	{
		if (icon == null)
		{
			return null;
		}
		foreach (HOItemSlot slot in Slots)
		{
			if (slot.Icon == icon)
			{
				return slot;
			}
		}
		return null;
	}

	/// <summary>
	/// A found usable item shows in full in its slot and can be picked up from there.
	/// </summary>
	public void EnableUsableObject(HOIcon icon)
	{
		HOItemSlot slot = GetByIcon(icon);
		if (slot == null)
		{
			Debug.LogError("No slot for usable item " + (icon != null ? icon.name : "null"));
			return;
		}
		slot.Pickable = true;
	}

	public bool HasUsableItem(HOIcon icon)
	{
		HOItemSlot slot = GetByIcon(icon);
		return slot != null && slot.Pickable;
	}

	/// <summary>
	/// Picks up a usable item from its slot, or puts it back when it is already held.
	/// </summary>
	public void SelectItem(HOItemSlot slot)
	{
		if (slot == selectedSlot)
		{
			HOScreen.HOMaster.State = HOScreen.HOState.Empty;
			return;
		}
		// Setting the state first returns whatever was held.
		HOScreen.HOMaster.State = HOScreen.HOState.Item;
		HOScreen.HOMaster.HeldItem = slot.Icon;
		selectedSlot = slot;
		slot.Pick();
	}

	/// <summary>
	/// Takes up a tool, or puts it down when it is already in hand.
	/// </summary>
	public void PickTool(HOTool tool)
	{
		if (tool == selectedTool)
		{
			HOScreen.HOMaster.State = HOScreen.HOState.Empty;
			return;
		}
		HOScreen.HOMaster.State = ToolState(tool.ToolType);
		selectedTool = tool;
		tool.IsSelected = true;
	}

	protected HOScreen.HOState ToolState(HOTool.HOToolType type)
	{
		switch (type)
		{
			case HOTool.HOToolType.Blood:
				return HOScreen.HOState.Blood;
			case HOTool.HOToolType.Fingerprint:
				return HOScreen.HOState.Finger;
			case HOTool.HOToolType.Flashlight:
				return HOScreen.HOState.Flashlight;
			default:
				return HOScreen.HOState.Magnifier;
		}
	}

	/// <summary>
	/// Puts back the held item and the tool in hand.
	/// </summary>
	public void SetEmptyState()
	{
		if (selectedSlot != null)
		{
			selectedSlot.ReturnItem();
			selectedSlot = null;
		}
		if (selectedTool != null)
		{
			selectedTool.IsSelected = false;
			selectedTool = null;
		}
	}

	public HOTool GetTool(HOTool.HOToolType type)
	{
		foreach (HOTool tool in Tools)
		{
			if (tool.ToolType == type)
			{
				return tool;
			}
		}
		return null;
	}

	protected void Awake()
	{
		Slots = GetComponentsInChildren<HOItemSlot>(true);
		foreach (HOItemSlot slot in Slots)
		{
			slot.HUD = this;
		}
		Tools = GetComponentsInChildren<HOTool>(true);
		foreach (HOTool tool in Tools)
		{
			tool.HUD = this;
		}
		BlackEffectEnabled = false;
	}
}
