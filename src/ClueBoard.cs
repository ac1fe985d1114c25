using UnityEngine;

/// <summary>
/// Board controller: finds every clue item, connection and placer in the scene and decides when the
/// board is finished; the last board to wake becomes Current.
/// </summary>
public class ClueBoard : MonoBehaviour {

	[HideInInspector]
	public string ChapterID;

	// items are getting siblings, and last sibling is also the one we show first
	ClueBoardItem[] AllClueItems;
	ClueBoardConnection[] AllConnections;
	ClueBoardPlacer[] AllPlacers;

	// label
	public ScreenObject LabelObject;
	public ScreenText LabelObjectText;

	string labeledClue;
	string labelText;

	public ScreenObject[] SpecialObjects;

	public static ClueBoard Current;

	void Awake()
	{
		// Collects scene-wide, so only one board should be loaded at a time.
		AllClueItems = FindObjectsOfType(typeof(ClueBoardItem)) as ClueBoardItem[];
		foreach (ClueBoardItem item in AllClueItems)
		{
			item.ClueMaster = this;
		}
		AllConnections = FindObjectsOfType(typeof(ClueBoardConnection)) as ClueBoardConnection[];
		AllPlacers = FindObjectsOfType(typeof(ClueBoardPlacer)) as ClueBoardPlacer[];

		// hide the label
		LabelObject.IsEnabled = false;

		// set the singleton!
		Current = this;
	}

	public void Refresh()
	{
		foreach (ClueBoardItem item in AllClueItems)
		{
			item.Refresh();
		}
	}

	/// <summary>
	/// Returns the first placer that lists the item; null, with an error, when none does.
	/// </summary>
	protected ScreenObject GetCluePlacer(ClueBoardItem item)
	{
		foreach (ClueBoardPlacer pl in AllPlacers)
		{
			if (pl.ContainsClueItem(item))
				return pl;
		}
		Debug.LogError("Can't find clue placer for clue item " + item.name, item);

		return null;
	}

	/// <summary>
	/// SpecialObjects win in array order; otherwise the first non-final clue the player holds gives
	/// its placer and inventory hint.
	/// </summary>
	public bool GetHint(out ScreenObject ob1, out ScreenObject ob2)
	{
		// special case, some of the objects might be priority #1
		foreach (ScreenObject ob in SpecialObjects)
		{
			if (ob != null && ob.IsEnabled)
			{
				ob1 = ob;
				ob2 = null;
				return true;
			}
		}

		// now look for hints
		ob1 = null;
		ob2 = null;
		foreach (ClueBoardItem item in AllClueItems)
		{
			// already final so can't do!
			if (item.Status == ClueBoardItem.ClueItemStatus.Final)
				continue;

			if (GameMaster.HasClue(item.ClueID))
			{
				ob1 = GetCluePlacer(item); // we get the placer for the clue, since we know it!
				ob2 = GameMaster.GetInventoryHint(item.ClueID); // we have the clue, so we can ask the inventory for the hint regarding that particular clue in our inventory
				if (ob2 == null)
				{
					Debug.LogError("Clue board hint failed for " + item.ClueID);
					return false;
				}
				return true;
			}
		}

		return false;
	}

	public void ClueUpdated(ClueBoardItem updatedClue)
	{
		if (updatedClue != null) // we can be called totally from the scripting as well, not just specific card
		{

		}

		// With several items flagged IsFinalClue, the last one met in the array is taken.
		ClueBoardItem final = null;
		int finalCount = 0;
		foreach (ClueBoardItem item in AllClueItems)
		{
			if (item.IsFinalClue)
				final = item;

			if (item.Status == ClueBoardItem.ClueItemStatus.Final)
				finalCount++;

			item.UpdateSourceStatus();
		}

		foreach(ClueBoardConnection item in AllConnections)
		{
			item.CheckState();
		}

		// this has to be located after updating form neighbours, so do nothing until then
		if (finalCount == AllClueItems.Length - 1)
		{
			// all done except final one - we have to fill in the vlast one in a different way due to it's origin
			if (final != null)
			{
				// you might want to block the GameMaster.Instance.DisableClueBoardExit ; we are not using it here, since the real ending is in lips
				if (final.Status != ClueBoardItem.ClueItemStatus.Final)
				{
					// add it to the inventory!
					// clue does the trick, if clue is finished, and if not, fire off the event (aka script, to place it and such)
					GameMaster.AddClue(final.ClueID, false);
					GameMaster.PlaceClue(final.ClueID);
					// Set Final before firing the event so a re-entrant ClueUpdated sees the board
					// complete and does not repeat this.
					final.Status = ClueBoardItem.ClueItemStatus.Final;
					if (final.CustomScript != null)
					{
						final.CustomScript.FireEvent("OnClueboardFinish");
					}
					else // release the exit anyway
					{
						GameMaster.ShowBlackBar("ERROR, NO FINAL CLUE SCRIPT!");
					}
				}
			}
			else
			{
				Debug.LogError("Can't find final!");
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		// check all the icons
		ClueUpdated(null); // both refreshes and finalizes if needed
	}
	


	// Update is called once per frame
	void Update ()
	{
		// hide the label, hovered clue items set it again later in the frame
		SetClueLabel(null, null, 0, 0);
	}

	/// <summary>
	/// x, y are screen positions: near the right edge (over 1100) the label flips 400 to the left,
	/// else sits 70 right of the cursor; y is clamped to at least 350.
	/// </summary>
	public void SetClueLabel(string header, string text, float x, float y)
	{
		if (x > 1100)
			x -= 400;
		else
			x += 70; // safe distance from the mouse cursor ...
		
		if (y < 350)
			y = 350;
		
		if (string.IsNullOrEmpty(header))
		{
			LabelObject.IsEnabled = false;
			labelText = null;
			labeledClue = null;
		}
		else
		{
			LabelObject.IsEnabled = true;
			LabelObject.transform.position = new Vector3(x, y, 0);
			// Text is reassigned only when the header changes, while position follows the cursor
			// each frame.
			if (labeledClue != header) // do this only when we get new clue, not every frame!
			{
				labeledClue = header;
				labelText = header;
				LabelObjectText.Text = labelText;
			}
		}
	}
}
