using UnityEngine;

/// <summary>
/// Border around an open zoom view. Its pivot is the view's lower-left corner; the view scales and
/// moves it while it opens. A vertical frame is flipped on Y by the view, so its art hangs below
/// the pivot in local space.
/// </summary>
public class ZoomFrame : ScreenObject
{
	// The border's width around the view.
	private const float border = 16f;

	protected Sprite FrameSprite;
	protected ZoomView currentZoom;

	public void Show(ZoomView zoom, bool vertical)
	{
		currentZoom = zoom;
		zoom.Frame = this;
		IsEnabled = true;

		// The view may still be small (it opens from a small scale), so its full size is its
		// area divided by its scale.
		float scale = zoom.myTrans.localScale.x;
		if (scale <= 0f)
		{
			scale = 1f;
		}
		Rect area = zoom.GetArea(false);
		float w = area.width / scale;
		float h = area.height / scale;

		FrameSprite.Width = w + border * 2f;
		FrameSprite.Height = h + border * 2f;
		FrameSprite.ResetVertices();
		FrameSprite.myTransform.localPosition = new Vector3(w * 0.5f, vertical ? -h * 0.5f : h * 0.5f, FrameSprite.myTransform.localPosition.z);

		myTrans.localScale = new Vector3(scale, vertical ? -scale : scale, scale);
		Move(new Vector2(area.xMin, area.yMin));
	}

	public void Hide()
	{
		if (currentZoom != null)
		{
			currentZoom.Frame = null;
			currentZoom = null;
		}
		IsEnabled = false;
	}

	/// <summary>
	/// Puts the frame's pivot (the view's lower-left corner) at pos.
	/// </summary>
	public void Move(Vector2 pos)
	{
		myTrans.position = new Vector3(pos.x, pos.y, myTrans.position.z);
	}

	protected override void Awake()
	{
		base.Awake();
		FrameSprite = GetSprite("frame", false);
	}
}
