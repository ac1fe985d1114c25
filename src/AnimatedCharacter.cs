using UnityEngine;

/// <summary>
/// Drives the eye and mouth animators from one emotion value, and can apply an emotion after a
/// delay.
/// </summary>
public class AnimatedCharacter : MonoBehaviour
{
	public enum EmotionState
	{
		Normal,
		Smiling,
		Angry,
		Happy,
		Shocked,
		Suspicious,
		Nervous, // like suspicious, but also with imediate blinking changes
		Unknown,
	}
	// please see the static ParseEmotion() helper function for string to enum conversion!
	protected EmotionState _emotion;
	private EmotionState delayedEmotion;
	private float delayedEmotionTimer;
	private bool doDelayedEmotion;
	protected bool _closedEyes;

	public EyeAnimator Eyes;
	public MouthAnimator Mouth;
	public bool NoEyes;
	public bool NoMouth;
	
	private float timer;
	
	public static bool IsValidEmotion(string emotion)
	{
		return (ParseEmotion(emotion) != EmotionState.Unknown);
	}
	
	public static EmotionState ParseEmotion(string emotion)
	{
		// Enum.IsDefined is case-sensitive, so only exact member names such as "Happy" pass; the
		// ignore-case flag on Parse below never gets a mismatched case.
		if (!System.Enum.IsDefined(typeof(EmotionState), emotion))
			return EmotionState.Unknown;
		
		return (EmotionState) System.Enum.Parse(typeof(EmotionState), emotion, true);
	}
	
	public EmotionState Emotion {
		get { return _emotion; }
		// Assigning re-applies eyes and mouth even when the value is unchanged, so setting the
		// same emotion again resets both.
		set {
			// set the internal data for the emotion but also left overs from it!
			// it's easier to have an emotion set the variables that need to be changed directly automatically, like eyes or mouth only choices
			_emotion = value;

			// set up the eye part - will respect blinking always!
			SetEyes();
			
			// setup the mouth part
			if (Mouth != null)
			{
				// Unknown matches no case, so it leaves the mouth as it was.
				switch (value)
				{
				case EmotionState.Smiling: // for speech we recommend smiling or happy!
				case EmotionState.Happy:
					Mouth.SpeechRestPosition = MouthAnimator.MouthState.Smile;
					Mouth.CurrentState = MouthAnimator.MouthState.Smile;
					
					break;
				case EmotionState.Shocked:
					Mouth.SpeechRestPosition = MouthAnimator.MouthState.Close;
					Mouth.CurrentState = MouthAnimator.MouthState.O;
					break;
				case EmotionState.Normal:
				case EmotionState.Angry:
				case EmotionState.Suspicious:
				case EmotionState.Nervous:
					Mouth.SpeechRestPosition = MouthAnimator.MouthState.Close;
					Mouth.CurrentState = MouthAnimator.MouthState.Close;
					break;
				}
			}
		}
	}
	
	// this is used to set the emotion after delay (which will reset the emotion afterwards)
	// when animations won't do it for us to show brief reaction or emotion burst
	// or when we want to show emotion after some speech animation or other.
	public void SetDelayedEmotion(string emotion, float delay)
	{
		EmotionState state = ParseEmotion(emotion);
		if (state == EmotionState.Unknown)
		{
			Debug.LogError("Unsupported emotion " + emotion);
			return;
		}
		
		delayedEmotion = state;
		doDelayedEmotion = true;
		delayedEmotionTimer = delay;
	}
	
	// do the setting immediatelly
	public void SetEmotion(string emotion)
	{
		// Cancels any pending delayed emotion, even when the new name is rejected below.
		doDelayedEmotion = false;
		EmotionState state = ParseEmotion(emotion);
		if (state == EmotionState.Unknown)
		{
			Debug.LogError("Unsupported emotion " + emotion);
			return;
		}
		
		Emotion = state;
	}
	
	public void PlaySpeech(AudioSource speechSource, string id)
	{
		// we have mouth animator, so prepare the lip syng for it
		if (Mouth != null)
		{
			// The lip-sync resource path is the voice-over id under "Sounds/Voiceover/".
			Mouth.PlayLipSync( speechSource, "Sounds/Voiceover/" + id ) ;
		}
	}
	
	public void Blink()
	{
		// single blink on request
		if (Eyes != null)
		{
			Eyes.Blink();
		}
	}
	
	public bool EyesClosed
	{
		get { return _closedEyes; }
		set {
			_closedEyes = value;
			// lets take core of the eye states and enforcement
			SetEyes();
		}
	}
	
	protected void SetEyes()
	{
		// different emotions have different eye state
		// we have several different ones
		if (Eyes != null)
		{
			// Closed eyes override every emotion; the emotion's eye state comes back only when
			// EyesClosed is set false again.
			if (_closedEyes)
			{
				Eyes.ForceClose();
			}
			else
			{
				switch (Emotion)
				{
				case EmotionState.Normal:
				case EmotionState.Smiling:
					Eyes.CurrentState = EyeAnimator.EyeState.Normal;
					break;
				case EmotionState.Angry:
					Eyes.CurrentState = EyeAnimator.EyeState.Angry;
					break;
				case EmotionState.Suspicious:
					Eyes.CurrentState = EyeAnimator.EyeState.Middle;
					break;
				case EmotionState.Nervous:
					Eyes.CurrentState = EyeAnimator.EyeState.Left;
					break;
				case EmotionState.Happy:
				case EmotionState.Shocked:
					Eyes.CurrentState = EyeAnimator.EyeState.Emotion;
					break;
				}
			}
		}
	}

	void Awake()
	{
		if (!NoEyes)
		{
			// An animator assigned in the inspector wins; otherwise the first one found in
			// children is used.
			if (Eyes == null) { // no default, check if we have some eye animator
				Eyes = GetComponentInChildren<EyeAnimator>();
			}
			if (Eyes == null) { // check if we have an eye animator now
				Debug.LogWarning("Warning, no eyes for the character " + name, this);
			}
		}

		if (!NoMouth)
		{
			if (Mouth == null) { // no default, check if we have some mouth animator
				Mouth = GetComponentInChildren<MouthAnimator>();
			}
			if (Mouth == null) { // check if we have a mouth animator now
				Debug.LogWarning("Warning, no mouth for the character " + name, this);
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if (doDelayedEmotion) // delayed emotion setup
		{
			delayedEmotionTimer -= Time.deltaTime;
			// Fires on the first frame after the delay runs out, so a delay of 0 still waits one
			// frame.
			if (delayedEmotionTimer < 0)
			{
				Emotion = delayedEmotion;
				doDelayedEmotion = false;
			}
		}
		
		timer -= Time.deltaTime;
		// The timer keeps counting down for every emotion, so on entering Nervous the first switch
		// can happen on the very next frame.
		if (Emotion == EmotionState.Nervous && timer < 0 && Eyes != null)
		{
			// if eyes are left, switch to right, otherwise to left - the same state can't be locked as we want more random looking eyes for "nervous" emotion
			if(Eyes.CurrentState == EyeAnimator.EyeState.Left)
				Eyes.CurrentState = EyeAnimator.EyeState.Right;
			else
				Eyes.CurrentState = EyeAnimator.EyeState.Left;
			
			// Holds each eye direction for 0.5 to 2 seconds before the next switch.
			timer = Random.Range(0.5f, 2.0f);
		}
	}

}
