/*
 * Runs an assembly puzzle: each piece tracks its own placement, while this class holds the single
 * active piece, counts placed pieces and calls Win once every piece is in place. Picking a piece
 * makes all pieces unclickable until a puzzle click drops it. Placement is saved as a
 * ';'-separated list of piece names.
 */
using UnityEngine;

/// <summary>
/// Place the pieces on their spots. Click to pick up, right click to rotate, click again to drop down.
/// </summary>
public class PuzzleAssembler : PuzzleBase {
	protected PuzzleAssemblerPiece[] Pieces;
	public Sprite Collider;
	
	protected override void Initialize ()
	{
		base.Initialize ();
		Pieces = Utils.SearchAllObjects<PuzzleAssemblerPiece> (transform).ToArray();
	}
	
	protected override void OnSavePuzzle (XMLNode node)
	{
		node.DeleteNode("Assembler", true);
		node = node.AddNode("Assembler");
		
		// Two placed pieces give e.g. "left;top;". The node is written only when at least one
		// piece is placed, and loading reads its absence as none placed.
		string val = string.Empty;
		foreach (PuzzleAssemblerPiece piece in Pieces) {
			if (piece.IsPlaced)
				val += piece.name+";";
		}
		if (!string.IsNullOrEmpty (val)) {
			node.AddString("placed", val);
		}
	}
	
	protected PuzzleAssemblerPiece FindByName (string name) {
		foreach (PuzzleAssemblerPiece piece in Pieces) {
			if (piece.name == name)
				return piece;
		}
		return null;
	}
	
	/// <summary>
	/// The reset leaves unlisted pieces at their start and sets PlacedCount to 0. Each listed piece
	/// is placed again and counted, which can trigger Win. The trailing ';' yields an empty entry,
	/// hence the skip. base.StartPuzzle is used because the override's SetStartState would undo the
	/// restore.
	/// </summary>
	protected override void OnLoadPuzzle (XMLNode node)
	{
		SetStartState();
		node = node.FindNode("Assembler");
		if (node!=null) {
			node = node.FindNode("placed");
			if (node!=null) {
				string val = node.Content;
				string[] vals = val.Split (';');
				foreach (string pVal in vals) {
					if (string.IsNullOrEmpty(pVal))
						continue;
					PuzzleAssemblerPiece piece = FindByName(pVal);
					if (piece==null) {
						Debug.LogError ("Can't find saved piece "+pVal);
						continue;
					}
					
					piece.SetEndState();
					ReportPieceOnPlace(piece);
				}
			}
		}
		
		base.StartPuzzle();
	}
	
	public override void StartPuzzle ()
	{
		base.StartPuzzle ();
		SetStartState();
	}
	
	public override void ResetPuzzle ()
	{
		SetStartState();
		base.ResetPuzzle ();
	}
	
	public override void SetWinState ()
	{
		base.SetWinState ();
		
		foreach (PuzzleAssemblerPiece piece in Pieces) {
			piece.SetEndState();
		}
		
		Collider.IsClickable = false;
	}
	
	protected void SetStartState () {
		foreach (PuzzleAssemblerPiece piece in Pieces) {
			piece.SetStartState();
		}
		PlacedCount = 0;
	}
	
	public int PlacedCount;
	
	public AudioClip PickedSound;
	public AudioClip RotateSound;

	protected PuzzleAssemblerPiece ActivePiece;
	private float DragClickTimer;
	
	/// <summary>
	/// Only one piece can be held, so a held piece is dropped first. Puzzle clicks within
	/// TimeToFade seconds of the pick are ignored.
	/// </summary>
	public void PickPiece (PuzzleAssemblerPiece piece) {
		if (ActivePiece != null)
			ReturnActivePiece();
		DragClickTimer = TimeToFade;
		ActivePiece = piece;
		foreach (PuzzleAssemblerPiece otherPieces in Pieces) {
			otherPieces.IsClickable = false;
		}
	}
	
	protected void ReturnActivePiece () {
		ActivePiece.DropDown();
		ActivePiece = null;
		foreach (PuzzleAssemblerPiece otherPieces in Pieces) {
			otherPieces.IsClickable = true;
		}
	}
	
	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		if (ActivePiece==null)
			return;
		
		if (DragClickTimer > 0)
			return;
		
		ReturnActivePiece();
	}
	
	
	
	/// <summary>
	/// Win fires on equality, e.g. on the fifth report in a five-piece puzzle.
	/// </summary>
	public void ReportPieceOnPlace (PuzzleAssemblerPiece piece) {
		PlacedCount++;
		if (PlacedCount == Pieces.Length) { // all connected
			Win();
		}
	}

	protected override void Update ()
	{
		base.Update ();
		DragClickTimer -= Time.deltaTime;
	}
}
