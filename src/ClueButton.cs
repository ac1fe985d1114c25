/*
 * Clue inventory button showing a digit badge and swapping between an idle and an active animated
 * sprite depending on a count. UpdateNumber may be called before Awake has found the sub-objects;
 * the count is then kept in setNumber and Update applies it the next frame. Hover loops the
 * current sprite, and PlayOnce plays it forward and back once.
 */
using UnityEngine;

public class ClueButton : ScreenObject
{
    public void PlayOnce()
    {
        // AniSprite is set in Awake, so a null value means the sub-objects have not been looked up
        // yet.
        if (AniSprite == null)
        {
            Debug.LogWarning("Clue button not yet initialized!");
            return;
        }
        currentSprite.SpriteAnimation = AnimatedSprite.AnimationType.PingPongOnce;
        currentSprite.Play();
    }
    
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
		GameMaster.ShowClueInventory();
    }
    
    public override void OnMouseEnter(Sprite sprite, float x, float y)
    {
        base.OnMouseEnter(sprite, x, y);
        currentSprite.SpriteAnimation = AnimatedSprite.AnimationType.Loop;
        currentSprite.Play();
    }

    public override void OnMouseExit(float x, float y)
    {
        base.OnMouseExit(x, y);
        currentSprite.SpriteAnimation = AnimatedSprite.AnimationType.OneShot;
        currentSprite.Play();
    }
        
    protected override void Awake()
    {
        base.Awake();
        
        AniSprite = GetSubobject("cluesprite") as AnimatedSprite;
        AniSpriteActive = GetSubobject("clueactive") as AnimatedSprite;
        Effect = GetSubobject("Effect");
        
        Effect.IsEnabled = false;
        
        AniSpriteActive.IsEnabled = false;
        
        currentSprite = AniSprite;
        
        // Digit sprites are named 0 to 9 and start hidden.
        for (int i = 0; i < 10; i++)
        {            
            Numbers[i] = GetSprite(i.ToString());
            Numbers[i].Hidden = true;
        }
        ready = true;
    }
    
    public void RecheckNumber()
    {
        UpdateNumber(_count);
    }
    
    public void UpdateNumber(int count)
    {
        // Recorded even when ready, so Update applies the same count again on the next frame and
        // then resets the -666 marker.
        setNumber = count;
        if (!ready) return;
        _count = count;
        // Any positive count switches to the active sprite and turns the effect on; zero or less
        // goes back to the idle sprite.
        if (count > 0) 
        {
            AniSpriteActive.IsEnabled = true;
            AniSprite.IsEnabled = false;
            currentSprite = AniSpriteActive;
            Effect.IsEnabled = true;
        }
        else
        {
            AniSpriteActive.IsEnabled = false;
            AniSprite.IsEnabled = true;
            currentSprite = AniSprite;
            Effect.IsEnabled = false;
        }
        // Counts above 9 show the 9 sprite and a count of 0 hides all digits; a count of 12 shows
        // only the 9.
        count = Mathf.Clamp(count, 0, 9);
        for (int i = 0; i < 10; i++)
        {            
            Numbers[i].Hidden = count == 0 || i != count;
        }
    }
    
    protected override void Update()
    {
        base.Update();
        if (setNumber != -666)
        {
            UpdateNumber(setNumber);
            setNumber = -666;
        }
    }
    
    protected AnimatedSprite AniSprite;
    protected AnimatedSprite AniSpriteActive;
    protected ScreenObject Effect;
    protected bool ready = false;
    protected AnimatedSprite currentSprite;
    protected int _count = 0;
    protected Sprite[] Numbers = new Sprite[10];
    /// <summary>
    /// -666 marks that no count is waiting to be applied.
    /// </summary>
    protected int setNumber = -666;
}
