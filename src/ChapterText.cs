/*
 * Shows chapter text for ten seconds, or until clicked, then disables itself.
 */
using UnityEngine;

public class ChapterText : ScreenObject
{
	private const float showTime = 10f;
    public float timer;
    
    public void Show(string text)
    {
        IsEnabled = true;
        TextObject.Text = text;
        timer = showTime;
    }
    
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        IsEnabled = false;
    }
    
    protected override void Start()
    {
        IsEnabled = false;
    }
    
    protected override void Update()
    {
        base.Update();
        
        // The timer keeps falling after it passes zero, so the object is disabled again every
        // frame.
        timer -= Time.deltaTime;
        
        if (timer < 0f)
        {
            IsEnabled = false;
        }
    }
    
    public ScreenText TextObject;
}
