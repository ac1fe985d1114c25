/*
 * A button that opens or closes the diary page, playing BookSound when opening and animating its
 * book sprite on hover, on exit and when PlayOnce is called.
 */
using UnityEngine;

public class BookButton : ScreenObject
{
	public AudioClip BookSound;
    
    public void PlayOnce()
    {
        // PingPongOnce plays the book animation forward and back once, with the sound.
        AniSprite.SpriteAnimation = AnimatedSprite.AnimationType.PingPongOnce;
        AniSprite.Play();
        SoundManager.PlaySound(BookSound);
    }
    
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (DiaryPage.IsActive)
        {
            DiaryPage.Close(true);
        } 
        else
        {
			GameMaster.PlaySound(BookSound);
			DiaryPage.Show();
        }
    }
    
    public override void OnMouseEnter(Sprite sprite, float x, float y)
    {
        base.OnMouseEnter(sprite, x, y);
        // Hover plays the animation forward once and leaving plays it backward, so the book
        // returns to its rest frame.
        AniSprite.SpriteAnimation = AnimatedSprite.AnimationType.OneShot;
        AniSprite.Play();
    }

    public override void OnMouseExit(float x, float y)
    {
        base.OnMouseExit(x, y);
        AniSprite.SpriteAnimation = AnimatedSprite.AnimationType.OneShotBackwards;
        AniSprite.Play();
    }
    
    protected override void Awake()
    {
        base.Awake();
        
        // Needs a sub-object named booksprite that is an AnimatedSprite; otherwise an error is
        // logged and the hover and PlayOnce calls have no sprite.
        AniSprite = GetSubobject("booksprite") as AnimatedSprite;
        
        if (AniSprite == null)
        {
            Debug.LogError("no sprite for book button");
        }
    }
    
    protected AnimatedSprite AniSprite;
}
