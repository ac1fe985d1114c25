/*
 * Handles one puzzle piece: a click or drag registers it with the scene's PuzzleAssembler, then it
 * follows the mouse and turns in quarter steps on right click or double touch until the assembler
 * drops it. Dropping snaps it to its end pose and reports the placement when its quarter index
 * equals EndRotation and it lies within DistanceToleration of EndPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleAssemblerPiece : ScreenObject {

	public GameObject Correct;
	public GameObject Incorrect;
	public int CurrentRotation;
	
	public Vector3 StartPosition;
	public float StartRotation;
	public Vector3 EndPosition;
	public int EndRotation;
	
	public List<Sprite> Colliders;
	
	public float OriginalDepth;
	
	/// <summary>
	/// Placed pieces stay unclickable whatever value is passed; the value goes to every collider
	/// sprite gathered in Start.
	/// </summary>
	public bool IsClickable {
		set {
			if (IsPlaced)
				value = false;
			
			foreach (Sprite col in Colliders) {
				col.IsClickable = value;
			}
		}
	}
	
	public void SetStartState () {
		myTrans.position = StartPosition;
		myTrans.eulerAngles = new Vector3(0,0,StartRotation);
		IsPlaced = false;
		IsPicked=false;
	}
	
	/// <summary>
	/// Depth is fixed at 50, and rotation is the quarter index times 90, e.g. EndRotation 3 gives
	/// 270 degrees.
	/// </summary>
	public void SetEndState () {
		Vector3 pos = EndPosition;
		pos.z = 50f;
		myTrans.position = pos;
		myTrans.eulerAngles = new Vector3(0,0,EndRotation*90);
		IsPlaced = true;
		IsPicked=false;
	}
	
	public void AcquireStartState () {
		StartPosition = myTrans.position;
		StartRotation = myTrans.eulerAngles.z;
	}
	
	public void AcquireEndState () {
		EndPosition = myTrans.position;
		EndRotation = Utils.ConvertQuadrantRotation(myTrans.eulerAngles.z);
		myTrans.eulerAngles = new Vector3(0,0,EndRotation*90);
	}
	
	/// <summary>
	/// Decrementing with wraparound from 0 to 3 steps the angle 0, 270, 180, 90.
	/// </summary>
	public void Rotate () {
		CurrentRotation--;
		if (CurrentRotation<0)
			CurrentRotation = 3;
		myTrans.eulerAngles = new Vector3(0,0,CurrentRotation*90);
	}
	
	public float DistanceToleration = 30f;
	
	protected bool _isPlaced;
	public bool IsPicked;
	public bool IsPlaced {
		get { return _isPlaced; }
		set { 
			_isPlaced = value;
			if (Correct!=null)
				Correct.SetActive(value);
			if (Incorrect!=null)
				Incorrect.SetActive(!value);
			IsClickable = !value;
		}
	}

	protected PuzzleAssembler _puzzleMaster;
	/// <summary>
	/// Found by scene search on first use; a missing assembler is logged once and null is returned.
	/// </summary>
	private PuzzleAssembler PuzzleMaster {
		get	{
			if (_puzzleMaster == null) {
				_puzzleMaster = FindObjectOfType(typeof(PuzzleAssembler)) as PuzzleAssembler;
				if (_puzzleMaster == null && !noMasterReported) {
					Debug.LogError ("No puzzle master in the scene!");
					noMasterReported = true;
				}
			}
			return _puzzleMaster;
		}
	}
	protected bool noMasterReported;
	
	protected override void Start () {
		base.Start ();
		Colliders = GetAllSprites("Collider", true);
		OriginalDepth = myTrans.position.z;
	}
	
	protected override void Update () {
		base.Update ();
		if (IsPicked) {
			if (InputManager.Instance.RightButtonPressed || InputManager.Instance.DoubleTouch) {
				SoundManager.PlaySound (PuzzleMaster.RotateSound);
				Rotate ();
			}
			
			myTrans.position = new Vector3(GameMaster.Instance.ScreenMouseX, GameMaster.Instance.ScreenMouseY, 0f);
		}
	}

	public override void OnMouseDrag (Sprite sprite, float x, float y)
	{
		OnStartDrag();
	}
	
	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		OnStartDrag();
	}
	
	/// <summary>
	/// Snaps the angle to a quarter index so Rotate and the EndRotation match work in whole steps:
	/// 100 degrees gives index 1 (90), and 350 gives 0.
	/// </summary>
	public void OnStartDrag() {
		PuzzleMaster.PickPiece(this);
		IsClickable = false;
		IsPicked = true;
		float rotation = myTrans.eulerAngles.z;
		if (rotation >= 45f && rotation <= 135f) {
			CurrentRotation = 1;
		} else if (rotation > 135f && rotation <= 225f) {
			CurrentRotation = 2;
		} else if (rotation > 225f && rotation <= 315f) {
			CurrentRotation = 3;
		} else {
			CurrentRotation = 0;
		}
		
		myTrans.eulerAngles = new Vector3(0,0,CurrentRotation*90);
		
		SoundManager.PlaySound (PuzzleMaster.PickedSound);
	}
	
	public void DropDown () {
		IsClickable = true;
		IsPicked = false;
		// Only depth is restored; x and y stay where the mouse left the piece.
		Vector3 pos = myTrans.position;
		pos.z = OriginalDepth;
		myTrans.position = pos;
		
		SoundManager.PlaySound (PuzzleMaster.PickedSound);
		
		if (CurrentRotation != EndRotation)
			return;
		
		// Depth is ignored here: with EndPosition (100,200), a drop at (120,210) is about 22.4
		// away, under the default 30, so the piece snaps.
		if (Vector2.Distance(pos, EndPosition) < DistanceToleration) {
			SetEndState();
			PuzzleMaster.ReportPieceOnPlace (this);
		}
	}
}
