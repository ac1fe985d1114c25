/*
 * Shows one block of map locations at a time and lets the player page through unlocked blocks with
 * the previous and next buttons. Start picks the block containing GameMaster's last location,
 * wires the close and paging buttons, and enables paging only when more than one block is
 * unlocked. Setting CurrentBlock clamps the index, then skips locked blocks in the direction of
 * the last paging step. Only the chosen block is enabled, and its name is shown.
 */
using UnityEngine;

public class MapGui : ScreenObject {
	public Sprite LockedIcon;
	public Sprite CurrentIcon;
	public Sprite ActionIcon;
	public AudioClip MapOpenSound;

	public MapLocationBlock[] AllBlocks;

	public ScreenText LocationName;
	public ScreenButton PreviousButton;
	public ScreenButton NextButton;

	/// <summary>
	/// Direction used to skip locked blocks: +1 by default and after Next, -1 after Previous.
	/// </summary>
	protected int currentChange = 1;
	protected int _currentBlock = -1;
	protected int CurrentBlock {
		get { return _currentBlock; }
		set {
			// Clamping turns the -1 from an unknown location into block 0. Example with 4 blocks
			// where 2 and 3 are locked: Next from 1 tries 2, then 3, then wraps to 0.
			value = Mathf.Clamp(value, 0, AllBlocks.Length - 1);
			// check first if we have to move away from locked blocks
			int deadBreaker = 0;
			while (!IsBlockUnlocked(value)) {
				value += currentChange;
				deadBreaker++;
				if (value >= AllBlocks.Length)
					value = 0;
				if (value < 0)
					value = AllBlocks.Length - 1;
				// Gives up after ten passes over the array and falls back to block 0, even though
				// it is locked.
				if (deadBreaker > AllBlocks.Length * 10) {
					Debug.LogError("Sanity break in map - all blocks are locked!");
					value = 0;
					break;
				}
			}
			_currentBlock = value;
			ShowLocationBlock(AllBlocks[_currentBlock]);
		}
	}

	protected bool IsBlockUnlocked(int idx) {
		return AllBlocks[idx].IsAvailable;
	}

	protected void SetupLocationBlock(MapLocationBlock block) {
		block.IsEnabled = true;
		LocationName.LocalizedTextID = block.MapBlockNameID;
	}

	protected int BlockIndex(MapLocation block) {
		if (block == null)
			return -1;
		for (int i = 0; i < AllBlocks.Length; i++) {
			if (AllBlocks[i] == block)
				return i;
		}
		return -1;
	}

	protected void ShowLocationBlock(MapLocationBlock block) {
		foreach (MapLocationBlock b in AllBlocks) {
			bool found = b == block;
			if (found)
				SetupLocationBlock(b);
			else
				b.IsEnabled = found;
		}
		// A null block leaves every block disabled, so block 0 is selected instead.
		if (block == null) {
			Debug.LogWarning("null block location set, setting first block");
			if (AllBlocks.Length == 0)
				Debug.LogError("no block1");
			else
				CurrentBlock = 0;
		}
	}

	protected int GetBlockIndexForLocation(string location) {
		for (int i = 0; i < AllBlocks.Length; i++) {
			MapLocationBlock block = AllBlocks[i];
			if (block.ContainsLocation(location))
				return i;
		}
		return -1;
	}

	protected MapLocationBlock GetBlockForLocation(string location) {
		foreach (MapLocationBlock block in AllBlocks) {
			if (block.ContainsLocation(location))
				return block;
		}
		return null;
	}

	protected override void Start() {
		base.Start();
		string lastLocation = GameMaster.LastLocation;
		CurrentBlock = GetBlockIndexForLocation(lastLocation);

		ScreenButton button = GetSubobject("closebutton", false) as ScreenButton;
		button.UserClick = (x) => GameMaster.ReturnToPreviousLocation();
		SoundManager.PlaySound(MapOpenSound);

		PreviousButton.UserClick = (x) => {
			// Wrapping here keeps paging circular; the setter's clamp alone would stop at either
			// end.
			int newBlock = CurrentBlock;
			newBlock--;
			if (newBlock < 0)
				newBlock = AllBlocks.Length - 1;
			currentChange = -1;
			CurrentBlock = newBlock;
		};

		NextButton.UserClick = (x) => {
			int newBlock = CurrentBlock;
			newBlock++;
			if (newBlock >= AllBlocks.Length)
				newBlock = 0;
			currentChange = 1;
			CurrentBlock = newBlock;
		};

		// check block switch buttons
		int active = 0;
		for (int i = 0; i < AllBlocks.Length; i++) {
			if (IsBlockUnlocked(i))
				active++;
		}
		// Paging is only offered when at least two blocks are unlocked.
		bool buttonActive = active > 1;
		PreviousButton.ButtonActive = buttonActive;
		NextButton.ButtonActive = buttonActive;
	}
}
