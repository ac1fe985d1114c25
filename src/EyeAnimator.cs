using UnityEngine;

/// <summary>
/// Toggles one child object per eye state and runs random automatic blinking.
/// </summary>
public class EyeAnimator : MonoBehaviour
{
	public enum EyeState
	{
		Normal,
		Angry,
		Close,
		Emotion,
		Left,
		Middle,
		Right,
	}
	public bool BlinkingDisabled;
	
	float BlinkClosedTime = 0.2f; // keep eyes closed for this much time during blink
	float BlinkMinTime = 2.0f; // minimum timer to next blink to set
	float BlinkMaxTime = 10.0f ; // maximum time to next blink to set

	/// <summary>
	/// Must equal the number of EyeState members, since state values index EyeObjects.
	/// </summary>
	protected int EyeStateCount = 7; // usual count, but we can use this in varions extended states

	protected EyeState _current;
	bool blinking = true;
	protected GameObject[] EyeObjects;
	float blinkTimer; // general timer used for blinking control purposes
	EyeState previousState;
	
	public EyeState CurrentState {
		get { return _current; }
		set { 
			// Any state change during a blink cancels it and schedules the next blink 2 to 10
			// seconds out.
			if (blinking)
				ResetBlinkTimer();
			
			_current = value;
			if (EyeObjects == null)
			{
				Debug.LogWarning("Eye object not initialized yet for " + name, this);
				return;
			}
			int state = (int) _current;
			// Missing child objects stay null, so that state shows no eyes at all.
			for (int i = 0; i < EyeStateCount; i++)
			{
				bool current = (state == i);
				if (EyeObjects[i] != null)
				{
					EyeObjects[i].SetActive(current);
				}
			}
		}
	}
	
	GameObject FindGO(string objname)
	{
		Transform tr = transform.Find(objname);
		if (tr == null)
		{
			// "normal" is optional, so its absence is not reported.
			if (objname != "normal") // there is default fallback option which we don't wanna have errors for
				Debug.LogWarning("No eye state object " + objname, this);
			
			return null;
		}
		return tr.gameObject;
	}
	
	void Awake()
	{
		EyeObjects = new GameObject[EyeStateCount];
		EyeObjects[ (int) EyeState.Normal ] = FindGO("normal");
		EyeObjects[ (int) EyeState.Angry ] = FindGO("angry");
		EyeObjects[ (int) EyeState.Close ] = FindGO("close");
		EyeObjects[ (int) EyeState.Emotion ] = FindGO("emotion");
		EyeObjects[ (int) EyeState.Left ] = FindGO("left");
		EyeObjects[ (int) EyeState.Middle ] = FindGO("middle");
		EyeObjects[ (int) EyeState.Right ] = FindGO("right");
		
		// default eye setup - look straight forward
		CurrentState = EyeState.Normal;
	}
	
	// Use this for initialization
	void Start ()
	{
	}

	void ResetBlinkTimer()
	{
		blinking = false;
		blinkTimer = Random.Range(BlinkMinTime, BlinkMaxTime); // set random time to next blink sequence!
	}
	
	// blink function
	public void Blink()
	{
		if (BlinkingDisabled)
			return;
		
		// Remembers the state to restore once the eyes reopen after BlinkClosedTime.
		previousState = CurrentState;
		CurrentState = EyeState.Close; // eyes
		blinking = true;
		blinkTimer = BlinkClosedTime; // time to keep eyes closed for
	}

	public void ForceClose()
	{
		if (blinking)
			ResetBlinkTimer();
		
		CurrentState = EyeAnimator.EyeState.Close;
	}
	
	// Update is called once per frame
	void Update ()
	{		
		// check blinking (or eye closing if that's the state)
		blinkTimer -= Time.deltaTime;
		if (blinkTimer < 0)
		{
			if (blinking) // close -> open transition (state changing)
			{
				ResetBlinkTimer();
				CurrentState = previousState;
			}
			else // open -> close transition
			{
				// With blinking disabled this does nothing, so the timer stays negative and Blink
				// is retried every frame.
				Blink();
			}
		}
	}
}
