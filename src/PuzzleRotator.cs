/*
 * Runs a rotating-circle puzzle. It collects every circle and icon under this object, links each
 * circle back to this puzzle, and judges the solution after every rotation. It wins when every
 * circle's own sides and every connected shared side hold required icons. It also turns a
 * background's home slot and a target slot into a rotation angle, so circles can orient a
 * background wherever it ends up. Start, reset and load all reset the circles to their home layout
 * before applying start turns or saved positions.
 */
using UnityEngine;

public class PuzzleRotator : PuzzleBase
{
    protected PuzzleRotatorCircle[] Circles;
    protected PuzzleRotatorIcon[] Icons;
    public string[] StartPosition;
    protected override  void  Awake()
    {
        base.Awake();
        // The circles get their back link here in Awake, before their own Start runs and calls
        // back into this puzzle.
        Circles = Utils.SearchAllObjects<PuzzleRotatorCircle>(this.transform).ToArray();
        foreach (PuzzleRotatorCircle c in Circles)
        {
            c.PuzzleMaster = this;
        }
        Icons = Utils.SearchAllObjects<PuzzleRotatorIcon>(this.transform).ToArray();
    }
    public PuzzleRotatorIcon GetIconByName(string name)
    {
        foreach (PuzzleRotatorIcon i in Icons)
        {
            if (i.name == name)
            {
                return i;
            }
        }
        return null;
    }
    public PuzzleRotatorCircle GetCircleByIcon( PuzzleRotatorIcon icon,out int side)
    {
        side = -1;
        foreach (PuzzleRotatorCircle rc in Circles)
        {
            if (rc.HasIcon(icon,out side))
            {
                return rc;
            }
        }
        return null;
    }
    /// <summary>
    /// Clicks are refused once the puzzle is finished or while any circle is turning. This means
    /// only one circle moves at a time, because a turn hands sides between circles.
    /// </summary>
    public bool CanClick
    {
        get
        {
            if (Finished)
            {
                return false;
            }
            foreach (PuzzleRotatorCircle rc in Circles)
            {
                if (rc.Rotating)
                {
                    return false;
                }
            }
            return true;
            
            
           
        }
    }
    public void RotationUpdated()
    {
        bool allActivated = true;
        foreach (PuzzleRotatorCircle c in Circles)
        {
            // CheckIcons is called before the && so every circle updates its lights even after one
            // has failed.
            allActivated = c.CheckIcons() && allActivated;
        }
        foreach (PuzzleRotatorCircle c in Circles)
        {
            // This runs after all CheckIcons calls because CheckSharedIcons narrows the circle
            // light that CheckIcons set. It also judges the shared sides that CheckIcons skips.
            allActivated = c.CheckSharedIcons() && allActivated;
        }

        // The Finished guard stops the win from firing twice, for example when SetWinState calls
        // back here.
        if (allActivated && !Finished)
        {
            Win();
        }

    }
    protected override void OnSavePuzzle(XMLNode node)
    {
        node.DeleteNode("Rotator");
        node = node.AddNode("Rotator");
        foreach (PuzzleRotatorCircle c in Circles)
        {
            c.SaveState(node);
        }
    }
    protected override void OnLoadPuzzle(XMLNode node)
    {
        node = node.FindNode("Rotator");
        // With no saved rotator state, the puzzle starts fresh.
        if (node == null)
        {
            StartPuzzle();
            return;
        }
        //reset
        foreach (PuzzleRotatorCircle c in Circles)
        {
            c.ResetPuzzle();
        }
        foreach (PuzzleRotatorCircle c in Circles)
        {
           // Each circle is reset before any loads, because LoadState swaps sides between circles
           // and expects every circle in its home layout. If any circle fails, the puzzle restarts
           // from the beginning.
           bool loaded= c.LoadState(node);
           if (!loaded)
           {
               Debug.Log("loading failed!");
               StartPuzzle();
               return;
           }

        }
        Debug.Log("LOADING FINISHED!");
        RotationUpdated();
        // Calls the base version directly, because the override's SetStartVals would undo the
        // loaded positions.
        base.StartPuzzle();
    }
    /// <summary>
    /// Gives the background's home slot, its index in whichever circle's Backgrounds array holds
    /// it, or -1 when no circle has it.
    /// </summary>
    protected int GetBackgroundIndex(Sprite back)
    {
        foreach (PuzzleRotatorCircle c in Circles)
        {
            for (int i = 0; i < c.Backgrounds.Length; i++)
            {
                if (c.Backgrounds[i] == back)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Treats slot 4 as slot 0 and returns how many quarter steps lead from source to target. For
    /// example, source 3 and target 1 give -2, which becomes 2.
    /// </summary>
    protected int TranslateRotation(int source, int target)
    {
        if (source == 4)
        {
            source = 0;
        }
        if (target == 4)
        {
            target = 0;
        }


        int diff = target - source;
        if (diff >= 0)
        {
            return diff;
        }
        else
        {
            return 4 + diff;
        }

    }
    public float GetBackgroundRotation(Sprite back, int targetRotation)
    {
        //get current background index
        int cIndex = GetBackgroundIndex(back);
        if (cIndex == -1)
        {
            Debug.LogError("Can't find background!");
            return 0;
        }
        int rotation = TranslateRotation(cIndex, targetRotation);
        // The result is negative: two quarter steps give -180 degrees, the same sign the circles
        // use when they apply their rotation.
        return -rotation * 90;

    }
    public override void StartPuzzle()
    {
        base.StartPuzzle();
        SetStartVals();
        RotationUpdated();
        
    }
    public override void ResetPuzzle()
    {
        SetStartVals();
        
        base.ResetPuzzle();
        RotationUpdated();
        
        
    }
    protected void SetStartVals()
    {
        foreach (PuzzleRotatorCircle c in Circles)
        {
            c.ResetPuzzle();
        }

        // Each entry turns the named circle one quarter step at once, so a name listed twice turns
        // that circle twice.
        for (int i = 0; i < StartPosition.Length; i++)
        {
            string req = StartPosition[i];
            PuzzleRotatorCircle c = GetCircle(req);
            if (c == null)
            {
                Debug.LogError("Wrong circle name "+ req + " on position "+i.ToString());
            }
            else
            {
                c.QuickRotate();
            }
        }
        RotationUpdated();
    }
    protected PuzzleRotatorCircle GetCircle(string name)
    {
        foreach (PuzzleRotatorCircle c in Circles)
        {
            if (c.name == name)
            {
                return c;
            }
        }
        return null;
    }
    public override void SetWinState()
    {
        // Puts every circle back into its home layout and re-evaluates the lights. Win has already
        // set Finished, so RotationUpdated does not win again.
        base.SetWinState();
        foreach (PuzzleRotatorCircle c in Circles)
        {
            c.ResetPuzzle();
        }
        RotationUpdated();
    }
}
