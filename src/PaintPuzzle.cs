/*
 * Runs a dot-connecting puzzle on a DotsWidth by DotsHeight grid: the player clicks dots to draw
 * row, column or 45-degree segments from one of two start dots, and wins when the drawn corners
 * match CorrectPath in either direction. TranslateFromScreen maps a click to a dot. AddPoint then
 * checks it against DotGrid and marks it through PathWalk, DrawLine draws it, and CheckCorrect
 * tests the result. AddPoint and Undo keep DotGrid, CurrentPoints and CurrentLine in step. Saving
 * stores the points as text, and loading replays them through AddPoint.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Grid coordinate of a dot, with Y counting rows downward; the text form is "X:Y", so (3,7) is
/// "3:7".
/// </summary>
[System.Serializable]
public class PaintPuzzlePosition 
{
    public int X;
    public int Y;
    public PaintPuzzlePosition(int x, int y)
    {
        X = x;
        Y = y;
    }

    public bool Compare(PaintPuzzlePosition other)
    {
        return (X == other.X && Y == other.Y);
    }

    public override string ToString()
    {
        return (X.ToString() + ":" + Y.ToString());
    }

    /// <summary>
    /// Returns null silently when the string doesn't split into exactly two parts, as with "4".
    /// When a part isn't an integer, as with "4:x", it logs an error first and then returns null.
    /// </summary>
    public static PaintPuzzlePosition ParseString(string str)
    {
        string[] needles = str.Split(':');
        if (needles.Length == 2)
        {
            int x, y;
            if (int.TryParse(needles[0], out x) && (int.TryParse(needles[1], out y)))
            {
                return new PaintPuzzlePosition(x, y);
            }
            else
            {
                Debug.LogError("Parsing error on string " + str);
                return null;
            }
        }
        else
            return null;
    }

}

public class PaintPuzzle : PuzzleBase 
{
    public int DotXSize = 30;
    public int DotYSize = 30;
    public int DotsWidth = 12;
    public int DotsHeight = 24;
    public PackedTexture MarkedDotSprite;
    public Sprite CurrentDotSprite;
    public PackedTexture LineSprite;
    public Transform GridTopLeftCorner;
    public Sprite FinishedShape;
    public PaintPuzzlePosition StartPoint1;
    public PaintPuzzlePosition StartPoint2;
    public PaintPuzzlePosition[] CorrectPath;
    public AudioClip FailClickSound;
    public AudioClip DrawLineSound;

    /// <summary>
    /// True for each dot a path covers, endpoints and dots stepped over alike; AddPoint refuses to
    /// land on or cross a true dot.
    /// </summary>
    protected bool[,] DotGrid;
    protected List<Sprite> CurrentLine;
    /// <summary>
    /// Corners of the drawn path in order, starting at a start point; CurrentLine holds one sprite
    /// per segment, so it has one fewer entry.
    /// </summary>
    protected List<PaintPuzzlePosition> CurrentPoints;
    private float lineWidth = 5;

    protected Sprite LastPoint1;
    protected Sprite LastPoint2;

    public int currentX, currentY;
    
    /// <summary>
    /// Makes a line sprite centred between two dots, with length equal to their world distance plus
    /// lineWidth so it reaches half a width past each dot; with 30-unit spacing, (0,0) to (3,0)
    /// gives 90 + 5 = 95. Vertical lines turn 90 degrees and diagonals 45 or -45, so the pair must
    /// be in one row or column or exactly diagonal.
    /// </summary>
    Sprite DrawLine(int x, int y, int toX, int toY)
    {
        float fromX = x;
        float fromY = y;

        TranslateCoords(ref fromX, ref fromY);

        float tx = toX;
        float ty = toY;
        TranslateCoords(ref tx, ref ty);

        float width = (tx - fromX) * (tx - fromX) + (ty - fromY) * (ty - fromY);
        width = Mathf.Sqrt(width) + lineWidth;

        Sprite newSprite = Sprite.CreateFromPackedTexture(LineSprite, Vector3.zero, width, lineWidth);
        newSprite.RecenterPivot();

        newSprite.myTransform.position = new Vector3(0.5f * (fromX + tx), 0.5f * (fromY + ty), 0);

        if (x == toX)
            newSprite.myTransform.localEulerAngles = new Vector3(0, 0, 90);
        else if (y != toY)
        {
            float angle = 0;
            // Grid Y grows downward, so left-and-down and right-and-up both rise on screen and
            // share 45 degrees.
            if (x > toX && y < toY)
                angle = 45;
            if (x < toX && y < toY)
                angle = -45;
            if (x > toX && y > toY)
                angle = -45;
            if (x < toX && y > toY)
                angle = 45;
            newSprite.myTransform.localEulerAngles = new Vector3(0, 0, angle);
        }



        return newSprite;
    }

    /// <summary>
    /// With no points, markers sit on both start dots; otherwise only LastPoint1 shows, on the last
    /// point, where the path continues.
    /// </summary>
    void UpdateLastPoints()
    {
        if (CurrentPoints.Count == 0)
        {
            LastPoint2.Hidden = false;

            float tx = StartPoint1.X;
            float ty = StartPoint1.Y;
            TranslateCoords(ref tx, ref ty);
            LastPoint1.myTransform.position = new Vector3(tx, ty, 5);


            tx = StartPoint2.X;
            ty = StartPoint2.Y;
            TranslateCoords(ref tx, ref ty);
            LastPoint2.myTransform.position = new Vector3(tx, ty, 5);
        }
        else
        {
            LastPoint2.Hidden = true;
            PaintPuzzlePosition lastPoint = CurrentPoints[CurrentPoints.Count - 1];
            float tx = lastPoint.X;
            float ty = lastPoint.Y;
            TranslateCoords(ref tx, ref ty);
            
            LastPoint1.myTransform.position = new Vector3(tx, ty, 5);
        }
    }

    /// <summary>
    /// Converts grid to world coordinates in place, subtracting for Y because rows count downward:
    /// with the corner at (100, 500) and 30-unit spacing, dot (2,3) lands at (160, 410).
    /// </summary>
    void TranslateCoords(ref float x, ref float y)
    {
        Vector3 topLeft = GridTopLeftCorner.position;
        x = topLeft.x + x * DotXSize;
        y = topLeft.y - y * DotYSize;
    }
    
    /// <summary>
    /// Inverse of TranslateCoords that snaps to the nearest dot by shifting half a cell before
    /// flooring. With the corner at (100, 500) and 30-unit spacing, (164, 415) gives floor(79/30) =
    /// 2 and floor(100/30) = 3, so dot (2,3). Returns false outside the grid, with the outputs
    /// still set.
    /// </summary>
    bool TranslateFromScreen(float mouseX, float mouseY, out int gridX, out int gridY)
    {
        Vector3 topLeft = GridTopLeftCorner.position;
        mouseX = mouseX - topLeft.x;
        mouseY = mouseY - topLeft.y;

        mouseX += DotXSize * 0.5f;
        mouseY -= DotYSize * 0.5f;

        mouseX /= DotXSize;
        mouseY /= DotYSize;

        gridX = (int)System.Math.Floor(mouseX);
        gridY = (int)System.Math.Floor(-mouseY);

        if (gridX < 0 || gridX >= DotsWidth)
            return false;
        if (gridY < 0 || gridY >= DotsHeight)
            return false;
        return true;
    }

    /// <summary>
    /// Draws every CorrectPath segment under a new root object named "lt" without touching puzzle
    /// state.
    /// </summary>
    public void DebutTestLine()
    {
        GameObject group = new GameObject("lt");
        for (int i = 0; i < CorrectPath.Length - 1; i++)
        {
            PaintPuzzlePosition thisP = CorrectPath[i];
            PaintPuzzlePosition nextP = CorrectPath[i + 1];
            Sprite s = DrawLine(thisP.X, thisP.Y, nextP.X, nextP.Y);
            s.transform.parent = group.transform;
        }

    }
    
    /// <summary>
    /// Must run before SetStartState, which indexes DotGrid; the two markers start parked at y
    /// -1000 until UpdateLastPoints moves them.
    /// </summary>
    protected override void Initialize()
    {
        CurrentDotSprite.RecenterPivot();
        CurrentDotSprite.Hidden = true;
        DotGrid = new bool[DotsWidth, DotsHeight];

        LastPoint1 = Sprite.CreateFromPackedTexture(MarkedDotSprite, new Vector3(0, -1000, 0), 0, 0);
        LastPoint2 = Sprite.CreateFromPackedTexture(MarkedDotSprite, new Vector3(0, -1000, 0), 0, 0);

        LastPoint1.RecenterPivot();
        LastPoint2.RecenterPivot();

        FinishedShape.Hidden = true;
        HasUndoButton = true;
    }

    public override void PerformUndo()
    {
        Undo(true);
    }

    /// <summary>
    /// While running and unfinished, shows the hover dot on the nearest free dot and hides it over
    /// used dots or outside the grid. A right-button press undoes the last segment.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Finished)
            return;
        if (!Running)
            return;


        float mouseX = InputManager.Instance.MouseX;
        float mouseY = InputManager.Instance.MouseY;

        SceneCamera.Instance.FromScreenSpace(ref mouseX, ref mouseY);

        int gridX, gridY;

        if (TranslateFromScreen(mouseX, mouseY, out gridX, out gridY))
        {
            currentX = gridX;
            currentY = gridY;
            if (DotGrid[gridX, gridY])
            {
                CurrentDotSprite.Hidden = true;
            }
            else
            {
                float tx = gridX;
                float ty = gridY;
                TranslateCoords(ref tx, ref ty);
	            CurrentDotSprite.Hidden = false;
	            CurrentDotSprite.myTransform.position = new Vector3(tx, ty, 0);
            }
        }
        else
        {
            currentX = currentY = -1;
            CurrentDotSprite.Hidden = true;
        }

		if(InputManager.Instance.RightButtonPressed)
		{
			Undo();
		}

	}
    
    /// <summary>
    /// Pops the last point, clears that point and any dots stepped over on its segment, and
    /// destroys the newest sprite; a merged straight run is one point, so it goes in one step.
    /// </summary>
    void Undo(bool playSound = true)
    {
        if (CurrentPoints.Count > 0)
        {
            if(playSound)
            	SoundManager.PlaySound(DrawLineSound);
            PaintPuzzlePosition current = CurrentPoints[CurrentPoints.Count - 1];
            if (CurrentPoints.Count > 1)
            {
                MarkPath(current, CurrentPoints[CurrentPoints.Count - 2], false);
            }
            DotGrid[current.X, current.Y] = false;

            CurrentPoints.RemoveAt(CurrentPoints.Count - 1);
        }

        if (CurrentLine.Count > 0)
        {
            Destroy(CurrentLine[CurrentLine.Count - 1].gameObject);
            CurrentLine.RemoveAt(CurrentLine.Count - 1);
        }
		
        UpdateLastPoints();

        // A lone start dot is removed too, silently, returning to the state where both start
        // points are offered; the nested call leaves zero points, so the recursion stops.
        if (CurrentPoints.Count == 1)
        {
            Undo(false);
        }
    }

    void FailClick()
    {
        SoundManager.PlaySound(FailClickSound);
    }

    /// <summary>
    /// Walks unit steps from p1 toward p2 over the dots strictly between them. When checking, it
    /// returns false at the first used dot; otherwise it sets each dot to markValue. (1,1) to (4,4)
    /// visits (2,2) and (3,3), and adjacent points visit none and return true.
    /// </summary>
    bool PathWalk(PaintPuzzlePosition p1, PaintPuzzlePosition p2, bool doCheck, bool markValue)
    {
        int vx = 0, vy = 0;

        if (p2.X > p1.X)
            vx = 1;
        else if (p2.X < p1.X)
            vx = -1;

        if (p2.Y > p1.Y)
            vy = 1;
        else if (p2.Y < p1.Y)
            vy = -1;

        int x = p1.X + vx;
        int y = p1.Y + vy;
        int sanity = 0;
        while (x != p2.X || y != p2.Y)
        {
            if (doCheck)
            {
                if (DotGrid[x, y])
                {
                    Debug.Log("Path blocked");
                    return false;
                }
            }
            else
            {
                DotGrid[x, y] = markValue;
            }

            x += vx;
            y += vy;

            sanity++;
            if (sanity > 1000)
            {
                Debug.Log("Sanity overflow in PathClear!");
                return false;
            }
        }

        return true;
    }

    bool PathClear(PaintPuzzlePosition p1, PaintPuzzlePosition p2)
    {
        return PathWalk(p1, p2, true, false);
    }

    void MarkPath(PaintPuzzlePosition p1, PaintPuzzlePosition p2, bool value)
    {
        PathWalk(p1, p2, false, value);
    }

    /// <summary>
    /// Gives each of the eight headings its own code, compared only for equality: 0 and 4 are Y
    /// rising and falling, 2 and 6 are X rising and falling, and the odd codes are the diagonals;
    /// (2,2) to (2,5) gives 0.
    /// </summary>
    int GetDirection(PaintPuzzlePosition first, PaintPuzzlePosition second)
    {
        if (first.X == second.X)
        {
            if (first.Y < second.Y)
                return 0;
            else
                return 4;
        }
        if (first.Y == second.Y)
        {
            if (first.X > second.X)
                return 6;
            else
                return 2;
        }

        if (first.X < second.X)
        {
            if (first.Y < second.Y)
                return 3;
            else 
                return 1;
        }
        if (first.Y < second.Y)
            return 5;
        else
            return 7;
    }

    /// <summary>
    /// Returns false and changes nothing when a dot is refused. The first dot must be a start
    /// point. Later ones must be unused, in line or exactly diagonal with the last point, and have
    /// no used dot between.
    /// </summary>
    protected bool AddPoint(int gridX, int gridY)
    {
        if (CurrentPoints.Count == 0)
        {
            if ((gridX == StartPoint1.X && gridY == StartPoint1.Y) || (gridX == StartPoint2.X && gridY == StartPoint2.Y))
            {
                CurrentPoints.Add(new PaintPuzzlePosition(gridX, gridY));
                DotGrid[gridX, gridY] = true;
            }
            else
                return false; // Cannot start here
            return true;
        }

        if (DotGrid[gridX, gridY])
            return false; // Cannot click on used dot

        PaintPuzzlePosition newPosition = new PaintPuzzlePosition(gridX, gridY);
        PaintPuzzlePosition lastPosition = CurrentPoints[CurrentPoints.Count - 1];

        // From (1,1), (4,4) passes with dx = dy = 3 while (4,3) is refused.
        if (lastPosition.X != gridX && lastPosition.Y != gridY)
        {
            int dx = Mathf.Abs(newPosition.X - lastPosition.X);
            int dy = Mathf.Abs(newPosition.Y - lastPosition.Y);
            
            if (dx != dy)
                return false; // Cannot trace non straight lines

        }


        if (!PathClear(lastPosition, newPosition))
            return false;

        MarkPath(lastPosition, newPosition, true);

        // A segment continuing the previous heading replaces it: the middle point and its sprite
        // are dropped and one line is drawn from the earlier corner. The middle dot stays marked
        // inside the merged line, so clicks (0,0), (0,2), (0,5) leave points (0,0) and (0,5).
        if (CurrentPoints.Count > 1)
        {
            PaintPuzzlePosition prevPosition = CurrentPoints[CurrentPoints.Count - 2];
            int oldDirection = GetDirection(prevPosition, lastPosition);
            int newDirection = GetDirection(lastPosition, newPosition);
            if (oldDirection == newDirection)
            {
                Sprite lastSprite = CurrentLine[CurrentLine.Count - 1];
                Destroy(lastSprite.gameObject);
                CurrentLine.RemoveAt(CurrentLine.Count - 1);
                CurrentPoints.RemoveAt(CurrentPoints.Count - 1);
                lastPosition = prevPosition;
            }



        }

        CurrentPoints.Add(newPosition);
        DotGrid[gridX, gridY] = true;
        Sprite s = DrawLine(lastPosition.X, lastPosition.Y, gridX, gridY);
        s.transform.parent = GridTopLeftCorner;
        CurrentLine.Add(s);
        return true;
    }

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (Finished)
            return;
        if (!Running)
            return;
        int gridX, gridY;
        if (TranslateFromScreen(x, y, out gridX, out gridY))
        {
            if (!AddPoint(gridX, gridY))
            {
                FailClick();
            }
            else
            {
                SoundManager.PlaySound(DrawLineSound);
                CheckCorrect();
                UpdateLastPoints();
            }
        }
    }

    /// <summary>
    /// The first point picks the direction: matching CorrectPath's first entry walks indexes up
    /// from 1, and matching its last walks down from Length-2; when both match, the backward walk
    /// wins. Since straight runs are merged, a match needs CorrectPath to list corners only.
    /// </summary>
    void CheckCorrect()
    {
        if (CurrentPoints.Count != CorrectPath.Length)
            return;

        int currentExpectedCorrect = -1;
        int vector = 0;
		
        if (CurrentPoints[0].Compare(CorrectPath[0]))
        {
            currentExpectedCorrect = 1;
            vector = 1;
        }

        if (CurrentPoints[0].Compare(CorrectPath[CorrectPath.Length - 1]))
        {
            currentExpectedCorrect = CorrectPath.Length - 2;
            vector = -1;
        }

        if (currentExpectedCorrect == -1)
            return; // Cannot start with this point

        for (int i = 1; i < CurrentPoints.Count; i++)
        {
            if((currentExpectedCorrect < 0) || (currentExpectedCorrect >= CorrectPath.Length))
                return; // points have been processed incorrectly. Quit
            if (!CurrentPoints[i].Compare(CorrectPath[currentExpectedCorrect]))
                return; // Point didn't match. Quit

            currentExpectedCorrect += vector;
        }
        Win();
    }

    public override void StartPuzzle()
    {
        base.StartPuzzle();

        SetStartState();
    }
    
    public override void ResetPuzzle()
    {
        base.ResetPuzzle();
        SetStartState();
    }

    /// <summary>
    /// Replaces any earlier Points node and writes pairs like "0:0;0:5;3:5;"; with no points, no
    /// Current value is written.
    /// </summary>
    protected override void OnSavePuzzle(XMLNode node)
    {
        node.DeleteNode("Points", true);
        node = node.AddNode("Points");
        if (CurrentPoints.Count > 0)
        {
            string str = string.Empty;
            for (int i = 0; i < CurrentPoints.Count; i++)
            {
                PaintPuzzlePosition pos = CurrentPoints[i];
                str = str + pos.ToString() + ";";
            }

            node.AddString("Current", str);
        }
    }

    /// <summary>
    /// Replays each saved point through AddPoint, so sprites, DotGrid and merging rebuild as if
    /// clicked. Refused points are logged and skipped, and the empty entry after the last ';' is
    /// ignored.
    /// </summary>
    protected override void OnLoadPuzzle(XMLNode node)
    {
        Debug.Log("loading");
        SetStartState();
        node = node.FindNode("Points");
        if (node != null)
        {
            string str = node.FindValue("Current");
            if (!string.IsNullOrEmpty(str))
            {
                string[] points = str.Split(';');
                for (int i = 0; i < points.Length; i++)
                {
                    string pointStr = points[i];
                    if (!string.IsNullOrEmpty(pointStr))
                    {
                        PaintPuzzlePosition pos = PaintPuzzlePosition.ParseString(pointStr);
                        if (pos != null)
                        {
                            if (!AddPoint(pos.X, pos.Y))
                            {
                                Debug.LogError("OnLoad failure with point number " + i + ": " + pos.ToString());
                            }
                        }
                    }
                }
            }
        }

        // Calls the base start directly because this class's StartPuzzle would run SetStartState
        // and wipe the replayed points.
        base.StartPuzzle();
        CheckCorrect();
        UpdateLastPoints();
    }

    /// <summary>
    /// Destroys the line sprites, empties the points, creating both lists on first use, and clears
    /// DotGrid.
    /// </summary>
    public void SetStartState()
    {
        FinishedShape.Hidden = true;
        if (CurrentLine != null)
        {
            foreach (Sprite s in CurrentLine)
            {
                Destroy(s.gameObject);
            }
            CurrentLine.Clear();
        }
        else
            CurrentLine = new List<Sprite>();

        if (CurrentPoints != null)
        {
            CurrentPoints.Clear();
        }
        else
            CurrentPoints = new List<PaintPuzzlePosition>();

        for (int i = 0; i < DotsWidth; i++)
        {
            for (int j = 0; j < DotsHeight; j++)
            {
                DotGrid[i, j] = false;
            }
        }
        UpdateLastPoints();
    }

    /// <summary>
    /// Replaces the drawn path with FinishedShape.
    /// </summary>
    public override void SetWinState()
    {
        base.SetWinState();
        if (CurrentLine != null)
        {
            foreach (Sprite s in CurrentLine)
            {
                Destroy(s.gameObject);
            }
            CurrentLine.Clear();
        }
        if (CurrentPoints != null)
        {
            CurrentPoints.Clear();
        }
        FinishedShape.Hidden = false;
    }

    public override void SkipPuzzle()
    {
        base.SkipPuzzle();
    }

    public override void Win()
    {
        base.Win();
    }
 }
