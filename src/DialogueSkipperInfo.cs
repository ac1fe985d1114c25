/// <summary>
/// Shows the Skipper sprite only while the text bar is active, checking each frame.
/// </summary>
public class DialogueSkipperInfo : ScreenObject
{
    protected override void Start()
    {
        base.Start();
        skipper = GetSprite("Skipper");
    }

    protected override void Update()
    {
        base.Update();
        skipper.Hidden = !Blackbar.IsActive;
    }

    protected Sprite skipper;
}
