/*
 * Displays one inventory item in a HUD slot. Assigning CurrentItem either clears and disables the
 * slot, or loads the item's texture, name ID, cursor and optional mini icon. Awake has to run
 * before any assignment, because it looks up the item sprite, icon sprite and text that the setter
 * and the hover handlers use. Hovering scales the sprite to 1.1 and shows the localized name, and
 * pressing or clicking passes the item and this slot to GameMaster. IsSelected disables the slot
 * while it is selected and, on mobile, creates a selection effect the first time.
 */
using UnityEngine;

public class InventorySlot : ScreenObject {
	public interface ISlotItem {
		string ItemID { get; } // The Item item ID
		string ScreenNameID	{ get; } // The ScreenID where to look for the name
		PackedTexture ItemTexture	{ get; }
		string ItemText	{ get; }
		MouseCursor.MouseCursorType CursorType { get; }
		int MiniIconIndex { get; } // 0: None, 1: Examine, 2: Combine.
	};

	private Sprite slot;
	private Sprite iconSlot;

	public PackedTexture MissingIcon;
	public PackedTexture ExamineIcon;
	public PackedTexture CombinableIcon;
	public GameObject SelectedPrefab;
	protected ISlotItem _item;

	public Vector3 Position { get { return _pos; } }

	public ISlotItem CurrentItem {
		get { return _item; }
		set {
			// Reassigning the same item returns early, so the hover scale and texture are left as
			// they are.
			if (_item == value)
				return;
			_item = value;
			
			// Clears any hover enlargement left over from OnMouseEnter before new content is
			// shown.
			slot.transform.localScale = new Vector3(1f, 1f, 1f);

			if (_item == null)
				EmptySlot();
			else
				SetNewItem();
		}
	}
	protected void EmptySlot() {
		slot.IsClickable = false;
		slot.spriteTexture = null;
		Text.LocalizedTextID = string.Empty;
		Text.Text = string.Empty;
		IsEnabled = false;
	}

	protected void SetNewItem() {
		if (!IsEnabled)
			IsEnabled = true;
		slot.IsClickable = true;
		PackedTexture texture = _item.ItemTexture;
		// An item with no texture shows MissingIcon instead of an empty sprite.
		if (texture == null)
			texture = MissingIcon;
		slot.spriteTexture = texture;
		slot.IsClickable = true;
		slot.UpdateTexture(false);
		NameID = CurrentItem.ScreenNameID;
		CursorType = CurrentItem.CursorType;
		// MiniIconIndex 0 hides the badge and 1 shows ExamineIcon; any other value falls through
		// to CombinableIcon.
		if (_item.MiniIconIndex == 0)
			iconSlot.Hidden = true;
		else {
			iconSlot.Hidden = false;
			iconSlot.spriteTexture = _item.MiniIconIndex == 1 ? ExamineIcon : CombinableIcon;
			iconSlot.UpdateTexture(false);
		}
	}

	public override void OnMouseEnter(Sprite sprite, float x, float y) {
		base.OnMouseEnter(sprite, x, y);
		slot.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		Text.LocalizedTextID = NameID;
	}

	public override void OnMouseExit(float x, float y) {
		base.OnMouseExit(x, y);
		slot.transform.localScale = new Vector3(1f, 1f, 1f);
		Text.LocalizedTextID = string.Empty;
		Text.Text = string.Empty;
	}

	protected override void Awake() {
		base.Awake();

		slot = GetSprite("ItemSprite", false);
		_pos = slot.Center;
		Text = GetComponentInChildren<ScreenText>();
		Text.Text = string.Empty;
		Text.LocalizedTextID = string.Empty;

		iconSlot = GetSprite("SlotIcon", false);
		iconSlot.Width = slot.Width;
		iconSlot.Height = slot.Height;
		// The icon sprite is resized to match the item sprite and recentred so it overlays it
		// exactly.
		iconSlot.ResetVertices(false);
		iconSlot.RecenterPivot();
		Vector3 pos = slot.transform.position;
		// Offsets the icon on z by subtracting TimeToFade: with the item at z 10 and TimeToFade
		// 0.5, the icon ends up at z 9.5.
		pos.z -= TimeToFade;
		iconSlot.transform.position = pos;
	}

	protected override void Start() {
		base.Start();
	}

	public override void OnMouseDown(Sprite sprite, float x, float y) {
		InventoryReturnArea.IgnoreTimer = 0.5f;
		GameMaster.Instance.SelectInventoryItem(CurrentItem, this);
	}

	public override void OnMouseClick(Sprite sprite, float x, float y) {
		GameMaster.Instance.SelectInventoryItem(CurrentItem, this);
	}

	protected Vector3 _pos;
	protected ScreenText Text;
	protected bool _isSelected;

	protected GameObject SelectedEffect;

	protected void CreateSelectedEffect() {
		// The effect is parented to the slot's parent rather than the slot, and moved to the HUD
		// layer with all its children.
		SelectedEffect = Instantiate(SelectedPrefab, Center, Quaternion.identity) as GameObject;
		SelectedEffect.transform.parent = transform.parent;
		Utils.SetLayerRecursively(SelectedEffect, LayerMask.NameToLayer("HUD"), 0);
	}

	public bool IsSelected {
		get { return _isSelected; }
		set {
			_isSelected = value;
			// Selected and enabled are kept opposite: selecting disables the slot and deselecting
			// enables it again.
			IsEnabled = !_isSelected;
			if (value) {
				if (SelectedEffect == null) {
					// The effect is only instantiated on the mobile build. Once it exists, it is
					// reused by toggling its active state.
					if (GameMaster.IsMobileVersion)
						CreateSelectedEffect();
				} else
					SelectedEffect.SetActive(true);

			} else if (SelectedEffect != null)
				SelectedEffect.SetActive(false);
		}
	}
}
