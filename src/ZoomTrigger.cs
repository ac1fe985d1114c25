using UnityEngine;

/// <summary>
/// A clickable object that opens/closes a ZoomView.
/// </summary>
public class ZoomTrigger : ScreenObject
{
	/// <summary>
	/// Reference to the ZoomView object that will open/close.
	/// </summary>
	public ZoomView Zoom;
	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		
		HOScreen screen = HOScreen.HOMaster;
		if (screen != null)
		{
			// Clicks are ignored while the hidden-object screen is in the Finger or Blood state.
			if (screen.State ==  HOScreen.HOState.Finger ||
				screen.State == HOScreen.HOState.Blood)
				return;
			
		}
		
		// Any open zoom is closed first, so only one view is open at a time.
		GameMaster.CloseZoom();
		Zoom.Open();
			
		if (CustomScript != null && CustomScript.HasEvent("OnClick"))
				CustomScript.FireEvent("OnClick");
	}
	protected override void Reset()
	{
		CursorType = MouseCursor.MouseCursorType.Look;
		base.Reset();
	}
}
