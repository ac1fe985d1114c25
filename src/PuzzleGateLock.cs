/*
 * Runs a lock puzzle built from parts and indicator lights found under this object. After parts
 * change, PuzzleUpdated has every light recompute, swaps the locked and unlocked sprites and wins
 * once all lights are on. Saving and loading go through each part under a GateLock node.
 */
using UnityEngine;

/// <summary>
/// Move the four elements to their corresponding places. Rotating (right click) the middle elements will substitute the borders of the elements.
/// Bottom left element affects other elements as well.
/// </summary>
public class PuzzleGateLock : PuzzleBase {
	
	public AudioClip PieceTurnedSound;
	public AudioClip PieceConnectedSound;
	
	private PuzzleGateLockPart[] Pieces;
	private PuzzleGateLockLight[] Lights;
	
	public Sprite LockedSprite;
	public Sprite UnlockedSprite;
	
	/// <summary>
	/// The connect sound plays only when some light turned on in this pass but the lock isn't
	/// complete. With no lights, allActivated stays true and the puzzle wins.
	/// </summary>
	public void PuzzleUpdated () {
		bool allActivated = true;
		bool lockChange = false;
		foreach (PuzzleGateLockLight light in Lights) {
			bool wasActive = light.Activated;
			light.UpdateStatus();
			
			if (!light.Activated)
				allActivated = false;
			else if (!wasActive)
				lockChange = true;
		}
		
		LockedSprite.Hidden = allActivated;
		UnlockedSprite.Hidden = !allActivated;
		
		if (allActivated) {
			Win();
		}
		else if (lockChange) {
			SoundManager.PlaySound (PieceConnectedSound);
		}
	}
	
	protected override void OnSavePuzzle (XMLNode node)
	{
		node.DeleteNode("GateLock", true);
		node = node.AddNode("GateLock");
		foreach (PuzzleGateLockPart piece in Pieces) {
			piece.SaveState (node);
		}
	}
	
	/// <summary>
	/// Parts are reset before loading, so the load starts from defaults. Without a GateLock node
	/// the puzzle starts fresh; otherwise PuzzleUpdated recomputes the lights from the restored
	/// parts.
	/// </summary>
	protected override void OnLoadPuzzle (XMLNode node)
	{
		foreach (PuzzleGateLockPart piece in Pieces) {
			piece.ResetPiece();
		}
					
		node = node.FindNode("GateLock");
		
		if (node==null) { // no piece at all active
			StartPuzzle();
			return;
		}
		
		foreach (PuzzleGateLockPart piece in Pieces) {
			piece.LoadState (node);
		}
		
		base.StartPuzzle();
		PuzzleUpdated();
	}
	
	public override void StartPuzzle ()
	{
		base.StartPuzzle ();
		PuzzleUpdated();
	}
	
	
	public override void SetWinState ()
	{
		LockedSprite.Hidden = true;
		UnlockedSprite.Hidden = false;
	}
	
	public override void ResetPuzzle ()
	{
		foreach (PuzzleGateLockPart piece in Pieces) {
			piece.ResetPiece();
		}
				
		PuzzleUpdated();
		
		base.ResetPuzzle ();
	}
	
	
	
	/// <summary>
	/// Every part gets a reference back to this puzzle before the lights are collected.
	/// </summary>
	protected override void Initialize ()
	{
		Pieces = Utils.SearchAllObjects<PuzzleGateLockPart> (transform).ToArray();
		foreach (PuzzleGateLockPart piece in Pieces) {
			piece.PuzzleMaster = this;
		}
		Lights = Utils.SearchAllObjects<PuzzleGateLockLight> (transform).ToArray();
	}
	

	bool tutorialUsed;
	
	protected override void Awake () {
		base.Awake ();

	}
		
	protected override void Update () {
		base.Update();
		if (!Running || !GameMaster.PuzzleActive)
			return;
		
		// The tutorial opens once per instance, when the hint value first exceeds 0.1 while the
		// puzzle runs.
		if (!tutorialUsed && GameMaster.Instance.AdventureHUD.Hint.HintValue > 0.1f) {
			tutorialUsed = true;
		TutorialWindow.Show(TextBase.GetText("TUTORIAL_Puzzle_A"));
		}
	
	}

}
