/*
 * Runs a pipe-placing puzzle that counts how many pipes of each of six types the scene holds and
 * tracks how many have been placed. Choosing a selector takes one piece from its stock and shows a
 * cursor sprite for that type, and Update moves that cursor with the mouse. Each placement
 * reported by a pipe raises the type's count and resets the selector's stock. When every type is
 * complete, the puzzle is won. Placed pipe names are saved as one separated string and replayed on
 * load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PipesPuzzle : PuzzleBase
{
    /// <summary>
    /// Indexed by the pipe type's number, so the cursor at index i is the one shown while a type-i
    /// piece is held.
    /// </summary>
    public Sprite[] PipeCursors;
    public Sprite OnGauge;
    public Sprite OffGauge;
    public Sprite CurrentPipeCursor;
    PipeSelector CurrentSelector;
    protected Pipe[] AllPipes;
    protected PipeSelector[] Selectors;
    /// <summary>
    /// TotalCount and CurrentCount each hold one slot per pipe type, 0 to 5, and are filled in
    /// Initialize.
    /// </summary>
    public int[] TotalCount;
    public int[] CurrentCount;
    public Pipe.PipeTypeEnum HeldPipe = Pipe.PipeTypeEnum.unknown;
    public AudioClip CorrectPlace;
    public AudioClip IncorrectPlace;
    /// <summary>
    /// Scene object names of placed pipes, in placement order; OnSavePuzzle writes them and
    /// OnLoadPuzzle finds the pipes by name.
    /// </summary>
    List<string> PlacedPipes = new List<string>();
    /// <summary>
    /// Set by MouseOverPipe from the pipe under the mouse; Update turns the cursor 90 degrees while
    /// it is true.
    /// </summary>
    bool CursorHorizontal = false;
    public void SelectPipeType(PipeSelector selector)
    {
        // The piece held from the previous selector goes back to that selector's stock before a
        // new one is taken, so switching selectors never loses a piece.
        if (CurrentSelector != null)
        {
            CurrentSelector.ItemCount++;
        }
        CurrentSelector = selector;
        HeldPipe = Pipe.PipeTypeEnum.unknown;
        if (selector != null)
        {
            HeldPipe = selector.PipeType;
            selector.ItemCount--;
        }
        int t = (int)HeldPipe;

        CurrentPipeCursor = null;
        // Shows only the cursor whose index equals the held type. If no index matches, as may
        // happen when nothing is held, every cursor stays hidden.
        for (int i = 0; i < PipeCursors.Length; i++)
        {
            if (i == t)
            {
                CurrentPipeCursor = PipeCursors[i];
                CurrentPipeCursor.Hidden = false;
            }
            else
            {
                PipeCursors[i].RecenterPivot();
                PipeCursors[i].Hidden = true;
            }
        }

    }
    public void MouseOverPipe(Pipe pipe)
    {
        CursorHorizontal = pipe.IsHorizontal;
    }
    protected override void Update()
    {
        base.Update();
        if (CurrentPipeCursor != null)
        {
            float mx = InputManager.Instance.MouseX;
            float my = InputManager.Instance.MouseY;
            // Turns the mouse's screen coordinates into scene coordinates in place, so the cursor
            // sprite sits under the pointer.
            SceneCamera.Instance.FromScreenSpace(ref mx, ref my);


            CurrentPipeCursor.myTransform.position = new Vector3(mx, my, -5);
            if (CursorHorizontal)
            {
                CurrentPipeCursor.myTransform.localEulerAngles = new Vector3(0, 0, 90);
            }
            else
            {
                CurrentPipeCursor.myTransform.localEulerAngles = Vector3.zero;
            }

        }
    }

    public void ReportWrongPipe()
    {
        SoundManager.PlaySound(IncorrectPlace);

    }
    public void ReportPipePlaced(Pipe pipe,bool playSound=true)
    {
        if (playSound)
        {
            SoundManager.PlaySound(CorrectPlace);
        }
        
        // The name is recorded before the type check, so a pipe with a bad type is still saved and
        // replayed.
        PlacedPipes.Add(pipe.name);
        int i = (int)pipe.PipeType;
        if (i < 0 || i >= 6)
        {
            Debug.LogError("Wrong pipe type on pipe " + pipe.name, pipe);
            return;
        }
        CurrentCount[i]++;


        // While a piece of this type is held, one more is off the stock; e.g. total 3, placed 1
        // gives 1 then, and 2 when the saved placements are replayed.
        Selectors[i].ItemCount = TotalCount[i] - CurrentCount[i] - (HeldPipe == pipe.PipeType ? 1 : 0);


        // If the last piece of a type was held from this selector, ItemCount is briefly -1, for
        // example total 2, placed 2. SelectPipeType(null) then returns that piece and brings it to
        // 0.
        if (CurrentCount[i] == TotalCount[i])
        {
            Selectors[i].IsEnabled = false;
            SelectPipeType(null);
            CheckWinConditions();
        }
    }
    void CheckWinConditions()
    {
        // The win needs all six types complete, not just the one that was finished.
        for (int i = 0; i < 6; i++)
        {
            if (TotalCount[i] != CurrentCount[i])
            {
                return;
            }
        }
        Win();
    }
    protected override  void Initialize()
    {
        for (int i = 0; i < PipeCursors.Length;i++)
        {
            Sprite s = PipeCursors[i];
            s.RecenterPivot();
            s.Hidden = true;

        }
        // Counts the scene's pipes per type to find how many must be placed. Pipes whose type is
        // outside 0 to 5 are logged and left out.
        AllPipes = FindObjectsOfType<Pipe>();
        TotalCount = new int[6];
        foreach(Pipe p in AllPipes)
        {
            int i = (int)p.PipeType;
            if (i < 0 || i >= 6)
            {
                Debug.LogError("Wrong pipe type on pipe " + p.name, p);
                continue;
            }
            TotalCount[i]++;
        }
        CurrentCount = new int[6];

        PipeSelector[] allSelectors = FindObjectsOfType<PipeSelector>();
        Selectors = new PipeSelector[6];
        foreach (PipeSelector ps in allSelectors)
        {
            int i = (int)ps.PipeType;
            if (i < 0 || i >= 6)
            {
                Debug.LogError("Wrong pipe type on selector " + ps.name, ps);
                continue;
            }
            Selectors[i] = ps;
            

        }
        PlacedPipes.Clear();
    }
    protected override void OnLoadPuzzle(XMLNode node)
    {
        // Clears counts and pipes first, so the saved placements are replayed onto an empty board.
        SetStartState();
        string placed = node.FindValue("PlacedPipes");
        if (!string.IsNullOrEmpty(placed))
        {
            // The saved text has a trailing separator, so "A;B;" splits into "A", "B" and an empty
            // entry, which the check below skips.
            string[] split=  placed.Split(';');
            foreach (string s in split)
            {
                bool found = false;
                if (!string.IsNullOrEmpty(s))
                {
                    foreach (Pipe p in AllPipes)
                    {
                        if (p.name == s)
                        {
                            found = true;
                            p.PlacePipe();
                            ReportPipePlaced(p,false);
                            break;
                        }
                    }
                    if (!found)
                    {
                        Debug.LogError("Can't find saved pipe " + s);
                    }
                }
     
            }
        }
        // Calls the base version directly, because this class's StartPuzzle runs SetStartState and
        // would wipe the placements just replayed.
        base.StartPuzzle();
    }
    protected override void OnSavePuzzle(XMLNode node)
    {
        node.DeleteNode("PlacedPipes");
        if (PlacedPipes.Count > 0)
        {
            string full = string.Empty;
            for (int i = 0; i < PlacedPipes.Count; i++)
            {
                // Each name is followed by ";", so pipes A and B give "A;B;".
                full=full + PlacedPipes[i]+";";
            }
            node.AddString("PlacedPipes", full);
        }
    }
    public override void ResetPuzzle()
    {
        base.ResetPuzzle();
        SetStartState();
        
    }
    void SetStartState()
    {
        for (int i = 0; i < 6; i++)
        {
            CurrentCount[i] = 0;
        }
        foreach (Pipe p in AllPipes)
        {
            p.PuzzleReset();
        }
        
        foreach (PipeSelector ps in Selectors)
        {
            ps.IsEnabled = true;
            ps.ResetPuzle();
        }

        // Clearing CurrentSelector first keeps SelectPipeType from returning a held piece to a
        // selector whose stock was just reset.
        CurrentSelector = null;
        SelectPipeType(null);
        PlacedPipes.Clear();
        // Shows the off gauge while the puzzle is unsolved; SetWinState swaps the two gauges.
        OnGauge.Hidden = true;
        OffGauge.Hidden = false;
    }
    public override void SetWinState()
    {
        foreach (Pipe p in AllPipes)
        {
            p.PlacePipe();
        }
        foreach (PipeSelector ps in Selectors)
        {
            ps.IsEnabled = false;
        }
        SelectPipeType(null);
        OnGauge.Hidden = false;
        OffGauge.Hidden = true;
        base.SetWinState();
    }
    public override void StartPuzzle()
    {
        base.StartPuzzle();
        SetStartState();
    }
}
