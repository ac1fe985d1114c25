using UnityEngine;

public class MusicManager : MonoBehaviour 
{
    protected static MusicManager _instance;

    protected AudioSource mySource;

    // Access and create, if necessary
    public static MusicManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MusicManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MusicManager>();
            }
            return _instance;
        }
    }
    // Local initialization function
    protected void Awake()
    {
        mySource = gameObject.AddComponent<AudioSource>();
        mySource.loop = true;
        // Output volume is always the stored volume times MagicVolumeConstant; at _volume 1 the
        // source plays at 0.7.
        mySource.volume = _volume * MagicVolumeConstant;
    }


    private float zeroTimer = 0f;
    private float fadeInLength = 0f;
    private float fadeInTimer = -1f;
    // Per-frame update.
    protected void Update()
    {
        // Silence phase: when the countdown drops below zero playback resumes, and the fade below
        // starts counting down from that point.
        if (zeroTimer >= 0f)
        {
            zeroTimer -= Time.deltaTime;
            if (zeroTimer < 0f)
            {
                Paused = false;
            }
        }
        if (!Paused && fadeInTimer >= 0f)
        {
            fadeInTimer -= Time.deltaTime;
            if (fadeInTimer < 0f)
            {
                mySource.volume = _volume * MagicVolumeConstant;
            }
            else
            {
                // Linear ramp, for example with a length of 2 and 0.5 left, ratio is 0.75 and
                // volume is 0.75 * 0.7 of the stored volume. A zero length skips this branch
                // because the timer is already below zero after the first subtraction.
                float ratio = (fadeInLength - fadeInTimer) / fadeInLength;
                ratio = Mathf.Clamp01(ratio);
                mySource.volume = _volume * ratio * MagicVolumeConstant;
            }
        }
    }

    // Internal function for setting clip on the player, used by PlayMusic
    protected void PlayMusicInternal(AudioClip clip)
    {
        // Requesting the clip that is already playing leaves it running from its current position
        // instead of restarting it.
        if (mySource.clip == clip && mySource.isPlaying)
        {
            return; // no need to replay the same one!
        }
        mySource.Stop();
        mySource.clip = clip;
        mySource.Play();
        // Reapplies the stored volume, which also cuts short any fade still in progress.
        MusicVolume = MusicVolume;
    }

    /// <summary>
    /// Plays background music.
    /// </summary>
    /// <param name="clip"></param>
    public static void PlayMusic(AudioClip clip)
    {
        Instance.PlayMusicInternal(clip);
    }

    /// <summary>
    /// Pauses background music.
    /// </summary>
    public static bool Paused
    {
        // Reports a stopped source as paused too, including one with no clip.
        get { return !Instance.mySource.isPlaying; }
        set 
        { 
            if (value)
            {
                Instance.mySource.Pause();
            }
            else
            {
                Instance.mySource.Play();
            }
        }
    }

    /// <summary>
    /// Stops background music.
    /// </summary>
    public static void StopMusic()
    {
        Instance.mySource.Stop();
        Instance.mySource.clip = null;
    }

    protected static float _volume = 1f;//music volume in range 0-1
    protected static float MagicVolumeConstant = 0.7f;// music volume is a bit off compared to SFX volume, need to scale it
    /// <summary>
    /// Music volume in range 0-1.
    /// </summary>
    public static float MusicVolume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            Instance.mySource.volume = value * MagicVolumeConstant;
        }
    }
    /// <summary>
    /// Does not pause the source; the silent phase relies on the caller having paused it, and the
    /// zero timer only resumes playback when it runs out.
    /// </summary>
    public static void FadeIn(float zeroVolumeLength, float fadeInLength)
    {
        Instance.zeroTimer = zeroVolumeLength;
        Instance.fadeInTimer = fadeInLength;
        Instance.fadeInLength = fadeInLength;
    }
}
