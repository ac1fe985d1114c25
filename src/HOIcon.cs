using UnityEngine;

/// <summary>
/// An item's picture in the hidden-object list. While it only shows the contour the picture is
/// drawn as a dark silhouette. It takes no clicks itself; its slot does.
/// </summary>
public class HOIcon : ScreenObject
{
	private static readonly Color contourColor = new Color(0f, 0f, 0f, 0.6f);

	/// <summary>
	/// Where the icon lives in the scene; a slot that lets it go puts it back here.
	/// </summary>
	public Transform OriginalParent;

	protected bool _onlyContour;
	public bool OnlyContour
	{
		get { return _onlyContour; }
		set
		{
			_onlyContour = value;
			foreach (Sprite s in AllSprites)
			{
				s.SpriteColor = value ? contourColor : Color.white;
				s.UpdateColor();
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		OriginalParent = transform.parent;
		foreach (Sprite s in AllSprites)
		{
			s.IsClickable = false;
		}
	}
}
