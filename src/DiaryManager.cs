/*
 * Holds the diary entries unlocked so far, in order of addition and with no repeated ID. Entries
 * are fetched from project settings by ID; AddAll fills in every known entry, and saving and
 * loading keep only the IDs.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiaryManager
{
    public List<DiaryEntry> AllEntries = new List<DiaryEntry>();
    // Use this for initialization
    public DiaryManager()
	{
	
	}

    /// <summary>
    /// An out-of-range index gives null instead of throwing.
    /// </summary>
    public DiaryEntry this[int index]
    {
        get 
		{ 
			if (index < 0 || index >= AllEntries.Count)
			{
				return null;
			}
			return AllEntries[index];
		}
    }

    public int Count
    {
        get
        {
            return AllEntries.Count;
        }
    }

	public void AddAll()
	{
		Clear();
		// Clears first, so the result is exactly the settings list minus invalid or repeated IDs.
		foreach (var id in IcarusProjectSettings.GetAllDiaries())
		{
			AddEntry(id);
		}
	}

    /// <summary>
    /// Returns the new entry, or null both for an unknown ID (logged) and for one already held, so
    /// null alone does not tell the two apart.
    /// </summary>
    public DiaryEntry AddEntry(string id)
    {
        // Ugh, these aren't the same as clues...
        var diary = IcarusProjectSettings.GetDiaryEntry(id);

        if (diary == null)
        {
            Debug.LogError("" + id + " is not valid diary entry!");
            return null;
        }

        if (HasEntry(id))
        {
            // Well, it's added alright
            return null;
        }

        AllEntries.Add(diary);
        return diary;
    }

    public bool HasEntry(string id)
    {
        foreach (var entry in AllEntries)
        {
            if (entry.ID == id)
            {
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        AllEntries.Clear();
    }

    /// <summary>
    /// The list is not cleared first, so loaded IDs join any already held.
    /// </summary>
    public void LoadFromXML(XMLNode diaryNode)
    {
        for (int i = 0; i < diaryNode.NodeCount; ++i)
        {
            var node = diaryNode.Nodes[i];
            string entryID = node.FindValue("ID");
            AddEntry(entryID);
        }
    }

    public void SaveToXML(XMLNode holder)
    {
        // Any earlier Diary node is replaced, leaving one Entry per held ID.
        holder.DeleteNode("Diary", true);
        var diaryHolder = holder.AddNode("Diary");
        foreach (var d in AllEntries)
        {
            var dNode = diaryHolder.AddNode("Entry");
            dNode.AddString("ID", d.ID);
        }
    }

}
