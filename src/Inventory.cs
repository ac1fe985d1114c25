/*
 * Models inventory items and the player's stacks of them, with XML save and load. InventoryItem
 * holds an item type's static data, and InventoryItemInstance pairs that data with a count to make
 * one slot. InventoryManager keeps an ordered list of those instances and applies the stacking
 * rules in AddItem and the per-unit removal in RemoveItem. LoadFromXML rebuilds the contents
 * through AddItem, so loaded counts pass through the same stacking rules.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InventoryItem
{
    /// <summary>
    /// Matched by every InventoryManager lookup and written to the save XML.
    /// </summary>
    public string ID;
    public string NameID;
    public string PickupDescriptionID;

    public PackedTexture InventoryIcon;

    public bool Stackable;
    /// <summary>
    /// Largest count of one stack; 0 means stacks have no limit.
    /// </summary>
    public int MaxCount;
    
    /// <summary>
    /// A unique non-stackable item cannot be added twice, and a unique stackable item is capped at
    /// one stack.
    /// </summary>
    public bool Unique = true;
    
    public ItemScene ObjectScene;
    public bool ExamineOnly;

    public InventoryItem()
    {
    }

    public InventoryItem(InventoryItem source)
    {
        CopyFrom(source);
    }

    public string Name
    {
        get { return TextBase.GetText(NameID); }
    }

    public string PickupDescription
    {
        get { return TextBase.GetText(PickupDescriptionID); }
    }

    /// <summary>
    /// A count of 1 is always valid; any other count needs a stackable item and must not exceed
    /// MaxCount unless MaxCount is 0. With MaxCount 5, a count of 6 is rejected.
    /// </summary>
    public bool IsValidCount(int count)
    {
        if (count == 1)
        {
            return true;
        }

        if (!Stackable)
        {
            return false;
        }

        if (MaxCount == 0)
        {
            return true;
        }

        if (count > MaxCount)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Copies identity, text IDs, icon and stacking rules.
    /// </summary>
    public void CopyFrom(InventoryItem source)
    {
        ID = source.ID;
        NameID = source.NameID;
        PickupDescriptionID = source.PickupDescriptionID;
        InventoryIcon = source.InventoryIcon;

        Stackable = source.Stackable;
        MaxCount = source.MaxCount;

        Unique = source.Unique;
    }
}

public class InventoryItemInstance : InventorySlot.ISlotItem
{
    public InventoryItem Data;
    public int Count;

    public InventoryItemInstance(InventoryItem data, int count)
    {
        Data = data;
        Count = count;
    }

    /// <summary>
    /// A stackable item with Count 3 and MaxCount 5 reads "Name(3/5)", with MaxCount 0 "Name(3)"; a
    /// non-stackable item shows just its name.
    /// </summary>
    public string ItemText
    {
        get {
            if (Data.Stackable)
            {
                if (Data.MaxCount > 0)
                {
                    return Data.Name + "(" + Count + "/" + Data.MaxCount + ")";
                }
                else
                {
                    return Data.Name + "(" + Count + ')';
                }
            }
            else
            {
                return Data.Name;
            }
        }

    }

    public string ItemID
    {
        get { return Data.ID; }
    }

    public string ScreenNameID
    {
        get { return Data.NameID; }
    }

    public PackedTexture ItemTexture
    {
        get { return Data.InventoryIcon; }
    }

    public MouseCursor.MouseCursorType CursorType
    {
        get
        {
			// Items with an ObjectScene get the use cursor, the rest the interact cursor.
			return (Data.ObjectScene == null) ? MouseCursor.MouseCursorType.ItemInteract :MouseCursor.MouseCursorType.ItemUse;
        }
    }

    /// <summary>
    /// 0 when there is no ObjectScene, 1 when it is examine-only, otherwise 2.
    /// </summary>
    public int MiniIconIndex
    {
        get
        {
         	if (Data.ObjectScene == null)
        	{
        		return 0;
        	}
			
			if (Data.ExamineOnly)
			{
				return 1;
			}
			else
			{
				return 2;
			}   
        }
    }

}

public class InventoryManager
{

    public List<InventoryItemInstance> Items = new List<InventoryItemInstance>();

    public int Count
    {
        get { return Items.Count; }
    }

    /// <summary>
    /// Adds up all stacks of the ID, and returns -1 instead of 0 when none are held.
    /// </summary>
    public int GetItemCount(string itemID)
    {
        int count = 0;
        foreach (InventoryItemInstance item in Items)
        {
            if (item.Data.ID == itemID)
            {
                count += item.Count;
            }
        }

        if (count == 0)
        {
            return -1;
        }

        return count;
    }

    /// <summary>
    /// Returns the list index of the slot that received the item, or -1 when a unique non-stackable
    /// item is already held.
    /// </summary>
    public int AddItem(InventoryItem item, int count = 1)
    {
        // Items.Count before any add is the index a newly appended slot will get.
        int invSlot = Items.Count;
        int index = GetItemIndex(item.ID);

        // A new stackable item starts as an empty stack, so its count is split like any other.
        if (index == -1 && item.Stackable)
        {
            index = Items.Count;
            Items.Add(new InventoryItemInstance(item, 0));
        }

        if (index == -1)
        {
            Items.Add(new InventoryItemInstance(item, count));
        }
        else if (item.Stackable)
        {
            InventoryItemInstance iti = Items[index];

            // Spill-over example with MaxCount 5: a stack of 4 plus 8 gives 12, the first stack is
            // filled to 5, a new stack takes 5, and a last stack gets 2 and becomes the returned
            // slot.
            int tempCount = iti.Count + count;
 
             while (item.MaxCount > 0 && tempCount > item.MaxCount)
            {
                if (item.Unique)
                {
                    // A unique item stays in one stack, so the excess is dropped and the loop
                    // ends.
                    tempCount = item.MaxCount;

                        Debug.LogWarning("Item ovewflow for " + item.ID);
                }
                else
                {
                  
                    
                    iti.Count = item.MaxCount;

                    tempCount = tempCount - item.MaxCount;

                    index = Items.Count;
                    iti = new InventoryItemInstance(item, 0);
                    Items.Add(iti);

                }
            }
            iti.Count = tempCount;



            invSlot = index;
        }
        else
        {
            if (item.Unique)
            {
                Debug.LogError("Item " + item.ID + " is unique and added again!");
                return -1;
            }
            else
            {


                Items.Add(new InventoryItemInstance(item, count));
            }
        }

        return invSlot;
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Takes units off one at a time from the first matching stack, dropping each stack that
    /// reaches 0. It stops early when nothing is left, which is how a count of int.MaxValue clears
    /// every unit of an ID.
    /// </summary>
    public void RemoveItem(string itemID, int count = 1)
    {
        for (int tcount = 0; tcount < count; tcount++)
        {
            InventoryItemInstance iti = GetItem(itemID);

            if (iti == null)
            {
                Debug.Log("Inventory doesn't contain item " + itemID);
                return;
            }

            iti.Count -= 1;

            if (iti.Count <= 0)
            {
                Items.Remove(iti);
            }
        }
    }

    /// <summary>
    /// Returns the first slot with the ID, or -1.
    /// </summary>
    public int GetItemIndex(string itemID)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i].Data.ID == itemID)
            {
                return i;
            }
        }

        return -1;
    }

    public InventoryItemInstance GetItem(string itemID)
    {
        foreach (InventoryItemInstance item in Items)
        {
            if (item.Data.ID == itemID)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null and logs an error when the index is out of range.
    /// </summary>
    public string GetItemName(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            Debug.LogError("Wrong inventory item index!");
            return null;
        }


        return Items[index].ItemText;
    }

    public void SaveToXML(XMLNode holder)
    {
        holder.DeleteNode("Inventory", true);

        XMLNode invNode = holder.AddNode("Inventory");

        foreach (InventoryItemInstance item in Items)
        {
            XMLNode itemNode = invNode.AddNode("Item");

            itemNode.AddString("ID", item.Data.ID);

            // Count is written only for stackable items; other items are one per slot.
            if (item.Data.Stackable)
            {
                itemNode.AddInt("Count", item.Count);
            }
        }
    }

    public void LoadFromXML(XMLNode inventoryNode)
    {
        for (int i = 0; i < inventoryNode.NodeCount; i++)
        {
            XMLNode node = inventoryNode.Nodes[i];

            string id = node.FindValue("ID");
            // 1 is the fallback for entries saved without a Count, matching how SaveToXML writes
            // non-stackable items.
            int count = node.FindIntValue("Count", 1);

            if (!string.IsNullOrEmpty(id))
            {
                InventoryItem type = IcarusProjectSettings.GetInventoryData(id);

                if (type != null)
                {
                    // Loading goes through AddItem, so it adds to whatever the inventory already
                    // holds and applies the stacking and uniqueness rules.
                    AddItem(type, count);
                }
                else
                {
                    Debug.LogError("XML loading: Unknown item type " + id);
                }
            }
            else
            {
                Debug.LogError("Can't find ID in inventory xml!");
            }
        }
    }

}
