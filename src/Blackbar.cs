/*
 * Shows timed text in a bar with optional voice-over, through a static API backed by the one
 * instance stored in _instance. SetText replaces the text at once and drops anything queued, while
 * AddDelayedText queues texts that Update shows in turn whenever the current one's time runs out
 * or no text is set. When the queue is empty the text is cleared and the bar disabled. Update also
 * resizes the bar to the screen's aspect ratio whenever the window size changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blackbar : ScreenObject
{    
    protected override void Awake()
    {
        // The bar moves up to its grandparent before base Awake runs.
        transform.parent = transform.parent.parent;
        base.Awake();
    }
    
    protected override void Start()
    {
        base.Start();
        // The instance is set in Start; SetText and AddDelayedText use _instance without checking,
        // so they need Start to have run.
        _instance = this;
        IsEnabled = false;
    }
    
    protected void SetScreenRatio(float ratio)
    {
        // The bar width follows the current aspect ratio at the project's screen height, with the
        // text area 50 narrower, and xOffset centres it; when newWidth equals ScreenWidth the
        // offset is 0.
        float newWidth = IcarusProjectSettings.Instance.ScreenHeight * ratio;
        
        Sprite textArea = TextSprite.GetComponent<Sprite>();
        textArea.Width = newWidth - 50f;
        BackgroundSprite.Width = newWidth;
        textArea.ResetVertices();
        BackgroundSprite.ResetVertices();
        
        float xOffset = 0.5f * (IcarusProjectSettings.Instance.ScreenWidth - newWidth);
        
        Vector3 newPos = myTrans.position;
        newPos.x = xOffset;
        myTrans.position = newPos;

        BackgroundSprite.myTransform.position = newPos;
        TextSprite.transform.position = newPos;
    }
    
    protected override void Update()
    {
        base.Update();
        // Space ends the current text's time at once.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ShowTimer = 0f;
        }
        ShowTimer -= Time.deltaTime;
        // The next queued text also starts when no text is set, not only when the timer has run
        // out.
        if (ShowTimer < 0f || string.IsNullOrEmpty(_text))
        {
            if (DelayedTexts.Count > 0)
            {
                DelayedText dt = DelayedTexts.Dequeue();
                // Setting Text gives a length-based ShowTimer, which is replaced below only when
                // the queued time or the voice length is nonzero.
                Text = dt.Text;
                TextSprite.TextColor = dt.Col;
                string speechID = dt.SpeechID;
                float time = dt.ShowTimer;
                
                if (!string.IsNullOrEmpty(speechID))
                {
                    float voiceLength = SoundManager.PlayVoiceOver(speechID);
                    if (time == 0f)
                    {
                        time = voiceLength;                        
                    }
                }
                
                if (time != 0f)
                {
                    _instance.ShowTimer = time;
                }
                
                // Queued texts are never marked as speech.
                IsSpeech = false;
            }
            else
            {
                // Queue empty and time up: the text is cleared and the bar disabled.
                _text = null;
                IsActive = false;            
            }
        }

        // ratio recalc
        if (oldScreenHeight != Screen.height || oldScreenWidth != Screen.width)
        {
            // The stored sizes start at 0, so the first Update always resizes.
            oldScreenHeight = Screen.height;
            oldScreenWidth = Screen.width;
            
            float ratio = (float)Screen.width / (float)Screen.height;
            SetScreenRatio(ratio);
        }
    }
    
    public static bool IsActive 
    {
        get
        {            
            // Active means both enabled and holding non-empty text.
            return _instance != null 
                ? _instance.IsEnabled && !string.IsNullOrEmpty(_instance._text) 
                : false;
        }
        private set
        {
            if (_instance != null)
            {
                _instance.IsEnabled = value;
            }
        }
    }
    
    public static bool IsSpeech = false;

    /// <summary>
    /// The show time starts length-based from the Text setter; a time of 0 with a voice takes the
    /// voice length, a time of 0 without one keeps the length-based time, and the queue is then
    /// emptied.
    /// </summary>
    public static void SetText(string text, Color col, float time, string voiceID)
    {
        SoundManager.StopVoiceOver();
        
        Text = text;
        _instance.TextSprite.TextColor = col;
        
        if (!string.IsNullOrEmpty(voiceID))
        {
            float voiceTime = SoundManager.PlayVoiceOver(voiceID);
            if (time == 0f)
            {
                // no input, take the speech length
                time = voiceTime;
            }
        }
        
        if (time != 0f)
        {
            _instance.ShowTimer = time;
        }
        
        _instance.DelayedTexts.Clear();
        IsSpeech = false;
    }
    
    public static void AddDelayedText(string text, Color col, float time, string speechID)
    {
        _instance.DelayedTexts.Enqueue(new DelayedText(text, col, time, speechID));
        // Enabling the bar lets Update pick the queued text up.
        IsActive = true;
    }
    
    protected struct DelayedText
    {
        public string Text;
        public Color Col;
        public float ShowTimer;
        public string SpeechID;
        
        public DelayedText(string t, Color c, float time, string speech)        
        {
            Text = t;
            Col = c;
            ShowTimer = time;
            SpeechID = speech;
        }
    }
    private Queue<DelayedText> DelayedTexts = new Queue<DelayedText>();    

    protected string _text;
    public static string Text
    {
        get
        {
            return _instance != null ? _instance._text : null;
        }
        set
        {
            
            if (_instance == null) return;
            _instance._text = value;
            
            if (string.IsNullOrEmpty(value))
            {
                // disable bar
                _instance.UpdateText();
                IsActive = false;            
            }
            else
            {
                IsActive = true;
                // get text show time
                float showTime = value.Length * 0.07f;
                showTime = Mathf.Clamp(showTime, 3f, showTime);
                _instance.ShowTimer = showTime;
                _instance.UpdateText();
            }
        }
    }

    public static string VisibleText
    {
        get
        {
            return _instance != null ? _instance._text : null;
        }        
    }
    
    /// <summary>
    /// Zeroing the timer and clearing the text lets the next Update show the next queued text; the
    /// bar is disabled only when nothing is queued.
    /// </summary>
    public static void SkipText()
    {
        if (_instance != null)
        {
            _instance.ShowTimer = 0f;
            _instance._text = null;
            
            if (_instance.DelayedTexts.Count == 0)
            {
                IsActive = false;
            }
            
            SoundManager.StopVoiceOver();
        }
    }
    
    /// <summary>
    /// Clears the screen and all texts.
    /// </summary>
    public static void ClearTexts()
    {
        if (_instance != null)
        {
            // Setting an empty text updates the sprite and disables the bar.
            Text = string.Empty;
            _instance.DelayedTexts.Clear();
            SoundManager.StopVoiceOver();
        }
    }

    protected void UpdateText()
    {
        TextSprite.Text = _text;
    }

    public ScreenText TextSprite;
    public Sprite BackgroundSprite;
    /// <summary>
    /// Seconds left for the current text; Update counts it down.
    /// </summary>
    protected float ShowTimer;
	
    protected static Blackbar _instance;
    
    /// <summary>
    /// Last seen screen size, compared each frame to detect a resize.
    /// </summary>
    protected float oldScreenWidth;
    protected float oldScreenHeight;
}
