using System;
using UnityEngine;

/// <summary>
/// Displays text in the scene.
/// </summary>
[ExecuteInEditMode]
public class ScreenText : MonoBehaviour
{
	/// <summary>
	/// Holds the mesh containing the main text
	/// </summary>
	[HideInInspector]
	public TextMesh MainTextMesh;
	/// <summary>
	/// Holds the mesh containing the shadow text
	/// </summary>
	/// <value>
	/// Can be null if not ShadowedText.
	/// </value>
	[HideInInspector]
	public TextMesh ShadowTextMesh;
	/// <summary>
	/// MainTextMesh Renderer
	/// </summary>
	[HideInInspector]
	public Renderer MainTextRenderer;
	/// <summary>
	/// The unformatted text string.
	/// </summary>
	[HideInInspector]
	public String OriginalText;

	/// <summary>
	/// If not null, the text area will be centered on this sprite.
	/// 
	/// The sprite's Celltype determines the text anchor.
	/// </summary>
	[HideInInspector]
	public Sprite SpriteArea;

	[HideInInspector]
	public Transform ShadowTransform;
	[HideInInspector]
	public Transform MainTransform;
	
	#region Member variables, some already defined with get/set funcs

	/// <summary>
	/// The localized text ID.
	/// 
	/// Set to valid ID to display localized text using that ID.
	/// </summary>
	[SerializeField][HideInInspector]
	protected string _LocalizedTextID;

	[HideInInspector][SerializeField]
	protected bool _bold;

	[SerializeField][HideInInspector]
	protected bool _italics;

	[SerializeField][HideInInspector]
	protected bool _wrapped;

	[SerializeField][HideInInspector]
	protected float _backgroundBottomEdge;

	[HideInInspector]
	public Sprite TextBackgroundSprite;
	[SerializeField][HideInInspector]
	protected float _backgroundHorizontalEdge = 2f;
	[SerializeField][HideInInspector]
	protected float _backgroundVerticalEdge = 2f;
	[SerializeField]
	protected float maxWidth;
	[SerializeField]
	protected float maxHeight;
	[SerializeField][HideInInspector]
	protected bool _textBackground;

	protected float shadowOffset = 1f;

	#endregion

	#region Properties

	/// <summary>
	/// Set or get TextAnchor
	/// </summary>
	public TextAnchor TextAnchor
	{
		get
		{
			return MainTextMesh.anchor;
		}
		set
		{
			MainTextMesh.anchor = value;
			if (ShadowTextMesh!=null)
				ShadowTextMesh.anchor = value;
			RecenterOnSprite();
		}
	}
	

	/// <summary>
	/// Set or get the non-localized text
	/// </summary>
	public String Text
	{
		get
		{
			return OriginalText;
		}
		set
		{
			// Returns early on an unchanged value, so anything that must re-render the same text
			// has to set it to something else first; RecenterOnSprite does this with an empty
			// string.
			if (OriginalText==value) return;
			OriginalText=value;
			if (_wrapped)
			{
				SetTextWrapped(value);
			}
			else
			{
				SetTextRaw(TaggedText(value));
			}
		}
	}

	protected string TaggedText(string text)
	{
		if (!Bold && !Italics)
			return text;
		// Bold wraps outside italics, and the closing tags run in reverse order so the rich-text
		// tags nest properly. For example "Hi" with both flags set becomes "<b><i>Hi</i></b>".
		return (Bold?"<b>":String.Empty) +
			(Italics?"<i>":String.Empty) +
				text +
				(Italics?"</i>":String.Empty) +
				(Bold?"</b>":String.Empty);
	}

	/// <summary>
	/// Set or get the localized text ID.
	/// 
	/// Set this to a valid id to show localized text.
	/// </summary>
	public String LocalizedTextID
	{
		get
		{
			return _LocalizedTextID;
		}
		set
		{
			_LocalizedTextID=value;
			if (!string.IsNullOrEmpty(_LocalizedTextID))
				Text = TextBase.GetText(value);
		}
	}

	/// <summary>
	/// Set or get whether the text is bold (visually - not language).
	/// </summary>
	public bool Bold
	{
		get
		{
			return _bold;
		}
		set
		{
			if (_bold==value) return;
			_bold=value;
			// Reassigning the same string would hit the equality check in Text and do nothing, so
			// the stored text is cleared first and the mesh takes the new tags at once.
			string text = OriginalText;
			OriginalText = null;
			Text=text;
		}
	}

	/// <summary>
	/// Set or get whether the text is italic (visually - not language).
	/// </summary>
	public bool Italics
	{
		get
		{
			return _italics;
		}
		set
		{
			if (_italics==value) return;
			_italics=value;
			string text = OriginalText;
			OriginalText = null;
			Text=text;
		}
	}
	
	/// <summary>
	/// Gets or sets whether to attempt to word wrap the text.  This will not work with some characters.
	/// </summary>
	public bool Wrapped
	{
		get
		{
			return _wrapped;
		}
		set
		{
			if (_wrapped==value) return;
			_wrapped=value;
			string text = OriginalText;
			OriginalText = null;
			Text=text;
		}
	}

	/// <summary>
	/// Set or get the text color
	/// </summary>
	public Color TextColor
	{
		get
		{
			return MainTextMesh.color;
		}
		set
		{
			if (MainTextMesh.color==value) return;
			MainTextMesh.color = value;
		}
	}

	/// <summary>
	/// Set or get the shadow color
	/// </summary>
	public Color ShadowColor
	{
		get
		{
			return ShadowTextMesh!=null?ShadowTextMesh.color:Color.black;
		}
		set
		{
			if (ShadowTextMesh!=null)
			{
				if (ShadowTextMesh.color==value) return;
				ShadowTextMesh.color = value;
			}
		}
	}

	/// <summary>
	/// Set or get the background color
	/// </summary>
	public Color BackgroundColor
	{
		get
		{
			return TextBackgroundSprite!=null?TextBackgroundSprite.SpriteColor:Color.black;
		}
		set
		{
			if (TextBackgroundSprite!=null)
			{
				if (TextBackgroundSprite.SpriteColor==value) return;
				TextBackgroundSprite.SpriteColor = value;
			}
		}
	}

	/// <summary>
	/// Set or get the background horizontal edge.
	/// </summary>
	public float BackgroundHorizontalEdge
	{
		get
		{
			return _backgroundHorizontalEdge;
		}
		set
		{
			if (_backgroundHorizontalEdge==value) return;
			_backgroundHorizontalEdge = value;
			UpdateBackground();
		}
	}

	/// <summary>
	/// Set or get the background vertical edge.
	/// </summary>
	public float BackgroundVerticalEdge
	{
		get
		{
			return _backgroundVerticalEdge;
		}
		set
		{
			if (_backgroundVerticalEdge==value) return;
			_backgroundVerticalEdge = value;
			UpdateBackground();
		}
	}

	/// <summary>
	/// Set or get the background bottom edge.
	/// </summary>
	public float BackgroundBottomEdge
	{
		get
		{
			return _backgroundBottomEdge;
		}
		set
		{
			if (_backgroundBottomEdge==value) return;
			_backgroundBottomEdge = value;
			UpdateBackground();
		}
	}

	/// <summary>
	/// Set or get the main text and shadow font.
	/// </summary>
	public Font Font
	{
		get
		{
			return MainTextMesh.font;
		}
		set
		{
			if (MainTextMesh.font==value) return;
			SetFont(MainTextMesh, value);
			SetFont(ShadowTextMesh, value);
			
			UpdateBackground();
		}
	}

	protected void SetFont(TextMesh mesh, Font font)
	{
		if (font==null||mesh==null) return;
		mesh.font = font;
		mesh.GetComponent<MeshRenderer>().material = font.material;
	}
	
	/// <summary>
	/// Set or get the font size of the text and shadow.
	/// </summary>
	public int FontSize
	{
		get
		{
			return MainTextMesh.fontSize;
		}
		set
		{
			if (MainTextMesh.fontSize==value) return;
			MainTextMesh.fontSize = value;
			if (ShadowTextMesh!=null)
				ShadowTextMesh.fontSize = value;
			
			UpdateBackground();
		}
	}
	
	/// <summary>
	/// Sets whether the text has a shadow behind it.
	/// </summary>
	public bool ShadowedText
	{
		get
		{
			return ShadowTextMesh!=null;
		}
		set
		{
			if (value)
			{
				// Create shadow text
				if (ShadowTextMesh==null)
				{
					GameObject go = new GameObject("text shadow");
					go.layer = gameObject.layer;
					go.transform.parent = transform;
					
					ShadowTextMesh = go.AddComponent<TextMesh>();
					
					ShadowTextMesh.anchor = MainTextMesh.anchor;
					ShadowTextMesh.text = MainTextMesh.text;
					SetFont(ShadowTextMesh, Font);
					ShadowTextMesh.characterSize = 10f;
					ShadowTextMesh.color = Color.black;
					ShadowTransform = ShadowTextMesh.transform;
					// The default offset scales with the font size. For example, size 20 gives 3
					// units down and right.
					SetShadowOffset(FontSize * 0.15f);
					UpdateBackground();
				}
			}
			else
			{
				// Destroy shadow text mesh
				if (ShadowTextMesh!=null)
				{
					DestroyImmediate(ShadowTextMesh.gameObject);
					ShadowTextMesh = null;
					UpdateBackground();
				}
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the shadow offset.
	/// </summary>
	/// <value>
	/// The shadow offset.
	/// </value>
	public float ShadowOffset
	{
		get
		{
			return shadowOffset;
		}
		set
		{
			if (shadowOffset==value) return;
			SetShadowOffset(value);
			UpdateBackground();
		}
	}

	/// <summary>
	/// Enables or disables the text background.
	/// </summary>
	public bool TextBackground
	{
		get
		{
			return _textBackground;
		}
		set
		{
			if (_textBackground==value) return;
			_textBackground = value;
			if (value)
			{
				if (TextBackgroundSprite==null)
				{
					// Create Background image
					GameObject go = new GameObject("Background");
					go.layer = gameObject.layer;
					go.transform.parent = transform;
					// Keep it just behind the text
					go.transform.localPosition = new Vector3(0f,0f,0.2f);
					TextBackgroundSprite = go.AddComponent<Sprite>();
					// Awake is called by hand so the new sprite is set up before its vertices and
					// colour are set in the same frame.
					TextBackgroundSprite.Awake();
					TextBackgroundSprite.ResetVertices(false);
					TextBackgroundSprite.SpriteColor = Color.black;
					UpdateBackground();
				}
			}
			else
			{
				if (TextBackgroundSprite!=null)
				{
					// The "Background" GameObject made for it goes with the Sprite.
					DestroyImmediate(TextBackgroundSprite.gameObject);
				}
				TextBackgroundSprite = null;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the background texture.
	/// 
	/// This will be tiled.  Set to null and set BackgroundTexturePart or Sprite Material to a texture part for better performance.
	/// 
	/// This will cause problems with the new sprite batching system, however.
	/// </summary>
	public Texture BackgroundTexture
	{
		get
		{
			return TextBackgroundSprite==null?null:TextBackgroundSprite.FullTexture;
		}
		set
		{
			if (TextBackgroundSprite!=null)
			{
				if (TextBackgroundSprite.FullTexture==value) return;
				TextBackgroundSprite.FullTexture = value;
				// A full texture and a packed part are exclusive. Setting one clears the other.
				if (value!=null)
					TextBackgroundSprite.spriteTexture = null;
				
				TextBackgroundSprite.UpdateTexture(false);
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the background texture part.
	/// 
	/// This texture will be placed behind the text.  If a custom section of a texture is required then 
	/// set this to a PackedTexture that points to the correct part of that texture.
	/// </summary>
	/// <value>
	/// The background texture part.
	/// </value>
	public PackedTexture BackgroundTexturePart
	{
		get
		{
			return TextBackgroundSprite==null?null:TextBackgroundSprite.spriteTexture;
		}
		set
		{
			if (TextBackgroundSprite!=null)
			{
				if (TextBackgroundSprite.spriteTexture==value) return;
				TextBackgroundSprite.spriteTexture = value;
				if (value!=null)
					TextBackgroundSprite.FullTexture = null;
				TextBackgroundSprite.UpdateTexture(false);
			}
		}
	}

	#endregion
	
	protected void SetShadowOffset(float offset)
	{
		shadowOffset = offset;
		if (ShadowTextMesh!=null)
		{
			// The shadow sits 0.1 further along z than the main text, so it draws behind it.
			ShadowTransform.position = MainTransform.position + new Vector3(offset,-offset,0.1f);
		}
	}
	
	
	
	
	protected void UpdateBackground()
	{
		if (TextBackgroundSprite==null) return;
		TextBackgroundSprite.ScreenRectangle = ScreenRectangle;
	}
	
	/// <summary>
	/// The text screen rectangle
	/// </summary>
	public Rect ScreenRectangle
	{
		get
		{
			Bounds bounds = MainTextRenderer.bounds;
			// Pads the text bounds by the horizontal edge on both sides and by the vertical edge
			// top and bottom. The bottom edge raises the lower side. With bounds x=10, y=20,
			// w=100, h=30 and edges 2, 2, 1, the result is (8, 19, 104, 33).
			return new Rect(bounds.min.x - BackgroundHorizontalEdge,bounds.min.y - BackgroundVerticalEdge + BackgroundBottomEdge,
			                bounds.size.x+BackgroundHorizontalEdge*2f,bounds.size.y + BackgroundVerticalEdge*2f-BackgroundBottomEdge);
		}
	}

	/// <summary>
	/// Wordwraped version of SetTextRaw
	/// </summary>
	/// <param name='text'>
	///  The text to render
	/// </param>
	protected void SetTextWrapped(String text)
	{
		// Handle nonwrapped instances
		if (maxWidth==0f || String.IsNullOrEmpty(text))
		{
			SetTextRaw(TaggedText(text));
			return;
		}
		// Try text WITHOUT wrapping first
		MainTextMesh.text = TaggedText(text);
		if (MainTextRenderer.bounds.size.x <=maxWidth)
		{
			if (MainTextRenderer.bounds.size.y <=maxHeight)
			{
				if (ShadowTextMesh!=null)
				{
					ShadowTextMesh.text = MainTextMesh.text;
				}
				UpdateBackground();
				return;
			}
		}

		// Text longer so wraps
		String[] inputlines = text.Split(new char[]{'\n'});
		string workingText = String.Empty;
		for (int i = 0; i < inputlines.Length; i++)
		{
			String inputLine = inputlines[i];
			String[] words = inputLine.Split(new char[]{' '});
			string totalLine = String.Empty;
			
			for (int j=0;j < words.Length; j++)
			{
				string nextWord = words[j].Trim();
				// Consecutive spaces produce empty entries. These are skipped so they never add
				// blank words.
				if (String.IsNullOrEmpty(nextWord))
						continue;

				string lastLine = totalLine;
				if (j==0)
				{
					// The first word is added untrimmed, while later words use the trimmed
					// nextWord.
					totalLine = words[0];
					MainTextMesh.text = TaggedText(workingText + totalLine);
				}
				if (j>0)
				{
					totalLine +=" " + nextWord;
					MainTextMesh.text = TaggedText(workingText + totalLine);
				}
				
				float height = MainTextRenderer.bounds.size.y;
				// Check if too high
				if (height > maxHeight)
				{
					// If so go back to last line and stop wrapping
					SetTextRaw(TaggedText(workingText + lastLine));
					return;
				}
				
				float width = MainTextRenderer.bounds.size.x;
				if (width > maxWidth)
				{
					// The word that overflowed starts a new line. Its height is then checked
					// again, since the extra line may exceed maxHeight.
					totalLine = lastLine + "\n" + nextWord;
					MainTextMesh.text = TaggedText(workingText + totalLine);
					height = MainTextRenderer.bounds.size.y;
					// Check if too high
					if (height > maxHeight)
					{
						// If so go back to last line and stop wrapping
						SetTextRaw(TaggedText(workingText + lastLine));
						return;
					}
				}
				
			}
			// Every input line ends with a newline here, including the last, so the measured text
			// carries a trailing break.
			workingText += totalLine+"\n";
		}
		if (ShadowTextMesh!=null)
		{
			ShadowTextMesh.text = MainTextMesh.text;
		}
		UpdateBackground();
	}
	
	/// <summary>
	/// Sets the main text and shadow (if present) to the given text string.
	/// 
	/// Does not take into account bold or italics flag
	/// </summary>
	/// <param name='text'>
	/// The text to display.
	/// </param>
	protected void SetTextRaw(String text)
	{
		MainTextMesh.text = text;
		if (ShadowTextMesh!=null)
		{
			ShadowTextMesh.text = text;
		}
		
		UpdateBackground();
	}
	
	void Start()
	{
		// Any SpriteArea set beforehand is replaced by the Sprite on this same object, or by null.
		SpriteArea = GetComponent<Sprite>();
		if (SpriteArea!=null)
		{
			SpriteArea.OnVerticesUpdate += SpriteArea_OnVerticesUpdate;
			RecenterOnSprite();
		}
	}

	void SpriteArea_OnVerticesUpdate (Sprite sprite)
	{
		RecenterOnSprite();
	}

	void Update()
	{
	
	}
	
	/// <summary>
	/// Moves the text according to both the object's position
	/// and the sprite named SpriteArea's position.
	/// 
	/// The TextAnchor property determines which point on the sprite
	/// determines the text position.
	/// 
	/// This is automatically triggered when the SpriteArea's OnVerticesUpdate
	/// event is fired.
	/// </summary>
	public void RecenterOnSprite()
	{
		Vector3 position = transform.position;
		if (SpriteArea==null)
		{
			// No area defined so just position it where the object
			// is.
			MainTransform.position = position;
			SetShadowOffset(ShadowOffset);
			return;
		}
		Rect rect = SpriteArea.ScreenRectangle;
		position.z -= 0.5f; // Ensures text is always in front of graphics
		// Each anchor is done in its own statement for clarity.
		switch (TextAnchor)
		{
		case TextAnchor.LowerCenter:
			position.x = rect.xMin + rect.width*0.5f;
			position.y = rect.yMin;
			break;
		case TextAnchor.LowerLeft:
			position.x = rect.xMin;
			position.y = rect.yMin;
			break;
		case TextAnchor.LowerRight:
			position.x = rect.xMax;
			position.y = rect.yMin;
			break;
		case TextAnchor.MiddleCenter:
			position.x = rect.xMin + rect.width*0.5f;
			position.y = rect.yMax - rect.height*0.5f;
			break;
		case TextAnchor.MiddleLeft:
			position.x = rect.xMin;
			position.y = rect.yMax - rect.height*0.5f;
			break;
		case TextAnchor.MiddleRight:
			position.x = rect.xMax;
			position.y = rect.yMax - rect.height*0.5f;
			break;
		case TextAnchor.UpperCenter:
			position.x = rect.xMin + rect.width*0.5f;
			position.y = rect.yMax;
			break;
		case TextAnchor.UpperLeft:
			position.x = rect.xMin;
			position.y = rect.yMax;
			break;
		case TextAnchor.UpperRight:
			position.x = rect.xMax;
			position.y = rect.yMax;
			break;
		}
		// Only do the recalc if its actually needed
		if ((MainTransform.position - position).sqrMagnitude < 0.01f) return;
		MainTransform.position = position;
		SetShadowOffset(ShadowOffset);
		// The wrap limits come from the sprite's rectangle. They are only updated when the text
		// actually moves.
		maxWidth = rect.width;
		maxHeight = rect.height;
		// Refresh text to cause a rewordwrap if necessary
		string tempText = OriginalText;
		// Need to set it to something else to force refresh
		Text = string.Empty;
		Text = tempText;
		
		UpdateBackground();
	}
	void Reset()
	{
		// Recreates the child text object from scratch, so an existing one is removed first to
		// avoid duplicates.
		if (MainTextMesh!=null)
			DestroyImmediate(MainTextMesh.gameObject);
		
		GameObject go = new GameObject("text");
		go.layer = gameObject.layer;
		
		MainTransform = go.transform;
		MainTransform.parent = transform;
		MainTransform.localPosition = Vector3.zero;
		MainTextMesh = go.AddComponent<TextMesh>();
		MainTextMesh.font = null;
		MainTextMesh.characterSize = 10f;
		
		MainTextRenderer = MainTextMesh.GetComponent<Renderer>();
	}
}
