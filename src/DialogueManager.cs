/*
 * Runs conversations with an NPC through static methods on the one instance stored in _instance.
 * StartDialogue sets CurrentNPC, enables the manager and clears the responses and text, and the
 * NPC then fills the response list through AddResponse, each entry pairing text, an ID and a
 * callback. UpdateGuiResponses pushes the texts to DialogueQuestions, and Update shows those
 * buttons only after Blackbar has shown no text for longer than TimeToFade; choosing one fires the
 * matching response. EndDialogue disables the manager, shows the HUD and tells each NPC found that
 * the dialogue stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : ScreenObject
{
    public delegate void DialogueResponse(string messageID);

    protected class DialogueItem
    {
        public string Message;
        public string MessageID;
        public DialogueResponse Response;
        public GUIContent GUIContent;

        public DialogueItem(string mes, string id, DialogueResponse resp)
        {
            Message = mes;
            MessageID = id;
            Response = resp;
            GUIContent = new GUIContent(Message);
        }

        public void FireResponse()
        {
            Response(MessageID);
        }
    }

    public static DialogueManager Instance
    {
        get { return _instance; }
    }

    public static bool IsActive
    {
        get
        {
            if (_instance != null)
            {
                return _instance.IsEnabled;
            }
            return false;
        }
    }

    protected override void Start()
    {
        base.Start();
        Questions = GetSubobject("DialogueQuestions") as DialogueQuestions;

        // A button index is also the Responses index, because UpdateGuiResponses passes the texts
        // in list order.
        Questions.OnQuestionSelected = i => Responses[i].FireResponse();

        _instance = this;
    }

    protected override void Update()
    {
        base.Update();

        // The first Update only disables the manager.
        if (initializing)
        {
            IsEnabled = false;
            initializing = false;
            return;
        }

        // if something is being spoken
        if (!string.IsNullOrEmpty(Blackbar.VisibleText))
        {
            // Questions stay hidden while text is showing, and the delay restarts each frame.
            Questions.IsEnabled = false;
            updateTimer = 0f;
            return;
        }

        if (Responses.Count > 0 && !Questions.IsEnabled)
        {
            updateTimer += Time.deltaTime;
            if (updateTimer > TimeToFade)
            {
                Questions.IsEnabled = true;
                
                // The topics tutorial appears once, guarded by the DLGTutorial trigger.
                if (!GameMaster.EvalTrigger("DLGTutorial"))
                {
                    TutorialWindow.Show(TextBase.GetText("TUTORIAL_Topics_A"), null, false, false);
                    GameMaster.SetTrigger("DLGTutorial", true);
                }
            }
        }
    }

    /// <summary>
    /// A click skips showing text, otherwise it goes to the NPC, or uses the held item on it.
    /// </summary>
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (!string.IsNullOrEmpty(Blackbar.VisibleText))
        {
            Blackbar.SkipText();
        }
        else if (GameMaster.HeldItemID == null)
        {
            CurrentNPC.OnMouseClick(null, 0, 0);
        }
        else
        {
            OnItemUse(GameMaster.HeldItemID);
        }
    }

    public override void OnItemUse(string item)
    {
        if (CurrentNPC != null)
        {
            CurrentNPC.OnItemUse(item);
        }
    }

    public static NPC CurrentNPC { get; private set; }

    public static void StartDialogue(NPC character)
    {
        // Switching NPCs ends the previous dialogue first, which also notifies every NPC.
        if (CurrentNPC != character)
        {
            EndDialogue();
        }

        CurrentNPC = character;
        _instance.IsEnabled = true;        
        ClearResponses();
        _instance.updateTimer = 0f;
        Blackbar.ClearTexts();
    }

    public static void EndDialogue()
    {
        CurrentNPC = null;
        _instance.IsEnabled = false;
        GameMaster.Instance.AdventureHUD.HudVisible = true;
        
        NPC[] npcs = FindObjectsOfType(typeof(NPC)) as NPC[];
        for (int i = 0; i < npcs.Length; i++)
        {
            npcs[i].OnDialogueStopped();
        }
    }

    public static bool IsTalking
    {
        get
        {
            // Talking means the bar is active and its text was set through Say or PCSay.
            return Blackbar.IsActive && Blackbar.IsSpeech;
        }
    }

    public static void Say(string message, string voiceID)
    {
        // With a nonzero time of 666 seconds the voice length is not used, so the line stays until
        // skipped or replaced; NPC lines are cyan, player lines white.
        Blackbar.SetText(message, Color.cyan, 666f, voiceID);
        Blackbar.IsSpeech = true;
    }

    public static void PCSay(string message, string voiceID)
    {
        Blackbar.SetText(message, Color.white, 666f, voiceID);
        Blackbar.IsSpeech = true;
    }

    public static void QuitDialogueButton()
    {
        // With no text showing the NPC stops the dialogue; otherwise only the current text is
        // skipped.
        if (string.IsNullOrEmpty(Blackbar.VisibleText))
        {
            CurrentNPC.StopDialogue(false);
        }
        else
        {
            Blackbar.SkipText();
        }
    }

    protected List<string> responseTexts = new List<string>();
    protected List<DialogueItem> Responses = new List<DialogueItem>();
    public static void ClearResponses()
    {
        if (_instance != null)
        {
            _instance.Responses.Clear();
            _instance.UpdateGuiResponses();
        }
    }

    public static int ResponseCount
    {
        get
        {
            return _instance != null ? _instance.Responses.Count : 0;
        }
    }

    public static void RandomResponse()
    {
        if (_instance == null)
        {
            Debug.LogError("No instance for dialogue manager!");
            return;
        }
        if (ResponseCount == 0)
        {
            Debug.LogError("Random response failed, no responses!");
            return;
        }
        // Fires one response chosen at random from the list.
        _instance.Responses[Random.Range(0, _instance.Responses.Count)].FireResponse();
    }

    public static void AddResponse(string message, string messageID, DialogueResponse resp)
    {
        if (_instance != null)
        {
            _instance.Responses.Add(new DialogueItem(message, messageID, resp));
            _instance.UpdateGuiResponses();
        }
    }

    public static void RefreshResponses()
    {
        if (_instance != null)
        {
            _instance.RefreshResponsesInternal();
        }
    }

    protected void RefreshResponsesInternal()
    {
        if (CurrentNPC != null)
        {
            // Asks the current NPC to rebuild its responses.
            NPC currNPC = CurrentNPC;
            if (currNPC != null)
            {
                currNPC.RefreshResponses(null);
            }
        }
    }

    protected void UpdateGuiResponses()
    {
        responseTexts.Clear();
        foreach (DialogueItem item in Responses)
        {
            responseTexts.Add(item.Message);
        }
        Questions.SetQuestions(responseTexts);
        // Every change to the responses restarts the delay before the questions appear.
        updateTimer = 0f;
    }

    protected override void Awake()
    {
        // Moves up to its grandparent before base Awake, as Blackbar does.
        transform.parent = transform.parent.parent;
        base.Awake();
    }

    protected static DialogueManager _instance;
    protected DialogueQuestions Questions;
    private float updateTimer = 0f;
    protected bool initializing = true;
}
