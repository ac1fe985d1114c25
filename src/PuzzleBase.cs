/*
 * Provides the shared life cycle of a puzzle screen object. It keeps Finished, Failed and Running
 * flags, plays start, reset, win and fail sounds, and fires custom script events. It calls
 * Initialize from Awake. Save and load write a "Puzzle" child node that marks the puzzle as
 * finished or running, and subclasses add their own state through OnSavePuzzle and OnLoadPuzzle.
 */
using UnityEngine;

public class PuzzleBase : ScreenObject
{
    public AudioClip PuzzleResetSound;
    public AudioClip PuzzleFinishedSound;
    public AudioClip PuzzleFinishedSound2;
    public AudioClip PuzzleStartSound;
    public AudioClip PuzzleFailSound;
    public bool Finished = false;
    public bool Failed = false;
    public bool Running = false;
    public bool HasUndoButton = false;
    public bool AutoStart = true;


    public void SetHelpText(string ID)
    {
        GameMaster.Instance.InventoryHUD.HelpTextID = ID;
    }
    public virtual void StartPuzzle()
    {

        // Registers this puzzle with the game master before it is marked running and the start
        // sound plays.
        GameMaster.StartPuzzle(this);
        //start
        Running = true;
        SoundManager.PlaySound(PuzzleStartSound);
        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnPuzzleStart");
        }
    }
    public virtual void PerformUndo()
    {

    }
    public virtual void ResetPuzzle()
    {

        //start
        Running = true;
        Finished = false;
        Failed = false;

        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnPuzzleReset");
        }
        SoundManager.PlaySound(PuzzleResetSound);
    }
    public virtual void SkipPuzzle()
    {
        Win();
    }

    /// <summary>
    /// Plays both finish sounds as a batch when a second clip is set, otherwise just the first.
    /// </summary>
    public virtual void Win()
    {
        if (PuzzleFinishedSound2!=null)
        {
            SoundManager.PlaySoundBatch(PuzzleFinishedSound, PuzzleFinishedSound2);
        }
        else
        {
              SoundManager.PlaySound(PuzzleFinishedSound);
        }
      
        // Finished is set before SetWinState, so an override that re-checks the solution inside
        // SetWinState sees the puzzle as done and does not win again.
        Finished = true;
        Running = false;
        SetWinState();

        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnWin");
        }
        GameMaster.ClosePuzzle();
    }


    public virtual void SetWinState()
    {

    }
    public virtual void Fail()
    {

        SoundManager.PlaySound(PuzzleFailSound);
        Failed = true;
        if (CustomScript != null)
        {
            CustomScript.FireEvent("OnFail");
        }
    }
    protected virtual void Initialize()
    {
    }
    protected override void Awake()
    {
        base.Awake();
        // Initialize runs inside Awake, so subclasses have set up their state before any Start or
        // load call.
        Initialize();
    }
    public override void OnCustomScreenReset()
    {
        base.OnCustomScreenReset();
        if (AutoStart)
        {
            StartPuzzle();
        }

    }
    public override void OnCustomLoad(XMLNode objectNode)
    {
        base.OnCustomLoad(objectNode);
        XMLNode puzzleNode = objectNode.FindOrCreateNode("Puzzle");

        // A finished puzzle is put straight into its win state without Win, so no sound plays and
        // the puzzle does not close. A running puzzle restores its own state. With neither marker,
        // nothing is changed.
        if (puzzleNode.FindNode("Finished") != null)
        {

            Finished = true;
            SetWinState();
        }
        else if (puzzleNode.FindNode("Running") != null)
        {
            OnLoadPuzzle(puzzleNode);
        }

        
        // The skip timer is read from the object node, not the puzzle node, and is 0 when no value
        // was saved.
        float skip = objectNode.FindFloatValue("SkipTimer",0);
        GameMaster.Instance.SkipTimer = skip;

    }
    protected virtual void OnLoadPuzzle(XMLNode node)
    {
        StartPuzzle();
    }
    protected virtual void OnSavePuzzle(XMLNode node)
    {

    }
    public override void OnCustomSave(XMLNode objectNode)
    {
        base.OnCustomSave(objectNode);

        // Deletes the old node first so markers from an earlier save do not pile up.
        objectNode.DeleteNode("Puzzle");
        XMLNode puzzleNode = objectNode.FindOrCreateNode("Puzzle");
        // Finished wins over Running, so only one marker is ever written.
        if (Finished)
        {
            puzzleNode.AddNode("Finished");

        }
        else if (Running)
        {
            puzzleNode.AddNode("Running");
            OnSavePuzzle(puzzleNode);
        }

        //skip
        objectNode.AddFloat("SkipTimer", GameMaster.Instance.SkipTimer);


    }
}
