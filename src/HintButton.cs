using UnityEngine;

/// <summary>
/// Hint button with its recharge meter. When the meter is full a click shows a hint, or skips the
/// puzzle in puzzle mode.
/// </summary>
public class HintButton : ScreenObject
{
	public AudioClip RechargeSound;

	protected Sprite Meter;
	protected Sprite ReadySprite;
	protected Sprite HintIcon;
	protected Sprite SkipIcon;

	protected float _value;
	/// <summary>
	/// The meter, 0 (empty) to 1 (charged).
	/// </summary>
	public float HintValue
	{
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}

	public bool PuzzleMode;

	public void PlayRechargeSound()
	{
		SoundManager.PlaySound(RechargeSound);
	}

	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		if (_value < 1f)
		{
			return;
		}
		if (PuzzleMode)
		{
			GameMaster.PuzzleSkip();
		}
		else
		{
			GameMaster.ShowHint();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Meter = GetSprite("meter", false);
		ReadySprite = GetSprite("ready", false);
		HintIcon = GetSprite("hinticon", false);
		SkipIcon = GetSprite("skipicon", false);
	}

	protected override void Update()
	{
		base.Update();
		// The meter sprite (its pivot at its bottom) grows in height with the value.
		Meter.myTransform.localScale = new Vector3(1f, _value, 1f);
		ReadySprite.Hidden = _value < 1f;
		HintIcon.Hidden = PuzzleMode;
		SkipIcon.Hidden = !PuzzleMode;
	}
}
