/*
 * A light that turns on only when two gate-lock parts show cables of the same color at their set
 * connection sides. None from either part, including while a part is rotating, keeps it off.
 * UpdateStatus needs Start to have fetched the Light sprite.
 */
using UnityEngine;

public class PuzzleGateLockLight : ScreenObject
{

	public PuzzleGateLockPart Part1;
	public PuzzleGateLockPart Part2;
	public int Connection1;
	public int Connection2;
	public PuzzleGateLockPart.CableType Part1Cable;
	public PuzzleGateLockPart.CableType Part2Cable;

	protected Sprite sprite;

	protected bool activated;
	public bool Activated { get { return activated; } protected set {
			activated=value;
			sprite.Hidden = !activated;
	}}

	public void UpdateStatus()
	{
		Part1Cable = Part1.GetResult(Connection1);
		Part2Cable = Part2.GetResult(Connection2);
		if(Part2Cable == PuzzleGateLockPart.CableType.None || Part1Cable == PuzzleGateLockPart.CableType.None) {
			Activated = false;
		} else {
			Activated = Part1Cable == Part2Cable;
		}
	}


	protected override void Start() {
		base.Start();
		sprite = GetSprite("Light");
		sprite.Hidden = true;
	}

}
