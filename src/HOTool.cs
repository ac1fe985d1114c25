/*
 * HUD tool button. A click asks the HUD to pick the tool when Selectable is set. Selecting hides
 * the button's sprite and activates the paired cursor; returning reverses both.
 */
using System.Linq;
using UnityEngine;


public class HOTool : ScreenObject
{
    public enum HOToolType
    {
        Magnifier = 0,
        Blood = 1,
        Fingerprint = 2,
        Flashlight = 3
    };

    public HOToolType ToolType;

    public bool Selectable=true;
    public HOToolCursor CursorTool;
    /// <summary>
    /// Routes to Select or Return. Both ignore a repeated value, so the cursor is never selected
    /// twice.
    /// </summary>
    public bool IsSelected
    {
        get { return _selected; }
        set
        {
            if (value)
            {
                Select();
            }
            else
            {
                Return();
            }
        }
    }
    protected bool _selected;

    public Sprite ToolSprite;
    public HOHud HUD;

    protected Vector3 ToolCenter;

    protected float ScaleMod = 0.5f;
    public bool ToolSpriteHidden {
        get
        {
            return ToolSprite.Hidden;
        }
        set
        {
            ToolSprite.Hidden = value;
        }
    }
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (Selectable)
        {
            HUD.PickTool(this);
        }
    }


    protected override void Awake()
    {
        base.Awake();
        ToolSprite = this.GetSprite("Tool");
        Rect myRect = ToolSprite.ScreenRectangle;
        // Half the sprite's size, scaled by ScaleMod and with x negated. For example, a 100×60
        // rect gives (-25, 15, 0).
        ToolCenter = new Vector3(-myRect.width * 0.5f * ScaleMod, myRect.height*0.5f*ScaleMod);
    }

    protected void Return()
    {
        if (!_selected) return;
        _selected = false;
        this.ToolSpriteHidden = false;

            if(CursorTool!=null)
            this.CursorTool.Deselect();
    }

    protected void Select()
    {
        if (_selected) return;
            _selected = true;
        this.ToolSpriteHidden = true;

        if (CursorTool != null)

            this.CursorTool.Select();
        
    }

    /// <summary>
    /// The cursor stays disabled until selection and gets a link back to this tool.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if (CursorTool != null)
        {
            CursorTool.IsEnabled = false;
            CursorTool.MyTool = this;
        }

    }

    protected override void Update()
    {
        base.Update();
    }


        
   
}
