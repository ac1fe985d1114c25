/// <summary>
/// A button that runs the base click handling and then closes the current zoom.
/// </summary>
public class CloseZoomButton : ScreenButton
{
	public override void OnMouseClick(Sprite sprite, float x, float y)
    {
		base.OnMouseClick(sprite, x, y);
        GameMaster.CloseZoom();
    }
}
