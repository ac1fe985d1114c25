using UnityEngine;

/// <summary>
/// One slot on the board, shown as Empty, Outline (clue held) or Final (placed), with hover label
/// and description.
/// </summary>
public class ClueBoardItem : ScreenObject
{
	public Sprite DetectionZone;
	public ClueBoard ClueMaster; // we are part of that!
	/// <summary>
	/// Every entry must be non-null; CheckSourceStatus reads Status without a check.
	/// </summary>
	public ClueBoardItem[] SourceClues; // less 1 for the end
	public bool FilledFromTheStart; // some of the items might be filled from the beginning, not just a goal during the game
	public bool IsFinalClue; // there is always just one final clue which is not located on the board itself! (the last one the player gets, not from the board itself!)

	public enum ClueItemStatus
	{
		Empty,
		Outline,
		Final,
	}

	[HideInInspector]
	public string ClueID;

	protected ClueItemStatus _status;
	protected float originalFinalZ;
	public Sprite Empty;
	public Sprite Outline;
	public Sprite Final;

	bool isMouseOver;
	
	string _clueHeader; // hover name (over 3 objects - final, empty, and outline object!)
	string _clueText; // will be used for description
	string _clueText2;
	
	public ClueItemStatus Status {
		get {
			return _status;
		}
		// Each state shows exactly one of the three sprites and sets the hover NameID to match.
		set {
			_status = value;
			// update the state
			switch(_status)
			{
			case ClueItemStatus.Empty:
				if (Outline != null)
					Outline.Hidden = true; // hides the outline clue
				
				if (Final != null)
					Final.Hidden = true; // hides the final clue
				
				if (Empty != null)
					Empty.Hidden = false; // shows the empty clue
				NameID = "CLUEBOARD_NOCLUE"; // we must not forget about updating the hover text according to the state
				break;
			case ClueItemStatus.Outline:
				if (Outline != null)
					Outline.Hidden = false; // shows the outline clue
				
				if (Final != null)
					Final.Hidden = true; // hides the final clue
				
				if (Empty != null)
					Empty.Hidden = true; // hides the empty clue

				// An Outline with a ClueID but no clue data keeps its previous NameID.
				if (!string.IsNullOrEmpty(ClueID))
				{
					Clue data = IcarusProjectSettings.GetClueData(ClueID);
					if (data != null)
					{
						NameID = data.HintID; // this one is what the player knows about that according to the hint (not the actual fixed clue in the journal entry)
						if (string.IsNullOrEmpty(NameID))
						{
							NameID = "CLUEBOARD_NOHINT"; // if not filled in, use a default text
						}
					}
				}
				else
					NameID = "CLUEBOARD_MISSING";
				break;
			case ClueItemStatus.Final:
				if (Outline != null)
					Outline.Hidden = true; // hides the outline clue
				
				if (Final != null)
					Final.Hidden = false; // shows the final clue
				
				if (Empty != null)
					Empty.Hidden = true; // hides the empty clue

				if (!string.IsNullOrEmpty(ClueID))
				{
					Clue data = IcarusProjectSettings.GetClueData(ClueID);
					if (data != null)
					{
						NameID = data.NameID; // this is nice title if possible - hover text will show the main clue inteself on the board
					}
					else
						NameID = "CLUEBOARD_MISSING";
				}
				else
					NameID = "CLUEBOARD_MISSING";

				break;
			}
		}
	}

	protected bool CheckSourceStatus()
	{
		// Empty SourceClues returns true.
		for (int i = 0; i < SourceClues.Length; i++)
		{
			ClueBoardItem source = SourceClues[i];
			if (source.Status != ClueItemStatus.Final)
				return false;
		}
		return true;
	}

	public void UpdateSourceStatus()
	{
		// not needed, since we don't know the order of the connections, it's not importatnt for clue matching
	}

	protected override void Awake()
	{
		base.Awake();

		// disable the sparkles
		DontShowSparkle = true;

		if (Final != null)
		{
			Final.RecenterPivot(); // we must change the pivot so that it's central for our mouse over feature (hover with expansion)
			originalFinalZ = Final.Depth;
		}
		Refresh();
	}

	protected override void Start ()
	{
		base.Start();
	}

	/// <summary>
	/// Order matters: status is Final before the board counts completions, and description and
	/// event come after.
	/// </summary>
	public void PlaceClue()
	{
		Status = ClueItemStatus.Final;
		GameMaster.PlaceClue(ClueID);
		ClueMaster.ClueUpdated(this); // give the board the data we check for completion 
		
		// description of the clue
		ShowDescription();
		
		if (CustomScript != null)
			CustomScript.FireEvent("OnCluePlaced");
		
		// it really needs no other animations or perks, just the text is perfect! (it's in the GameMaster class, blackbar component)
	}

	public void Refresh() // check the state of the clue and update it #fromtheoutside (initial refresh as well)
	{
		
		if (!string.IsNullOrEmpty(ClueID))
		{
			if (GameMaster.CluePlaced(ClueID))
			{
				// we should show final one (nothing else to do here)
				Status = ClueItemStatus.Final;
			}
			else if (FilledFromTheStart)
			{
				// important - we have to set state to it first, otherwise clue further down would not be able to lit up properly! do not change the order of these lines
				Status = ClueItemStatus.Final;
				// Without recording the placement here, the GameMaster state would report this
				// clue as unplaced.
				GameMaster.PlaceClue(ClueID); // place the clue from the start - otherwise it would not update the counters in clue board master code
				// no need to fire the event, so without action
			}
			else
			{
				if (GameMaster.HasClue(ClueID))
				{
					// have to show outline
					Status = ClueItemStatus.Outline;
				}
				else
				{
					// we have nothing, show empty
					Status = ClueItemStatus.Empty;
				}
			}

			// Header and description are loaded whatever the status, so hover text is ready once
			// placed.
			Clue data = IcarusProjectSettings.GetClueData(ClueID);
			if (data != null)
			{
				_clueText = data.Description; // when placed the description will be filled in
				_clueHeader = data.Name; // name such as Park Bench
			}
			else
				Debug.Log("wrong clue " + ClueID, this);
		}
		else
		{
			Debug.LogError("Warning, no clue associated: " + name, this);
		}
	}

	public string ClueHeader {
		get { return _clueHeader; }
		set { _clueHeader = value; }
	}

	public string ClueText {
		get { return _clueText; }
		set { _clueText = value; }
	}

	public string ClueText2 {
		get { return _clueText2; }
		set { _clueText2 = value; }
	}

	void ShowDescription()
	{
		Blackbar.SetText(ClueText, Color.white, 0, null);
		if (!string.IsNullOrEmpty(ClueText2))
		{
			Blackbar.AddDelayedText(ClueText2, Color.white, 0, null); // second text the is usually spoken
		}
	}

	void LateUpdate() // we can override anything that might be done in game master (during Update() there) - this is the last chance.
	{
		// enlarge the object, if the mouse is over it
		bool found = false;

		// Only placed clues react to hover and click.
		if (Status != ClueItemStatus.Final)
			return;

		if ( DetectionZone != null )
		{
			// A DetectionZone, when set, replaces testing against the visible sprites.
			if (DetectionZone.PointAreaTest(GameMaster.Instance.ScreenMouseX, GameMaster.Instance.ScreenMouseY))
			{
				found = true;
			}
		}
		else
		{
			foreach(Sprite image in AllSprites)
			{
				if (image.Hidden)
					continue; // will try another, if any
				
				if (image.PointAreaTest(GameMaster.Instance.ScreenMouseX, GameMaster.Instance.ScreenMouseY))
				{
					found = true;
					break;
				}
			}
		}

		if (found)
		{
			if (Final != null)
			{
				Final.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f); // expand the image a bit!
				// Depth 16 is undone to originalFinalZ when the mouse leaves.
				Final.Depth = 16; // push it forward a bit
			}

			// Runs in LateUpdate so it lands after the board's Update clears the label each frame.
			ClueMaster.SetClueLabel(ClueHeader, ClueText, GameMaster.Instance.ScreenMouseX, GameMaster.Instance.ScreenMouseY); // we want to show a hover text for the clue itself
			isMouseOver = true;

			if (InputManager.Instance.AnyButton)
			{
				ShowDescription();
			}
		}
		else
		{
			if ( isMouseOver && ( Final != null ) )
			{
				Final.transform.localScale = new Vector3(1f, 1f, 1f); // return it back to normal size
				Final.Depth = originalFinalZ; // push it back to original depth
			}
			isMouseOver = false;
		}
	}
}
