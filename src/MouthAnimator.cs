using UnityEngine;

/// <summary>
/// Swaps child mouth sprites to follow lip-sync data read from the voice line that is playing. The
/// state enum order must match the sprite slots filled in Awake.
/// </summary>
public class MouthAnimator : MonoBehaviour {

	private bool SimplifiedSpeech;
	public enum MouthState {Close, Smile, A, AE, E, Gap, O};
	protected MouthState _current;
	public MouthState CurrentState {
		get { return _current; }
		set { 
			// Setting the same state again is a no-op, so Update can assign every frame without
			// restarting fades.
			if (_current == value)
				return; // no change, nothing to do

			// Assignments made before Awake has built the sprite array are dropped, and _current
			// keeps its old value.
			if (MouthObjects == null) {
				Debug.LogWarning("Eye object not initialized yet for "+name, this);
				return;
			}
			
			MouthState oldState=_current;
			_current = value;

			// hide/show objects
			for (int i=0; i<MouthStateCount; i++) {
				// A child that was not found leaves a null slot here, and that slot throws when it
				// is touched.
				Sprite state = MouthObjects[i];
				if (EnableBlending) {
					bool newShown = ((int)_current == i); // shown now?
					bool currentShown = ((int)oldState == i); // shown before?

					if (newShown) {
						state.GetFader().FadeIn(BlendTime);
					}
					else if (currentShown) {
						state.GetFader().FadeOut(BlendTime);
					}
					else { // force hidden
						// Stopping the fader first keeps a fade still running from an earlier
						// switch from bringing back a sprite that should be hidden.
						state.GetFader().Stop(); // prevent conflicts
						state.GetFader().CurrentAlpha = 0;
					}
				}
				else { // old style as it is (sprites are child objects of the main state gameobject and are simply hidden)
					bool newShown = ((int)_current == i); // shown now?
					state.Hidden = !newShown;
				}
			}
			if (EnableBlending) {
				// fade out last
				Sprite last = MouthObjects[(int)oldState];
				last.GetFader().FadeOut(BlendTime);
					
				_current = value;
				
				// fade in the new one
				last = MouthObjects[(int)_current];
				last.GetFader().FadeIn(BlendTime);
			}
			else {
				Sprite last = MouthObjects[(int)_current];
				last.Hidden = true;
				_current = value;
				
				last = MouthObjects[(int)_current];
				last.Hidden = false;
			}
		}
	}
	private Sprite FindSprite (string objname) {
		Transform t = transform.Find(objname);
		if (t==null) {
			Debug.LogWarning("No eye state object "+objname, this);
			return null;
		}
		else {
			Sprite result = t.GetComponent<Sprite>();
			if (result==null) {
				Debug.LogWarning("No sprite for eye state object "+objname, this);
				return null;
			}
			return result;
		}
	}

	/// <summary>
	/// MOUTH SPRITES ARE SET UP AS CHILDREN OBJECTS OF THIS OBJECT!
	/// </summary>
	protected Sprite[] MouthObjects;
	public MouthState SpeechRestPosition;


	// Use this for initialization
	void Awake () {

		// Slot order has to follow the MouthState values, because states are cast to int to index
		// this array.
		MouthObjects = new Sprite[MouthStateCount];
		MouthObjects[0] = FindSprite("close");
		MouthObjects[1] = FindSprite("smile");
		MouthObjects[2] = FindSprite("a");
		MouthObjects[3] = FindSprite("ae");
		MouthObjects[4] = FindSprite("e");
		MouthObjects[5] = FindSprite("gap");
		MouthObjects[6] = FindSprite("o");
		
		// Slot 0 (close) is left visible, because it is the state the mouth starts in.
		for (int i=1; i<MouthStateCount; i++) {
			Sprite state = MouthObjects[i];
			if (state!=null) {
				// hide state sprites
				if (EnableBlending) {
					state.GetFader().CurrentAlpha = 0f;
				}
				else {
					state.Hidden = true;
				}
			}
		}
		// _current already defaults to Close, so this assignment returns early and changes
		// nothing.
		CurrentState = MouthState.Close;

	}

	// Use this for initialization
	void Start () {
	
	}

	protected AudioSource testSource;

	protected void TestLipSync(string id) {
		Debug.Log("testing "+id);
		if (testSource==null) {
			testSource = gameObject.AddComponent<AudioSource>();
		}
		AudioClip clip = Resources.Load(id, typeof(AudioClip)) as AudioClip;
		testSource.clip = clip;
		testSource.Play();
		
		PlayLipSync(testSource, id);
	}
	
	protected LipSyncData currentLipSync;
	private float lipTimer;
	/// <summary>
	/// The source's clip is remembered here, so Update can tell when that source moves on to a
	/// different clip.
	/// </summary>
	public void PlayLipSync(AudioSource source, string resourceFile) {
		speechSource = source;
		speechClip = source.clip;
		currentLipSync = LipSyncData.FromResource(resourceFile);
		if (currentLipSync==null) {
			Debug.LogWarning("lip sync loading failed!");
			return;
		}
		// Timing is taken from the source's playback time in Update, not from this timer's own
		// count.
		lipTimer = 0;
	}
	
	private void ToRestPosition () {
		CurrentState = SpeechRestPosition;
	}
	
	private bool EnableBlending = true;
	private float BlendTime = 0.05f;
	private AudioSource speechSource; // needed to see if the speech is still running
	private AudioClip speechClip; // check if this is the clip that's playing						

	/// <summary>
	/// Fixed at 7 to match the enum and Awake, so states added later without sprites are not looked
	/// up.
	/// </summary>
	private int MouthStateCount = 7; // to avoid old data breaking when new states are added
	
	// Update is called once per frame
	void Update () {
		if (currentLipSync!=null) {
			// When the source is gone, has stopped, or plays another clip, the timer jumps past
			// the end and the mouth goes back to rest.
			if (speechSource==null || !speechSource.isPlaying || speechSource.clip!=speechClip) {
				// stop if a) speechsource is not playing (i.e. sound finished) or
				// b) speechsource object has changed its clip, i.e. started playing another speech clip
				lipTimer = float.MaxValue;
			}
			else {
				lipTimer = speechSource.time;
			}
		
			// Once past the data's length, the mouth rests and all references are cleared, so
			// later updates skip lip sync.
			if (lipTimer>currentLipSync.Length) {
				ToRestPosition();
				currentLipSync = null;
				speechClip = null; speechSource = null;
				return;
			}
			
			
			LipSyncData.LipState lipState = currentLipSync.EvalTime(lipTimer);
			switch (lipState) {
			case LipSyncData.LipState.Rest:
				ToRestPosition();
				break;
			case LipSyncData.LipState.O:
				// Simplified speech maps O, AE and A all to E.
				if (SimplifiedSpeech) 
					CurrentState = MouthState.E; // this one for u and w - simplified speech uses E state
				else 
					CurrentState = MouthState.O; // this one for u and w
				break;
			case LipSyncData.LipState.Gap:
				CurrentState = MouthState.Gap; // this one for representing long breaks
				break;
			case LipSyncData.LipState.E:
				CurrentState = MouthState.E; // this one for d, s, or other similar things (icch, echh)
				break;
			case LipSyncData.LipState.AE: 
				if (SimplifiedSpeech) 
					CurrentState = MouthState.E; // this one for ah, eh
				else 
					CurrentState = MouthState.AE; // this one for ah, eh
				break;
			case LipSyncData.LipState.MBP:
				CurrentState = MouthState.Close; // this one for hmmm and similar with closed mouth
				break;
			case LipSyncData.LipState.A:
				if (SimplifiedSpeech) 
					CurrentState = MouthState.E; // this one for ah, eh
				else 
					CurrentState = MouthState.A; // this one for ah, eh
				break;
			}		
		}
	}
}
