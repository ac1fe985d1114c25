/*
 * Plays full-screen movies through one shared player object, with an optional separate audio
 * track, subtitles and a skip prompt. The Instance getter finds a player in the scene or
 * instantiates the MoviePlayer prefab; PlayVideo configures it and starts playback. Each frame
 * Update follows the movie position to switch subtitles and voice-over. It stops the video when
 * playback ends, or when a key is pressed on a skippable movie after a short delay. Stopping
 * destroys the player and clears the static instance, so the next PlayVideo works on a new one.
 */
using UnityEngine;
using System;
using OBDAVIA;

public class FSMoviePlayer : MonoBehaviour
{
    public delegate void FSMoviePlayerCallback();

    /// <summary>
    /// Called last in CloseVideoInternal; being an instance field, it belongs to the player being
    /// closed and is not carried to a new one.
    /// </summary>
    public FSMoviePlayerCallback OnStopVideo;

    public static float AudioTrackVolume = 1.0f;
    protected static FSMoviePlayer _instance;
    /// <summary>
    /// Static and set by each PlayVideo; read by both Update and OnGUI.
    /// </summary>
    protected static bool skippable;
    /// <summary>
    /// Only this getter creates a player; IsPlaying and StopVideo read _instance directly and never
    /// do. It throws if the prefab does not instantiate as a GameObject.
    /// </summary>
    public static FSMoviePlayer Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = (FSMoviePlayer)Component.FindObjectOfType(typeof(FSMoviePlayer));
                if(_instance == null)
                {
                    UnityEngine.Object player = Resources.Load("MoviePlayer");
                    GameObject newPlayer = Instantiate(player) as GameObject;
                    if(newPlayer == null)
                    {
                        throw new Exception("Can't load movie prefab!");
                    }
                    _instance = newPlayer.GetComponent<FSMoviePlayer>();
                }
            }
            return _instance;
        }
    }

    private string skipString;

    //====================================================
    // Play movie
    // allowSkip = false for intros, win/lose cutscenes, etc.
    //====================================================
    public static bool PlayVideo(string path,string audioPath,bool allowSkip = true)
    {
        Instance.skipString = TextBase.GetText("INGAME_VIDEO_SKIP");
        String srtPath = "file://" + Application.streamingAssetsPath + "/" + path + ".ogg";
        path += ".ogg";
        UnityEngine.AudioClip audioClip = null;
        if (!string.IsNullOrEmpty(audioPath))
        {
            // Names without the "Sounds/" prefix are looked up under Sounds/Animations; a missing
            // clip is logged and the movie plays without it.
            if (!audioPath.StartsWith("Sounds/"))
            {
                audioPath = "Sounds/Animations/" + audioPath;
            }
            audioClip = (AudioClip)Resources.Load(audioPath, typeof(AudioClip));
            if (audioClip == null)
            {
                Debug.LogError("can't find audio file " + audioPath);
            }
        }

        // Resets per-movie state: skip input is ignored until minTimer, counted down in Update,
        // drops below zero after about 0.5 s, and old subtitle text is cleared.
        skippable = allowSkip;
        Instance.minTimer = 0.5f;
        Instance.movieTimer = 0;
        Instance.subTitleText = null;

        SRTParser parser = new SRTParser();
        if (parser.OpenSubtitles(srtPath))
        {
            Instance.subtitles = parser;
        }
        else
        {
            Instance.subtitles = null;
        }

        Instance.myMovie.Path = path;

        // On failure StopVideo destroys the player and false is returned before the audio clip is
        // started.
        try
        {
            Instance.myMovie.Play();
        }
        catch (Exception ex)
        {
            Debug.LogError("Movie " + path + " playback failed!");
            Debug.LogError(ex.Message);
            StopVideo();
            return false;
        }

        // Audio starts only once the movie has started; its volume is the track volume times the
        // master volume, e.g. 1.0 × 0.6 = 0.6.
        if (audioClip != null)
        {
            Instance.mySource.volume = AudioTrackVolume * SoundManager.Volume;
            Instance.mySource.clip = audioClip;
            Instance.mySource.Play();
            // remap OBDAVIA to use the audioSource playback
            Instance.myMovie.SyncToAudio = true;
        }

        return true;
    }

    public static void StopVideo()
    {
        if (_instance != null)
        {
            _instance.CloseVideoInternal();
        }
    }

    public static bool IsPlaying
    {
        get
        {
            if(_instance == null)
            {
                return false;
            }
            return _instance.myMovie.isPlaying;
        }
    }
    protected void CloseVideoInternal()
    {
        if (mySource != null)
        {
            mySource.Stop();
            mySource.clip = null;
        }
        if (myMovie != null)
        {
            myMovie.Stop();
        }
        // Cleared and switched off before Destroy, so the next Instance access (in this frame too)
        // builds a fresh player and a second StopVideo does nothing.
        _instance = null;
        gameObject.SetActive(false);
        Destroy(gameObject);
        if (OnStopVideo != null)
        {
            OnStopVideo();
        }
    }

    protected MobileMovieTexture myMovie;

    SRTParser subtitles;
    protected float minTimer = 0.5f;
    private float movieTimer = 0;
    string subTitleText;
    string subtitleID;
    AudioSource mySource;
    /// <summary>
    /// ShowSubtitles gates both fetching the text in Update and drawing it in OnGUI.
    /// </summary>
    public static bool ShowSubtitles{get;set;}
    public static bool ShowSkipText
    {
        get;
        set;
    }
    public Font SubtitleFont;
    GUIStyle subtitleStyle;
    // Use this for initialization
    void Awake()
    {
        // Reuses an AudioSource on the object or adds one; playOnAwake is off so the clip plays
        // only when PlayVideo starts it.
        mySource = GetComponent<AudioSource>();
        if (mySource == null)
        {
            mySource = gameObject.AddComponent<AudioSource>();
        }
        mySource.playOnAwake = false;

        subtitleStyle = new GUIStyle();
        subtitleStyle.fontSize = 32;
        subtitleStyle.alignment = TextAnchor.LowerCenter;
        subtitleStyle.normal.textColor = Color.white;
        // SubtitleFont is read only here, so it has to be set on the prefab before Awake runs.
        subtitleStyle.font = SubtitleFont;
        subtitleStyle.wordWrap = true;

        myMovie = GetComponent<MobileMovieTexture>();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down every frame, so both the skip key and the skip text wait until it turns
        // negative.
        minTimer -= Time.deltaTime;

        if (myMovie != null)
        {
            if (myMovie.isPlaying)
            {
                movieTimer = (float)myMovie.playPosition;

                // update movie subtitle based on current timeticks
                if (subtitles != null)
                {
                    var st = subtitles.GetSubtitleText(movieTimer);
                    // Acts only when the cue changes, so each voice-over plays once per cue rather
                    // than every frame; a null or empty cue between lines clears the text.
                    if (st != subtitleID)
                    {
                        subtitleID = st;
                        if (!String.IsNullOrEmpty(st))
                        {
                            SoundManager.PlayVoiceOver(st);
                            if (ShowSubtitles)
                            {
                                subTitleText = TextBase.GetText(st);
                            }
                        }
                        else
                        {
                            subTitleText = null;
                        }
                    }
                }
            }

            // if it's a skippable video, and mintimer is up, set up any press to skip
            if (Input.anyKeyDown && minTimer < 0 && skippable)
            {
                StopVideo();
            }

            // if movie is playing normally, and it's ending, shut down
            else if (myMovie != null && !myMovie.isPlaying)
            {
                // Closes the player once the movie is no longer playing, whether it ended or never
                // kept playing; both branches go through StopVideo.
                StopVideo();
            }
        }
    }

    void OnGUI()
    {

        // Draws the skip prompt in a 200 by 40 box at the top right, switching the shared style's
        // alignment and restoring it so subtitles stay bottom-centred.
        if (minTimer < 0 && skippable && ShowSkipText)
        {
            var defAlignment = subtitleStyle.alignment;
            subtitleStyle.alignment = TextAnchor.UpperRight;
            GUI.Label(new Rect(Screen.width - 200, 0, 200, 40), skipString, subtitleStyle);
            subtitleStyle.alignment = defAlignment;
        }

        if (!string.IsNullOrEmpty(subTitleText) && ShowSubtitles)
        {
            // Subtitles sit in an 80-pixel band along the bottom; the flexible space pushes the
            // box to the bottom of that band.
            GUILayout.BeginArea(new Rect(0,Screen.height-80,Screen.width,80));
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical(GUI.skin.box,GUILayout.ExpandHeight(false));
            // add lines under our skin
            GUILayout.Label(subTitleText, subtitleStyle);
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }

}
