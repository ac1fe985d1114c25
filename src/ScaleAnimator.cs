using UnityEngine;

/// <summary>
/// Pulses its object's scale around the scale it started with (the transition icons' beat).
/// </summary>
public class ScaleAnimator : MonoBehaviour
{
	// A full beat takes two seconds and swings the size 15% either way.
	private const float period = 2f;
	private const float amplitude = 0.15f;

	private Vector3 baseScale;
	private float timer;

	void Awake()
	{
		baseScale = transform.localScale;
	}

	void Update()
	{
		timer += Time.deltaTime;
		float s = 1f + amplitude * Mathf.Sin(timer * Mathf.PI * 2f / period);
		transform.localScale = new Vector3(baseScale.x * s, baseScale.y * s, baseScale.z);
	}
}
