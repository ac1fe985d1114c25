using UnityEngine;

/// <summary>
/// Plays a row of texture regions (Frames) on its sprite (the one on its own object, else its
/// first), one every FrameTime seconds, the way SpriteAnimation says. It holds the frame it ends
/// on.
/// </summary>
public class AnimatedSprite : ScreenObject
{
	/// <summary>
	/// How the frames play: Loop wraps around; OneShot runs to the last frame and OneShotBackwards
	/// back to the first, then stop; PingPong goes to the end and back for ever; PingPongOnce goes
	/// to the end and back to the first frame once, then stops.
	/// </summary>
	public enum AnimationType
	{
		Loop,
		OneShot,
		OneShotBackwards,
		PingPong,
		PingPongOnce
	}

	public PackedTexture[] Frames = new PackedTexture[0];
	/// <summary>
	/// Seconds each frame shows.
	/// </summary>
	public float FrameTime = 0.1f;
	public AnimationType SpriteAnimation = AnimationType.Loop;
	/// <summary>
	/// Starts playing when it starts.
	/// </summary>
	public bool AutoPlay;

	protected int currentFrame;
	protected bool playing;
	// Moving toward the last frame (PingPong and PingPongOnce turn it round at the ends).
	protected bool forward = true;
	protected float frameTimer;
	protected Sprite target;

	public bool Playing
	{
		get
		{
			return playing;
		}
	}

	protected int LastFrame
	{
		get
		{
			return Mathf.Max(Frames.Length - 1, 0);
		}
	}

	protected Sprite Target
	{
		get
		{
			if (target == null)
			{
				target = GetComponent<Sprite>();
				if (target == null && AllSprites.Count > 0)
				{
					target = AllSprites[0];
				}
			}
			return target;
		}
	}

	protected void ShowFrame(int frame)
	{
		currentFrame = Mathf.Clamp(frame, 0, LastFrame);
		if (Frames.Length == 0 || Target == null)
		{
			return;
		}
		Target.spriteTexture = Frames[currentFrame];
		Target.UpdateTexture(false);
	}

	/// <summary>
	/// Plays on from the frame it shows; a one-shot that already stands at its end starts over.
	/// </summary>
	public void Play()
	{
		switch (SpriteAnimation)
		{
			case AnimationType.OneShot:
				forward = true;
				if (currentFrame >= LastFrame)
				{
					ShowFrame(0);
				}
				break;
			case AnimationType.OneShotBackwards:
				forward = false;
				if (currentFrame <= 0)
				{
					ShowFrame(LastFrame);
				}
				break;
			case AnimationType.PingPongOnce:
				forward = true;
				ShowFrame(0);
				break;
			case AnimationType.Loop:
				forward = true;
				break;
		}
		frameTimer = 0f;
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}

	/// <summary>
	/// Back to the frame it starts from (the last one when it plays backwards).
	/// </summary>
	public void Rewind()
	{
		forward = SpriteAnimation != AnimationType.OneShotBackwards;
		ShowFrame(forward ? 0 : LastFrame);
	}

	/// <summary>
	/// To the frame it ends on (the first one when it plays backwards).
	/// </summary>
	public void SetEnd()
	{
		ShowFrame(SpriteAnimation == AnimationType.OneShotBackwards ? 0 : LastFrame);
	}

	protected override void Start()
	{
		base.Start();
		ShowFrame(currentFrame);
		if (AutoPlay)
		{
			Play();
		}
	}

	protected override void Update()
	{
		base.Update();
		if (!playing)
		{
			return;
		}
		frameTimer += Time.deltaTime;
		while (playing && frameTimer >= FrameTime)
		{
			frameTimer -= FrameTime;
			Step();
			if (FrameTime <= 0f)
			{
				break;
			}
		}
	}

	/// <summary>
	/// One frame on, in the play direction.
	/// </summary>
	protected void Step()
	{
		switch (SpriteAnimation)
		{
			case AnimationType.Loop:
				ShowFrame(currentFrame >= LastFrame ? 0 : currentFrame + 1);
				break;
			case AnimationType.OneShot:
				if (currentFrame >= LastFrame)
				{
					playing = false;
				}
				else
				{
					ShowFrame(currentFrame + 1);
				}
				break;
			case AnimationType.OneShotBackwards:
				if (currentFrame <= 0)
				{
					playing = false;
				}
				else
				{
					ShowFrame(currentFrame - 1);
				}
				break;
			case AnimationType.PingPong:
			case AnimationType.PingPongOnce:
				if (forward)
				{
					if (currentFrame >= LastFrame)
					{
						forward = false;
					}
					else
					{
						ShowFrame(currentFrame + 1);
						return;
					}
				}
				if (currentFrame <= 0)
				{
					if (SpriteAnimation == AnimationType.PingPongOnce)
					{
						playing = false;
						return;
					}
					forward = true;
					ShowFrame(Frames.Length > 1 ? 1 : 0);
				}
				else
				{
					ShowFrame(currentFrame - 1);
				}
				break;
		}
	}
}
