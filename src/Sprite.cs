using UnityEngine;

/// <summary>
/// The game's own 2D quad: a Width x Height rectangle placed on its transform by its Pivot, with a
/// colour and a texture region. Nothing draws it in this build; it keeps its geometry, colour and
/// texture, and SpriteManager hits it while it is visible, active and clickable (or blocking).
/// </summary>
public class Sprite : MonoBehaviour
{
	public delegate void VerticesUpdate(Sprite sprite);

	/// <summary>
	/// Size in local units (times the transform's scale in the world). A negative size flips the
	/// quad around its pivot.
	/// </summary>
	public float Width;
	public float Height;
	/// <summary>
	/// The point of the quad that sits on the transform's position, as a fraction of the size:
	/// 0,0 is the lower-left corner, 0.5,0.5 (the default) the centre.
	/// </summary>
	public Vector2 Pivot = new Vector2(0.5f, 0.5f);
	public Color SpriteColor = Color.white;
	/// <summary>
	/// The texture region shown. FullTexture is a whole texture instead; one excludes the other.
	/// </summary>
	public PackedTexture spriteTexture;
	public Texture FullTexture;
	/// <summary>
	/// A hidden sprite is neither drawn nor hit.
	/// </summary>
	public bool Hidden;
	/// <summary>
	/// Clicks on it reach its ScreenObject (off unless set).
	/// </summary>
	public bool IsClickable;
	/// <summary>
	/// An invisible click area: never drawn, hit like any other sprite.
	/// </summary>
	public bool IsArea;
	/// <summary>
	/// Takes the clicks on its area so nothing behind it gets them.
	/// </summary>
	public bool BlocksClicks;

	/// <summary>
	/// Fired whenever the quad is rebuilt (size, texture or rectangle changed).
	/// </summary>
	public event VerticesUpdate OnVerticesUpdate;

	protected Transform _myTransform;

	public Transform myTransform
	{
		get
		{
			if (_myTransform == null)
			{
				_myTransform = transform;
			}
			return _myTransform;
		}
	}

	/// <summary>
	/// Called by the engine, and by hand right after AddComponent (ScreenText); safe twice. A sprite
	/// with a texture and no size takes the texture's size.
	/// </summary>
	public void Awake()
	{
		_myTransform = transform;
		UpdateTexture(false);
	}

	protected void OnEnable()
	{
		SpriteManager.Instance.Register(this);
	}

	protected void OnDisable()
	{
		SpriteManager.Instance.Unregister(this);
	}

	protected void OnDestroy()
	{
		SpriteManager.Instance.Unregister(this);
	}

	/// <summary>
	/// A new sprite object showing the texture, centred on pos; a size of 0,0 is the texture's
	/// size. It is not clickable.
	/// </summary>
	public static Sprite CreateFromPackedTexture(PackedTexture texture, Vector3 pos, float width, float height)
	{
		GameObject go = new GameObject(texture != null ? texture.name : "Sprite");
		go.transform.position = pos;
		Sprite sprite = go.AddComponent<Sprite>();
		sprite.spriteTexture = texture;
		sprite.IsClickable = false;
		if (width == 0f && height == 0f && texture != null)
		{
			width = texture.Width;
			height = texture.Height;
		}
		sprite.Width = width;
		sprite.Height = height;
		sprite.UpdateTexture(false);
		return sprite;
	}

	/// <summary>
	/// Product of the local scales from the root down: how big one local unit is in the world.
	/// </summary>
	protected Vector3 WorldScale
	{
		get
		{
			Vector3 s = new Vector3(1f, 1f, 1f);
			for (Transform t = myTransform; t != null; t = t.parent)
			{
				Vector3 l = t.localScale;
				s = new Vector3(s.x * l.x, s.y * l.y, s.z * l.z);
			}
			return s;
		}
	}

	/// <summary>
	/// The four world corners, counter-clockwise from the lower left of the unflipped quad, turned
	/// by the transform's z angle around the pivot.
	/// </summary>
	protected Vector3[] GetCorners()
	{
		Vector3 pos = myTransform.position;
		Vector3 scale = WorldScale;
		float angle = myTransform.eulerAngles.z * Mathf.Deg2Rad;
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		float[] fx = { 0f, 1f, 1f, 0f };
		float[] fy = { 0f, 0f, 1f, 1f };
		Vector3[] corners = new Vector3[4];
		for (int i = 0; i < 4; i++)
		{
			float lx = (fx[i] - Pivot.x) * Width * scale.x;
			float ly = (fy[i] - Pivot.y) * Height * scale.y;
			corners[i] = new Vector3(pos.x + lx * cos - ly * sin, pos.y + lx * sin + ly * cos, pos.z);
		}
		return corners;
	}

	/// <summary>
	/// The world rectangle the quad covers (the bounds of its corners). Setting it resizes the
	/// quad and moves the transform so the quad covers the rectangle (z kept).
	/// </summary>
	public Rect ScreenRectangle
	{
		get
		{
			Vector3[] c = GetCorners();
			float xMin = c[0].x;
			float xMax = c[0].x;
			float yMin = c[0].y;
			float yMax = c[0].y;
			for (int i = 1; i < 4; i++)
			{
				xMin = Mathf.Min(xMin, c[i].x);
				xMax = Mathf.Max(xMax, c[i].x);
				yMin = Mathf.Min(yMin, c[i].y);
				yMax = Mathf.Max(yMax, c[i].y);
			}
			return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		}
		set
		{
			Vector3 scale = WorldScale;
			Width = scale.x != 0f ? value.width / scale.x : value.width;
			Height = scale.y != 0f ? value.height / scale.y : value.height;
			Vector3 pos = myTransform.position;
			pos.x = value.x + Pivot.x * value.width;
			pos.y = value.y + Pivot.y * value.height;
			myTransform.position = pos;
			ResetVertices(false);
		}
	}

	/// <summary>
	/// The world centre of the quad; z is its depth.
	/// </summary>
	public Vector3 Center
	{
		get
		{
			Rect r = ScreenRectangle;
			return new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, myTransform.position.z);
		}
	}

	/// <summary>
	/// The z of its position: a smaller depth is nearer (drawn over, hit first).
	/// </summary>
	public float Depth
	{
		get
		{
			return myTransform.position.z;
		}
		set
		{
			Vector3 pos = myTransform.position;
			pos.z = value;
			myTransform.position = pos;
		}
	}

	/// <summary>
	/// Drawn and hit: active, enabled, not hidden and not on the InvisibleLayer. Areas count as
	/// visible here (they are hit) though nothing is drawn for them.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return enabled && gameObject.activeInHierarchy && !Hidden && gameObject.layer != LayerMask.NameToLayer("InvisibleLayer");
		}
	}

	/// <summary>
	/// Rebuilds the quad from Width and Height (from the texture's size when useTextureSize) and
	/// tells OnVerticesUpdate.
	/// </summary>
	public void ResetVertices(bool useTextureSize = false)
	{
		if (useTextureSize && spriteTexture != null)
		{
			Width = spriteTexture.Width;
			Height = spriteTexture.Height;
		}
		if (OnVerticesUpdate != null)
		{
			OnVerticesUpdate(this);
		}
	}

	/// <summary>
	/// Moves the pivot to the centre of the quad, leaving the quad (and the children) where they
	/// are: the transform moves to the quad's centre.
	/// </summary>
	public void RecenterPivot()
	{
		Vector3 center = Center;
		Pivot = new Vector2(0.5f, 0.5f);
		Utils.SetPivot(myTransform, center);
	}

	/// <summary>
	/// Shifts the pivot by a world offset without moving the quad, for a transform that is about to
	/// move by that offset.
	/// </summary>
	internal void ShiftPivot(Vector3 worldOffset)
	{
		Vector3 scale = WorldScale;
		float w = Width * scale.x;
		float h = Height * scale.y;
		Pivot = new Vector2(w != 0f ? Pivot.x + worldOffset.x / w : Pivot.x, h != 0f ? Pivot.y + worldOffset.y / h : Pivot.y);
	}

	/// <summary>
	/// Applies SpriteColor to the quad; like vertex colours, each channel is kept within 0..1.
	/// </summary>
	public void UpdateColor()
	{
		SpriteColor = new Color(Mathf.Clamp01(SpriteColor.r), Mathf.Clamp01(SpriteColor.g), Mathf.Clamp01(SpriteColor.b), Mathf.Clamp01(SpriteColor.a));
	}

	/// <summary>
	/// Takes on a new spriteTexture (its region of the sheet) or FullTexture (all of it). The quad
	/// takes the texture's size when resize is set, or when it has no size yet.
	/// </summary>
	public void UpdateTexture(bool resize)
	{
		if (resize || (Width == 0f && Height == 0f))
		{
			if (spriteTexture != null)
			{
				Width = spriteTexture.Width;
				Height = spriteTexture.Height;
			}
			else if (FullTexture != null)
			{
				Width = FullTexture.width;
				Height = FullTexture.height;
			}
		}
		ResetVertices(false);
	}

	/// <summary>
	/// Whether the world point lies on the quad (turned with the transform).
	/// </summary>
	public bool PointAreaTest(float x, float y)
	{
		Vector3 pos = myTransform.position;
		Vector3 scale = WorldScale;
		float angle = -myTransform.eulerAngles.z * Mathf.Deg2Rad;
		float dx = x - pos.x;
		float dy = y - pos.y;
		float lx = dx * Mathf.Cos(angle) - dy * Mathf.Sin(angle);
		float ly = dx * Mathf.Sin(angle) + dy * Mathf.Cos(angle);
		float w = Width * scale.x;
		float h = Height * scale.y;
		float x0 = -Pivot.x * w;
		float x1 = (1f - Pivot.x) * w;
		float y0 = -Pivot.y * h;
		float y1 = (1f - Pivot.y) * h;
		return lx >= Mathf.Min(x0, x1) && lx <= Mathf.Max(x0, x1) && ly >= Mathf.Min(y0, y1) && ly <= Mathf.Max(y0, y1);
	}

	/// <summary>
	/// Its AlphaFader, added when it has none.
	/// </summary>
	public AlphaFader GetFader()
	{
		AlphaFader fader = GetComponent<AlphaFader>();
		if (fader == null)
		{
			fader = gameObject.AddComponent<AlphaFader>();
		}
		return fader;
	}
}
