/*
 * Fades the alpha of the Sprite component on the same object toward a target value over time.
 * SetFade stores a per-second increment and a countdown; each Update adds increment times
 * deltaTime until the countdown drops below zero, then FinishFading sets the exact target. FadeIn
 * and FadeOut keep a fade already heading to the same target and may only shorten its remaining
 * time. OnDisable completes any running fade, with blockDisabling stopping HideOnZero from
 * changing Hidden meanwhile.
 */
using UnityEngine;

[RequireComponent(typeof(Sprite))]
public class AlphaFader : MonoBehaviour
{
	protected Sprite target;
	public float timer;
	public float increment;
	public float targetAlpha;
	public bool HideOnZero = false;
	
	public float CurrentAlpha
	{
		get 
		{ 
			return this.target.SpriteColor.a; 
		}
		set
		{
			if(this.target == null) return;
			
			Color c = this.target.SpriteColor;
			c.a = value;
			this.target.SpriteColor = c;
			this.target.UpdateColor();
			
			// With HideOnZero, the sprite is hidden exactly when alpha is set to 0 and shown for
			// any other value.
			if(HideOnZero && !blockDisabling)
			{
				target.Hidden = value == 0;	
			}
		}
	}
	
	public bool IsFading
	{
		get 
		{
			return this.isFading;
		}
	}
	
	private bool isFading = false;
	
	public void Stop()
	{
		this.isFading = false;
	}
	
	/// <summary>
	/// Sets the fading time
	/// </summary>
	public void SetFade(float from, float to, float time)
	{
		this.CurrentAlpha = from;
		
		float diff = to - from;
		
		// A zero change or zero duration jumps straight to the target, which also avoids dividing
		// by zero below.
		if(diff == 0 || time == 0)
		{
			this.CurrentAlpha = to;
			this.isFading = false;
			return;
		}
		
		// Alpha change per second, e.g. from 0 to 1 over 2 seconds gives 0.5.
		this.increment = diff / time;
		this.targetAlpha = to;
		
		this.timer = time;
		this.isFading = true;
		
		// Update only runs on an active object, so the fade could not advance otherwise.
		this.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Fade in from the current alpha value
	/// </summary>
	public void FadeIn(float time)
	{
		float current = this.CurrentAlpha;
		
		if(current == 1.0f)
		{
			this.isFading = false;
			this.gameObject.SetActive(true);
			return;
		}
		
		if(this.isFading)
		{
			// The increment is kept; only a shorter remaining time is taken, so the fade may end
			// before reaching 1 and is snapped there by FinishFading.
			if(targetAlpha == 1.0f)
			{
				if(timer > time)
					timer = time;
			}
			else 
			{	
				this.SetFade(current, 1.0f, time);
			}
		}
		else SetFade(current, 1.0f, time);
	}
	
	public void FadeOut(float time)
	{
		float current = this.CurrentAlpha;
		
		if(current == 0.0f || target.Hidden)
		{
			this.isFading = false;
			return;
		}
		
		if(this.isFading)
		{
			if(targetAlpha == 0)
			{
				if(timer > time)
					timer = time;
			}
			else 
			{	
				this.SetFade(current, 0.0f, time);
			}
		}
		else SetFade(current, 0.0f, time);
	}
	
	public void Init()
	{
		this.target = this.gameObject.GetComponent<Sprite>();
		
		if(this.target == null)
		{
			Debug.LogError("Fader on not a sprite! "+ this.name, this);
		}
	}
	
	void Awake()
	{
		Init();
	}
	
	void Update()
	{
		if(!this.isFading) return;
		
		this.timer -= Time.deltaTime;
		// The last partial step is skipped and alpha is set to the target, so it cannot overshoot.
		if(this.timer < 0.0f) 
		{
			FinishFading();
			return;
		}
		
		CurrentAlpha += this.increment * Time.deltaTime;
	}
	
	void FinishFading()
	{
		if(!isFading) return;
		
		this.timer = 0.0f;
		this.CurrentAlpha = targetAlpha;
		
		isFading = false;
	}
	
	//keeps the sprite from being hidden while the object is being disabled
	bool blockDisabling = false;
	void OnDisable()
	{
		blockDisabling = true;
		FinishFading();
		blockDisabling = false;
	}
}
