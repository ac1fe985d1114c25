using UnityEngine;

/// <summary>
/// A link drawn between two clues; it reflects whether both ends are Final.
/// </summary>
public class ClueBoardConnection : ScreenObject
{
	public ClueBoardItem SourceClue;
	public ClueBoardItem TargetClue;

	/// <summary>
	/// Rough connections work inverted: visible until both ends are Final, then hidden.
	/// </summary>
	public bool RoughConnection = false; // this means that we have two options, so we should not switch it off immediately

	// Use this for initialization
	protected override void Start ()
	{
		// we have to hide it for now
		if (RoughConnection)
		{
			gameObject.SetActive(true); // first it should be visible
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	public void CheckState()
	{
		bool state = true;
		// A null end counts as satisfied, so a connection with no ends is treated as complete.
		if (SourceClue != null && SourceClue.Status != ClueBoardItem.ClueItemStatus.Final)
			state = false;
		if (TargetClue != null && TargetClue.Status != ClueBoardItem.ClueItemStatus.Final)
			state = false;
			
		if (state)
		{
			// go visible
			if (RoughConnection)
			{
				// we were at visible state, so switch it off
				gameObject.SetActive(false);
			}
			else
				gameObject.SetActive(true);
		}
		else
		{
			// go invisible
			if (!RoughConnection)
			{
				gameObject.SetActive(false);
			}
			else
				gameObject.SetActive(true);
		}
	}
}
