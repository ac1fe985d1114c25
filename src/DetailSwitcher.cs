/*
 * Every MinimalTimer seconds this reads GameMaster.Instance.FPS and toggles the ToSwitchOff
 * objects. Below MinFrameToOff it deactivates them all, and above MaxFrameToOn it reactivates
 * them. State records whether they are currently off.
 */
using UnityEngine;

public class DetailSwitcher : MonoBehaviour
{
	public GameObject[] ToSwitchOff;
	protected float timer;
	protected bool State;
	public int MinFrameToOff = 15;
	public int MaxFrameToOn = 45;
	public float MinimalTimer = 2f;

	private void Awake()
	{
		this.timer = this.MinimalTimer;
	}

	private void Update()
	{
		this.timer -= Time.deltaTime;
		// FPS is sampled only when the countdown runs out. Values between the two thresholds leave
		// State unchanged, so the objects do not flicker on and off.
		if (this.timer > 0f)
		{
			return;
		}
		this.timer = this.MinimalTimer;
		if (this.State)
		{
			if (GameMaster.Instance.FPS > this.MaxFrameToOn)
			{
				this.State = false;
				for (int i = 0; i < this.ToSwitchOff.Length; i++)
				{
					this.ToSwitchOff[i].SetActive(true);
				}
			}
		}
		else if (GameMaster.Instance.FPS < this.MinFrameToOff)
		{
			this.State = true;
			for (int j = 0; j < this.ToSwitchOff.Length; j++)
			{
				this.ToSwitchOff[j].SetActive(false);
			}
		}
	}
}
