using UnityEngine;

/// <summary>
/// An animated stand-in for the scene camera: while SceneCamera is attached to it, the camera sits
/// at its Position and zooms by its Scale. PlayAnimation attaches the camera, plays a clip of the
/// Animation beside it and lets the camera go when the clip ends.
/// </summary>
public class CameraAni : MonoBehaviour
{
	public delegate void AnimationEnd(CameraAni ani);

	protected Animation ani;
	protected string playingClip;
	protected AnimationEnd onEnd;

	/// <summary>
	/// Where the camera looks (its x and y).
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
	}

	/// <summary>
	/// The camera's zoom: its view is the normal one times this (its object's x scale).
	/// </summary>
	public float Scale
	{
		get
		{
			return transform.localScale.x;
		}
	}

	void Awake()
	{
		ani = GetComponent<Animation>();
	}

	/// <summary>
	/// Attaches the scene camera and plays the clip; when it ends the camera goes back and
	/// callback (may be null) is called.
	/// </summary>
	public void PlayAnimation(string clip, AnimationEnd callback)
	{
		SceneCamera.Instance.AttachToAnimation(this);
		onEnd = callback;
		playingClip = clip;
		if (ani == null || !ani.Play(clip))
		{
			Debug.LogWarning("Camera animation " + clip + " can't play on " + name, this);
			Finish();
		}
	}

	void Update()
	{
		if (playingClip != null && !ani.IsPlaying(playingClip))
		{
			Finish();
		}
	}

	protected void Finish()
	{
		playingClip = null;
		if (SceneCamera.Instance != null)
		{
			SceneCamera.Instance.DetachFromAni();
		}
		AnimationEnd callback = onEnd;
		onEnd = null;
		if (callback != null)
		{
			callback(this);
		}
	}
}
