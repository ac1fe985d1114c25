using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A picked thing's icon flying from where it was picked to where it goes (its inventory slot, the
/// clue or diary button), on the HUD, over scene loads; the callback comes when it lands.
/// </summary>
public class PickedItemAnimation : MonoBehaviour
{
	public delegate void AnimationEnd(PickedItemAnimation animation);

	// Seconds a flight takes.
	private const float duration = 1f;

	protected static List<PickedItemAnimation> running = new List<PickedItemAnimation>();

	protected Vector3 from;
	protected Vector3 to;
	protected bool fadeOut;
	protected AnimationEnd onEnd;
	protected float timer;
	protected Sprite icon;

	/// <summary>
	/// While any flight is under way.
	/// </summary>
	public static bool IsPlaying
	{
		get
		{
			return running.Count > 0;
		}
	}

	/// <summary>
	/// Starts an icon flying from one world point to another at the given depth (z); with fadeOut
	/// it fades away as it lands. callback (may be null) gets the animation when it ends.
	/// </summary>
	public static PickedItemAnimation Play(int depth, PackedTexture texture, Vector3 from, Vector3 to, bool fadeOut, AnimationEnd callback)
	{
		from.z = depth;
		to.z = depth;
		Sprite sprite = Sprite.CreateFromPackedTexture(texture, from, 0f, 0f);
		GameObject go = sprite.gameObject;
		go.name = "PickedItem";
		go.layer = LayerMask.NameToLayer("HUD");
		DontDestroyOnLoad(go);
		PickedItemAnimation anim = go.AddComponent<PickedItemAnimation>();
		anim.icon = sprite;
		anim.from = from;
		anim.to = to;
		anim.fadeOut = fadeOut;
		anim.onEnd = callback;
		running.Add(anim);
		return anim;
	}

	void Update()
	{
		timer += Time.deltaTime;
		float t = Mathf.Clamp01(timer / duration);
		// Eases out of the start and into the end.
		float s = t * t * (3f - 2f * t);
		transform.position = new Vector3(from.x + (to.x - from.x) * s, from.y + (to.y - from.y) * s, from.z);
		if (fadeOut)
		{
			Color c = icon.SpriteColor;
			c.a = 1f - t;
			icon.SpriteColor = c;
			icon.UpdateColor();
		}
		if (t >= 1f)
		{
			running.Remove(this);
			AnimationEnd callback = onEnd;
			onEnd = null;
			if (callback != null)
			{
				callback(this);
			}
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		running.Remove(this);
	}
}
