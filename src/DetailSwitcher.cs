using UnityEngine;

/// <summary>
/// Hides ToSwitchOff below MinFrameToOff FPS and restores it above MaxFrameToOn; the gap between
/// the two thresholds keeps it from flickering.
/// </summary>
public class DetailSwitcher : MonoBehaviour
{
	public GameObject[] ToSwitchOff;
	protected float timer;
	/// <summary>
	/// True while the objects are switched off.
	/// </summary>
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
		if (this.timer > 0f)
		{
			return;
		}
		// FPS is checked at most once per MinimalTimer seconds, e.g. every 2 s.
		this.timer = this.MinimalTimer;
		if (this.State)
		{
			if (GameMaster.Instance.FPS > (float)this.MaxFrameToOn)
			{
				this.State = false;
				GameObject[] toSwitchOff = this.ToSwitchOff;
				for (int i = 0; i < toSwitchOff.Length; i++)
				{
					GameObject gameObject = toSwitchOff[i];
					gameObject.SetActive(true);
				}
			}
		}
		else if (GameMaster.Instance.FPS < (float)this.MinFrameToOff)
		{
			this.State = true;
			GameObject[] toSwitchOff2 = this.ToSwitchOff;
			for (int j = 0; j < toSwitchOff2.Length; j++)
			{
				GameObject gameObject2 = toSwitchOff2[j];
				gameObject2.SetActive(false);
			}
		}
	}
}
