/*
 * Shows one pair item's selected and found states through optional sprites and a SpriteColorizer
 * child, and forwards clicks to PairMaster.
 */
using UnityEngine;

public class PuzzlePairsItem : ScreenObject {

    public Sprite FoundSprite;
    public Sprite SelectedSprite;
    // Color changer
    public Sprite StandardSprite;
    public PuzzlePairsItem OppositeItem;
    public PuzzlePairs PairMaster;
    public string FoundTextID;
    public string PairAccessTextID;

    protected bool _found;
    protected bool _select;

    private SpriteColorizer colorizer;
    public Color FoundColorText = new Color(1, 1, 1, 1);
    /// <summary>
    /// Protected colours aren't shown in the inspector; Awake replaces NotFoundText with the
    /// colorizer's scene colour.
    /// </summary>
    protected Color NotFoundText = new Color(1, 1, 1, 1);
    protected Color SelectedText = new Color(1, 1, 1, 1);
    protected Color StandardColor;

	/// <summary>
	/// Becoming found darkens StandardSprite to black; setting it back to false restores the
	/// colour it had in the scene.
	/// </summary>
	public bool Found 
    {
        get { return _found; }
        set
        {
            _found = value;

            if (FoundSprite != null)
                FoundSprite.Hidden = !Found;

            if (StandardSprite != null)
                StandardSprite.SpriteColor = (value ? Color.black : StandardColor);


            // Found items take FoundColorText and others the colour read in Awake; whichever of
            // Found or Select is set last decides the colorizer colour.
            if (colorizer != null)
                colorizer.SpriteColor = (Found ? FoundColorText : NotFoundText);
        }
    }

    public bool Select
    {
        get { return _select; }
        set
        {
            _select = value;

            if (SelectedSprite != null)
                SelectedSprite.Hidden = !value;

            if (colorizer != null)
                colorizer.SpriteColor = (value ? SelectedText : NotFoundText);
        }
    }

    /// <summary>
    /// Captures the scene colours before any state change, so Found and Select can restore them,
    /// and hides the found and selected sprites.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        colorizer = GetComponentInChildren<SpriteColorizer>();
        if (colorizer != null)
            NotFoundText = colorizer.SpriteColor;

		if (StandardSprite != null) StandardColor = StandardSprite.SpriteColor;
		if (FoundSprite != null) FoundSprite.Hidden = true;
		if (SelectedSprite != null) SelectedSprite.Hidden = true;
    }

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        PairMaster.ReportClick(this);
    }
}
