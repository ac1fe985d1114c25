/*
 * Makes the child AnimatedCharacter smile for about a second when clicked, then return to Normal.
 * While Normal, its eyes follow the mouse's horizontal position around HeadCenter, but are left
 * alone while closed so a blink isn't cut short.
 */
using UnityEngine;

public class IntroWoman : ScreenObject
{
	public Transform HeadCenter; // inside the head, usually eyes if eyeballs rotate
	AnimatedCharacter character;
	float resetEmoTimer;

	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		character.Emotion = AnimatedCharacter.EmotionState.Smiling;
		// Seconds of smiling; Update counts this down only while the emotion isn't Normal.
		resetEmoTimer = 1;
		
	}

	protected override void Awake ()
	{
		base.Awake ();
		character = GetComponentInChildren<AnimatedCharacter>();
	}

	protected override void Update ()
	{
		base.Update ();
		if (character.Emotion != AnimatedCharacter.EmotionState.Normal)
		{
			resetEmoTimer -= Time.deltaTime;
			if (resetEmoTimer < 0)
			{
				character.Emotion = AnimatedCharacter.EmotionState.Normal;
			}
		}
		float x;
		float y = 0;
		
		x = InputManager.Instance.MouseX;
		SceneCamera.Instance.FromScreenSpace( ref x, ref y );

		if (character.Emotion != AnimatedCharacter.EmotionState.Normal)
			return;
	
		float headPos = HeadCenter.position.x;
		// The middle zone is uneven: with the head at 500, x of 390 gives Right, 530 gives Left,
		// and 400 to 520 gives Normal.
		if (x < headPos - 100)
		{
			if (character.Eyes.CurrentState != EyeAnimator.EyeState.Close)
			{
				character.Eyes.CurrentState = EyeAnimator.EyeState.Right;
			}
		}
		else if (x > headPos + 20)
		{
			if (character.Eyes.CurrentState != EyeAnimator.EyeState.Close)
			{
				character.Eyes.CurrentState = EyeAnimator.EyeState.Left;
			}
		}
		else
		{
			if (character.Eyes.CurrentState != EyeAnimator.EyeState.Close)
			{
				character.Eyes.CurrentState = EyeAnimator.EyeState.Normal;
			}
		}
	}
}
