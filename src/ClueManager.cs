/*
 * Tracks the clues the player holds in two maps. ClueDictionary holds every clue instance by ID;
 * Items holds, per chapter, the clues not yet placed on the board. AddClue checks the ID against
 * project settings, refuses unknown or duplicate IDs, and lists only unhidden, unplaced clues by
 * chapter. PlaceClue flags a clue placed and takes it off its chapter list, and RemoveClue takes
 * it out of both maps. Index lookups are positions in a chapter's list, so they shift when a clue
 * is placed or removed.
 */
using UnityEngine;
using System.Collections.Generic;
public class ClueManager
{
    /// <summary>
    /// Per chapter, the clues still waiting to be placed, in the order added; entries are the same
    /// instances held in ClueDictionary.
    /// </summary>
    protected Dictionary<string, List<ClueInstance>> Items = new Dictionary<string, List<ClueInstance>>();
    /// <summary>
    /// Every held clue by ID, placed or not and hidden or not; Count reads this map.
    /// </summary>
    protected Dictionary<string, ClueInstance> ClueDictionary = new Dictionary<string, ClueInstance>();
    public int Count
    {
        get { return ClueDictionary.Count; }
    }

    /// <summary>
    /// Counts only unplaced, unhidden clues; a null, empty or unknown chapter gives 0.
    /// </summary>
    public int GetUnassignedClueCount(string chapter)
    {
        if (string.IsNullOrEmpty(chapter))
        {
            return 0;
        }
        List<ClueInstance> unassigned;
        if (Items.TryGetValue(chapter, out unassigned))
        {
            return unassigned.Count;
        }
        return 0;
    }

    // find clue by ID in the chapter's unassigned list
    public int GetClueIndex(string clue, string chapter)
    {
        // Gives -1 for a null, empty or unknown chapter and for a clue not in that chapter's list,
        // which includes placed and hidden clues.
        if (string.IsNullOrEmpty(chapter))
        {
            return -1;
        }
        List<ClueInstance> unassigned;
        if (Items.TryGetValue(chapter, out unassigned))
        {
            for (int i = 0; i < unassigned.Count; ++i)
            {
                if (unassigned[i].ItemID == clue)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public ClueInstance GetClueByIndex(int idx, string chapter)
    {
        if (string.IsNullOrEmpty(chapter))
        {
            return null;
        }
        List<ClueInstance> unassigned;
        if (Items.TryGetValue(chapter, out unassigned))
        {
            // idx must lie from 0 to below GetUnassignedClueCount for the chapter; List indexing
            // throws otherwise.
            return unassigned[idx];
        }
        return null;
    }

    public void RemoveClue(string clue)
    {
        // Unknown IDs are ignored; a placed or hidden clue is not in its chapter list, so for it
        // only the ClueDictionary entry is removed.
        Clue removeClue = GetClue(clue);
        if (removeClue != null)
        {
            List<ClueInstance> unassigned = GetUnassignedByChapter(removeClue.Chapter);
            for (int i = 0; i < unassigned.Count; ++i)
            {
                if (unassigned[i].Data.ID == clue)
                {
                    unassigned.RemoveAt(i);
                    break;
                }
            }
            ClueDictionary.Remove(clue);
        }
    }

    public bool CluePlaced(string clue)
    {
        var cInst = GetClueInstance(clue);
        if (cInst != null)
        {
            return cInst.PlacedInBoard;
        }
        return false;
    }

    public void PlaceClue(string clue)
    {
        var cInst = GetClueInstance(clue);
        if (cInst != null)
        {
            // The flag is set before the scan, so a clue missing from the list, such as a hidden
            // one, still ends up placed.
            cInst.PlacedInBoard = true;
            // find it in the unassigned list
            List<ClueInstance> unassigned = GetUnassignedByChapter(cInst.Data.Chapter);
            for (int i = 0; i < unassigned.Count; ++i)
            {
                if (unassigned[i].Data.ID == clue)
                {
                    unassigned.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            Debug.LogError("Placing clue which is NOT in the inventory! - " + clue);
        }

    }

    //====================================================
    // Add Clue
    //====================================================
    public bool AddClue(string clue, bool placedInBoard = false)
    {
        // Validation comes first, so an unknown ID adds nothing to either map.
        Clue cDat = IcarusProjectSettings.GetClueData(clue);
        // if no clue in our clueXML has this string returned, then it's bogus
        if (cDat == null)
        {
            Debug.LogError("Clue " + clue + " is not a valid clue!");
            return false;
        }

        // A duplicate returns false and keeps the existing instance, so its placed flag is not
        // overwritten by the new argument.
        if(ClueDictionary.ContainsKey(clue))
        {
            Debug.Log("Already contained");
            return false;
        }

        // Every valid new clue enters ClueDictionary, hidden or placed ones included.
        ClueInstance cInst = new ClueInstance(cDat);
        cInst.PlacedInBoard = placedInBoard;
        ClueDictionary.Add(clue, cInst);

        // Hidden clues shouldn't be added here, they are internally created
        if (!cDat.HiddenClue && !placedInBoard)
        {
            List<ClueInstance> unassigned;
            // A chapter's list is created with its first unplaced clue; later adds append to the
            // stored list itself.
            if (!Items.ContainsKey(cDat.Chapter))
            {
                unassigned = new List<ClueInstance>();
                Items.Add(cDat.Chapter, unassigned);
            }
            else
            {
                unassigned = GetUnassignedByChapter(cDat.Chapter);
            }
            unassigned.Add(cInst);
        }

        return true;
    }

    public void Clear()
    {
        Items.Clear();
        ClueDictionary.Clear();
    }

    public ClueInstance GetClueInstance(string clueID)
    {
        ClueInstance returnVal = null;
        if(ClueDictionary.TryGetValue(clueID,out returnVal))
        {
            return returnVal;
        }
        return null;
    }

    public Clue GetClue(string clueID)
    {
        ClueInstance returnVal = null;
        if(ClueDictionary.TryGetValue(clueID,out returnVal))
        {
            return returnVal.Data;
        }
        return null;
    }

    public bool HasClue(string clueID)
    {
        return ClueDictionary.ContainsKey(clueID);
    }

    /// <summary>
    /// Replaces any earlier Clues node with one Clue child per held clue, holding its ID, the
    /// Placed text "True" or "False", and the ID again as content.
    /// </summary>
    public void SaveToXML(XMLNode holder)
    {
        holder.DeleteNode("Clues",true);
        XMLNode clues = holder.AddNode("Clues");
        foreach(KeyValuePair<string, ClueInstance> entry in ClueDictionary)
        {
            XMLNode cNode = clues.AddNode("Clue");
            cNode.AddString("ID",entry.Key);
            cNode.AddString("Placed",entry.Value.PlacedInBoard ? "True" : "False");
            cNode.Content = entry.Key;
        }
    }

    /// <summary>
    /// Expects the Clues node itself; every child goes through AddClue, so invalid or repeated IDs
    /// are skipped and any Placed value other than "True" loads as unplaced. Clues already held are
    /// not cleared.
    /// </summary>
    public void LoadFromXML(XMLNode inventoryNode)
    {
        for(int i = 0; i < inventoryNode.NodeCount; ++i)
        {
            var node = inventoryNode.Nodes[i];
            string clueID = node.FindValue("ID");
            string pStr = node.FindValue("Placed");
            bool placedInBoard = pStr == "True" ? true : false;
            AddClue(clueID,placedInBoard);
        }
    }

    /// <summary>
    /// Scans every held clue, placed, unplaced and hidden, into a fresh list, so changing the
    /// result leaves the manager untouched.
    /// </summary>
    public List<ClueInstance> GetAllByChapter(string chapter)
    {
        List<ClueInstance> result = new List<ClueInstance>();
        foreach (KeyValuePair<string, ClueInstance> entry in ClueDictionary)
        {
            if (entry.Value.Data.Chapter == chapter)
            {
                result.Add(entry.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the stored list itself when the chapter has one, so edits by callers change Items;
    /// otherwise a new empty list that is stored nowhere.
    /// </summary>
    public List<ClueInstance> GetUnassignedByChapter(string chapter)
    {
        if (string.IsNullOrEmpty(chapter))
        {
            return new List<ClueInstance>();
        }
        List<ClueInstance> unassigned;
        if (Items.TryGetValue(chapter, out unassigned))
        {
            return unassigned;
        }
        return new List<ClueInstance>();
    }
}
