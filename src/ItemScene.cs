using UnityEngine;

/// <summary>
/// Marks the root of an item scene (a prefab opened over the location from an inventory item); its
/// ScreenMaster beside it saves and loads it.
/// </summary>
[RequireComponent(typeof(ScreenMaster))]
public class ItemScene : MonoBehaviour
{
	/// <summary>
	/// The save name of the scene: its ScreenMaster's SceneName.
	/// </summary>
	public string SceneName
	{
		get
		{
			ScreenMaster master = GetComponent<ScreenMaster>();
			return master != null ? master.SceneName : name;
		}
	}
}
