/*
 * A six-sided piece of the gate lock. Each click turns it two sides (120 degrees) at 240 degrees
 * per second, and GetResult maps a fixed side to the cable now facing it. When a turn ends,
 * CableResults is refreshed and PuzzleMaster is notified. Saved state is keyed by the GameObject
 * name.
 */
using UnityEngine;

public class PuzzleGateLockPart : ScreenObject
{
	public PuzzleGateLock PuzzleMaster;

	protected int Rotation;
	protected bool rotating;
	public CableType[] Cables = new CableType[6];
	public CableType[] CableResults = new CableType[6];
	public enum CableType {
		None,
		Yellow,
		Blue,
		Red,
	}


	protected float currentRotation;
	protected float targetRotation;


	public CableType GetResult(int side) {
		if(rotating) {
			return CableType.None;
		}
		// Undoes the turn: Rotation 2 and side 3 give rot 4 and index 7, which wraps to 1.
		int rot = 6-Rotation;
		if(rot == 6) {
			rot = 0;
		}
		int index = rot + side;
		if(index > 5) {
			index -= 6;
		}
		return Cables[index];
	}


	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		if(rotating || PuzzleMaster.Finished) {
			return;
		}
		Rotation += 2;
		// Rotation goes 2, 4, 6, then 8 wraps to 2 with currentRotation reset, so the animation
		// runs from 0 to 120 rather than from 360 to 480.
		if(Rotation>=7) {
			Rotation -= 6;
			currentRotation = 0;
		}
		targetRotation = Rotation*60;
		rotating = true;
		SoundManager.PlaySound(PuzzleMaster.PieceTurnedSound);
	}



	public void SaveState(XMLNode holder) {
		XMLNode node = holder.AddNode(name);
		node.AddInt("Rotation",Rotation);
	}

	public void LoadState(XMLNode holder) {
		XMLNode node = holder.FindNode(name);
		if(node == null) {
			Debug.LogError("can't find save data for piece " + name);
			return;
		}
		Rotation = node.FindIntValue("Rotation");
		currentRotation = Rotation*60;
		myTrans.localEulerAngles = new Vector3(0,0,-currentRotation);
	}

	public void ResetPiece() {
		Rotation = 0;
		rotating = false;
		currentRotation = 0;
		myTrans.localEulerAngles = new Vector3(0,0,0);
	}

	protected override void Update ()
	{
		base.Update ();
		if(rotating) {
			currentRotation += Time.deltaTime*240;
			if(currentRotation > targetRotation) {
				currentRotation = targetRotation;
				// rotating is cleared first because GetResult returns None while it is set.
				rotating = false;
				for(int i=0;i<6;i++) {
					CableResults[i] = GetResult(i);
				}
				PuzzleMaster.PuzzleUpdated();
			}
			myTrans.localEulerAngles = new Vector3(0,0,-currentRotation);
		}
	}
}
