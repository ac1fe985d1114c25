/*
 * Handles one pipe slot. Clicking it while the puzzle holds the matching pipe type places the pipe
 * and reports it with true; otherwise it reports a wrong pipe, and hovering reports the slot.
 * Placing shows the placed sprite and connectors, hides the clickable area and deactivates the
 * DisableOnPlaced objects, and PuzzleReset reverses this. The PipesPuzzle is found by type on
 * first use and cached.
 */
using UnityEngine;

public class Pipe : ScreenObject
{
    /// <summary>
    /// Number of real enum values, 0 to 5, scanned by Reset; unknown is left out.
    /// </summary>
    protected const int PipeTypeEnumCount = 6;
    public Sprite[] Connectors;

    // Settings
    public PipeTypeEnum PipeType;
    public Sprite PlacedSprite;
    public Sprite Clickable;
    /// <summary>
    /// Set in Start from the clickable area's shape: true when it is wider than tall.
    /// </summary>
    public bool IsHorizontal;
    public bool AutoPlaced;

    public GameObject[] DisableOnPlaced;



    protected PipesPuzzle _puzzleMaster;

    protected PipesPuzzle PuzzleMaster
    {
        get
        {
            if (_puzzleMaster == null)
                _puzzleMaster = FindObjectOfType<PipesPuzzle>();

            return _puzzleMaster;
        }
    }

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (PuzzleMaster.HeldPipe != PipeType)
        {
            PuzzleMaster.ReportWrongPipe();
            return;
        }

        PlacePipe();

        PuzzleMaster.ReportPipePlaced(this, true);
    }

    public override void OnMouseEnter(Sprite sprite, float x, float y)
    {
        PuzzleMaster.MouseOverPipe(this);
    }

    public void PlacePipe()
    {
        PlacedSprite.Hidden = false;
        Clickable.Hidden = true;
        // Null entries are skipped, so connector slots may be left empty.
        foreach (Sprite s in Connectors) 
        {
            if(s != null)
                s.Hidden = false;
        }

        foreach (GameObject go in DisableOnPlaced)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Auto-placed pipes are placed again at once and reported with false. The DisableOnPlaced
    /// objects are turned back on before that, so an auto-placed pipe ends with them off.
    /// </summary>
    public void PuzzleReset()
    {
        PlacedSprite.Hidden = true;
        Clickable.Hidden = false;
        foreach (Sprite s in Connectors)
        {
            if (s != null)
                s.Hidden = true;
        }
        foreach (GameObject go in DisableOnPlaced)
        {
            go.SetActive(true);
        }

        if (AutoPlaced)
        {
            PlacePipe();
            PuzzleMaster.ReportPipePlaced(this, false);
        }

    }

    protected override void Start()
    {
        base.Start();
        PlacedSprite.Hidden = true;
        IsHorizontal = Mathf.Abs(Clickable.Width) > Mathf.Abs(Clickable.Height);
    }

    /// <summary>
    /// Unity Reset takes the first sprite as the placed one, makes a collider and picks the first
    /// enum value whose name starts the sprite's name, so "thinshort_2" gives thinshort. With no
    /// match the type stays unknown and an error is logged.
    /// </summary>
    protected override void Reset()
    {
        base.Reset();

        CursorType = MouseCursor.MouseCursorType.Hand;
        PlacedSprite = AllSprites[0];
        Clickable = CreateCollider();
        string spriteName = PlacedSprite.name;
        PipeType = PipeTypeEnum.unknown;
        for (int i = 0; i < PipeTypeEnumCount; i++)
        {
            PipeTypeEnum value = (PipeTypeEnum)i;
            string name = value.ToString();
            if (spriteName.StartsWith(name))
            {
                PipeType = value;
                break;
            }
        }

        if (PipeType == PipeTypeEnum.unknown)
        {
            Debug.LogError("Can't guess pipe type based on the sprite name!");
        }
    }

    public enum PipeTypeEnum
    {
        unknown = -1,
        fatlong = 0,
        fatshort = 1,
        fatnormal = 2,
        thinlong = 3,
        thinnormal = 4,
        thinshort = 5
    }
}
