/*
 * Runs a one-sprite rotation puzzle: each click turns the Cipher a quarter step, and the puzzle is
 * won when its index equals EndRotation. Once the Cipher is placed, clicks go to the script's
 * OnClick instead. Start and reset restore the start pose; the win state shows the end pose.
 */
using UnityEngine;

/// <summary>
/// Click the arrow to rotate it to look to the right
/// </summary>
public class PuzzleCypher : PuzzleBase {
	
	public Sprite Cipher;
	public Sprite Collider;
	
	public int CurrentRotation;
	
	public Vector3 StartPosition;
	public float StartRotation;
	public Vector3 EndPosition;
	public int EndRotation;
	
	public float OriginalDepth;
	public bool IsPicked;
	public bool IsPlaced;
	
	/// <summary>
	/// Lowers the index by one with wraparound from 0 to 3, turning the Cipher 90 degrees, as the
	/// click handler does.
	/// </summary>
	public void Rotate () {
		CurrentRotation--;
		if (CurrentRotation<0)
			CurrentRotation = 3;
		Cipher.transform.eulerAngles = new Vector3(0,0,CurrentRotation*90);
	}
	
	
	public float DistanceToleration = 30f;


	protected override void Initialize ()
	{
		base.Initialize ();
		OriginalDepth = Cipher.transform.position.z;
	}
	
	public void SetStartState () {
		Cipher.transform.position = StartPosition;
		Cipher.transform.eulerAngles = new Vector3(0,0,StartRotation);
		IsPlaced = false;
		IsPicked=false;
	}
	
	public void SetEndState () {
		Cipher.transform.position = EndPosition;
		Cipher.transform.eulerAngles = new Vector3(0,0,EndRotation*90);
		IsPlaced = true;
		IsPicked=false;
	}
	
	public void AcquireStartState () {
		StartPosition = Cipher.transform.position;
		StartRotation = Cipher.transform.eulerAngles.z;
	}
	
	public void AcquireEndState () {
		EndPosition = Cipher.transform.position;
		EndRotation = Utils.ConvertQuadrantRotation(Cipher.transform.eulerAngles.z);
		Cipher.transform.eulerAngles = new Vector3(0,0,EndRotation*90);
	}
	
	protected override void Update ()
	{
		base.Update ();
	}

	/// <summary>
	/// Snaps the angle to a quarter index, then steps it down one with wraparound: at 0 degrees the
	/// index becomes 3 and the Cipher shows 270, so EndRotation 3 wins on that click.
	/// </summary>
	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		if (IsPlaced) {
			if (CustomScript != null)
				CustomScript.FireEvent("OnClick");
			return;
		}
		
		IsPicked = true;
		float rotation = Cipher.transform.eulerAngles.z;
		if (rotation >= 45f && rotation <= 135f) {
			CurrentRotation = 1;
		} else if (rotation > 135f && rotation <= 225f) {
			CurrentRotation = 2;
		} else if (rotation > 225f && rotation <= 315f) {
			CurrentRotation = 3;
		} else {
			CurrentRotation = 0;
		}
		
		CurrentRotation--;
		if (CurrentRotation<0)
			CurrentRotation = 3;
		Cipher.transform.eulerAngles = new Vector3(0,0,CurrentRotation*90);
		
		if (CurrentRotation == EndRotation) {
			Win();
		}
	}
	
	public override void StartPuzzle ()
	{
		base.StartPuzzle ();
		SetStartState();
	}

	public override void ResetPuzzle ()
	{
		base.ResetPuzzle ();
		SetStartState();
	}
	
	/// <summary>
	/// Marks the Cipher placed, so later clicks fire OnClick instead of rotating.
	/// </summary>
	public override void SetWinState ()
	{
		SetEndState();
	}
	

}
