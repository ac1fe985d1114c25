/*
 * Runs a matching-pairs puzzle over all PuzzlePairsItem objects under this transform, each
 * reporting clicks to ReportClick. The first click selects an item. A second click on the first
 * item's OppositeItem marks both found and shows a text, while any other item shows an access text
 * and clears the selection. The puzzle is won once every item that has an OppositeItem is found,
 * and saving stores the found items' names.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzlePairs : PuzzleBase
{
    protected List<PuzzlePairsItem> AllItems;

    public ScreenObject FinalItem;
    public string WrongAccessID;

    protected PuzzlePairsItem LastItem;

    protected override void Initialize()
    {
        base.Initialize();
         
        AllItems = Utils.SearchAllObjects<PuzzlePairsItem>(transform);

        foreach (PuzzlePairsItem item in AllItems)
        {
            item.PairMaster = this;
        }
    }

    /// <summary>
    /// Writes the found items' names, each followed by ';', as the node's content.
    /// </summary>
    protected override void OnSavePuzzle(XMLNode node)
    {
        node.DeleteNode("Pairs", true);
        XMLNode savedItems = node.AddNode("Pairs");
        string str = string.Empty;
        foreach (PuzzlePairsItem item in AllItems)
        {
            if (item.Found)
                str = str + item.name + ";";
        }
        savedItems.Content = str;
    }

    /// <summary>
    /// Returns the first item with that name, or null.
    /// </summary>
    protected PuzzlePairsItem FindByName(string name)
    {
        foreach (PuzzlePairsItem item in AllItems)
        {
            if (item.name == name)
                return item;
        }

        return null;
    }

    protected override void OnLoadPuzzle(XMLNode node)
    {
        SetStartState();

        node = node.FindNode("Pairs");
        if (node != null)
        {
            string str = node.Content;
            string[] ids = str.Split(';');
            foreach (string id in ids)
            {
                if (string.IsNullOrEmpty(id))
                    continue;
                PuzzlePairsItem item = FindByName(id);
                if (item == null)
                    Debug.LogError("Can't find saved piece " + id);
                else
                    item.Found = true;
            }
        }

        // Calls the base start directly so this class's StartPuzzle doesn't run SetStartState and
        // clear the loaded pairs.
        base.StartPuzzle();
    }

    public override void StartPuzzle()
    {
        base.StartPuzzle();
        SetStartState();
    }

    public override void ResetPuzzle()
    {
        SetStartState();
        base.ResetPuzzle();
    }

    /// <summary>
    /// Marks every paired item found and enables FinalItem, which SetStartState disables.
    /// </summary>
    public override void SetWinState ()
    {
        foreach (PuzzlePairsItem item in AllItems)
        {
            if (item.OppositeItem != null)
                item.Found = true;
        }
        FinalItem.IsEnabled = true;
    }
    
    public void SetStartState()
    {
        FinalItem.IsEnabled = false;
        LastItem = null;
        foreach (PuzzlePairsItem item in AllItems)
        {
            item.Select = false;
            item.Found = false;
        }
    }

    /// <summary>
    /// Items without an OppositeItem never block the win.
    /// </summary>
    protected void CheckWinState()
    {
        bool win = true;
        foreach (PuzzlePairsItem item in AllItems)
        {
            if (item.Found)
                continue;
            if (item.OppositeItem == null)
                continue;
            win = false;
            break;
        }

        if (win)
        {
            Win();
        }
    }

    public void ReportClick(PuzzlePairsItem item)
    {
        if (Finished)
            return;
        if (item.Found)
            return;
        if (LastItem == null)
        {
            LastItem = item;
            LastItem.Select = true;
            return;
        }

        if (LastItem == item)
            return;

        // The match test reads only the first-clicked item's OppositeItem; the found text comes
        // from the first item, else the second.
        if (LastItem.OppositeItem == item)
        {
            string str = LastItem.FoundTextID;
            if (string.IsNullOrEmpty(str))
                str = item.FoundTextID;

            if (string.IsNullOrEmpty(str))
            {
                Debug.LogError("No text for " + item.name, item);
            }
			else
			{
				GameMaster.ShowBlackBar(TextBase.GetText(str));
			}
            // Deselecting before setting Found leaves the colorizer on the found colour rather
            // than the unselected one.
            LastItem.Select = false;
            LastItem.Found = true;
            item.Found = true;
            CheckWinState();
            LastItem = null;
            return;
        }

        // Text fallback order is the first item's PairAccessTextID, then the second item's, then
        // WrongAccessID.
        string accessTextID = LastItem.PairAccessTextID;
        if(string.IsNullOrEmpty(accessTextID))
            accessTextID = item.PairAccessTextID;
        if(string.IsNullOrEmpty(accessTextID))
            accessTextID = WrongAccessID;

		GameMaster.ShowBlackBar(TextBase.GetText(accessTextID));
        LastItem.Select = false;
        LastItem = null;
    }
}
