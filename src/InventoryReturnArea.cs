using UnityEngine;

/// <summary>
/// Area over the inventory bar: an item used on it goes back to the inventory. IgnoreTimer, set
/// when a slot is pressed, keeps the release of that same press from dropping the item at once.
/// </summary>
public class InventoryReturnArea : ScreenObject
{
	public static float IgnoreTimer = 0f;

	public override void OnItemUse(string itemID)
	{
		if (IgnoreTimer < 0)
		{
			GameMaster.Instance.ClearHeldItem(true);
		}
	}

	protected override void Update()
	{
		base.Update();
		IgnoreTimer -= Time.deltaTime;
	}
}
