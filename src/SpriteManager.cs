using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprites that are enabled on active objects and finds the one under a world point.
/// </summary>
public class SpriteManager
{
	protected static SpriteManager _instance;

	public static SpriteManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SpriteManager();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every enabled sprite on an active object, in the order they were enabled.
	/// </summary>
	public List<Sprite> ActiveSprites = new List<Sprite>();

	public void Register(Sprite sprite)
	{
		if (!ActiveSprites.Contains(sprite))
		{
			ActiveSprites.Add(sprite);
		}
	}

	public void Unregister(Sprite sprite)
	{
		ActiveSprites.Remove(sprite);
	}

	/// <summary>
	/// The nearest (lowest z) visible sprite whose area holds the world point and that is clickable
	/// or blocks clicks, or null. Sprites on ignoreLayer are passed over (0 ignores nothing).
	/// </summary>
	public Sprite MouseCheck(float x, float y, int ignoreLayer)
	{
		Sprite best = null;
		float bestDepth = 0f;
		for (int i = 0; i < ActiveSprites.Count; i++)
		{
			Sprite s = ActiveSprites[i];
			if (s == null)
			{
				continue;
			}
			if (!s.IsClickable && !s.BlocksClicks)
			{
				continue;
			}
			if (ignoreLayer != 0 && s.gameObject.layer == ignoreLayer)
			{
				continue;
			}
			if (!s.IsVisible || !s.PointAreaTest(x, y))
			{
				continue;
			}
			float depth = s.Depth;
			if (best == null || depth < bestDepth)
			{
				best = s;
				bestDepth = depth;
			}
		}
		return best;
	}
}
