using System;
using UnityEngine;

/// <summary>
/// Plays a sequence of textures on its rendered material.
/// </summary>
public class StreamedSprite : ScreenObject
{
	/// <summary>
	/// Set this to true to override autoplay.
	/// 
	/// IsEnabled can also be used to autoplay.
	/// </summary>
	public bool			NoAutoPlay;
	/// <summary>
	/// If set to true, then IsEnabled will not be automatically set
	/// to false when the ani is done.
	/// </summary>
	public bool			DontDisableOnEnd;
	/// <summary>
	/// How fast the ani plays (seconds per frame).
	/// </summary>
	public float		FrameTime = 0.1f;
	/// <summary>
	/// The resource path of the texture files.
	/// </summary>
	public string		StreamedPath;
	/// <summary>
	/// How many frames in this ani.
	/// </summary>
	public int			FrameCount;
	protected float timer;
	protected int				_current = -1;
	protected string[]			FrameNames;
	protected bool	forward = true;
	/// <summary>
	/// The renderer for the look of the object.
	/// </summary>
	public Renderer		TargetRenderer;
	/// <summary>
	/// How the ani plays/loops.
	/// </summary>
	public AnimationType	SpriteAnimation = AnimationType.Loop;
	/// <summary>
	/// Used by AnimationController to sync frames.
	/// </summary>
	public int CFrame;
	/// <summary>
	/// Is the ani currently playing.
	/// </summary>
	public bool _playing;
	
	/// <summary>
	/// How the ani plays/loops.
	/// </summary>
	public enum AnimationType
	{
		OneShot,
		OneShotBackwards,
		Loop,
		PingPong,
		Random
	}

	protected int	CurrentFrame
	{
		get
		{
			return _current;
		}
		set
		{
			// Every frame index is clamped to 0..FrameCount-1. Setting FrameCount as in Rewind
			// therefore lands on the last frame.
			value = Mathf.Clamp(value,0,FrameCount-1);
			// Setting the frame that is already showing does nothing and loads no texture.
			if (_current==value) return;
			CFrame = value;
			_current=value;
			
			string path = FrameNames[_current];
			Texture2D map = Resources.Load(path,typeof(Texture2D)) as Texture2D;
			if (map == null) { Debug.LogError(path + " streaming failed"); }
			// The previous frame's texture is unloaded before the swap, so only one streamed frame
			// stays loaded at a time.
			if (TargetRenderer.material.mainTexture!=null)
				Resources.UnloadAsset(TargetRenderer.material.mainTexture);
			TargetRenderer.material.mainTexture = map;
		}
	}



	/// <summary>
	/// Is the ani playing.
	/// </summary>
	public bool	Playing
	{
		get
		{
			return _playing;
		}
	}

	/// <summary>
	/// Set the ani back to the begining.
	/// </summary>
	public void Rewind()
	{
		if (SpriteAnimation == AnimationType.OneShotBackwards)
			CurrentFrame = FrameCount;
		else
			CurrentFrame = 0;
	}

	/// <summary>
	/// Set the ani to the last frame. 
	/// </summary>
	public void SetEnd()
	{
		if (SpriteAnimation == AnimationType.OneShotBackwards)
			CurrentFrame = 0;
		else
			CurrentFrame = FrameCount-1;
	}

	/// <summary>
	/// Start playing the ani.
	/// </summary>
	public void Play()
	{
		if (_playing) return;
		
		// Restarts from the far end if a finished one-shot is played again. Backwards animations
		// start from the last frame.
		if (SpriteAnimation == AnimationType.OneShotBackwards &&
			CurrentFrame == 0)
			CurrentFrame = FrameCount;
		else if (SpriteAnimation != AnimationType.OneShotBackwards && CurrentFrame == FrameCount-1)
			CurrentFrame = 0;

		timer = 0f;
		_playing = true;
	}

	/// <summary>
	/// Stop playing the ani.
	/// </summary>
	public void Stop()
	{
		_playing = false;
	}

	protected override void Start ()
	{
		base.Start ();
		FrameNames = new String[FrameCount];
		for (int i = 0;i<FrameCount;i++)
		{
			// Frame resources are named as the path plus a five-digit, zero-padded index. For
			// example, path "anim/door" and frame 7 give "anim/door00007".
			FrameNames[i] = string.Format("{0}{1:00000}",StreamedPath,i);
		}
		Rewind();
		_playing = !NoAutoPlay;
	}
	

	
	protected override void Update ()
	{
		base.Update ();
		if (!_playing) return;
		timer+=Time.deltaTime;
		// Elapsed time is reset rather than carried over, so at most one frame advances per Update
		// whatever the delay.
		if (timer > FrameTime)
		{
			timer = 0f;
			int newframe = CurrentFrame;
			// Handle the different ani types
			switch (SpriteAnimation)
			{
			case AnimationType.OneShot:
				newframe++;
				// if at end and flag is set, set to disabled else just new state
				if (newframe>=FrameCount)
				{
					if (!DontDisableOnEnd) IsEnabled = false;
					_playing = false;
				}
				else
				{
					CurrentFrame = newframe;
				}
				break;
			case AnimationType.OneShotBackwards:
				newframe--;
				if (newframe<0)
				{
					if (!DontDisableOnEnd) IsEnabled = false;
					_playing = false;
				}
				else
				{
					CurrentFrame = newframe;
				}
				break;
			case AnimationType.Loop:
				newframe++;
				if (newframe >= FrameCount)
					newframe = 0;
				CurrentFrame = newframe;
				break;
			case AnimationType.PingPong:
				if (forward)
				{
					newframe++;
					if (newframe>=FrameCount)
					{
						forward = false;
						// At either end PingPong holds the end frame for one step before
						// reversing.
						newframe = FrameCount-1;
					}
				}
				else
				{
					newframe--;
					if (newframe<0)
					{
						newframe = 0;
						forward = true;
					}
				}
				CurrentFrame = newframe;
				break;
			case AnimationType.Random:
				// The upper bound is exclusive for integers, so the result stays within
				// 0..FrameCount-1.
				CurrentFrame = UnityEngine.Random.Range(0,FrameCount);
				break;
				
				
			}
			
		}
	}
}
