using UnityEngine;

/// <summary>
/// Clickable object that can close zoomed views.
/// 
/// Put a ScreenText object as a child of this object to use the 
/// ZoomCloser sprite scaled to fit the text.
/// </summary>
public class ZoomCloser : ScreenObject
{
	public override void OnMouseClick(Sprite sprite, float x, float y)
	{
		// Closes whichever zoom view is currently open, not one tied to this object.
		GameMaster.CloseZoom();
	}
}
