/*
 * An inventory HUD slot holding one HOIcon with a count; the icon shows only as a contour until
 * the slot is pickable, and a click on a pickable slot asks the HUD to select it. Setting Icon
 * reparents the icon into the slot at the ClickSlot sprite centre, while null, or a count of 0
 * through UpdateText, sends it back to its original parent. While Picked, the icon follows the
 * mouse each frame until ReturnItem snaps it back.
 */
using UnityEngine;

public class HOItemSlot : ScreenObject
{
    protected HOIcon _icon;

    public HOHud HUD;

    protected int _count;
    protected bool _pickable;
    protected bool Picked;
    protected bool isMouseOver = false;
    protected ScreenText TextCounter;
    protected Sprite SpriteSlot;

    public HOIcon Icon
    {
        get
        {
            return _icon;
        }
        set
        {
            if (value == null)
            {
                ClearSlot();
            }
            else
            {
                SetIcon(value);
            }
        }
    }

    /// <summary>
    /// Pickable shows the full icon, not the contour, and refreshes the text.
    /// </summary>
    public bool Pickable
    {
        get
        {
            return _pickable;
        }
        set
        {
            _pickable = value;
            if (Icon != null)
            {
                Icon.OnlyContour = !value;
            }
            UpdateText();
        }
    }

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (Pickable)
        {
            HUD.SelectItem(this);
        }
    }

    public void Pick()
    {
        Picked = true;
        MouseCursor.Instance.SetScale(0.5f);
    }

    public override void OnMouseEnter(Sprite sprite, float x, float y)
    {
        isMouseOver = true;

        UpdateText();
    }

    public override void OnMouseExit(float x, float y)
    {
        isMouseOver = false;

        UpdateText();
    }

    public void ReturnItem()
    {
        MouseCursor.Instance.SetScale(1f);
        Picked = false;
        if ((Icon != null) && (SpriteSlot != null))
        {
            Icon.myTrans.position = SpriteSlot.Center;
        }
    }
    /// <summary>
    /// Resets pickable to false directly, without refreshing the text.
    /// </summary>
    protected void SetIcon(HOIcon icon)
    {
        
        _icon = icon;
        Icon.IsEnabled = true;
        Icon.transform.parent = transform;
        Icon.myTrans.position = SpriteSlot.Center;
        Icon.OnlyContour = true;
        _pickable = false;
    }

    protected void ClearSlot()
    {
        _pickable = false;
        if (_icon != null)
        {
            _icon.IsEnabled = false;
            _icon.transform.parent = _icon.OriginalParent;
        }
        _icon = null;
    }

    public int Count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
            UpdateText();
        }
    }

    /// <summary>
    /// Count 3 shows "3x " and count 1 shows nothing; hovering a pickable slot appends the
    /// localized name "HOITEM_" plus the icon name. Count 0 clears the slot, which turns pickable
    /// off so no name is appended.
    /// </summary>
    protected void UpdateText()
    {
        switch (_count)
        {
            case 0:
                TextCounter.Text = string.Empty;
                ClearSlot();
                break;
            case 1:
                TextCounter.Text = string.Empty;
                break;
            default:
                TextCounter.Text = _count.ToString() + "x ";
                break;
        }
        if (Pickable && (isMouseOver))
        {
            string textId = "HOITEM_" + Icon.name;
            TextCounter.Text += TextBase.GetText(textId);
        }

    }

    /// <summary>
    /// The localized text ID is cleared so the counter shows only the text set here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        TextCounter = GetComponentInChildren<ScreenText>();
        TextCounter.LocalizedTextID = string.Empty;
        TextCounter.Text = string.Empty;
        SpriteSlot = GetSprite("ClickSlot", false);
    }

    protected override void Update()
    {
        base.Update();

        if (Picked)
        {
            float xCoord = InputManager.Instance.MouseX;
            float yCoord = InputManager.Instance.MouseY;
            SceneCamera.Instance.FromScreenSpace(ref xCoord, ref yCoord);
            Icon.myTrans.position = new Vector3(xCoord, yCoord, -5);
        }
    }

    private void LateUpdate()
    {
        if (Picked)
        {
            MouseCursor.Instance.CurrentType = MouseCursor.MouseCursorType.HandPicked;
        }
    }
}
