/*
 * Selector button for one pipe type: clicking selects its type in the PipesPuzzle, or clears the
 * selection when that type is already held. ItemCount shows that many item sprites.
 */
using UnityEngine;

public class PipeSelector : ScreenObject
{
    public Sprite[] ItemSprites;

    protected int _count;
    public int ItemCount
    {
        get { return _count; }
        // Shows sprites below the count and hides the rest: count 2 of 4 shows indexes 0 and 1.
        set
        {
            _count = value;
            for (int i = 0; i < ItemSprites.Length; i++)
            {
                ItemSprites[i].Hidden = (i >= _count);
            }
        }
    }

    public Pipe.PipeTypeEnum PipeType;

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
        if (PuzzleMaster.HeldPipe == PipeType)
        {
            PuzzleMaster.SelectPipeType(null);
            return;
        }
        PuzzleMaster.SelectPipeType(this);
    }

    public void ResetPuzle()
    {
        ItemCount = ItemSprites.Length;
    }

    protected override void Awake()
    {
        base.Awake();

        // Sets the field directly, so visibility stays as in the scene until ItemCount is
        // assigned.
        _count = ItemSprites.Length;
    }
}
